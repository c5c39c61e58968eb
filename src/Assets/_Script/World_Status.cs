/*
 * Runs one puzzle round as a step-timed loop over a grid of qubes, held in Qubes[row, column].
 * Only a plate of PlateSize rows, from Qube_MoveZBack up to Qube_MoveZFront - 1, moves at a time.
 * FixedUpdate counts down a pause (CurrentYieldCount), during which detonated panels can break
 * qubes; it then calls RotateQubes, which rolls the plate one 90-degree step per QubeRotateSpeed
 * seconds and snaps qubes to cells at each step's end. When no qube in the plate returned 0 from
 * RotateEntity, the MakeNextQuiz coroutine scores the plate, moves the window back or builds a new
 * mountain, and fills the next plate. WaitUntilNextQuiz and GameOverFlag gate the loop while these
 * coroutines run.
 */
using UnityEngine;
using System;
using System.Collections;
using Random = UnityEngine.Random;

[Serializable]
public class World_Status : MonoBehaviour {
	// for inspector
	public int BlockMeter;
	public int CurrentWalk;
	public int CurrentTheory = 10;
	public int CurrentMountain;
	public int CurrentStage = 2;
	public int X_Size = 4;
	public int Z_Size = 24;
	public int Row_Size;
	public int PlateSize;
	private Vec2Int PlayerPos = new Vec2Int(0,0);
	private bool OuchMode = false;
	public bool BoostMode = false;
	private bool InitFlag;
	private bool PerfectFlag;
	private bool GameOverFlag = false;
	private bool NonFBFallenFlag;
	
	/// <summary>
	/// Step length for one tick: Time.deltaTime, multiplied by 4 while BoostMode is on. Rotation
	/// angles and all countdowns use it, so boosting speeds them up together.
	/// </summary>
	private float DELTA_TIME;
	/// <summary>
	/// Pause in seconds loaded into CurrentYieldCount after each finished step, but only when not
	/// boosting. WaitTimeOffset is added once and then cleared.
	/// </summary>
	private float WaitTime = 0.85f;
	private float WaitTimeOffset = 0;
	/// <summary>
	/// Seconds for one 90-degree roll at normal speed. NextQubeYieldCount is reset to this same
	/// value, so the end of each step lines up with the end of a roll.
	/// </summary>
	private float QubeRotateSpeed = 0.65f;
	/// <summary>
	/// Pause set whenever a qube stands on a detonated or exploded panel. At 1.9 it is longer than
	/// the normal WaitTime of 0.85.
	/// </summary>
	private float QubeBreakTime = 1.90f;

	
	/// <summary>
	/// Indexed [row, column]. A broken or fallen qube's slot is set to null, and every loop tests
	/// the slot before using it.
	/// </summary>
	public Qube_Status[,] Qubes;
	public Texture[] QubeTex = new Texture[3];
	public int Qube_MoveZFront;
	public int Qube_MoveZBack;
	/// <summary>
	/// Set to Qube_MoveZFront - 1 for each new plate and raised by one per finished step.
	/// CheckAboveQubes uses it to turn a cell row back into a qube row.
	/// </summary>
	public int Qube_FlontLine;
	public Texture FloorTex;
	/// <summary>
	/// -1 means nothing is falling. Otherwise it is the first row FallQubes visits each tick.
	/// </summary>
	public int FallingQubeRowsBegin = -1;
	/// <summary>
	/// Sized [PlateSize, X_Size], with the row index counted from Qube_MoveZBack rather than from
	/// 0. A guard at Vector3.zero is parked, and a guard at a qube's CurrentRotateAxis follows that
	/// qube.
	/// </summary>
	public Transform[,] QubeGuards;
	public PANELSTATE PanelState;
	public bool MineAwaken = false;
	private int Cost_Continue = 30;
	public int Cost_Pause = 6;
	private int Cost_AwakeMine = 15;

	/// <summary>
	/// Counts down the current roll; when it reaches zero the step is finished.
	/// </summary>
	public float NextQubeYieldCount;
	/// <summary>
	/// Counts down the pause between rolls. While it is positive, RotateQubes is not called.
	/// </summary>
	public float CurrentYieldCount;
	/// <summary>
	/// True while MakeNextQuiz runs. It stops countdowns and rotation and forces BoostMode off.
	/// </summary>
	public bool WaitUntilNextQuiz;
	
	/// <summary>
	/// Count of consecutive ticks a button has been held. An action fires only when the count
	/// becomes 1, so holding a button triggers it once.
	/// </summary>
	private	int PauseKey;
	private int SEKey;
	private int BGMKey;

	// for inspector
	public Transform CharaEntity;
	public Transform SoundObject;
	public Widget_Camera WCamera;
	public UserData User;
	public Transform Wall_Left;
	public Transform Wall_Right;
	public Transform Wall_Front;
	public Transform Wall_Back;
	public Transform Floor_Mirroring;
	public Transform QubeWallCover;
	
	public Transform pr_Qube;
	public Transform pr_QubeGuard;
	public GameObject pr_Qube_Wall;
	public GameObject pr_Panel;
	
	public World_Render Render;
	public Panel_Status Panels;
	public Qube_Walls QubeWall;
	public Effect_System Effect;
	public Widget_Controller CharaStatus;
	public World_Sound Sound;
	public World_Stage Stage;

