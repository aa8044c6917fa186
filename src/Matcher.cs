/*
 * Checks one value for a spec: each matcher computes a pass flag, check inverts it after not() and
 * keeps a description, and a matcher from expect reports its failure through Gunpowder.fail. A
 * matcher from match keeps only its failed flag, for toPass or toFail on another matcher to read.
 * A Selector is resolved to its GameObject once, when the matcher is made.
 */
using UnityEngine;
using System;

// What expect and match return. Only expect's matchers record their failures.
public class Matcher
{
	object actual;
	bool negated, record;
	string text;
	bool failed;
	
	public Matcher(object actual, bool record)
	{
		this.actual = actual is Selector ? ((Selector)actual).gameObject() : actual;
		this.record = record;
	}
	
	public Matcher not()
	{
		negated = !negated;
		return this;
	}
	
	Matcher check(bool pass, string expectation)
	{
		text = actual + (negated ? " not" : "") + " to " + expectation;
		// This fails when pass equals negated: a false check fails plainly, and a true one fails
		// under not().
		failed = pass == negated;
		if (failed && record)
			Gunpowder.fail("expected " + text);
		return this;
	}
	
	public Matcher toBeTruthy() { return check(actual != null && !false.Equals(actual), "be truthy"); }
	public Matcher toBeFalsy() { return check(actual == null || false.Equals(actual), "be falsy"); }
	public Matcher toExist() { return check(actual != null, "exist"); }
	
	public Matcher toEqual(object expected)
	{
		// With this, 2 and 2f compare as doubles and match, where Equals on the boxed int and
		// float would not.
		bool numbers = number(actual) && number(expected);
		return check(numbers ? Convert.ToDouble(actual) == Convert.ToDouble(expected) : Equals(actual, expected), "equal " + expected);
	}
	
	public Matcher toHavePosition(float x, float y, float z, float within = 0)
	{
		Vector3 position = new Vector3(x, y, z);
		return check(Vector3.Distance(((GameObject)actual).transform.position, position) <= within, "have position " + position);
	}
	
	public Matcher toBeVisible() { return check(((GameObject)actual).renderer.enabled, "be visible"); }
	public Matcher toBeHidden() { return check(!((GameObject)actual).renderer.enabled, "be hidden"); }
	
	// For a matcher made by match: whether it passed or failed
	public Matcher toPass() { return check(!((Matcher)actual).failed, "pass"); }
	public Matcher toFail() { return check(((Matcher)actual).failed, "fail"); }
	
	public override string ToString()
	{
		return "(" + text + ")";
	}
	
	static bool number(object o)
	{
		return o is int || o is float || o is double;
	}
}
