using UnityEngine;

// The touch stages' message board: shows tx_Info[number] on its GUITexture.
public class Information : MonoBehaviour {
	public int number = 0;
	public Texture2D[] tx_Info = new Texture2D[14];

	void Update() {
		GetComponent<GUITexture>().texture = tx_Info[number];
	}
}
