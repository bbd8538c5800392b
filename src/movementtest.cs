/*
 * Sets the Rigidbody2D velocity directly from the Horizontal and Vertical axes, scaled by 5 on
 * each axis.
 */
using UnityEngine;

public class movementtest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	
	void FixedUpdate () 
	{
		
		float moveHorizontal = Input.GetAxis ("Horizontal");
		
		float moveVertical = Input.GetAxis ("Vertical");
		

		rigidbody2D.velocity = new Vector2 (moveHorizontal * 5f, moveVertical *5f);

	}
}
