/*
 * Builds a self-test suite for the Gunpowder spec framework. run() declares a tree of describe,
 * context and it blocks as delegates, covering result reporting, the matchers, the input and
 * timing helpers, scene resetting, and beforeEach/afterEach hooks. Several specs fail on purpose
 * and then undo that by popping failedExpectations or lowering failCount. The shared counters must
 * be corrected inside the same spec. Specs that read the summary through specResults() depend on
 * the specs declared before them having already run.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

[Serializable]
public class Specs : Gunpowder
{
	// Always make a constructor!
	public Specs() {}
		
	// The magic happens in here -- the "gunpowder" method runs *all* of your tests
	// and gives you the results.
	
	// Changing this requires far more work than it would in something like Ruby where you
	// have closures. But...oh well!
	public override void run()
	{
		// The root name "gunpowder" becomes the first segment of every failure path, as the
		// messages checked in the expectations block show.
		describe("gunpowder", new Action(delegate()
		{
			// Registered at the top level, so the scene is reloaded before every spec below. The
			// position, visibility and reset specs assume that box, ball and player start from
			// their scene state each time.
			beforeEach(new Action(delegate() { loadScene("test"); }));
					
			describe("test results", new Action(delegate()
			{
				// Testing passing tests
				context("no test failures", new Action(delegate()
				{
					it("passes the test", new Func<Matcher>(() => expect(1).toEqual(1)));
					
					it("shows the right output", new Action(delegate()
					{
						// The (.+) groups accept any spec count and elapsed time. "2 pending"
						// matches the two specs in the pending specs block, and "0 failures" holds
						// only while earlier deliberate failures have been undone.
						Match m = Regex.Match(specResults(), "PASS: (.+) specs, 0 failures, 2 pending, (.+) secs.");
						expect(m.Success).toBeTruthy();
					}));
				}));
				
				// Testing failing tests
				context("test failures", new Action(delegate()
				{
					it("does not pass the test", new Action(delegate()
					{
						expect(5).toEqual(1);
						
						// Fix up the fact that we actually failed the test to not break the actual test suite.
						failedExpectations.Pop();
					}));
					
					// Relies on the failing spec above having just raised failCount to 1. The
					// counter is lowered only after the summary is checked, so moving that
					// decrement earlier would break the regex.
					it("shows the right output", new Action(delegate()
					{
						Match m = Regex.Match(specResults(), "FAIL: (.+) specs, 1 failures, 2 pending, (.+) secs.");
						expect(m.Success).toBeTruthy();
						
						// We ran a test that failed, but it was just a test for the specs, not part of the suite. Fix the failure counter.
						failCount = failCount - 1;
					}));
				}));
				
				// Test the ability of the test framework to fail -- nested tests
				describe("expectations", new Action(delegate()
				{
					// This failure and the nested one below are left in place on purpose, so the
					// next spec can inspect their messages.
					it("fails", new Func<Matcher>(() => expect(false).toBeTruthy()));
					
					context("another failure", new Action(() => it("fails again", new Func<Matcher>(() => expect(true).toBeFalsy()))));

					it("generates the correct error for the above tests", new Action(delegate()
					{
						// failedExpectations is popped like a stack, so the later nested failure
						// comes out first. Each message joins the block names with " > " and ends
						// with "expected <value> to be <matcher>", with booleans printed as
						// True/False.
						expect(failedExpectations.Pop()).toEqual("gunpowder > test results > expectations > another failure > fails again > expected True to be falsy");
						expect(failedExpectations.Pop()).toEqual("gunpowder > test results > expectations > fails > expected False to be truthy");
						
						// Undoes the two deliberate failures from "fails" and "fails again".
						failCount = failCount - 2;
					}));
				}));
			}));
			
			// Testing defunct/undefined specs
			describe("pending specs", new Action(delegate()
			{
				// 'it' with no argument == undefined spec
				it("will test something");
				
				// 'xit' takes a block and will show that the given spec is defunct/needs to be fixed
				xit("is failing", new Action(() => expect(match(1).toEqual(5)).toPass()));
			}));
			
			// Checking all the matchers we have set up
			describe("matchers", new Action(delegate()
			{
				// Changing this requires far more work than it would in something like Ruby where you
				// have closures. But...oh well!
			
				// Strict comparisons
				describe("toBeTruthy", new Action(delegate()
				{
					// Matcher specs wrap the value in match(...) and assert the outcome with
					// toPass/toFail. Their expected failures need no failCount correction, unlike
					// the expect(...) failures above.
					it("is true", new Action(delegate()
					{
						expect(match(true).toBeTruthy()).toPass();
						expect(match(false).toBeTruthy()).toFail();
					}));
					
					it("is not true", new Action(delegate()
					{
						// not() inverts the matcher, so false passes and true fails.
						expect(match(false).not().toBeTruthy()).toPass();
						expect(match(true).not().toBeTruthy()).toFail();
					}));
				}));
				
				describe("toBeFalsy", new Action(delegate()
				{
					it("is false", new Action(delegate()
					{
						expect(match(false).toBeFalsy()).toPass();
						expect(match(true).toBeFalsy()).toFail();
					}));
					
					it("is not false", new Action(delegate()
					{
						expect(match(true).not().toBeFalsy()).toPass();
						expect(match(false).not().toBeFalsy()).toFail();
					}));
				}));
				
				describe("toExist", new Action(delegate()
				{
					it("is null", new Action(delegate()
					{
						// Null exists only in the negated form, so match(null).toExist() must
						// fail.
						expect(match(null).not().toExist()).toPass();
						expect(match(null).toExist()).toFail();
					}));
					
					it("exists in scene", new Action(delegate()
					{
						// Depends on the "test" scene containing an object named box, found
						// through the find helper.
						expect(match(find("box")).toExist()).toPass();
						expect(match(find("box")).not().toExist()).toFail();
					}));
				}));
				
				// Universal equality test
				describe("toEqual", new Action(delegate()
				{
					it("equals", new Action(delegate()
					{
						expect(match(1).toEqual(1)).toPass();
						expect(match(1).toEqual(3)).toFail();
					}));
					
					it("does not equal", new Action(delegate()				
					{
						expect(match(3).not().toEqual(1)).toPass();
						expect(match(1).not().toEqual(1)).toFail();			
					}));
				}));
				
				describe("toHavePosition", new Action(delegate()
				{
					it("has the correct position", new Action(delegate()
					{					
						// The position is forced to (1, 2, 3) first, so the match compares against
						// a known value. The reversed (3, 2, 1) must fail.
						GameObject go = find("box").gameObject();
						Vector3 v = new Vector3(1, 2, 3);
						go.transform.position = v;
						
						expect(match(find("box")).toHavePosition(1, 2, 3)).toPass();
						expect(match(find("box")).toHavePosition(3, 2, 1)).toFail();
					}));
					
					it("does not have the correct position", new Action(delegate()					
					{
						GameObject go1 = find("box").gameObject();
						Vector3 v1 = new Vector3(1, 2, 3);
						go1.transform.position = v1;
						
						expect(match(find("box")).not().toHavePosition(3, 2, 1)).toPass();
						expect(match(find("box")).not().toHavePosition(1, 2, 3)).toFail();
					}));
				}));
				
				describe("toBeVisible", new Action(delegate()
				{
					it("is visible", new Action(delegate()
					{
						GameObject go1 = find("ball").gameObject();
						// Visibility is switched here through renderer.enabled on the same object
						// before each check. toBeVisible is expected to follow that flag.
						go1.renderer.enabled = true;
						expect(match(find("ball")).toBeVisible()).toPass();
						
						GameObject go2 = find("ball").gameObject();
						go2.renderer.enabled = false;
						expect(match(find("ball")).toBeVisible()).toFail();
					}));
					
					it("is not visible", new Action(delegate()
					{
						GameObject go1 = find("ball").gameObject();
						go1.renderer.enabled = false;
						expect(match(find("ball")).not().toBeVisible()).toPass();
						
						GameObject go2 = find("ball").gameObject();
						go2.renderer.enabled = true;
						expect(match(find("ball")).not().toBeVisible()).toFail();
					}));
				}));
				
				describe("toBeHidden", new Action(delegate()
				{
					it("is hidden", new Action(delegate()
					{
						// toBeHidden is exercised as the mirror of toBeVisible, using box instead
						// of ball.
						GameObject go1 = find("box").gameObject();
						go1.renderer.enabled = false;
						expect(match(find("box")).toBeHidden()).toPass();
						
						GameObject go2 = find("box").gameObject();
						go2.renderer.enabled = true;
						expect(match(find("box")).toBeHidden()).toFail();
					}));
					
					it("is not hidden", new Action(delegate()
					{
						GameObject go1 = find("box").gameObject();
						go1.renderer.enabled = true;
						expect(match(find("box")).not().toBeHidden()).toPass();
						
						GameObject go2 = find("box").gameObject();
						go2.renderer.enabled = false;
						expect(match(find("box")).not().toBeHidden()).toFail();
					}));
				}));
			}));
			
			// Testing helper methods -- find, move, pressButton/Key, moveTo
			describe("helpers", new Action(delegate()
			{
				describe("find", new Action(delegate()
				{
					it("can find the game object", new Action(delegate()
					{
						// The wrapper returned by find is expected to compare equal to the scene
						// object of the same name and unequal to a different one.
						expect(match(find("box")).toEqual(GameObject.Find("box"))).toPass();
						expect(match(find("box")).toEqual(GameObject.Find("ball"))).toFail();
					}));
				}));
				
				describe("move", new Action(delegate()
				{
					// The expected positions sit 0.5 apart around (1.6, 0.5, -13). Forward and
					// backward give x 2.1 and 1.1, and right and left give z -12.5 and -13.5,
					// after each 100 move.
					it("moves forward", new Action(() => move("forward", 100, new Func<Matcher>(() => expect(find("player")).toHavePosition(2.1f, 0.5f, -13f, 0.5f)))));
					it("moves backwards", new Action(() => move("backward", 100, new Func<Matcher>(() => expect(find("player")).toHavePosition(1.1f, 0.5f, -13f, 0.5f)))));
					it("moves right", new Action(() => move("right", 100, new Func<Matcher>(() => expect(find("player")).toHavePosition(1.6f, 0.5f, -12.5f, 0.5f)))));
					it("moves left", new Action(() => move("left", 100, new Func<Matcher>(() => expect(find("player")).toHavePosition(1.6f, 0.5f, -13.5f, 0.5f)))));
					// The second expected position (1.1, 0.5, -13.5) combines the backward x with
					// the left z. This shows the second move starts where the first ended, with no
					// scene reload between them inside one spec.
					it("can run multiple movements in a single spec", new Action(delegate()
					{
						move("backward", 100, new Func<Matcher>(() => expect(find("player")).toHavePosition(1.1f, 0.5f, -13f, 0.5f)));
						move("left", 100, new Func<Matcher>(() => expect(find("player")).toHavePosition(1.1f, 0.5f, -13.5f, 0.5f)));
					}));
				}));
				
				describe("pressButton", new Action(delegate()
				{
					it("presses the \"control\" button", new Action(delegate()
					{
						// Precondition check: the ball must be visible before "Fire1" is pressed,
						// and hidden when the callback runs after 500.
						expect(find("ball")).toBeVisible();
						pressButton("Fire1", 500, new Func<Matcher>(() => expect(find("ball")).toBeHidden()));	
					}));
				}));

				describe("pressKey", new Action(delegate()
				{
					it("presses the \"control\" key", new Action(delegate()
					{
						expect(find("box")).toBeVisible();
						// Same pattern as pressButton, using key "h" on the box.
						pressKey("h", 500, new Func<Matcher>(() => expect(find("box")).toBeHidden()));	
					}));
				}));
				
				describe("moveTo", new Action(delegate()
				{
					it("moves the object to the correct location", new Action(delegate()
					{
						// moveTo is checked one axis at a time against the exact coordinates
						// passed.
						find("ball").moveTo(0, 3, 2);
						expect(find("ball").gameObject().transform.position.x).toEqual(0);
						expect(find("ball").gameObject().transform.position.y).toEqual(3);
						expect(find("ball").gameObject().transform.position.z).toEqual(2);
					}));
				}));
				
				describe("waits", new Action(delegate()
				{
					it("waits the specified time then runs the callback", new Action(delegate()
					{
						// Within this spec, adding a Rigidbody to the cylinder is the only change
						// between the plane being visible now and hidden when the waits(300, ...)
						// callback runs.
						find("cylinder").gameObject().AddComponent(typeof(Rigidbody));
						expect(find("plane")).toBeVisible();
						waits(300, new Func<Matcher>(() => expect(find("plane")).toBeHidden()));
					}));
				}));
			}));
			
			// Test loading scenes over the course of the execution of specs
			describe("resetting the scene", new Action(delegate()
			{
				context("a spec finishes", new Action(delegate()
				{
					// Captured when the context body runs, before its specs. Vector3 is a struct,
					// so these are copies that later moves cannot change.
					var boxPosition = find("box").gameObject().transform.position; 
					var ballPosition = find("ball").gameObject().transform.position;
					
					it("moves the objects", new Action(delegate()
					{
						// Moves both objects away from their captured positions. The next spec
						// passes only if the scene is reloaded between specs.
						find("box").moveTo(5, 5, 5);
						find("ball").moveTo(3, 3, 3);
					}));
					
					it("resets the objects", new Action(delegate()
					{
						expect(find("box")).toHavePosition(boxPosition.x, boxPosition.y, boxPosition.z);
						expect(find("ball")).toHavePosition(ballPosition.x, ballPosition.y, ballPosition.z);
					}));
				}));
			}));
			
			// Test beforeEach and afterEach
			describe("beforeEach", new Action(delegate()
			{
				// The hooks and specs share this local through their closures, so its value
				// carries over from spec to spec.
				int count = 0;
				beforeEach(new Func<int>(() => count++));
				
				// First spec: the hook runs once, so count goes 0 to 1.
				it("increments the number", new Func<Matcher>(() => expect(count).toEqual(1)));				
				// count == 1 here
				
				describe("nested beforeEach", new Action(delegate()
				{
					beforeEach(new Func<int>(() => count--));
					
					// The outer ++ and the inner -- both run, so count goes 1 to 2 to 1.
					it("increments and decrements the number", new Func<Matcher>(() => expect(count).toEqual(1)));
					// count == 1 here
				}));
				
				// count == 1 here
				
				it("increments the number again", new Func<Matcher>(() => expect(count).toEqual(2)));
				// Outer-only hooks again: the previous spec left 2, and this one raises it to 3.
				it("increments the number yet again", new Func<Matcher>(() => expect(count).toEqual(3)));
			}));
			
			describe("afterEach", new Action(delegate()
			{
				// afterEach runs after a spec, so each spec sees the count left by the previous
				// spec's hooks.
				int count = 3;
				afterEach(new Func<int>(() => count--));
				
				it("does not change the number", new Func<Matcher>(() => expect(count).toEqual(3)));
				// count == 3 here
				
				describe("nested afterEach", new Action(delegate()
				{
					afterEach(new Func<int>(() => count++));
					
					// The previous spec saw 3 and its hook lowered count to 2. Here the inner ++
					// and the outer -- cancel each other, so both nested specs see 2.
					it("decrements the number", new Func<Matcher>(() => expect(count).toEqual(2)));					
					it("increments and decrements the number", new Func<Matcher>(() => expect(count).toEqual(2)));					
					// count == 2 here
				}));
				
				// count == 2 here
				
				it("decrements the number again", new Func<Matcher>(() => expect(count).toEqual(2)));
				// The spec before this one saw 2 and its outer hook lowered count to 1.
				it("decrements the number yet again", new Func<Matcher>(() => expect(count).toEqual(1)));
			}));
		}));
	}
	
	// Void main()? Oh my!
	public override void Main()
	{
		
	}
}
