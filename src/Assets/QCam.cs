using UnityEngine;

// The touch stages' camera rig, carried along the conveyor at its speed.
public class QCam : MonoBehaviour {
	public Transform CameraRig;
	public float NormalSpeed = 1f;
	public float FastSpeed = 3f;
	public float ConveyorSpeed = 1f;

	void Update() {
		CameraRig.position += new Vector3(0, 0, ConveyorSpeed) * Time.deltaTime;
	}

	public void ChangeConveyorSpeed() {
		ConveyorSpeed = (ConveyorSpeed == NormalSpeed) ? FastSpeed : NormalSpeed;
	}
}