	public virtual void Awake() {
		Render = (World_Render)GetComponent(typeof(World_Render));
		Panels = (Panel_Status)GetComponent(typeof(Panel_Status));
		QubeWall = (Qube_Walls)GetComponent(typeof(Qube_Walls));
		Effect = (Effect_System)GetComponent(typeof(Effect_System));

		Stage = (World_Stage)GetComponent(typeof(World_Stage));

		CharaStatus = (Widget_Controller)(CharaEntity.GetComponent(typeof(Widget_Controller)));
		Sound = (World_Sound)(SoundObject.GetComponent(typeof(World_Sound)));
		
		WCamera = (Widget_Camera)GameObject.FindWithTag("MainCamera").GetComponent(typeof(Widget_Camera));
		
		GameObject userObject = GameObject.FindWithTag("UserData");
		if (userObject) User = (UserData)userObject.GetComponent(typeof(UserData));

		// Gives the qube prefab QubeTex[0], the texture of type 0, before CreateQubeMountain
		// clones it. Plates later swap textures per type.
		pr_Qube.gameObject.renderer.material.SetTexture("_MainTex", QubeTex[0]);
		pr_Qube_Wall.renderer.material.SetTexture("_MainTex", FloorTex);
		pr_Qube_Wall.renderer.material.SetTextureScale("_MainTex",new Vector2(1,24));
		CharaStatus.InvertVertical = User.InvertVertical;
	}

	// Use this for initialization
	public virtual void Start () {
		// Must be set before Initialize, because ResetStage reads CurrentStage for every
		// Qube_Table lookup.
		CurrentStage = User.CurrentStage;
		Initialize();
	}
	
	public virtual void Initialize() {
		// Runs first because the wall positions below need the X_Size it loads. For example,
		// X_Size 4 puts Wall_Left at PosX - 11, one unit past the left edge of the grid.
		ResetStage();
		WCamera.Init();
		Vector3 position = Wall_Left.position;
		position.x = _root.PosX - (2.5f * X_Size) - 1;
		Wall_Left.position = position;
		position = Wall_Right.position;
		position.x = _root.PosX + (2.5f * X_Size) + 1;
		Wall_Right.position = position;
		position = Wall_Front.position;
		position.z = _root.PosZ + 1;
		Wall_Front.position = position;
		Sound.ChangeSoundVolume(User.SEVolume, User.BGMVolume);
		Sound.StartCoroutine_Auto(Sound.PlayBGM(User.GetGameMode() == 2));
		Render.StartCoroutine_Auto(Render.EndBlackOut(0.5f));
		Render.FakeCoin = User.Coin;
		
		// Set last, so FixedUpdate does nothing until everything above is ready.
		InitFlag = true;
	}
	
	
	public virtual void FixedUpdate () {
		
		if (InitFlag == false) return; else if (GameOverFlag == true) return;
		// OuchMode forces boost, so after the player is hit the rest of the plate plays out at
		// four times speed.
		BoostMode = Input.GetButton("Boost") == true || OuchMode == true;
		if (WaitUntilNextQuiz) BoostMode = false;
		DELTA_TIME = Time.deltaTime * (!BoostMode ? 1 : 4);
		PlayerPos = GetPlayerCell();
		
		/* Updating Qubes */
		if (WaitUntilNextQuiz == false) {
			// During the pause only detonations are checked. Rotation resumes on the first tick
			// after the counter drops to zero or below.
			if (CurrentYieldCount > 0) {
				CurrentYieldCount -= DELTA_TIME;
				if (Panels.IsDetonated) CheckDetonate();
			} else {
				/* Rotate Qubes */
				RotateQubes();
			}
		}
		
		if (FallingQubeRowsBegin >= 0) FallQubes();
		
		QubeWall.StartCoroutine_Auto(QubeWall.WallUpdate());
		
		WCamera.CameraMode = (!BoostMode) ? CAMERA_MODE.DEFAULT : CAMERA_MODE.ZOOMOUT_FASTER;
		
		// Each counter grows while its button is held and resets when it is released. The toggles
		// and pause fire on the first held tick only.
		if (Input.GetButton("Toggle_SE")) SEKey++; else SEKey = 0;
		if (Input.GetButton("Toggle_BGM")) BGMKey++; else BGMKey = 0;
		if (Input.GetButton("Pause")) PauseKey++; else PauseKey = 0;
		if (SEKey == 1) User.SaveSEVolume(Sound.ToggleSEVolume());
		if (BGMKey == 1) User.SaveBGMVolume(Sound.ToggleBGMVolume());
		if (PauseKey == 1) StartCoroutine_Auto(EnterPause());

	}
	
	public virtual void ResetStage() {
		// In game mode 2 the stage number comes from the user's stage data and overrides what
		// Start set.
		if (User.GetGameMode() == 2) CurrentStage = Stage.LoadUserStageData();
		X_Size = Qube_Table.X_SizeByStage[CurrentStage];
		Z_Size = Qube_Table.InitZ_SizeByStage[CurrentStage];
		PlateSize = Qube_Table.QubeZLengthByStage[CurrentStage];
		// Cells are 5 wide and centred on PosX, so the left edge lies 2.5 * X_Size to the left.
		// For example, X_Size 4 gives PosX - 10.
		_root.PosMinX = _root.PosX - (2.5f * X_Size);
		WaitTimeOffset = 0;
		if (User.GetGameMode() == 1) Stage.LoadStageData(CurrentStage);
		
		SetFloorTransform();
		SetNewPosMaxZ();
		SetQubeGuards();
		// Runs synchronously up to its first yield. While Qube_MoveZBack is still 0, that is after
		// CreateQubeMountain and the first plate are built, which happens before Panels.Initialize
		// below.
		StartCoroutine(MakeNextQuiz(true));
		
		Panels.Initialize(X_Size);
		QubeWall.Initialize();
		
		BlockMeter = 0;
		GameOverFlag = false;
	}
	
