/*
 * Plays stage audio through one BGM object and through short-lived sound-effect copies cloned from
 * a template object. BGM_Volume and SE_Volume are the user levels. The BGM is also scaled by
 * BGM_CurrentVolume, which the fade lowers and the clear tune resets to 1. Setting the template's
 * volume sets the starting level of every later effect clone.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class World_Sound : MonoBehaviour {
	public GameObject BGMEntity;
	public GameObject pr_SoundObject;

	public float BGM_Volume = 0.6f;
	public float BGM_CurrentVolume = 1f;
	public float SE_Volume = 0.8f;
	
	public AudioClip b_CurrentBGM;
	public AudioClip b_StageBegin;
	public AudioClip b_ClearStage;
	
	public AudioClip se_Decide;
	public AudioClip se_Select;
	public AudioClip se_BomSpark;
	public AudioClip se_Explosion;
	public AudioClip se_PanelOff;
	public AudioClip se_PanelOn;
	public AudioClip se_Qube;
	public AudioClip se_QubeWall;
	public AudioClip se_QubeWallB;
	public AudioClip se_QubeWallC;
	public AudioClip se_FootStep01;
	public AudioClip se_FootStep02;
	public AudioClip se_Fumareta;
	public AudioClip se_AwakeMine;
	public AudioClip se_Beep;
	public AudioClip[] se_Voice = new AudioClip[3];
	
	public void Awake() {
		// Effective BGM level is the product, e.g. 0.6 × 1 = 0.6. Every BGM volume method below
		// reapplies this product.
		BGMEntity.audio.volume = BGM_Volume * BGM_CurrentVolume;
		pr_SoundObject.audio.volume = SE_Volume;
	}
	
	/// <summary>
	/// Coroutine: plays the intro jingle once, plays a voice effect after 1 s unless this is a user
	/// stage, then after 5 more seconds loops the stage BGM.
	/// </summary>
	public IEnumerator PlayBGM(bool IsUserStage){
		BGMEntity.audio.clip = b_StageBegin;
		BGMEntity.audio.loop = false;
		BGMEntity.audio.Play();
		
		yield return new WaitForSeconds(1f);
		
		if(!IsUserStage)
			PlaySE(15);
		yield return new WaitForSeconds(5f);
		
		BGMEntity.audio.clip = b_CurrentBGM;
		BGMEntity.audio.loop = true;
		BGMEntity.audio.Play();
	}
	
	public void PlayClearBGM(){
		BGM_CurrentVolume = 1f;
		BGMEntity.audio.clip = b_ClearStage;
		BGMEntity.audio.loop = false;
		BGMEntity.audio.volume = BGM_Volume * BGM_CurrentVolume;
		BGMEntity.audio.Play();
	}
	
	/// <summary>
	/// Clones the template at the origin, picks a clip by Type, plays it and destroys the clone
	/// after 5 seconds, so longer clips are cut off. A Type outside 0–17 keeps the template's own
	/// clip.
	/// </summary>
	public void PlaySE(int Type){
		GameObject so = (GameObject)Instantiate(pr_SoundObject, Vector3.zero, Quaternion.identity);
		
		switch(Type){
			case 0:
				so.audio.clip = se_Decide;
				break;
			
			case 1:
				so.audio.clip = se_Select;
				break;
			
			case 2:
				so.audio.clip = se_BomSpark;
				break;
			
			case 3:
				so.audio.clip = se_Explosion;
				break;
			
			case 4:
				so.audio.clip = se_PanelOff;
				break;
			
			case 5:
				so.audio.clip = se_PanelOn;
				break;
			
			case 6:
				so.audio.clip = se_Qube;
				break;
			
			case 7:
				so.audio.clip = se_QubeWall;
				break;
			
			case 8:
				so.audio.clip = se_QubeWallB;
				break;
			
			case 9:
				so.audio.clip = se_QubeWallC;
				break;
			
			case 10:
				so.audio.clip = se_FootStep01;
				break;
			
			case 11:
				so.audio.clip = se_FootStep02;
				break;
			
			case 12:
				so.audio.clip = se_Fumareta;
				break;
			
			case 13:
				so.audio.clip = se_AwakeMine;
				break;
			
			case 14:
				so.audio.clip = se_Beep;
				break;
			
			case 15:
				so.audio.clip = se_Voice[0];
				break;
			
			case 16:
				so.audio.clip = se_Voice[1];
				break;
			
			case 17:
				so.audio.clip = se_Voice[2];
				break;
		}
		
		so.audio.Play();
		Destroy(so, 5f);
	}
	
	/// <summary>
	/// Lowers the multiplier by 1 per second, so starting from 1 the music fades out in about a
	/// second before it stops.
	/// </summary>
	public IEnumerator FadeBGMVolume(){
		while(true){
			BGM_CurrentVolume -= 1f * Time.deltaTime;
			
			BGMEntity.audio.volume = BGM_Volume * BGM_CurrentVolume;
			if(BGM_CurrentVolume < 0){
				break;
			}

			yield return null;
		}
		
		BGMEntity.audio.Stop();
	}
	
	public void ChangeSEVolume(bool updown){
		// Each call moves the level by 0.02: true raises it, false lowers it.
		SE_Volume += 0.02f * ((updown)? 1 : -1);
		pr_SoundObject.audio.volume = SE_Volume;
	}
	
	public void ChangeBGMVolume(bool updown){
		BGM_Volume += 0.02f * ((updown)? 1 : -1);
		BGMEntity.audio.volume = BGM_Volume * BGM_CurrentVolume;
	}
	
	public float ToggleSEVolume(){
		// Unmuting restores the fixed default 0.8, not the level set before muting. The new value
		// is returned.
		if(SE_Volume != 0)
			SE_Volume = 0;
		else
			SE_Volume = 0.8f;
		
		pr_SoundObject.audio.volume = SE_Volume;
		return SE_Volume;
	}
	
	public float ToggleBGMVolume(){
		if(BGM_Volume != 0)
			BGM_Volume = 0;
		else
			BGM_Volume = 0.6f;
		
		BGMEntity.audio.volume = BGM_Volume * BGM_CurrentVolume;
		return BGM_Volume;
	}
	
	public void ChangeSoundVolume(float sev, float bgv){
		SE_Volume = sev;
		BGM_Volume = bgv;
		
		pr_SoundObject.audio.volume = SE_Volume;
		BGMEntity.audio.volume = BGM_Volume * BGM_CurrentVolume;
	}
}
