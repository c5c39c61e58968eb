/*
 * Counts a shown IQ up toward the UserData IQ (or 120 when no UserData is tagged) and draws it as
 * three digit textures each frame; Detonate sets the stage to 1 and loads scene 0.
 */
using UnityEngine;

[System.Serializable]
public class Widget_BadEnd  : MonoBehaviour  
{
	public int LastIQ;
	public int FakeIQ;
	
	public GUITexture[] iqnum = new GUITexture[3];
	public UserData User;
	public Texture2D[] tx_numbig = new Texture2D[10];
	
	public GUITexture youriq;
	
	public virtual void Start ()
	{
        GameObject UserObject = GameObject.FindWithTag("UserData");
		if(UserObject)
		{
			User = UserObject.GetComponent("UserData") as UserData;
			LastIQ = (int)User.IQ;
		}
		else
			LastIQ = 120;
    }
	
	public virtual void Update ()
	{
		// Gaps over 50 close by 10, gaps over 10 by 2, and the rest by 1 per frame; a shown value
		// above LastIQ never counts down.
		int iqdif = LastIQ - FakeIQ;
		if(iqdif > 50)
			FakeIQ += 10;
		else if(iqdif > 10)
			FakeIQ += 2;
		else if(iqdif > 0)
			FakeIQ ++;
		
		iqnum[0].texture = tx_numbig[(int)Mathf.Floor(FakeIQ/100)];
		iqnum[1].texture = tx_numbig[(int)Mathf.Floor(FakeIQ/10)%10];
		iqnum[2].texture = tx_numbig[FakeIQ%10];
		if (Input.GetButton("Detonate"))
		{
			if(User)
				User.CurrentStage = 1;
			Application.LoadLevel(0);
		}
	}
	
	
	public virtual void Main ()
	{
    }
	
}