	/// <summary>
	/// Converts world position to a cell. x counts 5-unit columns from PosMinX, and y counts 5-unit
	/// rows going toward negative z from PosZ. For example, a character at PosMinX + 12 and PosZ -
	/// 7 is in cell (2, 1).
	/// </summary>
	public virtual Vec2Int GetPlayerCell() {
		return new Vec2Int((int)Mathf.Floor((CharaEntity.position.x - _root.PosMinX) / 5.0f), (int)Mathf.Floor((_root.PosZ -CharaEntity.position.z) / 5.0f));
	}
	
	public virtual void CreateQubeMountain() {
		Row_Size = Qube_Table.QubeRowByStage[CurrentStage];
		// The previous array is replaced on each new mountain, so qubes left in it are no longer
		// tracked.
		Qubes = new Qube_Status[Row_Size,X_Size];
		for (int y = 0; y < Row_Size; y++) {
			for (int x = 0; x < X_Size; x++) {
				// Each row spawns 30 units higher than the one before: row 0 at PosYQube + 100,
				// row 2 at PosYQube + 160.
				Transform pr_QubeClone = (Transform)Instantiate(pr_Qube, _root.CellToPos(x, (_root.PosYQube + 100) + (30 * y), y), Quaternion.identity);
				Qubes[y,x] = (Qube_Status)pr_QubeClone.GetComponent(typeof(Qube_Status));
				Qubes[y,x].SetCurrentPosition(new Vec2Int(x,y));
			}
		}
		
	}
	
	public virtual void RotateQubes() {
		 
		// With QubeRotateSpeed 0.65 this is about -138 degrees per second, so a quarter turn
		// finishes just as NextQubeYieldCount runs out.
		float RotateAngle = -90 / QubeRotateSpeed * DELTA_TIME;
		bool IsAllOverRotation = false;
		int PlayerNearFrontMode = -1;
		for (int i = Qube_MoveZBack; i < Qube_MoveZFront; i++) {
			for (int j = 0; j < X_Size; j++) {
				if (Qubes[i,j]) {
					// Records the first plate row that has a qube in the cell row just before the
					// player's row.
					if (PlayerNearFrontMode == -1 && (Qubes[i,j].CurrentPosition.y + 1) == PlayerPos.y) PlayerNearFrontMode = i;
					if (Qubes[i,j].RotateEntity(RotateAngle) == 0 && !IsAllOverRotation) IsAllOverRotation = true;
				}
			}
		}
		
		NextQubeYieldCount = NextQubeYieldCount - DELTA_TIME;
		
		// The player is hit only in the last quarter of a roll, and only if the qube in that row
		// and the player's column still exists. OuchMode then stays on until the next plate.
		if (
			OuchMode == false && NextQubeYieldCount < QubeRotateSpeed / 4 && 
			PlayerNearFrontMode != -1 && Qubes[PlayerNearFrontMode,PlayerPos.x]
		) {
			Sound.PlaySE(12);
			OuchMode = true;
			PerfectFlag = false;	
		}
		
		if (NextQubeYieldCount <= 0) {
			// While boosting, the pause is not refilled, so the next roll starts almost at once.
			if (!BoostMode) CurrentYieldCount = WaitTime;
			CurrentYieldCount += WaitTimeOffset;
			WaitTimeOffset = 0;
			bool HasNormalQubes = false;
			// Guard row for plate row i, kept in step with i by the increment at the end of each
			// row.
			int i2 = 0;
			for (int i = Qube_MoveZBack; i < Qube_MoveZFront; i++) {
				for (int j = 0; j < X_Size; j++) {
					if (Qubes[i,j]) {
						// A nonzero result marks the qube as falling. FallingQubeRowsBegin keeps
						// the highest row that had such a qube, because the loop runs upward.
						if (Qubes[i,j].CorrectEntityPosition(Z_Size) != 0) {
							Qubes[i,j].Falling = true;
							QubeGuards[i2,j].position = Vector3.zero;
							FallingQubeRowsBegin = i;
							// Only qubes other than type 2 count toward the block meter and spoil
							// a perfect plate.
							if (Qubes[i,j].Type != 2) {
								AddBlockMeter();
								PerfectFlag = false;
								NonFBFallenFlag = true;
							}
						} else {
							QubeGuards[i2,j].position = Qubes[i,j].CurrentRotateAxis;
							if (Qubes[i,j].Type != 2) HasNormalQubes = true;
						}
						
						
					} else {
						QubeGuards[i2,j].position = Vector3.zero;
					}
				}
				i2++;
			}
			
			Qube_FlontLine++;
			// CurrentWalk starts at 1 on the first break in CheckDetonate. After that it counts
			// each step while any qube other than type 2 remains.
			if (HasNormalQubes && CurrentWalk > 0) CurrentWalk++;
			Render.SetWalk();
			Sound.PlaySE(6);
			if (Panels.IsDetonated) CheckDetonate();
			NextQubeYieldCount = QubeRotateSpeed;
		}
		
		// Also true when every cell in the plate is empty. MakeNextQuiz sets WaitUntilNextQuiz at
		// once, which stops this method from being called again.
		if (!IsAllOverRotation && Qube_MoveZFront != 0) {
			CheckBlockMeter();
			StartCoroutine_Auto(MakeNextQuiz(false));		
		}
	}
	
