/*
 * Runs the title screen. It gets or creates the shared UserData object, fades the logo in and out,
 * and blinks a "press any key" prompt. It then runs a menu loop that loads a scene for the chosen
 * game mode. TitleFunc writes Menu, MenuV and Mode, and CameraLoop reads them every frame to glide
 * the camera and turn the cubes. Awake must set User before TitleFunc reaches the menu, since the
 * menu reads and writes it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable()]
public partial class Title : MonoBehaviour {
	/// <summary>
	/// Prefab instantiated only when no object tagged "UserData" exists yet, so repeated visits
	/// reuse one instance.
	/// </summary>
	public GameObject pr_UserData;
	public GameObject UserEntity;
	public UserData User;
	public Transform BGMEntity;
	/// <summary>
	/// 0 during the intro; TitleFunc raises it to 1 after the key press, which moves CameraLoop's z
	/// target from -122 to -125.6 and speeds that glide from 2 to 7 per second.
	/// </summary>
	public int Mode;
	/// <summary>
	/// Menu is the column (0..2) and MenuV the row (0..2); both start at 1, the centre cell, which
	/// starts mode 0.
	/// </summary>
	public int Menu=1;
	public int MenuV=1;
	
	/// <summary>
	/// Stage number passed to Application.LoadLevel by GameStart, so it doubles as a scene build
	/// index.
	/// </summary>
	public int Start_Stage=1;

	public GUITexture g_tordefenLogo;
	public GUITexture g_PressAnyKey;
	
	public GUITexture g_Coin;
	public GUITexture g_Screen;
	
	/// <summary>
	/// Index 0 shows hundreds, 1 tens, 2 ones of User.Coin.
	/// </summary>
	public GUITexture[] g_CoinCount = new GUITexture[3];
	public Texture2D[]       tx_CoinNum = new Texture2D[10];
	public Texture2D[]       tx_ScoreNum = new Texture2D[10];
	
	public Transform WCamera;
	public Transform[] MenuQubes = new Transform[5];
	
	public Texture2D tx_you;
	public Texture2D tx_cpu;
	public GUITexture[] pr_Score = new GUITexture[10];
	/// <summary>
	/// Seven ranking rows of ten GUITextures each, filled by ShowScores and destroyed by
	/// HideScores.
	/// </summary>
	public GUITexture[,] Scores = new GUITexture[7,10];
	
	public AudioClip se_decide;
	public AudioClip se_select;
	public AudioClip se_beep;
	
	public Texture2D tx_MenuScore;
	public Texture2D tx_MenuExtra;
	public Texture2D tx_MenuClassic;
	public Texture2D tx_MenuUsers;
	
	/// <summary>
	/// Both branches read the UserData component; the prefab branch only covers the case where none
	/// exists in the scene.
	/// </summary>
	public virtual void Awake(){
		GameObject UserExists = GameObject.FindWithTag("UserData");
		if(!UserExists){
			UserExists = Instantiate(pr_UserData,new Vector3(0,0,0), Quaternion.identity) as GameObject;
			User = UserExists.GetComponent(typeof(UserData)) as UserData;
		}
		else{
			User = UserExists.GetComponent(typeof(UserData)) as UserData;
		}
	}
	
	// Use this for initialization
	public virtual void Start () {
		// Coin display starts at alpha 0 and stays hidden until RaiseFrames fades it in after the
		// key press.
		Color guitransparent = new Color(0.5f,0.5f,0.5f,0);
		g_Coin.color = guitransparent;
		g_CoinCount[0].color = guitransparent;
		g_CoinCount[1].color = guitransparent;
		g_CoinCount[2].color = guitransparent;
		
		// MenuQubes[0] keeps its own material; the other four get the menu face textures.
		MenuQubes[1].renderer.material.SetTexture("_MainTex", tx_MenuScore);
		MenuQubes[2].renderer.material.SetTexture("_MainTex", tx_MenuClassic);
		MenuQubes[3].renderer.material.SetTexture("_MainTex", tx_MenuUsers);
		MenuQubes[4].renderer.material.SetTexture("_MainTex", tx_MenuExtra);
		
		StartCoroutine(TitleFunc());
	}
	
	public virtual IEnumerator TitleFunc(){
		float _alpha = 0;
		float timer=0;
		float Count=0;
		
		yield return new WaitForSeconds(1);
		
		// Logo timeline: fade in at 3 per second until 0.33 s, hold until 1 s, fade out, stop at
		// 1.33 s; any key skips it.
		float tordefenLogoCount=0;
		while(true){
			g_tordefenLogo.color = new Color(g_tordefenLogo.color.r, g_tordefenLogo.color.g, g_tordefenLogo.color.b, _alpha);
			tordefenLogoCount += Time.deltaTime;
			if(tordefenLogoCount>=0.33f){
				if(tordefenLogoCount>1){
					if(_alpha>0)
						_alpha -= 3 * Time.deltaTime;
				}
			}
			else{
				if(_alpha<1)
					_alpha += 3 * Time.deltaTime;
			}
			if(tordefenLogoCount>1.33f)
				break;
				
			if(Input.anyKeyDown)
				break;
			yield return null;
		}
		g_tordefenLogo.enabled=false;
		
		yield return new WaitForSeconds(1);
		
		BGMEntity.audio.Play();
		StartCoroutine(CameraLoop());
		
		float FadeInPressAnyKey=0;
		while(true){
			if(Input.anyKeyDown)
				break;
			// Alpha is |timer-0.5| scaled by a fade-in factor; timer wraps 0..1 at 2 per second,
			// so with full fade it is 0.5 at timer 0, 0 at 0.5, 0.5 again at 1.
			g_PressAnyKey.color = new Color(1, 1, 1, Mathf.Abs(timer-0.5f)*FadeInPressAnyKey);
			FadeInPressAnyKey = Mathf.Lerp(FadeInPressAnyKey,1,1*Time.deltaTime);
			timer+=2*Time.deltaTime;
			if(timer>1)
				timer -= 1;
			yield return null;
		}
		
		audio.clip = se_decide;
		audio.Play();
		
		while(true){
			g_PressAnyKey.color = new Color(1, 1, 1, Mathf.Abs(timer-0.5f)*FadeInPressAnyKey);
			FadeInPressAnyKey = Mathf.Lerp(FadeInPressAnyKey,1,1*Time.deltaTime);
			// After the press the blink speeds up to 6 per second for about a third of a second,
			// until Count passes 1.
			timer+=6*Time.deltaTime;
			if(timer>1)
				timer -= 1;
			Count+=3*Time.deltaTime;
			if(Count>1)
				break;
			yield return null;
		}
		g_PressAnyKey.enabled=false;
		
		Mode += 1;
		
		SetCoinToGUI();
		StartCoroutine(RaiseFrames());
		
		if(User.ExtraGameAvailable==1)
			User.ExtraGameAvailable=2;
			
		yield return new WaitForSeconds(0.5f);	/// フレームレートの問題があるので表示のずれを緩和
		
		// Each counter holds how many frames in a row its direction has been pressed; acting only
		// when it equals 1 gives one step per press instead of one per frame.
		int KeyLeft=0;
		int KeyRight=0;
		int KeyUp=0;
		int KeyDown=0;
		int KeyInvert=0;
		while(true){
			float moveH = Input.GetAxis("Horizontal");
			KeyRight=((moveH > 0.0f) ? ++KeyRight : 0);
			KeyLeft =((moveH < 0.0f) ? ++KeyLeft : 0);
			float moveV = Input.GetAxis("Vertical");
			if(User.InvertVertical!=0)
				moveV*=-1;
			KeyUp=((moveV > 0.0f) ? ++KeyUp : 0);
			KeyDown=((moveV < 0.0f) ? ++KeyDown : 0);
			
			if(KeyRight==1){
				// Right wraps 2 to 0 and left wraps 0 to 2; changing the column resets the row to
				// 1, and the row keys reset the column to 1, so the cursor moves on a cross
				// through the centre.
				Menu = ++Menu%3;
				MenuV=1;
				audio.clip = se_select;
				audio.Play();
			}
			else if(KeyLeft==1){
				Menu-=1;
				if(Menu<0)
					Menu = 2;
				MenuV=1;
				audio.clip = se_select;
				audio.Play();
			}
			
			if(KeyUp==1){
				MenuV = ++MenuV%3;
				Menu=1;
				audio.clip = se_select;
				audio.Play();
			}
			else if(KeyDown==1){
				MenuV-=1;
				if(MenuV<0)
					MenuV = 2;
				Menu=1;
				audio.clip = se_select;
				audio.Play();
			}
			
			// GetButton is true while held, so after the score screen the loop waits for release
			// to avoid reopening it at once.
			if(Input.GetButton("Detonate")){
				audio.clip = se_decide;
				if(MenuV==1){
					if(Menu==0){
						audio.Play();
						StartCoroutine(ShowScores());
						// Waits out ShowScores' row spawning (7 rows, 0.05 s apart), so closing
						// needs a fresh key press afterwards.
						yield return new WaitForSeconds(1);
						while(true){
							if(Input.anyKeyDown)
								break;
							yield return null;
						}
						HideScores();
						while(Input.GetButton("Detonate"))
							yield return null;
					}
					else if(Menu==1){
						User.ChangeGameMode(0);
						audio.Play();
						GameStart();
						yield break;
					}
					else if(Menu==2){
						User.ChangeGameMode(1);
						audio.Play();
						GameStart();
						yield break;
					}
				}
				else if(MenuV==2){
					// Goes straight to scene 8 with IQ 120, bypassing GameStart's stage and IQ 90.
					User.ChangeGameMode(2);
					User.CurrentStage = 1;
					audio.Play();
					User.IQ=120;
					Application.LoadLevel(8);
					yield break;
				}
				else if(MenuV==0){
					if(User.ExtraGameAvailable==0){
						audio.clip = se_beep;
						audio.Play();
						// The pause after the beep keeps a held button from replaying it every
						// frame.
						yield return new WaitForSeconds(0.5f);
					}
					else{
						audio.Play();
						User.ChangeGameMode(GAME_MODE.TIMEATTACK);	/// Extra mode
						GameStart();
						yield break;
					}
				}
			}
			// Same first-frame check as the axes; XOR flips InvertVertical between 0 and 1 and
			// saves at once.
			KeyInvert=(Input.GetButton("Toggle_VInvert")?++KeyInvert:0);
			if(KeyInvert==1){
				audio.clip = se_decide;
				audio.Play();
				User.InvertVertical= User.InvertVertical ^ 1;
				User.SaveData();
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Each frame moves the camera a share of 7·deltaTime toward its target, so it approaches
	/// smoothly. Targets: x = -2+2·Menu gives -2, 0, 2 and y = -0.5+1.5·MenuV gives -0.5, 1, 2.5.
	/// </summary>
	public virtual IEnumerator CameraLoop(){
		while(true){
			Vector3 pos = WCamera.position;
			pos.x = Mathf.Lerp(WCamera.position.x, -2 + Menu*2,7*Time.deltaTime);
			WCamera.position = pos;
			pos = WCamera.position;
			pos.y = Mathf.Lerp(WCamera.position.y, -0.5f +MenuV*1.5f ,7*Time.deltaTime);
			WCamera.position = pos;
			pos = WCamera.position;
			pos.z = Mathf.Lerp(WCamera.position.z, (Mode==0?-122:-125.6f) ,(Mode==0?2:7)*Time.deltaTime);
			WCamera.position = pos;
			// All five cubes share one target rotation, so they turn together; Menu 1 and MenuV 1
			// give Euler (0, 180, 0).
			for(int i=0; i<5; ++i)
				MenuQubes[i].rotation = Quaternion.Slerp(MenuQubes[i].rotation, Quaternion.Euler(90-90*MenuV,270-90*Menu,0),7*Time.deltaTime);
			yield return null;
		}
	}
	
	/// <summary>
	/// Raises alpha at 1 per second and stops just past 0.5, about half a second.
	/// </summary>
	public virtual IEnumerator RaiseFrames(){
		float _alpha=0;
		while(true){
			_alpha+=1*Time.deltaTime;
			g_Coin.color = new Color(0.5f,0.5f,0.5f, _alpha);
			g_CoinCount[2].color = new Color(0.5f,0.5f,0.5f, _alpha);
			g_CoinCount[1].color = new Color(0.5f,0.5f,0.5f, _alpha);
			g_CoinCount[0].color = new Color(0.5f,0.5f,0.5f, _alpha);
			if(_alpha>0.5f)
				break;
			yield return null;
		}
	}
	
	/// <summary>
	/// Clamping to 0..999 keeps each digit index within 0..9; for example 347 sets [2] to 7, [1] to
	/// 4, [0] to 3.
	/// </summary>
	public virtual void SetCoinToGUI(){
		if(User.Coin>999)
			User.Coin=999;
		if(User.Coin<0)
			User.Coin=0;
		g_CoinCount[2].texture = tx_CoinNum[User.Coin%10];
		g_CoinCount[1].texture = tx_CoinNum[(int)Mathf.Floor(User.Coin/10)%10];
		g_CoinCount[0].texture = tx_CoinNum[(int)Mathf.Floor(User.Coin/100)];
	}

	
	/// <summary>
	/// Covers the screen, then spawns one row every 0.05 s. Row y is 157-60·i, so 157, 97 … -203.
	/// Column 0 is the CPU or player icon from RankName. Columns 1 and 2 keep their prefab
	/// textures. Columns 3-5 show RankScore as three digits and columns 6-9 show RankDate as four
	/// digits.
	/// </summary>
	public virtual IEnumerator ShowScores(){
		g_Screen.enabled = true;
		g_Screen.pixelInset = new Rect(-1, -1, Screen.width+1, Screen.height+1);
		Rect inset;
		for(int i=0; i<7; ++i){
			float yvalue = 180-60*i-23;
			Scores[i,0] = Instantiate(pr_Score[0], new Vector3(0.5f, 0.5f, 7), Quaternion.identity) as GUITexture;
			inset = Scores[i,0].pixelInset;
			inset.y = yvalue;
			Scores[i,0].pixelInset = inset;
			Scores[i,0].texture = (User.RankName[i]=="CPU")?tx_cpu:tx_you ;
			
			Scores[i,1] = Instantiate(pr_Score[1], new Vector3(0.5f, 0.5f, 7), Quaternion.identity) as GUITexture;
			inset = Scores[i,1].pixelInset;
			inset.y = yvalue;
			Scores[i,1].pixelInset = inset;
			
			Scores[i,2] = Instantiate(pr_Score[2], new Vector3(0.5f, 0.5f, 7), Quaternion.identity) as GUITexture;
			inset = Scores[i,2].pixelInset;
			inset.y = yvalue;
			Scores[i,2].pixelInset = inset;
			
			Scores[i,3] = Instantiate(pr_Score[3], new Vector3(0.5f, 0.5f, 7), Quaternion.identity) as GUITexture;
			inset = Scores[i,3].pixelInset;
			inset.y = yvalue;
			Scores[i,3].pixelInset = inset;
			
			Scores[i,4] = Instantiate(pr_Score[4], new Vector3(0.5f, 0.5f, 7), Quaternion.identity) as GUITexture;
			inset = Scores[i,4].pixelInset;
			inset.y = yvalue;
			Scores[i,4].pixelInset = inset;
			
			Scores[i,5] = Instantiate(pr_Score[5], new Vector3(0.5f, 0.5f, 7), Quaternion.identity) as GUITexture;
			inset = Scores[i,5].pixelInset;
			inset.y = yvalue;
			Scores[i,5].pixelInset = inset;
			
			Scores[i,3].texture = tx_ScoreNum[(int)Mathf.Floor(User.RankScore[i]/100)];
			Scores[i,4].texture = tx_ScoreNum[(int)Mathf.Floor(User.RankScore[i]/10)%10];
			Scores[i,5].texture = tx_ScoreNum[User.RankScore[i]%10];
			
			Scores[i,6] = Instantiate(pr_Score[6], new Vector3(0.5f, 0.5f, 7), Quaternion.identity) as GUITexture;
			inset = Scores[i,6].pixelInset;
			inset.y = yvalue;
			Scores[i,6].pixelInset = inset;
			
			Scores[i,7] = Instantiate(pr_Score[7], new Vector3(0.5f, 0.5f, 7), Quaternion.identity) as GUITexture;
			inset = Scores[i,7].pixelInset;
			inset.y = yvalue;
			Scores[i,7].pixelInset = inset;
			
			Scores[i,8] = Instantiate(pr_Score[8], new Vector3(0.5f, 0.5f, 7), Quaternion.identity) as GUITexture;
			inset = Scores[i,8].pixelInset;
			inset.y = yvalue;
			Scores[i,8].pixelInset = inset;
			
			Scores[i,9] = Instantiate(pr_Score[9], new Vector3(0.5f, 0.5f, 7), Quaternion.identity) as GUITexture;
			inset = Scores[i,9].pixelInset;
			inset.y = yvalue;
			Scores[i,9].pixelInset = inset;
			
			Scores[i,6].texture = tx_ScoreNum[(int)Mathf.Floor(User.RankDate[i]/1000)];
			Scores[i,7].texture = tx_ScoreNum[(int)Mathf.Floor(User.RankDate[i]/100)%10];
			Scores[i,8].texture = tx_ScoreNum[(int)Mathf.Floor(User.RankDate[i]/10)%10];
			Scores[i,9].texture = tx_ScoreNum[User.RankDate[i]%10];
			
			yield return new WaitForSeconds(0.05f);
		}
	}
	/// <summary>
	/// Null checks skip cells that ShowScores has not filled.
	/// </summary>
	public virtual void HideScores(){
		g_Screen.enabled = false;
		for(int i=0; i<7; ++i){
			for(int j=0; j<10; ++j){
				if(Scores[i,j])
					Destroy(Scores[i,j].gameObject);
			}
		}
	}
	
	
	/// <summary>
	/// IQ 90 applies to the GameStart modes; the scene loaded is the one whose build index equals
	/// Start_Stage.
	/// </summary>
	public virtual void GameStart(){
		User.CurrentStage=Start_Stage;
		User.IQ=90;
		Application.LoadLevel(User.CurrentStage);
	}
	
	
	public virtual void Main () {
	}
}
