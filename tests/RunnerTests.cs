/*
 * Runs the spec framework end to end by playing levels through Application.play. One test plays
 * the runner's level and expects every spec to pass. The other plays a three-spec suite with two
 * failing expectations and checks the logged paths and counts. Console output and errors go into
 * one writer, so the logged summary can be searched.
 */
using UnityEngine;
using System;
using System.IO;
using Xunit;

public class RunnerTests
{
	// A suite whose failures are left standing: one in a spec's body, one in a simulation's callback
	public class Failing : Gunpowder
	{
		public override void run()
		{
			describe("failing", new Action(delegate()
			{
				beforeEach(new Action(delegate() { loadScene("failing"); }));
				it("fails", new Func<Matcher>(() => expect(1).toEqual(2)));
				// The failure is recorded when the callback runs after 100 ms of simulated frames,
				// not while the body runs.
				it("fails later", new Action(() => waits(100, new Func<Matcher>(() => expect(true).toBeFalsy()))));
				it("passes", new Func<Matcher>(() => expect(2).toEqual(2f)));
			}));
		}
	}
	
	static StringWriter capture()
	{
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Console.SetError(log);
		return log;
	}
	
	[Fact]
	public void PlaysTheTestLevelAndEverySpecPasses()
	{
		StringWriter log = capture();
		Assert.Equal(0, Program.Main());
		Assert.Contains("Running Gunpowder specs...", log.ToString());
		Assert.Contains("PASS: 44 specs, 0 failures, 2 pending, ", log.ToString());
	}
	
	[Fact]
	public void LogsAndCountsEachFailingSpec()
	{
		StringWriter log = capture();
		Application.levels["failing"] = () => new GameObject("SpecRunner").AddComponent(typeof(Failing));
		Application.play("failing");
		Assert.Equal(2, Gunpowder.failCount);
		Assert.Contains("failing > fails > expected 1 to equal 2", log.ToString());
		Assert.Contains("failing > fails later > expected True to be falsy", log.ToString());
		Assert.Contains("FAIL: 3 specs, 2 failures, 0 pending, ", log.ToString());
	}
}