	public virtual void FallQubes() {
		for (int i = FallingQubeRowsBegin; i < Qube_MoveZFront; i++) {
			for (int j = 0; j < X_Size; j++) {
				if (Qubes[i,j])
					if (Qubes[i,j].FallDown() == 1) Qubes[i,j] = null;
				
			}
		}
	}
	
	public virtual void CheckDetonate() {
		
		bool IsPlayedBreakSound = false;
		// Outside explosion mode, a qube standing on an EXPLODED panel is not broken, but it still
		// resets the pause below.
		bool IsExplosionMode = Panels.ExplosionCount < Panels.ExplodeBegin;
		for (int plz = 0; plz < _root.ZSize_MAX; plz++) {
			for (int plx = 0; plx < X_Size; plx++) {
				if (Panels.States[plz,plx] == PANELSTATE.EMPTY) {
					
					continue;
				}
				if (Panels.States[plz,plx] == PANELSTATE.DETONATED 
				|| (Panels.States[plz,plx] == PANELSTATE.EXPLODED)) {
					// Counts the rows skipped in this column, so at a match it equals qbz -
					// Qube_MoveZBack, the guard row of that qube.
					int i = 0; // i <=> j
					for (int qbz = Qube_MoveZBack; qbz < Qube_MoveZFront; qbz++) {
						if (Qubes[qbz,plx])
						if (Qubes[qbz,plx].CurrentPosition.y == plz) {
							if ((Panels.States[plz,plx] != PANELSTATE.EXPLODED || IsExplosionMode)) {
								Panels.DeleteEntity(new Vec2Int(plx, plz));
								// Breaking a type 2 qube costs a wall row and the perfect bonus.
								// Breaking a type 1 qube leaves a mine at its cell.
								if (Qubes[qbz,plx].Type == 2) {
									QubeWall.BreakOneRow();
									PerfectFlag = false;
								}
								if (Qubes[qbz,plx].Type == 1) Panels.SetMine(Qubes[qbz,plx].CurrentPosition);
								Effect.StartCoroutine_Auto(Effect.ShowIceSpear(Qubes[qbz,plx].CurrentPosition,Qubes[qbz,plx].Type));
								if (!IsPlayedBreakSound) IsPlayedBreakSound = true;
								Qubes[qbz,plx].DestroyQube();
								Qubes[qbz,plx] = null;
								QubeGuards[i,plx].position = Vector3.zero;
							}
							// Any qube found on the panel, broken or not, restarts the break
							// pause. Only one qube per panel cell is handled.
							CurrentYieldCount = QubeBreakTime;
							 break;
						}
						i++;
					}
				}
			}
		}
		if (IsPlayedBreakSound) {
			if (CurrentWalk == 0) {
				CurrentWalk = 1;
				Render.SetWalk();
			}
			Sound.PlaySE(3);
		}
	}
	
	public virtual void CheckAboveQubes(int zs) {
		if (zs <= Qube_FlontLine) {
			// Maps cell row zs to a qube row. For example, with Qube_MoveZFront 24 after two steps
			// (Qube_FlontLine 25), zs 25 gives row 23 and zs 24 gives row 22.
			int row = Qube_MoveZFront - 1 - (Qube_FlontLine - zs);
			int guardRow = row - Qube_MoveZBack;
			if (row >= Row_Size) return;
			if (guardRow < 0) return;
			for (int i = 0; i < X_Size; i++) {
				if (Qubes[row,i]) {
					Qubes[row,i].Falling = true;
					QubeGuards[guardRow,i].position = Vector3.zero;
				}
			}
			FallingQubeRowsBegin = row;
		}
	}
	
	public virtual void SetQubeGuards() {
		// Built once per ResetStage. Every guard starts parked at the origin.
		QubeGuards = new Transform[PlateSize,X_Size];
		for (int i = 0; i < PlateSize; i++) {
			for (int j = 0; j < X_Size; j++) {
				QubeGuards[i,j] = (Transform)Instantiate(pr_QubeGuard, Vector3.zero, Quaternion.identity);
			}
		}
	}
	
