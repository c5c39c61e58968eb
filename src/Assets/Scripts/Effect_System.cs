/*
 * Spawns short-lived board effects: ShowIceSpear puts a cube textured by type and an explosion at
 * one cell, and ShowFallingExQubes places an upside-down, floor-textured cube on every column of a
 * row. Each spawned object is destroyed 5 seconds after its release. Textures and width come from
 * the World_Status that Main fetches from the same GameObject.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Effect_System : MonoBehaviour {

	public float EffectCount;
	public float EffectTime = .5f;
	public float EffectWaitTime = .5f;

	public World_Status World;
		
	public GameObject pr_Ice_Spear;
	public GameObject pr_Explosion;
	public GameObject pr_ExQube;

    public virtual IEnumerator ShowIceSpear(Vec2Int Pos, int Qube_Type){
		GameObject ExQube = (GameObject)Instantiate(pr_ExQube, _root.CellToPos(Pos.x, _root.PosYQube, Pos.y), Quaternion.identity);
		// The explosion position is computed directly rather than through CellToPos: cell (2, 1)
		// lands at x = PosMinX + 12.5 and z = PosZ - 10, at a fixed height.
		GameObject efExplosion = (GameObject)Instantiate(pr_Explosion, new Vector3( 2.5f + _root.PosMinX + Pos.x * 5, 149.85f, _root.PosZ - Pos.y * 5 - 5 ), Quaternion.identity);

		foreach(Transform child in ExQube.transform){
			if(child.renderer)
				child.renderer.material.SetTexture("_MainTex", World.QubeTex[Qube_Type]);
		}
		
		// Counts EffectTime down each frame before the explosion is scheduled for removal.
		EffectCount = EffectTime;		
        while(true){
			EffectCount -= Time.deltaTime;
			if(EffectCount < 0)
				break;
			yield return null;
        }
		
		Destroy(efExplosion, 5.0f);
		
		yield return new WaitForSeconds(EffectWaitTime);
		
		Destroy(ExQube, 5.0f);
	}

	public virtual void ShowFallingExQubes(int ZCell){

		for(int x = 0; x < World.X_Size; x++){
			GameObject g = (GameObject)Instantiate(pr_ExQube, _root.CellToPos(x, 147.5f, ZCell), 
					Quaternion.Euler(180, 0, 0));
			foreach(Transform child in g.transform){
				if(child.renderer)
					child.renderer.material.SetTexture("_MainTex", World.FloorTex);
			}
			Destroy(g, 5);
		}
    }
	
	public void Main(){
		World = (World_Status)GetComponent(typeof(World_Status));
	}
}
