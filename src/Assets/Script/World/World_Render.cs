using System.Collections;
using UnityEngine;

[System.Serializable]
public class World_Render : MonoBehaviour {
	/// <summary>
	/// The show hint.
	/// </summary>
	public int ShowHint = 1;

	/// <summary>
	/// The toggle hint key.
	/// </summary>
	public int ToggleHintKey;
	
	/// <summary>
	/// The letter_ green.
	/// </summary>
	public Color Letter_Green = new Color(0.32156864f, 0.5529412f, 0.32941177f, 0.5019608f);
	
	/// <summary>
	/// The letter_ white.
	/// </summary>
	public Color Letter_White = new Color(0.5f, 0.5f, 0.5f, 0.5019608f);
	
	/// <summary>
	/// The letter_ red.
	/// </summary>
	public Color Letter_Red = new Color(1f, 0.20784314f, 0.20784314f, 0.5019608f);
	
	/// <summary>
	/// The fake coin.
	/// </summary>
	public int FakeCoin;
	
	/// <summary>
	/// The g_ coin.
	/// </summary>
	public GUITexture g_Coin;
	
	/// <summary>
	/// The g_ star.
	/// </summary>
	public GUITexture[] g_Star = new GUITexture[6];
	
	/// <summary>
	/// The g_ bar.
	/// </summary>
	public GUITexture g_Bar;
	
	/// <summary>
	/// The g_ num above.
	/// </summary>
	public GUITexture g_NumAbove;
	
	/// <summary>
	/// The g_ num below.
	/// </summary>
	public GUITexture g_NumBelow;
	
	/// <summary>
	/// The g_ num above10.
	/// </summary>
	public GUITexture g_NumAbove10;
	
	/// <summary>
	/// The g_ num below10.
	/// </summary>
	public GUITexture g_NumBelow10;
	
	/// <summary>
	/// The g_ messages.
	/// </summary>
	public GUITexture g_Messages;
	
	/// <summary>
	/// The g_ black.
	/// </summary>
	public GUITexture g_Black;
	
	/// <summary>
	/// The g_ cursur.
	/// </summary>
	public GUITexture g_Cursur;
	
	/// <summary>
	/// The g_ continue.
	/// </summary>
	public GUITexture g_Continue;
	
	/// <summary>
	/// The g_ hint.
	/// </summary>
	public GUITexture g_Hint;

	/// <summary>
	/// The g_youriq.
	/// </summary>
	public GUITexture g_youriq;
	
	/// <summary>
	/// The g_iqnum.
	/// </summary>
	public GUITexture[] g_iqnum = new GUITexture[3];
	
	/// <summary>
	/// The tx_ num.
	/// </summary>
	public Texture2D[] tx_Num = new Texture2D[10];

	/// <summary>
	/// The tx_ num med.
	/// </summary>
	public Texture2D[] tx_NumMed = new Texture2D[10];
	
	/// <summary>
	/// The tx_ num big.
	/// </summary>
	public Texture2D[] tx_NumBig = new Texture2D[10];

	/// <summary>
	/// The tx_ stage name.
	/// </summary>
	public Texture2D[] tx_StageName = new Texture2D[10];
	
	/// <summary>
	/// The tx_ messages.
	/// </summary>
	public Texture2D[] tx_Messages = new Texture2D[5];
	
	/// <summary>
	/// The pr_no coin.
	/// </summary>
	public GUITexture pr_noCoin;
	