	public virtual IEnumerator MakeNextQuiz(bool IsAwake) {
		WaitUntilNextQuiz = true;
		if (IsAwake == false) {
			yield return new WaitForSeconds(0.5f);
			// A perfect plate adds a wall row and 3 coins. It shows EXCELLENT when CurrentWalk is
			// below CurrentTheory and PERFECT otherwise.
			if (PerfectFlag) {
				QubeWall.StartCoroutine_Auto(QubeWall.AddOneRow());
				if (CurrentWalk < CurrentTheory) {
					Render.ShowMessage(TXMESSAGE.EXCELLENT);
					Sound.PlaySE(17);
				} else {
					Render.ShowMessage(TXMESSAGE.PERFECT);
					Sound.PlaySE(16);
				}
				User.AddCoin(3);
			}
			if (User.GetGameMode() == 1) {
				if (PerfectFlag == true) {
					// The gain is 1 plus half the unused steps. Above IQ 120 it is scaled by 0.1 +
					// 0.9 * (60 - (IQ - 120)) / 60: at IQ 150 the factor is 0.55, at IQ 180 it is
					// 0.1. A perfect plate with more steps than CurrentTheory leaves IQ unchanged.
					if (CurrentWalk <= CurrentTheory)
						User.IQ += (1 + (CurrentTheory - CurrentWalk) / 2f) * ((User.IQ > 120) ? (0.1f + Mathf.Min(0.9f,(0.9f * (60 - (User.IQ - 120))/60))) : 1);
						
				} else User.IQ -= 1;
			} else {
				// Losing a qube that is not type 2, never breaking anything, or walking more than
				// CurrentTheory steps costs 1. Exactly CurrentTheory steps costs nothing.
				if (NonFBFallenFlag) User.IQ -= 1;
				else if (CurrentWalk == 0) User.IQ -= 1;
				else {
					int AdvantageWalk = CurrentTheory - CurrentWalk;
					if (AdvantageWalk < 0) User.IQ -= 1;
					else if (AdvantageWalk > 0) {
						float PlusIQ = 0;
						// Unused steps earn 0.4 each for the first 5, 0.2 each for the next 5 and
						// 0.1 after that. For example, 12 steps give 2.0 + 1.0 + 0.2 = 3.2. Above
						// IQ 160 the sum is scaled the same way as in game mode 1.
						PlusIQ += Mathf.Min(AdvantageWalk,5) * 0.4f;
						if (AdvantageWalk > 5) PlusIQ += Mathf.Min(AdvantageWalk - 5,5) * 0.2f;
						if (AdvantageWalk > 10) PlusIQ += (AdvantageWalk - 10) * 0.1f;
						if (User.IQ > 160) PlusIQ *= 0.1f + Mathf.Min(0.9f,(0.9f * (60 - (User.IQ - 160))/60));
						User.IQ += PlusIQ;
					}
				}
			}
			yield return new WaitForSeconds(2.5f);
		}

		WCamera.CameraMode = CAMERA_MODE.DEFAULT;
		// Back at row 0 means the current mountain has no plates left, so a new mountain is built,
		// or the stage is cleared once MountAmountByStage is reached.
		if (Qube_MoveZBack == 0) {
			if (CurrentMountain >= Qube_Table.MountAmountByStage[CurrentStage]) {
				StartCoroutine_Auto(GameClear());
				yield break;
			}
			CreateQubeMountain();
			Qube_MoveZFront = Row_Size;
			// A new mountain starts with its front-most PlateSize rows. Later plates move the
			// window back by PlateSize.
			Qube_MoveZBack = Qube_MoveZFront - PlateSize;
			Panels.ClearAllMines();
			PanelState = PANELSTATE.EMPTY;
			
			if (IsAwake == true) {
				CharaEntity.position = new Vector3(_root.PosX, 150.1f, (_root.PosZ - 7.5f) - (Row_Size * 5));
				CharaStatus.isMovable = false;
				WCamera.StartCoroutine_Auto(WCamera.MoveOfStageBeginning(X_Size, Row_Size));
				Render.ShowStageName();
				CurrentMountain = 1;

			} else {
				CurrentMountain++;
			}
			
			Render.HideWalk();
			Render.SetStar();
			// The mountain covers cell rows 0 to Row_Size - 1. A character standing in front of
			// its back edge is frozen and sent to the row behind it; otherwise guard row 0 is
			// stood up as a wall there.
			if (CharaEntity.position.z > (_root.PosZ - 2.5f) - (Row_Size * 5)) {
				Vector3 position = Wall_Back.position;
				position.z = 0;
				Wall_Back.position = position;
				CharaStatus.isMovable = false;
				CharaStatus.TargetPosition = (_root.PosZ - 2.5f) - (Row_Size * 5);
			} else {
				SetWallUntilCreateMountain();
			}
			
			
			// The intro lasts 2 seconds plus 0.3 seconds per row. For example, 24 rows take 9.2
			// seconds, with one sound per row.
			yield return new WaitForSeconds(1.0f);
			int cnt = 0;
			while (cnt < Row_Size)  {
				Sound.PlaySE(6);
				yield return new WaitForSeconds(0.3f);
				cnt++;
			}
			yield return new WaitForSeconds(1.0f);
			if (IsAwake) Render.StartCoroutine_Auto(Render.HideStageName());
			CharaStatus.isMovable = true;
			SetNewPosMaxZ();
		} else {
			Qube_MoveZBack -= PlateSize;
			Qube_MoveZFront -= PlateSize;
		}
		
		// Per-plate state is reset here, after the window has moved, so the scoring above saw the
		// previous plate's flags.
		NextQubeYieldCount = QubeRotateSpeed;
		CurrentYieldCount = 1.0f;
		OuchMode = false;
		PerfectFlag = true;
		NonFBFallenFlag = false;
		FallingQubeRowsBegin = -1;
		Qube_FlontLine = Qube_MoveZFront - 1;
		CurrentWalk = 0;
		for (int j = 0, i = Qube_MoveZBack; i < Qube_MoveZFront; j++, i++) {
			for (int k = 0; k < X_Size; k++) {
				if (Qubes[i,k]) QubeGuards[j,k].position = Qubes[i,k].CurrentRotateAxis;
			}
		}
		// Game modes 1 and 2 read the plate from a quiz string; other modes generate it at random.
		if (User.GetGameMode() == 1 || User.GetGameMode() == 2) CreateNextPlate(); else CreateQubePlate();
		Render.ShowWalk();
		Render.SetWalk();
		
		
		// Released last, after the new plate is fully set up, so FixedUpdate never rotates a
		// half-built plate.
		WaitUntilNextQuiz = false;
	}
	
