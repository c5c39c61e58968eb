/*
 * Drives the player's CharacterController from input in FixedUpdate, plays step sounds and
 * animations, and passes Detonate and Explode presses to World_Status. While isMovable is false,
 * it instead runs a scripted roll, then hands control back and updates the world's limits.
 * Dropping below y 149 ends the game once, starting World_Status.GameOver and a falling coroutine.
 * Main fills Entity and WStatus, which FixedUpdate uses.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Player/Widget'sController")]
public class Widget_Controller : MonoBehaviour
{
	public double rollSpeed = 18;
	public double gravity = 40.0f;
	public double rotateSpeed = 4.0f;
	public float dashAnimationSpeed = 3;
	
	public float wheelSpeed = 0.2f;

	private Vector3 moveDirection = Vector3.zero;
	private Vector3 rotateDirection = Vector3.zero;
	private int isMoving;
	private float ROOT2 = Mathf.Sqrt(2);
	
	private int DetonateKey;
	private int ExplodeKey;
	
	public bool isMovable = true;
	public bool IsGameOver;
	
	public float TargetPosition = 0.0f;
	
	public CharacterController Entity;
	public Transform World;
	public World_Status WStatus;
	
	//Step sound
	private int CurrentStep;
	private float StepCount = 0.1f;
	
	public int InvertVertical = 0;
	public virtual void Start()
	{
		animation["idle"].layer = 0;
  		animation["idle"].speed = 2.0f;
		
  		animation["dash"].layer = 1;
  		animation["dash"].speed = dashAnimationSpeed;
		
		animation.Stop();
		
		animation.Play("idle");
	}
	
  	public virtual void FixedUpdate()
	{
		if(IsGameOver)
			return;
		if(!isMovable)
		{
			Input.ResetInputAxes();
			// A value of 0 means no roll is pending; otherwise the player rolls toward negative z
			// until passing it, which resets it to 0 and returns control.
			if(TargetPosition != 0)
			{
				if(Entity.isGrounded)
				{
					moveDirection = new Vector3(0, 0, -1.0f);
					moveDirection *= (float)rollSpeed;
					animation.CrossFade("dash", 0.1f);
					Quaternion RotTemp = Quaternion.LookRotation(moveDirection);
					transform.rotation = Quaternion.Slerp (transform.rotation, RotTemp, 30 * Time.deltaTime);
				}
				else
					moveDirection.y= moveDirection.y - (float)gravity * Time.deltaTime;

				Entity.Move(moveDirection*Time.deltaTime);
				if(transform.position.z < TargetPosition)
				{
					TargetPosition = 0;
					isMovable = true;
					
					WStatus.SetWallUntilCreateMountain();
					WStatus.SetNewPosMaxZ();
				}
			}
		}
		else
		{
			if(Entity.isGrounded)
			{
				float x = Input.GetAxis("Horizontal");
		   		float y = Input.GetAxis("Vertical");
				if(InvertVertical != 0)
					y *= (-1);
				
				if(x != 0 && y != 0)
				{
					// Diagonal input is divided by sqrt 2, so full x and y give length 1 instead
					// of about 1.41.
					x = x / ROOT2;
					y = y / ROOT2;
				}
				moveDirection = new Vector3(x,0, y);
			   	moveDirection *= (float)rollSpeed;
				// isMoving counts consecutive steps with input and drops to 0 without it; IsMoving
				// only tests it for non-zero.
				isMoving = (x != 0 || y != 0) ? ++isMoving : 0;
		   		if(isMoving != 0)
				{
					animation.CrossFade("dash", 0.1f);
					Quaternion TRotation = Quaternion.LookRotation(moveDirection);
			  		transform.rotation = Quaternion.Slerp (transform.rotation, TRotation, 30 * Time.deltaTime);
					
					// While moving, a step sound plays every 0.1 seconds, alternating PlaySE ids
					// 11 and 10 as CurrentStep toggles between 0 and 1.
					StepCount -= Time.deltaTime;
					if(StepCount < 0)
					{
						StepCount += 0.1f;
						WStatus.Sound.PlaySE((CurrentStep == 0) ? 11 : 10 );
						CurrentStep ^= 1;
					}
				}
				else
				{
					animation.Blend("dash", 0, 0.2f);
					animation.CrossFade("idle", 0.2f);
				}
				
				//Detonate Settings
				if(Input.GetButton("Detonate"))
					DetonateKey ++;
				else
					DetonateKey = 0;
				
				// The press counters make SetBomb and ExplodeMine fire only on the first step a
				// button is held.
				if(DetonateKey == 1)
				{
					WStatus.SetBomb();
				}
				
				//Explode Settings
				if(Input.GetButton("Explode"))
					ExplodeKey ++;
				else
					ExplodeKey = 0;
				
				if(ExplodeKey == 1)
				{
					WStatus.ExplodeMine();
				}
				// Holding Detonate while Explode has been held for more than 30 fixed steps calls
				// AwakeMine on every such step.
				if(DetonateKey != 0 && ExplodeKey > 30)
				{
					WStatus.AwakeMine();
				}
			}
			else
				moveDirection.y= moveDirection.y - (float)gravity * Time.deltaTime;
			
			// In the air, moveDirection keeps its last horizontal speed while gravity grows its
			// downward y each step.
			Entity.Move(moveDirection*Time.deltaTime);
		}
		// IsGameOver makes later FixedUpdate calls return at once, so this block runs only once.
		if(transform.position.y < 149)
		{
			IsGameOver = true;
			animation.Stop();
			animation.Play("fall");
			
			Vector3 TempPos = transform.position;
			
			TempPos.z += 1.5f;
			
			transform.position = TempPos;
			
			Quaternion t = transform.rotation;
			
			t.eulerAngles = new Vector3(-90, 0, 0);
			
			transform.rotation = t;
			
			isMovable = false;
			
			WStatus.StartCoroutine(WStatus.GameOver());
			
			StartCoroutine(GameOverChara());
		}
 	}
	
	public virtual System.Collections.IEnumerator GameOverChara ()
	{
		// Each axis spins at a random rate of -90 to 90 degrees per second; the loop drops 59
		// units per second and never ends on its own.
		Vector3 RotateRandomly = new Vector3(Random.value * 180 - 90, Random.value * 180 - 90, Random.value * 180 - 90);
		while(true)
		{
			Vector3 FallPos = transform.position;
			FallPos.y -= 59 * Time.deltaTime;
			transform.position = FallPos;
			transform.Rotate(RotateRandomly * Time.deltaTime);
			
			yield return null;
		}
	}
	
	
	public virtual bool IsMoving ()
	{
		//We use the variable isMoving to judge if player is moving.
		return (isMoving == 0)?false:true;
	}
	
	
	public virtual void Main ()
	{
		//Get the Components
    	Entity = GetComponent(typeof(CharacterController)) as CharacterController;
		WStatus = World.GetComponent(typeof(World_Status)) as World_Status;
	}
}
