[System.Serializable]
public class Qube_Status : UnityEngine.MonoBehaviour
{
	public int Type = 0;
	public bool IsNearEXQube = false;
	public Vec2Int CurrentPosition;
	public UnityEngine.Vector3 CurrentRotation = UnityEngine.Vector3.zero;
	public UnityEngine.Vector3 CurrentRotateAxis = UnityEngine.Vector3.zero;
	public bool Falling = false;
	public float FallDy = -40;
	public bool IsGrounded = false;
	public UnityEngine.Transform Entity;
	public virtual void Awake()
	{
		Entity = this.transform;
		CurrentRotateAxis = new UnityEngine.Vector3(Entity.position.x, (_root.PosYQube - 2.5f), (Entity.position.z - 2.5f) );
		CurrentRotation = UnityEngine.Vector3.zero;
	}
	public virtual void FixedUpdate()
	{
		if (IsGrounded == false)
		{
			float newY = Entity.position.y - 100 * UnityEngine.Time.deltaTime;
			UnityEngine.Vector3 position = Entity.position;
			position.y = newY;
			Entity.position = position;
			
			if (!(Entity.position.y > _root.PosYQube))
			{
				float groundY = _root.PosYQube;
				UnityEngine.Vector3 groundPosition = Entity.position;
				groundPosition.y = groundY;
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
			Entity.RotateAround(CurrentRotateAxis, UnityEngine.Vector3.right, QubeRotateAmount);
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
			CurrentPosition.y = (CurrentPosition.y + 1);
			CurrentRotation.x -= 90;
			
			if (!(CurrentRotation.x > -360))
			{
				CurrentRotation.x = (CurrentRotation.x + 360);
			}
			
			Entity.position = _root.CellToPos(CurrentPosition.x, _root.PosYQube, CurrentPosition.y);
			Entity.eulerAngles = CurrentRotation;
			CurrentRotateAxis.z = (CurrentRotateAxis.z - 5);
			result = ((CurrentPosition.y < StageLength) ? 0 : 1);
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
			FallDy *= 1.1f;
			float newY = Entity.position.y + FallDy * UnityEngine.Time.deltaTime;
			UnityEngine.Vector3 position = Entity.position;
			position.y = newY;
			Entity.position = position;
			if (Entity.position.y >= 20)
			{
				result = 0;
			}
			else
			{
				UnityEngine.Object.Destroy(this.gameObject);
				result = 1;
			}
		}

		return result;
	}
	public virtual void DestroyQube()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}
	public virtual void Main()
	{
	}
}