	public virtual IEnumerator GameOver() {
		// Stops FixedUpdate for the rest of the scene.
		GameOverFlag = true;
		
		WCamera.StartCoroutine_Auto(WCamera.GameOverCamera());
		
		QubeWall.DeleteOneImmediately();
		
		Effect.ShowFallingExQubes(Z_Size);
		
		Sound.StartCoroutine_Auto(Sound.FadeBGMVolume());
		
		yield return new WaitForSeconds(2);
		
		Render.BlackOut();
		yield return new WaitForSeconds(1);
		Render.StartCoroutine_Auto(Render.ShowGameOver());
		yield return new WaitForSeconds(2);
		while (true) {
			if (Input.anyKeyDown) break;
			yield return null;
		}
		User.AddHighScore();
		Sound.PlaySE(0);
		Render.StartCoroutine_Auto(Render.ShowContinue());
		int Select = 0;
		// Select 0 is continue, 1 is quit. Without enough coins the cursor starts on quit, and
		// moving left cannot select continue.
		if (User.Coin < Cost_Continue) {
			Select = 1;
			Render.ShowCursur(10,-178);
		} else Render.ShowCursur(-177,-178);
		// DetonateKey starts at 1, so a Detonate button still held from play must be released and
		// pressed again before it confirms.
		int DetonateKey = 1, SoundedMove = 0;
		while (true) {
			float moveH = Input.GetAxis("Horizontal");
			if (moveH < 0 && User.Coin >= Cost_Continue)  {
				Select = 0;
				Render.ShowCursur(-177,-178);
			} else if (moveH > 0)  {
				Select = 1;
				Render.ShowCursur(10,-178);
			}
			if (moveH != 0) {
				if (SoundedMove == 0) {
					if (User.Coin >= Cost_Continue) Sound.PlaySE(1); else {
						Sound.PlaySE(14);
						Render.ShowNoCoin();
					}
					SoundedMove = 1;
				}
			} else SoundedMove = 0;
			if (Input.GetButton("Detonate")) DetonateKey++; else DetonateKey = 0;
			if (DetonateKey == 1) {
				Sound.PlaySE(0);
				// IQ is reset to 90 on either choice. Continue reloads the scene whose index
				// equals CurrentStage; quit returns to scene 0 at stage 1.
				User.IQ = 90;
				if (Select == 0) {
					PayCoin(Cost_Continue);
					yield return new WaitForSeconds(1);
					Application.LoadLevel(CurrentStage);
				} else {
					User.CurrentStage = 1;
					Application.LoadLevel(0);
				}
			}
			yield return null;
		}
	}
	
	public virtual IEnumerator GameClear() {
		GameOverFlag = true;
		Sound.StartCoroutine_Auto(Sound.FadeBGMVolume());
		yield return new WaitForSeconds(1.2f);
		Sound.PlayClearBGM();
		Render.StartCoroutine_Auto(Render.ShowMessage(TXMESSAGE.CLEAR,10));
		WCamera.distance = 5;
		WCamera.height = 2;
		WCamera.heightDamping = WCamera.distanceDampingX = WCamera.distanceDampingZ = 1;
		yield return new WaitForSeconds(10);
		Render.StartCoroutine_Auto(Render.BlackOut(1));
		User.IQ += 5;
		Render.StartCoroutine_Auto(Render.ShowIQ());

		// Continues after 4 seconds or on any key. Time.deltaTime drives this wait, so it follows
		// timeScale.
		float WaitTimeUntilNextStage = 4;
		while (true) {
			WaitTimeUntilNextStage -= Time.deltaTime;
			if (Input.anyKeyDown || WaitTimeUntilNextStage < 0) break;
			yield return null;
		}
		if (User.GetGameMode() == 2) {
			Application.LoadLevel(0);
			yield break;
		}
		// Scene indices match stage numbers. At stage 10 the run ends: IQ 160 or more unlocks the
		// extra game and loads scene 10, otherwise scene 11 loads.
		User.CurrentStage++;
		if (User.CurrentStage == 10) {
			User.AddHighScore();
			if (User.IQ >= 160) {
				User.ExtraGameAvailable = 1;
				User.SaveData();
				Application.LoadLevel(User.CurrentStage);
			} else {
				Application.LoadLevel(11);
			}
		} else Application.LoadLevel(User.CurrentStage);
	}
	
