/*
 * Part of Title: a left click in the bottom-right corner loads the Stage scene, whether or not the
 * right button is held.
 */
using UnityEngine;

public partial class Title : MonoBehaviour {
	
	public void Update () {
		if(Input.GetMouseButtonDown(0)
		&& !Input.GetMouseButton(1)
		&& Input.mousePosition.x >= Screen.width * 0.71
		&& Input.mousePosition.y <= Screen.height * 0.15){
			Application.LoadLevel("Stage");
		}
		else if(Input.GetMouseButtonDown(0)
		&& Input.GetMouseButton(1)
		&& Input.mousePosition.x >= Screen.width * 0.71
		&& Input.mousePosition.y <= Screen.height * 0.15){
			Application.LoadLevel("Stage");
			
		}
	}
}