	/// <summary>
	/// The world.
	/// </summary>
	public World_Status World;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public virtual void Awake() {
		World = (World_Status)GetComponent(typeof(World_Status));
		HideWalk();
		g_Cursur.enabled = false;
		g_Continue.enabled = false;
		g_Black.enabled = true;
		// The one-pixel margin on each side makes the overlay cover the screen edges. The size is
		// read from Screen each time, so it follows the current resolution.
		g_Black.pixelInset = new Rect(-1f, -1f, Screen.width + 1f, Screen.height + 1f);
		// The scene starts fully black, and EndBlackOut fades it away.
		g_Black.color = new Color(0f, 0f, 0f, 1f);
		g_iqnum[0].enabled = false;
		g_iqnum[1].enabled = false;
		g_iqnum[2].enabled = false;
		g_youriq.enabled = false;
		g_Coin.enabled = false;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public virtual void Start() {
		if(World.User) ShowHint = World.User.ShowHint;
		g_Hint.enabled = false;
		g_Messages.enabled = false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public virtual void Update() {
		// Counts frames the button is held, so the toggle below fires only on the first frame of a
		// press and not on every frame it stays down.
		if(Input.GetButton("Toggle_Hint")) ToggleHintKey++;
		else ToggleHintKey = 0;
		
		if(ToggleHintKey == 1) {
			// XOR with 1 flips the stored setting between 0 and 1; the user value is updated first
			// so the local copy follows it.
			World.User.ShowHint = (World.User.ShowHint ^ 1);
			ShowHint = World.User.ShowHint;
			g_Hint.enabled = (ShowHint == 0 ? false : true);
		}
	}

	/// <summary>
	/// Sets the message.
	/// </summary>
	/// <returns>The message.</returns>
	/// <param name="newTexture">New texture.</param>
	/// <param name="Speed">Speed.</param>
	public virtual IEnumerator SetMessage(Texture2D newTexture, float Speed) {
		g_Messages.enabled = true;
		g_Messages.texture = newTexture;
		Rect inset = g_Messages.pixelInset;
		inset.width = newTexture.width;
		inset.height = newTexture.height;
		// Centres the image on its anchor: a 256-wide texture gets x = -128. This is integer
		// division, so an odd width of 255 gives -127.
		inset.x = (0 - newTexture.width) / 2;
		inset.y = (0 - newTexture.height) / 2;
		g_Messages.pixelInset = inset;
		g_Messages.color = new Color(0.5f, 0.5f, 0.5f, 0f);
		float alpha = 0;
		// Alpha rises by Speed per second and the loop stops once it passes 1; at Speed 3 that
		// takes about a third of a second.
		while (true) {
			alpha += Speed * Time.deltaTime;
			g_Messages.color = new Color(0.5f, 0.5f, 0.5f, alpha);
			if (alpha <= 1f) {
				yield return null;
				continue;
			} 
			
			yield break;
		}
	}
    
	/// <summary>
	/// Shows the message.
	/// </summary>
	/// <param name="type">Type.</param>
	public virtual void ShowMessage(TXMESSAGE type) {
		StartCoroutine_Auto(ShowMessage(type, 1f));
	}
    
	/// <summary>
	/// Shows the message.
	/// </summary>
	/// <returns>The message.</returns>
	/// <param name="type">Type.</param>
	/// <param name="waittime">Waittime.</param>
	public virtual IEnumerator ShowMessage(TXMESSAGE type, float waittime) {
		// The fade-in runs as its own coroutine, so the wait below starts at the same time as the
		// fade-in and not after it.
		StartCoroutine_Auto(SetMessage(tx_Messages[(int) type], 3f));
		yield return new WaitForSeconds(waittime);
		float alpha = 1f;
		while (true) {
			// Fades out at 4 per second, about a quarter of a second, but leaves g_Messages
			// enabled.
			alpha -= 4f * Time.deltaTime;
			g_Messages.color = new Color(0.5f, 0.5f, 0.5f, alpha);
			if (alpha >= 0) {
				yield return null;
				continue;
			} 
			
			yield break;
		}
	}

	/// <summary>
	/// Deletes the message.
	/// </summary>
	public virtual void DeleteMessage() {
		g_Messages.enabled = false;
	}
    
	/// <summary>
	/// Black out.
	/// </summary>
	public virtual void BlackOut() { 
		StartCoroutine_Auto(BlackOut(3f));
	}
    
	/// <summary>
	/// Black out.
	/// </summary>
	/// <returns>The out.</returns>
	/// <param name="Speed">Speed.</param>
	public virtual IEnumerator BlackOut(float Speed) {
		g_Black.enabled = true;
		g_Black.pixelInset = new Rect(-1f, -1f, Screen.width + 1f, Screen.height + 1f);
		float alpha = 0;
		while (true)
		{
			alpha += Speed * Time.deltaTime;
			g_Black.color = new Color(0f, 0f, 0f, alpha);
			if (alpha <= 1f) {
				yield return null;
				continue;
			} 
			
			yield break;
		}
	}

	/// <summary>
	/// Black out immediatery.
	/// </summary>
	public virtual void BlackOutImmediatery() {
		g_Black.enabled = true;
		g_Black.pixelInset = new Rect(-1f, -1f, Screen.width + 1f, Screen.height + 1f);
		g_Black.color = new Color(0f, 0f, 0f, 1f);
	}
    
	/// <summary>
	/// End black out.
	/// </summary>
	public virtual void EndBlackOut() {
		StartCoroutine_Auto(EndBlackOut(2f));
	}

	/// <summary>
	/// End black out.
	/// </summary>
	/// <returns>The black out.</returns>
	/// <param name="Speed">Speed.</param>
	public virtual IEnumerator EndBlackOut(float Speed) {
		g_Black.pixelInset = new Rect(-1f, -1f, Screen.width + 1f, Screen.height + 1f);
		float alpha = 1f;
		while (true) {
			alpha -= Speed * Time.deltaTime;
			g_Black.color = new Color(0f, 0f, 0f, alpha);
			if (alpha >= 0) {
				yield return null;
				continue;
			} 
			
			// Only the fade-out disables the overlay; BlackOut leaves it enabled and opaque.
			g_Black.enabled = false;
			yield break;
		}
	}

	/// <summary>
	/// Shows the cursur.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public virtual void ShowCursur(float x, float y) {
		g_Cursur.enabled = true;
		Rect inset = g_Cursur.pixelInset;
		inset.x = x;
		inset.y = y;
		g_Cursur.pixelInset = inset;
	}

	/// <summary>
	/// Hides the cursur.
	/// </summary>
	public virtual void HideCursur() {
		g_Cursur.enabled = false;
	}

	/// <summary>
	/// Shows the walk.
	/// </summary>
	public virtual void ShowWalk() {
		g_Bar.enabled = true;
		g_NumAbove.enabled = true;
		g_NumAbove10.enabled = true;
		g_NumBelow.enabled = true;
		g_NumBelow10.enabled = true;
		g_Hint.enabled =  (ShowHint == 0 ? false : true);
	}
	
	/// <summary>
	/// Hides the walk.
	/// </summary>
	public virtual void HideWalk() {
		g_Bar.enabled = false;
		g_NumAbove.enabled = false;
		g_NumAbove10.enabled = false;
		g_NumBelow.enabled = false;
		g_NumBelow10.enabled = false;
	}

	/// <summary>
	/// Sets the walk.
	/// </summary>
	public virtual void SetWalk() {
		Rect inset;
		if (World.CurrentTheory >= 10) {
			g_NumBelow10.enabled = true;
			inset = g_NumBelow10.pixelInset;
			inset.x = -87;
			g_NumBelow10.pixelInset = inset;
			inset = g_NumBelow.pixelInset;
			inset.x = -58;
			g_NumBelow.pixelInset = inset;
		} else {
			g_NumBelow10.enabled = false;
			inset = g_NumBelow.pixelInset;
			inset.x = -80;
			g_NumBelow.pixelInset = inset;
		}
		// Two-digit split: 12 shows tx_Num[1] then tx_Num[2]. tx_Num has ten entries, so values
		// must stay within 0 to 99.
		g_NumBelow.texture = tx_Num[World.CurrentTheory % 10];
		g_NumBelow10.texture = tx_Num[(int)Mathf.Floor(World.CurrentTheory / 10)];
		if (World.CurrentWalk >= 10) {
			g_NumAbove10.enabled = true;
			inset = g_NumAbove10.pixelInset;
			inset.x = -100;
			g_NumAbove10.pixelInset = inset;
			inset = g_NumAbove.pixelInset;
			inset.x = -71;
			g_NumAbove.pixelInset = inset;
		} else {
			g_NumAbove10.enabled = false;
			inset = g_NumAbove.pixelInset;
			inset.x = -80;
			g_NumAbove.pixelInset = inset;
		}
		g_NumAbove.texture = tx_Num[World.CurrentWalk % 10];
		g_NumAbove10.texture = tx_Num[(int)Mathf.Floor(World.CurrentWalk / 10)];
		Color letterColor;
		// Red marks a walk count above the theory count; equal counts stay white.
		if (World.CurrentWalk <= World.CurrentTheory) letterColor = Letter_White;
		else letterColor = Letter_Red;
		g_NumAbove.color = letterColor;
		g_NumAbove10.color = letterColor;
		g_NumBelow.color = letterColor;
		g_NumBelow10.color = letterColor;
		g_Bar.color = letterColor;
	}

	/// <summary>
	/// Shows the name of the stage.
	/// </summary>
	public virtual void ShowStageName() {
		// Time attack always uses slot 9. Otherwise CurrentStage is 1-based, so stage 1 uses index
		// 0.
		if(World.User.GetGameMode() == GAME_MODE.TIMEATTACK) StartCoroutine_Auto(SetMessage (tx_StageName[9], 1.5f));
		else StartCoroutine_Auto(SetMessage(tx_StageName[World.CurrentStage - 1], 1.5f));
	}

	/// <summary>
	/// Hides the name of the stage.
	/// </summary>
	/// <returns>The stage name.</returns>
	public virtual IEnumerator HideStageName() {
		float alpha = 1f;
		while (true) {
			alpha -= 1.5f * Time.deltaTime;
			g_Messages.color = new Color(0.5f, 0.5f, 0.5f, alpha);
			if (alpha >= 0) {
				yield return null;
				continue;
			} 
			
			yield break;
		}
	}

	/// <summary>
	/// Sets the star.
	/// </summary>
	public virtual void SetStar() {
		// Example: amount 5 and CurrentMountain 2 give remain 3, which lights stars 0 to 2.
		int remain = Qube_Table.MountAmountByStage[World.CurrentStage] - World.CurrentMountain;
		// A value is accepted only when CurrentMountain is between 1 and the stage amount; any
		// other value only logs and leaves the stars unchanged.
		if (remain >= Qube_Table.MountAmountByStage[World.CurrentStage] || remain < 0) print ("ERROR: STAR REMAIN IS " + remain);
		else {
			// There are six slots, so a remain above 6 still lights only six stars.
			for (int i = 0; i < 6; i++) g_Star[i].enabled = (remain <= i ? false : true);
		}
	}

	/// <summary>
	/// Shows the game over.
	/// </summary>
	public virtual IEnumerator ShowGameOver() {
		StartCoroutine_Auto(SetMessage(tx_Messages[0], 1.5f));
		// The fade-in at 1.5 per second ends after about 0.67 seconds, so it is over before this
		// one-second wait ends and the fade-out starts.
		yield return new WaitForSeconds(1f);
		float alpha = 1f;
		while (true) {
			alpha -= 1f * Time.deltaTime;
			g_Messages.color = new Color(0.5f, 0.5f, 0.5f, alpha);
			if (alpha >= 0) {
				yield return null;
				continue;
			} 
			
			DeleteMessage();
			StartCoroutine_Auto(ShowIQ());
			yield break;
		}
	}

	/// <summary>
	/// Shows the continue.
	/// </summary>
	public virtual IEnumerator ShowContinue() {
		HideIQ();
		ShowCoin(World.User.Coin, 1f);
		g_Continue.enabled = true;
		float alpha = 0f;
		float timer = 0f;
		// This loop never ends; the caller has to stop the coroutine.
		while (true) {
			if (alpha < 1f) {
				alpha += 2f * Time.deltaTime;
				g_Continue.color = new Color(0.5f, 0.5f, 0.5f, alpha);
			} 
			
			if (g_Cursur.enabled) {
				// The cursor pulses between alpha 1 at timer 0 and alpha 0.5 at timer 0.5. The
				// timer wraps back into 0 to 1 every second.
				g_Cursur.color = new Color(0.5f, 0.5f, 0.5f, 0.5f + Mathf.Abs(timer - 0.5f));
				timer += 1f * Time.deltaTime;
				if (timer > 1f) timer--;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Shows your iq.
	/// </summary>
	public virtual IEnumerator ShowIQ() {
		g_youriq.enabled = true;
		g_youriq.pixelInset = new Rect(-240f, -30f, 256f, 60f);
		g_iqnum[0].enabled = g_iqnum[1].enabled = g_iqnum[2].enabled = true;
		// IQ 123 maps to digits 1, 2, 3. A value of 1000 or more would index past the ten big
		// digit textures.
		g_iqnum[2].texture = tx_NumBig[(int)(World.User.IQ % 10)];
		g_iqnum[1].texture = tx_NumBig[(int)(Mathf.Floor(World.User.IQ / 10) % 10)];
		g_iqnum[0].texture = tx_NumBig[(int)Mathf.Floor(World.User.IQ / 100)];
		float center = 0.5f;
		Vector3 position = g_iqnum[2].transform.position;
		// The digits are moved to 0.5, 0.5, the screen centre. ShowCoin moves the same three
		// objects to the corner, so the coin count and the IQ cannot both be on screen.
		position.x = center;
		position.y = center;
		g_iqnum[2].transform.position = position;
		position = g_iqnum[1].transform.position;
		position.x = center;
		position.y = center;
		g_iqnum[1].transform.position = position;
		position = g_iqnum[0].transform.position;
		position.x = center;
		position.y = center;
		g_iqnum[0].transform.position = position;
		g_iqnum[0].pixelInset = new Rect(24f, -43f, 64f, 96f);
		g_iqnum[1].pixelInset = new Rect(84f, -43f, 64f, 96f);
		g_iqnum[2].pixelInset = new Rect(140f, -43f, 64f, 96f);
		float alpha = 0;
		while (true) {
			alpha += 2f * Time.deltaTime;
			g_iqnum[0].color = new Color(0.5f, 0.5f, 0.5f, alpha);
			g_iqnum[1].color = new Color(0.5f, 0.5f, 0.5f, alpha);
			g_iqnum[2].color = new Color(0.5f, 0.5f, 0.5f, alpha);
			g_youriq.color = new Color(0.5f, 0.5f, 0.5f, alpha);
			if (alpha <= 1f) {
				yield return null;
				continue;
			} 
			
			yield break;
		}
	}

	/// <summary>
	/// Hides the iq.
	/// </summary>
	public virtual void HideIQ() {
		g_youriq.enabled = false;
		g_iqnum[0].enabled = g_iqnum[1].enabled = g_iqnum[2].enabled = false;
	}

	/// <summary>
	/// Shows the pause.
	/// </summary>
	public virtual void ShowPause() {
		g_Messages.enabled = true;
		g_Messages.texture = tx_Messages[4];
		Rect inset = g_Messages.pixelInset;
		inset.width = tx_Messages[4].width;
		inset.height = tx_Messages[4].height;
		inset.x = (0 - tx_Messages[4].width) / 2;
		inset.y = (0 - tx_Messages[4].height) / 2;
		g_Messages.pixelInset = inset;
		g_Messages.color = new Color(0.5f, 0.5f, 0.5f, 1);
		// Syncs the displayed count to the real coin count, so MoveCoin counts from here.
		FakeCoin = World.User.Coin;
		g_Black.enabled = true;
		// The black overlay is reused as a tint. It is fully opaque when the user cannot pay
		// Cost_Pause.
		if (World.User.Coin < World.Cost_Pause) g_Black.color = new Color(0.25882354f, 0.9411765f, 0.8509804f, 1f);
		else g_Black.color = new Color(0.25882354f, 0.9411765f, 0.8509804f, 0.17254902f);
		ShowCoin(FakeCoin, 1f);
	}

	/// <summary>
	/// Hides the pause.
	/// </summary>
	public virtual void HidePause() {
		DeleteMessage();
		g_Black.enabled = false;
	}

	/// <summary>
	/// Shows the coin.
	/// </summary>
	/// <param name="coin">Coin.</param>
	/// <param name="alpha">Alpha.</param>
	public virtual void ShowCoin(int coin, float alpha) {
		// Turns the hint off only locally. User.ShowHint is kept, and the next toggle in Update
		// reloads it.
		ShowHint = 0;
		g_Hint.enabled = false;
		// Clamped to 0 to 999 so the value fits the three digit slots.
		if (coin > 999) coin = 999;
		if (coin < 0) coin = 0;
		g_Coin.enabled = true;
		g_iqnum[0].enabled = g_iqnum[1].enabled = g_iqnum[2].enabled = true;
		Vector3 position = g_iqnum[2].transform.position;
		position.x = 0;
		position.y = 0;
		g_iqnum[2].transform.position = position;
		position = g_iqnum[1].transform.position;
		position.x = 0;
		position.y = 0;
		g_iqnum[1].transform.position = position;
		position = g_iqnum[0].transform.position;
		position.x = 0;
		position.y = 0;
		g_iqnum[0].transform.position = position;
		g_iqnum[0].pixelInset = new Rect(90f, 30f, 33f, 40f);
		g_iqnum[1].pixelInset = new Rect(122f, 30f, 33f, 40f);
		g_iqnum[2].pixelInset = new Rect(154f, 30f, 33f, 40f);
		g_iqnum[0].texture = tx_NumMed[(int)Mathf.Floor(coin / 100)];
		g_iqnum[1].texture = tx_NumMed[(int)(Mathf.Floor(coin / 10) % 10)];
		g_iqnum[2].texture = tx_NumMed[coin % 10];
		g_Coin.color = new Color(0.5f, 0.5f, 0.5f, alpha);
		g_iqnum[0].color = new Color(0.5f, 0.5f, 0.5f, alpha);
		g_iqnum[1].color = new Color(0.5f, 0.5f, 0.5f, alpha);
		g_iqnum[2].color = new Color(0.5f, 0.5f, 0.5f, alpha);
	}

	/// <summary>
	/// Hides the coin.
	/// </summary>
	public virtual void HideCoin() {
		g_Coin.enabled = false;
		g_iqnum[0].enabled = g_iqnum[1].enabled = g_iqnum[2].enabled = false;
	}

	/// <summary>
	/// Moves the coin.
	/// </summary>
	public virtual IEnumerator MoveCoin() {
		float alpha = 0;
		// The fade-in runs only when the counter is hidden. It stops at about half alpha, which
		// the later fade-out starts from.
		if(!g_Coin.enabled) {
			ShowCoin(FakeCoin, 0f);
			while (true) {
				alpha += 1.5f * Time.deltaTime;
				g_Coin.color = new Color(0.5f, 0.5f, 0.5f, alpha);
				g_iqnum[0].color = new Color(0.5f, 0.5f, 0.5f, alpha);
				g_iqnum[1].color = new Color(0.5f, 0.5f, 0.5f, alpha);
				g_iqnum[2].color = new Color(0.5f, 0.5f, 0.5f, alpha);
				if (alpha <= 0.5f) {
					yield return null;
					continue;
				} 
				
				break;
			}
		}
		int myCoin = World.User.Coin;
		while (true) {
			// Steps one coin per frame toward User.Coin, so a gap of 40 coins takes 40 frames.
			// This is not clamped, so FakeCoin must stay within 0 to 999 to index tx_NumMed.
			if (FakeCoin > myCoin) FakeCoin--;
			else if (FakeCoin < myCoin) FakeCoin++;
			else if (FakeCoin == myCoin) break;
			
			g_iqnum[0].texture = tx_NumMed[(int)Mathf.Floor(FakeCoin / 100)];
			g_iqnum[1].texture = tx_NumMed[(int)(Mathf.Floor(FakeCoin / 10) % 10)];
			g_iqnum[2].texture = tx_NumMed[FakeCoin % 10];
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		alpha = 0.5f;
		while (true) {
			alpha -= 1f * Time.deltaTime;
			if (alpha >= 0) {
				g_Coin.color = new Color(0.5f, 0.5f, 0.5f, alpha);
				g_iqnum[0].color = new Color(0.5f, 0.5f, 0.5f, alpha);
				g_iqnum[1].color = new Color(0.5f, 0.5f, 0.5f, alpha);
				g_iqnum[2].color = new Color(0.5f, 0.5f, 0.5f, alpha);
				yield return null;
				continue;
			} 
			
			// Disables the counter only after alpha drops below zero, so the next call fades it in
			// again.
			HideCoin();
			yield break;
		}
	}

	/// <summary>
	/// Shows the no coin.
	/// </summary>
	public virtual void ShowNoCoin() {
		GUITexture noCoin = (GUITexture)Instantiate(pr_noCoin, new Vector3(1f, 0f, 5f), Quaternion.identity);
		// Each call makes its own copy, and each copy removes itself after one second.
		Destroy(noCoin.gameObject, 1f);
	}
}