	public virtual void CreateQubePlate() {
		// Draws inclusive random counts: floor(value * (max + 1 - min)) + min. For example, min 1
		// and max 3 yields 1, 2 or 3.
		int allquan = PlateSize * X_Size, extype = (int)Mathf.Floor(Random.value * (Qube_Table.EXMaxByStage[CurrentStage] + 1 - Qube_Table.EXMinByStage[CurrentStage])) + Qube_Table.EXMinByStage[CurrentStage];
		int firetype = (int)Mathf.Floor(Random.value * (Qube_Table.FBMaxByStage[CurrentStage] + 1 - Qube_Table.FBMinByStage[CurrentStage])) + Qube_Table.FBMinByStage[CurrentStage];
		int nortype = allquan - extype - firetype;
		Vec2Int pos = new Vec2Int();
		int extheorypoint = 0;
		bool[] forXFrag = new bool[X_Size];
		bool[] forZFrag = new bool[PlateSize];
		// Retries random cells until each type 1 qube lands on a cell of type 0.
		while (extype > 0) {
			pos = new Vec2Int((int)Mathf.Floor(Random.value * X_Size), (int)(Mathf.Floor(Random.value * PlateSize) + Qube_MoveZBack));
			if (Qubes[pos.y,pos.x].Type == 0) {
				Qubes[pos.y,pos.x].Type = 1;
				Qubes[pos.y,pos.x].Entity.renderer.material.SetTexture("_MainTex", QubeTex[1]);
				// Scores 8 per type 1 qube, minus 3 on a side column and minus 3 on the back row
				// of the plate, so 8, 5 or 2. A running total of exactly 2 is raised to 3.
				extheorypoint += 8 - ((pos.x == 0 || pos.x == X_Size - 1) ? 3 : 0) - ((pos.y == Qube_MoveZBack) ? 3 : 0);
				if (extheorypoint == 2) extheorypoint = 3;
				// The 3x3 neighbourhood is clamped to the grid and the plate. A neighbour already
				// marked by an earlier type 1 qube takes 1 off the score, so overlaps are not
				// counted twice.
				int xMin = (pos.x - 1 < 0) ? 0 : pos.x - 1;
				int xMax = (pos.x + 1 >= X_Size - 1) ? X_Size - 1 : pos.x + 1;
				int zMin = (pos.y - 1 < Qube_MoveZBack) ? Qube_MoveZBack : pos.y - 1;
				int zMax = (pos.y + 1 >= Qube_MoveZFront - 1) ? Qube_MoveZFront - 1 : pos.y + 1;
				for (int x = xMin; x <= xMax; x++) {
			    	for (int z = zMin; z <= zMax; z++) {
			    		if (x == pos.x && z == pos.y) continue;
					    if (!Qubes[z,x].IsNearEXQube) Qubes[z,x].IsNearEXQube = true; else extheorypoint--;
					    if (!forZFrag[z - Qube_MoveZBack]) forZFrag[z - Qube_MoveZBack] = true;
			    	}
			    	if (!forXFrag[x]) forXFrag[x] = true;
				}
				extype--;
			}
			
		}
		
		// Fire placement next to a type 1 qube is accepted with probability 1/firefreedom: 1/2
		// before stage 4, 1/4 for stages 4 to 6, 1/8 from stage 7.
		int firefreedom = (CurrentStage >= 4) ? ((CurrentStage >= 7) ? 8 : 4) : 2;
		int counterLimit = 0;
		int firetypeTotal = firetype;
		while (firetype > 0) {
			pos = new Vec2Int((int)Mathf.Floor(Random.value * X_Size), (int)(Mathf.Floor(Random.value * PlateSize) + Qube_MoveZBack));
			// Cells that are not type 0 are skipped without counting. After 60 rejected near-EX
			// cells, the remaining firetype is dropped.
			if (Qubes[pos.y,pos.x].Type == 0)
				if (Qubes[pos.y,pos.x].IsNearEXQube && Mathf.Floor(Random.value * firefreedom) > 0) {
					counterLimit++;
					if (counterLimit > 60) {
						break;
					}
				} else {
					Qubes[pos.y,pos.x].Type = 2;
					Qubes[pos.y,pos.x].Entity.renderer.material.SetTexture("_MainTex", QubeTex[2]);
					firetype--;
					if (firetype > 0) {
						// When more remain, there is a 1 in 4 chance of pairing with the right
						// neighbour and a 1 in 4 chance with the next row. Either pair needs a
						// type 0 cell that is not near a type 1 qube.
						int subtype = (int)Mathf.Floor(Random.value * 4);
						if (subtype < 2) {
							if (subtype == 0 && pos.x < X_Size - 1 && Qubes[pos.y, pos.x + 1].Type == 0 && !Qubes[pos.y, pos.x + 1].IsNearEXQube) {
								Qubes[pos.y, pos.x + 1].Type = 2;
								Qubes[pos.y, pos.x + 1].Entity.renderer.material.SetTexture("_MainTex", QubeTex[2]);
								firetype--;
							} else if (subtype == 1 && pos.y < Qube_MoveZFront - 1 && Qubes[pos.y + 1, pos.x].Type == 0 && !Qubes[pos.y + 1, pos.x].IsNearEXQube) {
								Qubes[pos.y + 1, pos.x].Type = 2;
								Qubes[pos.y + 1, pos.x].Entity.renderer.material.SetTexture("_MainTex", QubeTex[2]);
								firetype--;
							}
						}
					}
					
				}
			
		}
		float CountXFrag = 0, CountZFrag = 0;
		for (int i = 0; i < X_Size; i++) if (forXFrag[i]) CountXFrag += 1;
		for (int i = 0; i < PlateSize; i++) if (forZFrag[i]) CountZFrag += 1;
		// Scores above 8 are cut by the share of columns touched and, from stage 3, also by the
		// share of rows. For example, 13 points with 3 of 4 columns touched at stage 2 give 8 +
		// floor(5 * 0.75) = 11.
		float validExtheory = (extheorypoint >= 8) ? 8 + Mathf.Floor((extheorypoint - 8) * (CountXFrag / X_Size) * ((CurrentStage >= 3) ? CountZFrag / PlateSize : 1)) : extheorypoint;
		// The result is the target step count: all cells, minus the type 1 score, plus 2 per type
		// 2 qube actually placed, and never below 3. For example, 16 - 11 + 4 = 9.
		CurrentTheory = (int)Mathf.Max(allquan - (validExtheory) + ((firetypeTotal - firetype) * 2), 3);
	}
	
