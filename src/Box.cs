using UnityEngine;

// The box of the test level hides while the key "h" is held.
public class Box : MonoBehaviour
{
	void Update()
	{
		if (Gunpowder.Input.GetKey("h"))
			renderer.enabled = false;
	}
}
