/*
 * Positions the camera on its target each LateUpdate according to CameraMode: a damped follow, a
 * pulled-back fixed view, or a z-only approach. Init picks distance and height from the game mode
 * and stage in World, so it needs Awake to have found World first. The two coroutines set
 * LockCamera, which halts LateUpdate. The stage-start sweep clears it when done, while the
 * game-over view leaves it set.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Player/Smooth Follow Camera")]
public class Widget_Camera : MonoBehaviour
{
	public CAMERA_MODE CameraMode;
	public Transform target;
	
	public bool LockCamera;
	
	// The distance in the x-z plane to the target
	public double distance = 21.0f;
	// the height we want the camera to be above the target
	public double height = 26.0f;

	public float heightDamping = 10.0f;
	public float distanceDampingX = 7.0f;
	public float distanceDampingZ = 2.0f;

	public float distanceMaximumX = 20.0f;
	
	public float camChangeSpeed = 10.0f;
	public float camRotationSpeed = 10.0f;
	
	public Vector3 CAM_BACK_trans = new Vector3(150f, 166f, -180f);
	public Vector3 CAM_BACK_angle = new Vector3(31,344,0);
	
	public Vector3 CAM_STAGESTART_trans = new Vector3(174f, 159f, -65);
	public Vector3 CAM_STAGESTART_angle = new Vector3(25,302,0);
	
	public bool SuperNearMode;
	
	public World_Status World;
	
	public virtual void Awake ()
	{
		// Needs an object tagged GameWorld; without one FindWithTag returns null and this line
		// throws.
		World = GameObject.FindWithTag ("GameWorld").GetComponent(typeof(World_Status)) as World_Status;
	}
	
	public virtual void Init ()
	{
		// Time attack uses a much closer, lower view with faster z damping.
		if(World.User.GetGameMode() == GAME_MODE.TIMEATTACK)
		{
			distance = 6.3f;
			height = 1.4f;
			distanceDampingZ = 10.0f;
		}
		else if(World.CurrentStage > 5)
		{
			distance = 24;
			height = 28;
		}
		else
		{
			distance = 21;
			height = 26;
		}
	}

	public virtual void LateUpdate ()
	{
		if(LockCamera)
			return;
		float wantedHeight;
		float wantedRotationX;
		float wantedHeightZ;
		Quaternion wantedRotation = default(Quaternion);
		Vector3 CamPos;
		
		Vector3 Target;
		if(CameraMode == CAMERA_MODE.DEFAULT)
		{
			
			wantedHeight = target.position.y + (float)height;
			// Camera x follows only a scaled share of the target's offset from _root.PosX: the
			// offset is divided by X_Size*3.75 and multiplied by distanceMaximumX. With X_Size 8
			// (divisor 30) and distanceMaximumX 20, a 15-unit offset moves the camera 10 units.
			wantedRotationX = _root.PosX + (target.position.x - _root.PosX) / (World.X_Size * 5f / 2f * 1.5f) * distanceMaximumX;
			wantedHeightZ = (float)(target.position.z - distance );
			
			CamPos = transform.position;
			// Lerp with rate times deltaTime gives frame-rate-dependent smoothing; Mathf.Lerp
			// clamps the factor at 1, so a very long frame snaps straight to the goal.
			CamPos.x = Mathf.Lerp(CamPos.x, wantedRotationX, distanceDampingX * Time.deltaTime);
			CamPos.y = Mathf.Lerp(CamPos.y, wantedHeight, heightDamping * Time.deltaTime);
			CamPos.z = Mathf.Lerp(CamPos.z, wantedHeightZ, distanceDampingZ * Time.deltaTime);
			transform.position = CamPos;
			
			
			Target = target.position;
			Target.y +=3;
			wantedRotation = Quaternion.LookRotation(Target - transform.position);
		}
		else if(CameraMode == CAMERA_MODE.BACK)
		{
			//Camera move back
			CAM_BACK_trans.z = -180 - (World.Z_Size-20)*5;
			
			transform.position = Vector3.Lerp(transform.position, CAM_BACK_trans, camChangeSpeed*Time.deltaTime);
			
			wantedRotation.eulerAngles = CAM_BACK_angle;
			
		}
		else if(CameraMode == CAMERA_MODE.STAGEREADY)
		{
			wantedHeightZ = Mathf.Lerp(transform.position.z, (float)(target.position.z - distance ), distanceDampingZ * Time.deltaTime);
			
			CamPos = transform.position;
			CamPos.z = wantedHeightZ;
			transform.position = CamPos;
			
			Target = target.position;
			Target.y +=3;
			wantedRotation = Quaternion.LookRotation(Target - transform.position);
		}
		
		// Set the rotation to look the target
		transform.rotation = Quaternion.Slerp ( transform.rotation, wantedRotation, camRotationSpeed * Time.deltaTime);
	}

	public virtual System.Collections.IEnumerator MoveOfStageBeginning (int X_Size, int Row_Size)
	{
		LockCamera = true;
		
		// The sweep lasts 2 seconds plus 0.3 per row, so 10 rows give 5; ZMoveAmount carries the
		// look point from 2.5 before _root.PosZ to the target's z in that time.
		float Count = 2.0f + (Row_Size * 0.3f);
		
		transform.position = CAM_STAGESTART_trans;
		
		Quaternion t = transform.rotation;
		
		t.eulerAngles = CAM_STAGESTART_angle;
		
		transform.rotation = t;
		
		Vector3 TempTarget = new Vector3(target.position.x, target.position.y, (_root.PosZ - 2.5f));
		
		float ZMoveAmount = (target.position.z - TempTarget.z) / Count;
		
		while(true)
		{
			TempTarget.z += ZMoveAmount * Time.deltaTime;
			
			float targetHeight = (float)(TempTarget.y + height);
			float targetDistX = _root.PosX + (TempTarget.x - _root.PosX) / (X_Size * 5f / 2f * 1.5f) * distanceMaximumX;
			float targetDistZ = (float)(TempTarget.z - distance) ;
			
			// Count shrinks each frame, so rates rise near the end: at Count 2.5 the lerp rate is
			// 0.6 and the slerp rate 2.5, while at 3 or more they stay 0.2 and 2.0.
			float TempLerpSpeed = Count >= 3.0f ? 0.2f : 0.2f + (0.8f * (3.0f - Count));
			
			Vector3 CamPos = transform.position;
			CamPos.x = Mathf.Lerp(CamPos.x, targetDistX, TempLerpSpeed * Time.deltaTime);
			CamPos.y = Mathf.Lerp(CamPos.y, targetHeight, TempLerpSpeed * Time.deltaTime);
			CamPos.z = Mathf.Lerp(CamPos.z, targetDistZ, 10.0f * Time.deltaTime);
			transform.position = CamPos;
			
			float TempSLerpSpeed = Count >= 3.0f ? 2.0f : 2.0f + (3.0f - Count);
			
			Quaternion targetRotation = Quaternion.LookRotation(TempTarget - transform.position);
			
			transform.rotation = Quaternion.Slerp (transform.rotation, targetRotation, TempSLerpSpeed * Time.deltaTime);
			
			Count -= Time.deltaTime;
			
			if(Count < 0)
				break;
			
			yield return null;
		}
		
		LockCamera = false;
	}
	
	public virtual System.Collections.IEnumerator GameOverCamera ()
	{
		LockCamera = true;
		
		// Sets the camera 32 up and one unit behind the target, turned -90 about x; LockCamera
		// stays set after the wait.
		transform.position = new Vector3( target.position.x, 32f, target.position.z - 1 );
		Quaternion t = transform.rotation;
		
		t.eulerAngles = new Vector3(-90, 0, 0);
		
		transform.rotation = t;
		
		yield return new WaitForSeconds(5);
	}
	
	public virtual void Main ()
	{
	}
}