	public virtual void CreateNextPlate() {
		int[,] Nums = new int[PlateSize, X_Size];
		string quiz = Stage.LoadRandomQuiz();
		int len = quiz.Length;
		// Characters 3 and 4 of the quiz hold the target step count.
		CurrentTheory = int.Parse(quiz.Substring(3, 2));
		int x = 0, z = 0;
		// From character 5 on, each digit is one cell. Rows are 9 characters wide and only the
		// first X_Size of each are used; for example, with X_Size 4 characters 5 to 8 fill row 0
		// and row 1 starts at character 14.
		for (int i = 5; i < len; i++) {
			if (x < X_Size) Nums[z, x] = int.Parse(quiz.Substring(i, 1));
			x++;
			if (x >= 9) {
				x = 0;
				z++;
				if (z >= PlateSize) break;
			}
		}

		for (int z2 = 0; z2 < PlateSize; z2++) {
			for (int x2 = 0; x2 < X_Size; x2++) {
				// A digit minus 1 gives the type, which is also the QubeTex index: 1 is normal, 2
				// is type 1, 3 is type 2.
				Qubes[z2 + Qube_MoveZBack,x2].Type = Nums[z2,x2] - 1;
				Qubes[z2 + Qube_MoveZBack,x2].Entity.renderer.material.SetTexture("_MainTex", QubeTex[Qubes[z2 + Qube_MoveZBack,x2].Type]);
			}
		}
	}

	public virtual void AddBlockMeter() {
		BlockMeter++;
	}
	
	public virtual void CheckBlockMeter() {
		while (true) {
			// Each 5 points break one wall row. For example, 12 breaks two rows and leaves 2.
			if (BlockMeter >= 5) {
				BlockMeter -= 5;
				QubeWall.BreakOneRow();
			} else break;
		}
	}
	
	public virtual void SetFloorTransform() {
		Vector3 scale = Floor_Mirroring.localScale;
		scale.x = 0.5f * X_Size;
		scale.z = 0.5f * Z_Size;
		Floor_Mirroring.localScale = scale;
		Vector3 position = Floor_Mirroring.position;
		position.x = _root.PosX;
		// Centres the floor over the Z_Size rows behind PosZ and tiles its texture once per cell.
		position.z = _root.PosZ - (2.5f * Z_Size);
		Floor_Mirroring.position = position;
		Floor_Mirroring.renderer.material.SetTextureScale("_MainTex",new Vector2(X_Size,Z_Size));
	}
	
	public virtual void SetNewPosMaxZ() {
		// The back edge of the field, with the wall one unit beyond it.
		_root.PosMaxZ = _root.PosZ - (5 * Z_Size);
		Vector3 position = Wall_Back.position;
		position.z = _root.PosMaxZ - 1;
		Wall_Back.position = position;
	}
	public virtual void SetWallUntilCreateMountain() {
		// Places each guard of row 0 at the centre of its column, at the mountain's back edge.
		for (int i = 0; i < X_Size; i++) QubeGuards[0,i].position = new Vector3(2.5f + _root.PosMinX + (i * 5), _root.PosYQube - 2.5f, _root.PosZ - (Row_Size * 5));
	}
	
	public virtual void PayCoin(int coin) {
		User.PayCoin(coin);
		Render.StartCoroutine_Auto(Render.MoveCoin());
	}
	
	public virtual void SetBomb() {
		// Two-state toggle: the first press places a bomb at the player's cell, unless CallBomb
		// returns a negative value; the second press detonates it. Detonate is told whether it
		// happens during the pause.
		if (PanelState == PANELSTATE.EMPTY) {
			Vec2Int PlayerPos = GetPlayerCell();
			if (Panels.CallBomb(PlayerPos) < 0) return;
			PanelState = PANELSTATE.READY;
			Sound.PlaySE(5);
		} else if (PanelState == PANELSTATE.READY) {
			Panels.Detonate(CurrentYieldCount > 0);
			PanelState = PANELSTATE.EMPTY;
			Sound.PlaySE(4);
		}
	}
	
	
	public virtual void AwakeMine() {
		if (User.Coin < Cost_AwakeMine) return;
		// Costs 15 coins and consumes the READY bomb state. It does nothing while MineAwaken is
		// already true.
		if (!MineAwaken && PanelState == PANELSTATE.READY) {
			if (Panels.AwakeMine() < 0) return;
			PanelState = PANELSTATE.EMPTY;
			Sound.PlaySE(13);
			PayCoin(Cost_AwakeMine);
			MineAwaken = true;
		}
	}
	
	
	public virtual void ExplodeMine() {
		// Only fires when no explosion is counting. The sound plays only when Explode returns
		// nonzero.
		if (Panels.ExplosionCount <= 0) if (Panels.Explode(Z_Size) != 0) Sound.PlaySE(2);
	}
	
	public virtual IEnumerator EnterPause() {
		// Skips the frame on which Pause was pressed, so that press does not count as the
		// anyKeyDown that ends the pause.
		yield return null;
		Render.ShowPause();
		// With timeScale 0 this loop runs on yield null each frame; WaitForSeconds would not
		// advance here.
		Time.timeScale = 0;
		while (true) {
			
			if (Input.GetButton("Boost")) {
				User.CurrentStage = 1;
				Application.LoadLevel(0);
			}
			if (Input.anyKeyDown) break;
			yield return null;
		}
		Time.timeScale = 1;
		// Resuming charges Cost_Pause when the player can afford it.
		if (User.Coin >= Cost_Pause) PayCoin(Cost_Pause); else Render.StartCoroutine_Auto(Render.MoveCoin());
		Render.HidePause();
		// Set to 1 so a Pause button still held after resuming does not pause again at once.
		PauseKey = 1;
	}


}
