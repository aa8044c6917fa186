using UnityEngine;

// The ball of the test level hides while Fire1 is held.
public class Ball : MonoBehaviour
{
	void Update()
	{
		if (Gunpowder.Input.GetButton("Fire1"))
			renderer.enabled = false;
	}
}
