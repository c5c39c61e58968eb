using UnityEngine;

// Holds the skybox material that the touch stages turn.
public class UnitySkyMat : MonoBehaviour {
	public static Material customSkybox;
}
