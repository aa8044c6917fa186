// A stand-in for Unity, the host engine, which can't run here: only the members that the project calls.
// It plays fixed frames of simulated time and calls Unity's messages by name, as Unity does.
// Objects have box bounds the size of their scale; a Rigidbody falls until it touches one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		
		public static float Distance(Vector3 a, Vector3 b)
		{
			return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		}
		
		public override string ToString()
		{
			return FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
		}
	}
	
	public class Transform
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}
	
	public class Renderer
	{
		public bool enabled = true;
	}
	
	public class GameObject
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string name;
		public Transform transform = new Transform();
		public Renderer renderer = new Renderer();
		
		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
		}
		
		public static GameObject Find(string name)
		{
			return all.Find(go => go.name == name);
		}
		
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			c.send("Awake");
			return c;
		}
		
		public void SendMessage(string message)
		{
			foreach (Component c in components.ToArray())
				c.send(message);
		}
		
		public override string ToString()
		{
			return name;
		}
	}
	
	public class Component
	{
		public GameObject gameObject;
		internal bool started;
		
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		
		internal object send(string message)
		{
			MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Messages are invoked with no arguments, so only parameterless methods receive them
			// here, whereas Unity also calls handlers such as OnCollisionEnter(Collision) with an
			// argument.
			return m == null ? null : m.Invoke(this, null);
		}
	}
	
	public class MonoBehaviour : Component
	{
	}
	
	public class Rigidbody : Component
	{
		float speed;
		bool landed;
		
		void Update()
		{
			if (landed)
				return;
			speed += 9.81f * Time.deltaTime;
			transform.position += new Vector3(0, -speed * Time.deltaTime, 0);
			foreach (GameObject other in GameObject.all)
			{
				if (other != gameObject && touches(other))
				{
					// Once landed, the body stops moving for good and collides just once, whereas
					// Unity's Rigidbody keeps simulating and can raise further collisions.
					landed = true;
					gameObject.SendMessage("OnCollisionEnter");
					other.SendMessage("OnCollisionEnter");
				}
			}
		}
		
		bool touches(GameObject other)
		{
			Vector3 a = transform.position, b = other.transform.position, s = transform.localScale + other.transform.localScale;
			return Math.Abs(a.x - b.x) <= s.x / 2 && Math.Abs(a.y - b.y) <= s.y / 2 && Math.Abs(a.z - b.z) <= s.z / 2;
		}
	}
	
	public class WaitForSeconds
	{
		internal float until;
		
		public WaitForSeconds(float seconds)
		{
			until = Time.time + seconds;
		}
	}
	
	public static class Time
	{
		/// <summary>
		/// Each frame advances by a fixed 0.02 seconds of simulated time, while in Unity deltaTime
		/// is the measured length of the last frame.
		/// </summary>
		public static float time, deltaTime = 0.02f;
	}
	
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}
	
	// No input device here.
	public static class Input
	{
		public static float GetAxis(string name) { return 0; }
		public static bool GetButton(string name) { return false; }
		public static bool GetKey(string name) { return false; }
	}
	
	public static class Application
	{
		// How to set up each level, by name: the runner fills this in, as a scene file would.
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static string loading;
		static List<IEnumerator> routines = new List<IEnumerator>();
		
		public static void LoadLevel(string name)
		{
			loading = name;
		}
		
		// Plays a level, as the editor's Play does, until nothing is left running.
		public static void play(string level)
		{
			LoadLevel(level);
			while (loading != null || routines.Count > 0)
				frame();
		}
		
		static void frame()
		{
			if (loading != null)
			{
				GameObject.all.Clear();
				routines.Clear();
				Action setUp = levels[loading];
				loading = null;
				setUp();
			}
			Component[] components = GameObject.all.SelectMany(go => go.components).ToArray();
			foreach (Component c in components.Where(c => !c.started))
			{
				c.started = true;
				IEnumerator routine = c.send("Start") as IEnumerator;
				if (routine != null && routine.MoveNext())
					routines.Add(routine);
			}
			foreach (Component c in components)
				c.send("Update");
			foreach (IEnumerator routine in routines.ToArray())
			{
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				if ((wait == null || Time.time >= wait.until) && !routine.MoveNext())
					routines.Remove(routine);
			}
			Time.time += Time.deltaTime;
		}
	}
}
