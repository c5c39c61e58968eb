using UnityEngine;

// The touch stages' floor panel: it turns on when the hand enters it.
public class Panel : MonoBehaviour {
	public bool panelIsActive = false;

	void OnTriggerEnter(Collider col) {
		if (col.gameObject.name == "hand")
			panelIsActive = true;
	}
}
