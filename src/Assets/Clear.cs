/*
 * When an object named "hand" enters this trigger, waits two seconds and then either advances the
 * World to the next stage or loads the title scene, depending on the stage id.
 */
using UnityEngine;
using System.Collections;

public class Clear : MonoBehaviour {

	public GameObject pr_World;
	public GameObject pr_UI;

	private World wr;
	private Information info;

	public bool TouchTitle = false;

	// Use this for initialization
	void Awake () {
		if(pr_World != null)
			wr = pr_World.GetComponent<World>();
		if(pr_UI != null)
			info = pr_UI.GetComponent<Information>();
	}

	void OnTriggerEnter(Collider col){
		// TouchTitle makes this fire only once, since nothing here resets it.
		if(col.gameObject.name == "hand" && !TouchTitle){
			TouchTitle = true;

			if(wr.stg_id <= 10){
				// Uses the integer overload, so the value is 8 through 13, with 14 excluded.
				info.number = (int)Random.Range(8, 14);
				StartCoroutine("Next");
			}
			else{
				wr.sd.PlaySE(13);
				StartCoroutine("MoveTitle");
			}
		}
	}

	private IEnumerator Next(){
		yield return new WaitForSeconds(2);
		wr.NextStage();
		Destroy(gameObject);
	}
	private IEnumerator MoveTitle(){
		yield return new WaitForSeconds(2);
		Application.LoadLevel("Title");
	}
}
