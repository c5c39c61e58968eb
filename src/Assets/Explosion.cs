/*
 * Rises at 4 units per second until y reaches 3, tumbling by a fixed rotation every frame.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	
	private float ymax=3f;
	
	public void Update() {
		if(transform.position.y < ymax)
			transform.Translate(new Vector3(0, 4, 0) * Time.deltaTime);
		else
			transform.Translate(new Vector3(0, 0, 0));
		
		transform.Rotate(new Vector3(2, 3.5f, 2));
	}
}
