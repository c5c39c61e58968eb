/*
 * Plays the ending scene. Start places this object and xQube at their source points. For the first
 * 24 seconds Update slides both toward their destinations, then hands this object to player input
 * through its CharacterController. A damped camera follows every frame. In parallel, ShowEnding
 * fades a timed series of captions, then counts a displayed IQ up to LastIQ and waits for the
 * Detonate button to load scene 0.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Widget_Ending : MonoBehaviour {

	public Vector3 Source_CIRNO = new Vector3(115, 130.7f, -1000);
	public Vector3 Source_QUBE = new Vector3(115, 127.2f, -1000);
	
	public Vector3 Distination_CIRNO = new Vector3(115, 130.7f, 114.8f);
	public Vector3 Distination_QUBE = new Vector3(115, 127.2f, 114.8f);
	
	public int LastIQ;
	public int FakeIQ = 0;
	
	public float Count;
	double rollSpeed = 18;
	double gravity = 40.0;
	double rotateSpeed = 4;
	float dashAnimationSpeed = 3;
	float wheelSpeed = 0.2f;
	
	Vector3 moveDirection = Vector3.zero;
	Vector3 rotateDirection = Vector3.zero;
	int isMoving;
	float ROOT2 = Mathf.Sqrt(2);
	int DetonateKey;
	int ExplodeKey;
	
	// Third Person Camera		
	public float camRotationSpeed = 10.0f;
	double distance = 10.0;
	double height = 10.0;
	float heightDamping = 10.0f;
	float distanceDampingX = 7.0f;
	float distanceDampingZ = 7.0f;
	
	public Transform xQube;
	public Transform MainCamera;
	public GameObject SoundObject;
	public Texture2D[] tx_numbig = new Texture2D[10];
	public GUITexture[] endGUI = new GUITexture[5];
	public GUITexture youriq;
	public GUITexture[] iqnum = new GUITexture[3];

	public UserData User;

	public CharacterController Entity;

	public virtual void Awake(){
		GameObject udata = GameObject.FindWithTag("UserData");
		if(udata){
			User = (UserData)udata.GetComponent(typeof(UserData));
			// LastIQ comes from the UserData-tagged object when one exists, else it defaults to
			// 120.
			LastIQ =(int)User.IQ;
		}
		else{
			LastIQ = 120;
		}
	}

    public virtual void Start(){
	
		animation["idle"].layer = 0;
		animation["idle"].speed = 2.0f;
		// Dash sits on a higher layer than idle, so crossfading to it overrides idle.
		animation["dash"].layer = 1;
		animation["dash"].speed = dashAnimationSpeed;
		
		animation.Stop();
		animation.Play("idle");
		transform.position = Source_CIRNO;
		xQube.position = Source_QUBE;
		StartCoroutine(ShowEnding());
	}
	
	public virtual void Update () {
				Count += Time.deltaTime;
				if(Count < 24.0f){
					// The interpolation factor runs from 0 to 1 over 24 seconds. At Count 12 both
					// objects are halfway, with z at -442.6.
					transform.position = Vector3.Lerp(Source_CIRNO, Distination_CIRNO, Count / 24.0f);
					xQube.position = Vector3.Lerp(Source_QUBE, Distination_QUBE, Count / 24.0f);
				}
				else{
					if (Entity.isGrounded) {
						// obtain player's input
						
						float x = Input.GetAxis ("Horizontal");
						float z = Input.GetAxis ("Vertical");	
						// Scales diagonal input so x = z = 1 becomes about 0.707 each, giving the
						// same speed of 18 as straight movement.
						if(x != 0 && z != 0){
							x /= ROOT2;
							z /= ROOT2;
						}
						
						moveDirection = new Vector3(x, 0, z);
						moveDirection *= (float)rollSpeed;
						
						// Counts consecutive grounded frames with input and resets to 0 when input
						// stops.
						isMoving = (x != 0 || z != 0) ? ++isMoving : 0;
						if(isMoving > 0){
							animation.CrossFade("dash", 0.1f);
							
							// rotation
							Quaternion rotation = Quaternion.LookRotation(moveDirection);
							transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 30*Time.deltaTime);
						}
						else{
							animation.Blend("dash", 0, 0.2f);
							animation.CrossFade("idle", 0.2f);						
						}				
							
					}
					else {
						// falling
						moveDirection.y -= (float)gravity * Time.deltaTime;
					}
					
					// movement
					Entity.Move(moveDirection * Time.deltaTime);
				}
			
		float currentHeight = 0;
		float currentX = 0;
		float currentZ = 0;
		Quaternion currentRotation = new Quaternion();
				
		// Calculate the target camera position
		currentHeight 	= transform.position.y + (float)height;
		currentX 		= transform.position.x;
		currentZ 		= transform.position.z - (float)distance;
		
		// Damp the camera position on each axis
		MainCamera.position = new Vector3(
			currentX = Mathf.Lerp(MainCamera.position.x, currentX, distanceDampingX * Time.deltaTime),
			MainCamera.position.y,
			MainCamera.position.z);
		
		MainCamera.position = new Vector3(
			MainCamera.position.x,
			currentHeight = Mathf.Lerp(MainCamera.position.y, currentHeight, heightDamping * Time.deltaTime),
			MainCamera.position.z);
		
		MainCamera.position = new Vector3(
			MainCamera.position.x,
			MainCamera.position.y,
			currentZ = Mathf.Lerp(MainCamera.position.z, currentZ, distanceDampingZ * Time.deltaTime));
						
		// Turn the camera towards the character
		Vector3 currentlookat = transform.position;
		currentlookat.y +=2;
		currentRotation = Quaternion.LookRotation(currentlookat - MainCamera.position);
		MainCamera.rotation = Quaternion.Slerp (MainCamera.rotation, currentRotation, camRotationSpeed * Time.deltaTime);			

	}
	
	public IEnumerator ShowEnding(){
		
		// Captions 0 to 3 appear every 4 s starting at 4 s. Each stays 3.5 s and fades out in the
		// 0.5 s gap, so the last caption and the IQ digits appear at 20 s.
		yield return new WaitForSeconds(4);
		StartCoroutine(ShowGUITexture(endGUI[0]));
		yield return new WaitForSeconds(3.5f);
		StartCoroutine(HideGUITexture(endGUI[0]));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(ShowGUITexture(endGUI[1]));
		yield return new WaitForSeconds(3.5f);
		StartCoroutine(HideGUITexture(endGUI[1]));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(ShowGUITexture(endGUI[2]));
		yield return new WaitForSeconds(3.5f);
		StartCoroutine(HideGUITexture(endGUI[2]));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(ShowGUITexture(endGUI[3]));
		yield return new WaitForSeconds(3.5f);
		StartCoroutine(HideGUITexture(endGUI[3]));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(ShowGUITexture(endGUI[4]));
		StartCoroutine(ShowGUITexture(youriq));
		StartCoroutine(ShowGUITexture(iqnum[0]));
		StartCoroutine(ShowGUITexture(iqnum[1]));
		StartCoroutine(ShowGUITexture(iqnum[2]));
		SetIQNum (0);
		while( true ){
			// The step shrinks near the target. For LastIQ 120 the counter climbs by 10 to 70, by
			// 2 to 110, then by 1 to 120. A gap of zero or less snaps it to LastIQ.
			int deltaIQ = LastIQ - FakeIQ;
			if(deltaIQ > 50)
				FakeIQ += 10;
			else if(deltaIQ > 10)
				FakeIQ += 2;
			else if(deltaIQ > 0)
				FakeIQ ++;
			else if(deltaIQ <= 0)
				FakeIQ = LastIQ;
			SetIQNum (FakeIQ);
			if( Input.GetButton("Detonate") ){
				// User is null when no UserData object was found, so the stage reset is skipped
				// then.
				if(User)
					User.CurrentStage = 1;
				Application.LoadLevel(0);
			}
			yield return null;
		}
	}
	
	public IEnumerator ShowGUITexture(GUITexture g){
		g.enabled = true;
		float _alpha = 0;
		// Alpha rises at 1 per second, so the fade takes about 0.5 s and may end slightly above
		// 0.5.
		while(_alpha < 0.5f){
			_alpha += 1.0f * Time.deltaTime;
			g.color = new Color(0.5f, 0.5f, 0.5f, _alpha);
			yield return null;
		}
	}
	
	public IEnumerator HideGUITexture(GUITexture g){
		float _alpha = 0.5f;
		while(_alpha > 0){
			_alpha -= 1.0f * Time.deltaTime;
			g.color = new Color(0.5f, 0.5f, 0.5f, _alpha);
			yield return null;
		}
		g.enabled = false;
	}
	
	public void SetIQNum(int num){
		// Gives the hundreds, tens and ones digits: 123 yields 1, 2, 3. num must stay within 0 to
		// 999 to index the ten textures.
		iqnum[0].texture = tx_numbig[(int)Mathf.Floor(num / 100)];
		iqnum[1].texture = tx_numbig[(int)Mathf.Floor(num / 10) % 10];
		iqnum[2].texture = tx_numbig[num % 10];
	}
	
	public virtual void Main () {
		// Looks up the CharacterController that Update uses for movement once the 24-second slide
		// ends.
		Entity = (CharacterController)GetComponent(typeof(CharacterController));
	}
}
