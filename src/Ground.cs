using UnityEngine;

// The plane of the test level hides when something collides with it.
public class Ground : MonoBehaviour
{
	void OnCollisionEnter()
	{
		renderer.enabled = false;
	}
}
