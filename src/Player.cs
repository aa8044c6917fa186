using UnityEngine;

// The player of the test level walks along x with Vertical and along z with Horizontal.
public class Player : MonoBehaviour
{
	public float speed = 5;
	
	void Update()
	{
		transform.position += new Vector3(Gunpowder.Input.GetAxis("Vertical"), 0, Gunpowder.Input.GetAxis("Horizontal")) * speed * Time.deltaTime;
	}
}
