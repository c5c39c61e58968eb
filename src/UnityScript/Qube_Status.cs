/*
 * A cube that drops to the ground height on each physics step, rolls forward one row by turning
 * around a pivot, then snaps to its next grid cell. When flagged Falling, it instead sinks with
 * growing speed until it destroys itself. RotateEntity and CorrectEntityPosition do nothing for a
 * falling cube, and CorrectEntityPosition reports 1 once the cube's row reaches the stage length.
 */
using UnityEngine;

[System.Serializable]
public class Qube_Status : MonoBehaviour
{
	public int Type = 0;
	public bool IsNearEXQube = false;
	public Vec2Int CurrentPosition;
	public Vector3 CurrentRotation = Vector3.zero;
	public Vector3 CurrentRotateAxis = Vector3.zero;
	public bool Falling = false;
	public float FallDy = -40;
	public bool IsGrounded = false;
	public Transform Entity;
	public virtual void Awake()
	{
		Entity = transform;
		// The pivot sits 2.5 below the ground height and 2.5 toward -z, which is half of the
		// 5-unit row step that CorrectEntityPosition later moves it by.
		CurrentRotateAxis = new Vector3(Entity.position.x, _root.PosYQube - 2.5f, Entity.position.z - 2.5f);
		CurrentRotation = Vector3.zero;
	}
	public virtual void FixedUpdate()
	{
		if (IsGrounded == false)
		{
			Vector3 position = Entity.position;
			position.y -= 100 * Time.deltaTime;
			Entity.position = position;
			
			if (Entity.position.y <= _root.PosYQube)
			{
				Vector3 groundPosition = Entity.position;
				groundPosition.y = _root.PosYQube;
				Entity.position = groundPosition;
				
				IsGrounded = true;
			}
		}
	}
	public virtual void SetCurrentPosition(Vec2Int cp)
	{
		CurrentPosition = cp;
	}
	public virtual int RotateEntity(float QubeRotateAmount)
	{
		int result;
		if (Falling)
		{
			result = 1;
		}
		else
		{
			Entity.RotateAround(CurrentRotateAxis, Vector3.right, QubeRotateAmount);
			result = 0;
		}

		return result;
	}
	public virtual int CorrectEntityPosition(int StageLength)
	{
		int result;
		if (Falling)
		{
			result = 0;
		}
		else
		{
			CurrentPosition.y++;
			// Setting the angle to an exact multiple of 90 discards drift from the small
			// incremental rotations; for example, -270 minus 90 gives -360, which wraps to 0.
			CurrentRotation.x -= 90;
			
			if (CurrentRotation.x <= -360)
			{
				CurrentRotation.x += 360;
			}
			
			Entity.position = _root.CellToPos(CurrentPosition.x, _root.PosYQube, CurrentPosition.y);
			Entity.eulerAngles = CurrentRotation;
			CurrentRotateAxis.z -= 5;
			result = (CurrentPosition.y < StageLength) ? 0 : 1;
		}

		return result;
	}
	public virtual int FallDown()
	{
		int result;
		if (Falling == false)
		{
			result = 0;
		}
		else
		{
			// The speed grows 10% per call: -40 becomes -44, then -48.4. Once the height drops
			// below 20, the cube is destroyed and 1 is returned.
			FallDy *= 1.1f;
			Vector3 position = Entity.position;
			position.y += FallDy * Time.deltaTime;
			Entity.position = position;
			if (Entity.position.y >= 20)
			{
				result = 0;
			}
			else
			{
				Destroy(gameObject);
				result = 1;
			}
		}

		return result;
	}
	public virtual void DestroyQube()
	{
		Destroy(gameObject);
	}
	public virtual void Main()
	{
	}
}
