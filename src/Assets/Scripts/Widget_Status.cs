/*
 * Holds life and energy for the player object, each capped at its maximum when recovered. Damage
 * that drops Life to zero starts DestroyWidget. That blocks movement through
 * Widget_Controller.isMovable for one second, then restores movement and refills Life.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu ("Player/Widget's State Manager") ]
[System.Serializable]
public class Widget_Status : MonoBehaviour {

	public float Life = 10.0f;
	public float MaxLife = 10.0f;
	public float Energy = 10.0f;
	public float MaxEnergy = 10.0f;

	public float EnergyUsageForTransform = 0.01f;
	public float WidgetBoostUsage = 1.0f;
	
	public Widget_Controller WController;
	public CharacterController CharaEntity;
	
	public virtual void RecoverLife(float val){
		Life += val;
		if(Life > MaxLife) Life = MaxLife;
		print ("added Life: " + Life);
	}

	public virtual void RecoverEnergy(float val){
		Energy += val;
		if(Energy > MaxEnergy) Energy = MaxEnergy;
		print ("added Energy: " + Energy);
	}
	
	public virtual void DamageLife(float val){
		// Life stays at zero during the one-second respawn, so further damage is ignored and
		// DestroyWidget is not started twice.
		if(Life <= 0) return;
		Life -= val;
		if(Life <= 0){
			Life = 0;
			StartCoroutine( DestroyWidget() );
		}
	}
	
	public virtual IEnumerator DestroyWidget(){
		print("Dead.");
		WController.isMovable = false;
		HideCharacter();
		yield return new WaitForSeconds(1);
		ShowCharacter();
		Life = MaxLife;
	}
		
	public virtual void HideCharacter(){
		WController.isMovable = false;
	}
	
	public virtual void ShowCharacter(){
		WController.isMovable = true;
	}
	
	public virtual void Main () {
		WController = (Widget_Controller)GetComponent(typeof(Widget_Controller));
		CharaEntity = (CharacterController)GetComponent(typeof(CharacterController));
	}
}
