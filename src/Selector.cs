using UnityEngine;

// What find returns: the level's object of that name, looked up on every call.
public class Selector
{
	string name;
	
	public Selector(string name)
	{
		this.name = name;
	}
	
	public GameObject gameObject()
	{
		return GameObject.Find(name);
	}
	
	public void moveTo(float x, float y, float z)
	{
		gameObject().transform.position = new Vector3(x, y, z);
	}
}
