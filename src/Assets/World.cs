using UnityEngine;

// The touch stages' world: the stage being played, its sound, and the move to the next stage.
public class World : MonoBehaviour {
	public enum GameState { Play, Walking }

	public int stg_id = 1;
	public World_Sound sd;
	public GameState CurrentState = GameState.Play;

	void Awake() {
		sd = GetComponent<World_Sound>();
	}

	public void NextStage() {
		stg_id++;
		GetComponent<Panel>().panelIsActive = false;
	}
}
