using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// The spec framework. A game's spec class extends Gunpowder and sits on the "SpecRunner" object of a
// level: the first Start collects its specs, then each level load runs the next one.
public class Gunpowder : MonoBehaviour
{
	// A describe or context block: its name and the hooks declared in it
	class Block
	{
		public string name;
		public List<Action> befores = new List<Action>(), afters = new List<Action>();
	}
	
	class Spec
	{
		public string name;
		public Action body; // null when pending
		public Block[] path;
	}
	
	class Simulation
	{
		public string held;
		public int milliseconds;
		public Func<Matcher> callback;
	}
	
	// Game scripts read input through this, so that simulations can drive them.
	public static class Input
	{
		internal static string held;
		
		public static float GetAxis(string name)
		{
			if (held == null)
				return UnityEngine.Input.GetAxis(name);
			if (name == "Vertical")
				return held == "forward" ? 1 : held == "backward" ? -1 : 0;
			return name == "Horizontal" ? (held == "right" ? 1 : held == "left" ? -1 : 0) : 0;
		}
		
		public static bool GetButton(string name) { return held == null ? UnityEngine.Input.GetButton(name) : held == name; }
		public static bool GetKey(string name) { return held == null ? UnityEngine.Input.GetKey(name) : held == name; }
	}
	
	public static Stack<string> failedExpectations = new Stack<string>();
	public static int failCount;
	
	// The state lives in statics, so that the SpecRunner of each reloaded level goes on with the next spec.
	static List<Spec> specs;
	static int current;
	static string scene;
	static List<Block> blocks = new List<Block>();
	static List<Simulation> simulations = new List<Simulation>();
	static Spec running;
	static bool failed;
	
	public virtual void run() {}
	public virtual void Main() {}
	
	public void Awake()
	{
		Main();
	}
	
	public IEnumerator Start()
	{
		if (specs == null)
		{
			Debug.Log("Running Gunpowder specs...");
			specs = new List<Spec>();
			failCount = 0;
			failedExpectations.Clear();
			run();
		}
		running = specs[current++];
		if (running.body != null)
		{
			failed = false;
			foreach (Block b in running.path)
				b.befores.ForEach(hook => hook());
			running.body();
			for (int i = 0; i < simulations.Count; i++)
			{
				Input.held = simulations[i].held;
				yield return new WaitForSeconds(simulations[i].milliseconds / 1000f);
				simulations[i].callback();
				Input.held = null;
			}
			simulations.Clear();
			foreach (Block b in running.path)
				b.afters.ForEach(hook => hook());
			if (failed)
				failCount++;
		}
		if (current < specs.Count)
		{
			Application.LoadLevel(scene);
			yield break;
		}
		foreach (string message in failedExpectations)
			Debug.LogError(message);
		Debug.Log(specResults());
		specs = null;
		current = 0;
	}
	
	public void describe(string name, Action block)
	{
		blocks.Add(new Block { name = name });
		block();
		blocks.RemoveAt(blocks.Count - 1);
	}
	
	public void context(string name, Action block) { describe(name, block); }
	
	public void it(string name, Action body = null)
	{
		specs.Add(new Spec { name = name, body = body, path = blocks.ToArray() });
	}
	
	public void it(string name, Func<Matcher> body) { it(name, new Action(() => body())); }
	public void xit(string name, Action body) { it(name); }
	
	public void beforeEach(Action hook) { blocks[blocks.Count - 1].befores.Add(hook); }
	public void beforeEach(Func<int> hook) { beforeEach(new Action(() => hook())); }
	public void afterEach(Action hook) { blocks[blocks.Count - 1].afters.Add(hook); }
	public void afterEach(Func<int> hook) { afterEach(new Action(() => hook())); }
	
	public void loadScene(string name)
	{
		scene = name;
	}
	
	public Matcher expect(object actual) { return new Matcher(actual, true); }
	public Matcher match(object actual) { return new Matcher(actual, false); }
	public Selector find(string name) { return new Selector(name); }
	
	public void move(string direction, int milliseconds, Func<Matcher> callback) { simulate(direction, milliseconds, callback); }
	public void pressButton(string name, int milliseconds, Func<Matcher> callback) { simulate(name, milliseconds, callback); }
	public void pressKey(string key, int milliseconds, Func<Matcher> callback) { simulate(key, milliseconds, callback); }
	public void waits(int milliseconds, Func<Matcher> callback) { simulate(null, milliseconds, callback); }
	
	// Queues an input held for the given time; the callback runs at its end, before it is let go.
	void simulate(string held, int milliseconds, Func<Matcher> callback)
	{
		simulations.Add(new Simulation { held = held, milliseconds = milliseconds, callback = callback });
	}
	
	public string specResults()
	{
		return (failCount > 0 ? "FAIL: " : "PASS: ") + specs.Count + " specs, " + failCount + " failures, "
			+ specs.Count(s => s.body == null) + " pending, " + Time.time + " secs.";
	}
	
	internal static void fail(string text)
	{
		failed = true;
		failedExpectations.Push(string.Join(" > ", running.path.Select(b => b.name)) + " > " + running.name + " > " + text);
	}
}
