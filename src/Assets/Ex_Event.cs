/*
 * Runs stage-specific effects and shortcuts every frame. While IsActive is set, Escape returns to
 * the title, and a click in the bottom-right corner skips to the next stage on stages up to 6,
 * during Play or Walking. After that, the World's stg_id picks an effect: slide a catwalk, set off
 * an explosion, spin the skybox or change the conveyor speed. Awake gets World, Panel and QCam
 * from pr_World, so Update needs pr_World to be set.
 */
using UnityEngine;

public class Ex_Event : MonoBehaviour {
	
	public bool IsActive = true;
	public GameObject pr_World;
	
	public GameObject CatwalkDummy;
	public GameObject Explosion;

	private World world;
	private Panel pn;
	private QCam qc;
	public void Awake(){
		if(pr_World != null){
			world = pr_World.GetComponent<World>();
			pn = pr_World.GetComponent<Panel>();
			qc = pr_World.GetComponent<QCam>();
		}
	}
	
	public void Update () {
		if(IsActive){
			if(Input.GetKeyDown(KeyCode.Escape))
				Application.LoadLevel("Title");
			else if(Input.GetMouseButtonDown(0) && world.stg_id <= 6){
				// Corner hotspot covers the right 10% of the width and the bottom 15% of the
				// height, because mouse y is measured from the bottom edge.
				if(Input.mousePosition.x >= Screen.width * 0.9
				&& Input.mousePosition.y <= Screen.height * 0.15
				&& (world.CurrentState == World.GameState.Play || world.CurrentState == World.GameState.Walking)){
					world.NextStage();
					// Returns so this frame's stage effects below are skipped once the stage has
					// changed.
					return;
				}
			}
		}
		
		switch(world.stg_id){
			case 2:
				if(pn.panelIsActive == true){
					// Physics stays unlocked while the dummy moves forward at 1 unit per second up
					// to z 2.9. After that it is frozen again.
					CatwalkDummy.rigidbody.isKinematic = false; 
					if(CatwalkDummy.transform.position.z <= 2.9f)
						CatwalkDummy.transform.position += new Vector3(0, 0, 1) * Time.deltaTime;
					else
						CatwalkDummy.rigidbody.isKinematic = true; 
				}
				break;
			
			case 3:
				RenderSettings.fogColor = new Color32(54, 130, 190, 255);
				if(pn.panelIsActive == true){
					world.GetComponent<World_Sound>().PlaySE(15);
					Instantiate(Explosion, new Vector3(4.5f, 1.5f, 4.5f), Quaternion.identity);
					world.GetComponent<World_Sound>().PlaySE(3);
				}
				break;
			
			case 7:
				UnitySkyMat.customSkybox = RenderSettings.skybox;
				// Angle is Time.time × 25, so the sky turns 25 degrees per second around the
				// vertical axis.
				UnitySkyMat.customSkybox.SetMatrix("_SkyRotation", Matrix4x4.Rotate(Quaternion.Euler(0, Time.time * 25, 0)));
				break;
			
			case 8:
				UnitySkyMat.customSkybox = RenderSettings.skybox;
				UnitySkyMat.customSkybox.SetMatrix("_SkyRotation", Matrix4x4.Rotate(Quaternion.Euler(0, Time.time * 12, 0)));
				break;

			case 9:
				UnitySkyMat.customSkybox = RenderSettings.skybox;
				UnitySkyMat.customSkybox.SetMatrix("_SkyRotation", Matrix4x4.Rotate(Quaternion.Euler(0, Time.time * 20, 0)));
				if(Input.GetMouseButtonDown(0)){
					if(Input.mousePosition.x >= Screen.width * 0.9
					&& Input.mousePosition.y <= Screen.height * 0.15)
						qc.ChangeConveyorSpeed();
				}
				break;
		}
	}
}
