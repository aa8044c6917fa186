using UnityEngine;
using System;

// Plays Unity's part, as the editor's Play does: sets up the level "test" that Specs.cs loads, then plays it.
public static class Program
{
	public static int Main()
	{
		Application.levels["test"] = delegate()
		{
			add("plane", 0, 0, 0, typeof(Ground)).transform.localScale = new Vector3(40, 0, 40);
			add("box", 0, 0.5f, 0, typeof(Box));
			add("ball", -3, 0.5f, 0, typeof(Ball));
			add("player", 1.6f, 0.5f, -13, typeof(Player));
			// Just above the plane, so that it falls onto it once it has a Rigidbody
			add("cylinder", 3, 1.1f, 3, null).transform.localScale = new Vector3(1, 2, 1);
			add("SpecRunner", 0, 0, 0, typeof(Specs));
		};
		Application.play("test");
		return Gunpowder.failCount > 0 ? 1 : 0;
	}
	
	static GameObject add(string name, float x, float y, float z, Type script)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		if (script != null)
			go.AddComponent(script);
		return go;
	}
}
