/*
 * Keeps the board's panel grid, with States and Entities indexed [row, column] and sized by
 * Initialize, and runs the bomb cycle. CallBomb places one READY panel. Detonate makes it the
 * current bomb on a timer and shifts the old current bomb to previous, keeping its remaining time.
 * Update deletes each bomb when its timer runs out. AwakeMine turns the ready panel into a mine
 * instead, and Explode turns mines and their empty neighbours into EXPLODED panels that
 * DeleteExploded later clears. A cell of (-1, -1) means no bomb holds that role.
 */
using UnityEngine;

[System.Serializable]
public class Panel_Status : MonoBehaviour {
	public PANELSTATE[,] States;
	public GameObject[,] Entities;
	
	public Vec2Int PreviousBomb;	
	public Vec2Int CurrentBomb;
	public Vec2Int ReadyBomb;
	
	public float DetonateCount;
	public float PreviousCount;
	public float ExplosionCount;
	public bool IsDetonated;
	public float DetonateWaitTime = 1.0f;
	public float ExplodeWaitTime = 1.5f;
	public float ExplodeBegin = 0.5f;
	public int X_Size;
	
	public World_Status World;
	
    public virtual void Initialize(int in_X_Size){
		
		X_Size = in_X_Size;
		
		States = new PANELSTATE[_root.ZSize_MAX, X_Size];
		Entities = new GameObject[_root.ZSize_MAX, X_Size];
		DetonateCount = 0;
		PreviousCount = 0;
		ExplosionCount = 0;
		PreviousBomb = new Vec2Int(-1, -1);
		CurrentBomb = new Vec2Int(-1, -1);
		ReadyBomb = new Vec2Int(-1, -1);
		
		IsDetonated = false;
	}
	
	public virtual void Update(){
		
		// Each timer is counted only while positive and fires once when it drops below zero. After
		// that it is no longer positive, so it stays idle.
		if( DetonateCount > 0 ){
			DetonateCount -= Time.deltaTime;
			if( DetonateCount < 0 ) DeleteEntity(CurrentBomb, 0);
		}
		if(  PreviousCount > 0 ){
			PreviousCount -= Time.deltaTime;
			if( PreviousCount < 0 ) DeleteEntity(PreviousBomb, 1);
		}
		if( ExplosionCount > 0 ){
			ExplosionCount -= Time.deltaTime;
			if( ExplosionCount < 0 ) DeleteExploded();
		}
		
		IsDetonated = ( DetonateCount > 0 || ExplosionCount > 0 );
    }
	
	public virtual void DeleteEntity(Vec2Int pd){
		if(object.Equals(pd, CurrentBomb)) DeleteEntity(pd, 0);
		else if(object.Equals(pd, PreviousBomb)) DeleteEntity(pd, 1);
		else DeleteEntity(pd, 2);
	}
	
	// 0 = Current, 1 = Previous, 2 = Normal Panels in Exploded.
	public virtual void DeleteEntity(Vec2Int pd, int PanelType){
		// Types other than 0 and 1, including the 3 passed by AwakeMine, only remove the object
		// and empty the cell, leaving bomb tracking untouched.
		if(PanelType == 0){
			DetonateCount = 0;
			CurrentBomb = new Vec2Int(-1, -1);
		}
		else if(PanelType == 1){
			PreviousCount = 0;
			PreviousBomb = new Vec2Int(-1, -1);
		}
		
		if(Entities[pd.y, pd.x])
			Destroy(Entities[pd.y, pd.x]);
		
		States[pd.y, pd.x] = PANELSTATE.EMPTY;
	}
	
	public virtual void DeleteExploded(){

		for(int y = 0; y < _root.ZSize_MAX; y++){
			for(int x = 0; x < X_Size; x++)
				if(States[y, x] == PANELSTATE.EXPLODED) DeleteEntity(new Vec2Int(x, y), 2);
		}
	}	
	
    public virtual int CallBomb(Vec2Int p){
		// The state check runs first, so p.y must already lie within ZSize_MAX rows. Returns 0 on
		// success.
		if(States[p.y, p.x] != PANELSTATE.EMPTY) return -1;
		else if(p.y >= World.Z_Size) return -1;

		Entities[p.y, p.x] = (GameObject)Instantiate(World.pr_Panel, _root.CellToPos(p.x, 150.03f, p.y), Quaternion.identity);
		ChangeState(p, PANELSTATE.READY);
				
		ReadyBomb = p;
		
		return 0;
	}

    public virtual void Detonate(bool IsQubeStopped){
		
		// The old previous bomb is removed first so the current one can take its slot. Example: A
		// detonated at 0 s and B at 0.4 s leaves A as previous with 0.6 s left and B as current
		// with DetonateWaitTime.
		if(PreviousBomb.x != -1)
			DeleteEntity(PreviousBomb, 1);
		
		if(CurrentBomb.x != -1){
			PreviousBomb = CurrentBomb;
			PreviousCount = DetonateCount;
		}
		
		// ReadyBomb must hold a cell here, since ChangeState indexes the grid with it.
		ChangeState(ReadyBomb, PANELSTATE.DETONATED);
		DetonateCount = DetonateWaitTime;
		
		CurrentBomb = ReadyBomb;
		ReadyBomb = new Vec2Int(-1, -1);
	}
	
	public virtual void SetMine(Vec2Int p){
		Entities[p.y, p.x] = (GameObject)Instantiate(World.pr_Panel, _root.CellToPos(p.x, 150.03f, p.y), Quaternion.identity);
		ChangeState(p, PANELSTATE.EXPLOSION);
	}
	
	public virtual int AwakeMine(){
		
		if(ReadyBomb.x != -1){
			// The ready panel is destroyed and replaced by a new panel in EXPLOSION state. Returns
			// -1 when nothing is ready.
			DeleteEntity(ReadyBomb, 3);
			SetMine(ReadyBomb);
			ReadyBomb = new Vec2Int(-1, -1);
			return 0;
		}
		
		return -1;
	}

	public virtual int Explode(int Z_Size){
		int ret = 0;

		// Leftover EXPLODED panels from the previous call are cleared first, so each blast lasts
		// until the next Explode or until ExplosionCount runs out.
		for(int y = 0; y < Z_Size; y++){
			for(int x = 0; x < X_Size; x++)
                if(States[y, x] == PANELSTATE.EXPLODED) DeleteEntity(new Vec2Int(x, y), 2);
		}
		
		for(int y = 0; y < Z_Size; y++){
			for(int x = 0; x < X_Size; x++){
				if(States[y, x] == PANELSTATE.EXPLOSION){
					ChangeState(new Vec2Int(x, y), PANELSTATE.EXPLODED);
					// The neighbourhood is the 3x3 block clipped to the grid: a mine at (0, 0)
					// reaches (1, 0), (0, 1) and (1, 1). ExplodeAround fills only empty cells, so
					// a neighbouring mine is converted by this scan itself and blasts do not chain
					// further.
					int xMax = x >= X_Size - 1 ? X_Size - 1 : x + 1;
					int zMin = y <= 0 ? 0 : y - 1;
					int zMax = y >= Z_Size - 1 ? Z_Size - 1 : y + 1;
					
					for(int px = x <= 0 ? 0 : x - 1; px <= xMax; px++){
						for(int pz = zMin; pz <= zMax; pz++){
							if(px == x && pz == y) continue;
							ExplodeAround( px, pz );
						}
					}
					if(ret == 0) ret = 1;
				}
			}
		}
		
		// Returns 1 when any mine went off, which starts the explosion timer and clears
		// World.MineAwaken. Returns 0 otherwise.
		if(ret != 0){
			ExplosionCount = ExplodeWaitTime;
			World.MineAwaken = false;
		}
		
		return ret;
	}
	
	public virtual void ExplodeAround(int px, int py){
		if(States[py, px] != PANELSTATE.EMPTY) return;
		Entities[py, px] = (GameObject)Instantiate(World.pr_Panel, _root.CellToPos(px, 150.03f, py), Quaternion.identity);
		ChangeState(new Vec2Int(px, py), PANELSTATE.EXPLODED);
	}
	
	public virtual void ChangeState(Vec2Int p, PANELSTATE tp){		
		States[p.y, p.x] = tp;
		
		// EMPTY and any unlisted state keep the default all-zero Color. The cell must hold an
		// entity, since its children are iterated.
		Color TypeColor = new Color();
		switch(tp){
			case PANELSTATE.READY: TypeColor = _root.PanelColor_Blue; break;
			case PANELSTATE.DETONATED:
			case PANELSTATE.EXPLODED: TypeColor = _root.PanelColor_Red; break;
			case PANELSTATE.EXPLOSION: TypeColor = _root.PanelColor_Green; break;
		}

		foreach(Transform child in Entities[p.y, p.x].transform){
			if(child.renderer){
				child.renderer.material.SetColor("_Color", TypeColor);
			}
		}
	}

	public virtual void DeleteAbovePanels(int zs){
		for(int x = 0; x < X_Size; x++){
			if(States[zs, x] == PANELSTATE.EMPTY) continue;
			// A bomb in this row invalidates all bomb tracking, so the timers and roles are reset
			// and World.PanelState is set to EMPTY. ExplosionCount is left running.
			if(States[zs, x] == PANELSTATE.DETONATED || States[zs, x] == PANELSTATE.READY){
				DetonateCount = 0;
				PreviousCount = 0;
				ReadyBomb = new Vec2Int(-1, -1);
				CurrentBomb = new Vec2Int(-1, -1);
				PreviousBomb = new Vec2Int(-1, -1);
				World.PanelState = PANELSTATE.EMPTY;
			}
			States[zs, x] = PANELSTATE.EMPTY;
			if(Entities[zs, x])
				Destroy(Entities[zs, x]);
		}
    }
	
	public virtual void ClearAllMines(){
		DetonateCount = 0;
		PreviousCount = 0;
		ExplosionCount = 0;
		ReadyBomb = new Vec2Int(-1, -1);
		CurrentBomb = new Vec2Int(-1, -1);
		PreviousBomb = new Vec2Int(-1, -1);
		
		IsDetonated = false;

		for(int y = 0; y < _root.ZSize_MAX; y++){
			for(int x = 0; x < X_Size; x++){
				States[y, x] = PANELSTATE.EMPTY;
				if(Entities[y, x])
					Destroy(Entities[y, x]);
			}
		}
	}
		
	public virtual void Main () {
		World = (World_Status)GetComponent(typeof(World_Status));
	}
}
