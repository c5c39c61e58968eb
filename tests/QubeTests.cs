using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class QubeTests : Game {
	// Stage 1 (4 wide, plates of 3): a column of forbidden qubes, the rest normal but an advantage qube in front.
	const string Quiz = "01003311111111311111111312111111";

	World_Status World { get { return Find<World_Status>(); } }

	void Ready() {
		// Both the quiz gap and the controller must be ready, or the next commands would act
		// before the plate can be played; the wait fails after 40 s.
		Until(() => !World.WaitUntilNextQuiz && Find<Widget_Controller>().isMovable, 40);
	}

	void NormalGame() {
		ToMenu();
		Play("tap Detonate");
		Ready();
	}

	void ClassicGame() {
		ToMenu();
		Menu("Horizontal", 1);
		Play("tap Detonate");
		Ready();
	}

	void UserStage(string quiz) {
		Directory.CreateDirectory("Stages");
		// With null the file is left as it is, so after the delete below the stage is played with
		// no file.
		if (quiz != null) File.WriteAllText("Stages\\userstage.txt", quiz);
		ToMenu();
		Menu("Vertical", 1);
		Play("tap Detonate");
		Ready();
	}

	/// <summary>
	/// Falling qubes are skipped, so a qube on its way down already counts as gone.
	/// </summary>
	Qube_Status QubeAt(int x, int z) {
		if (World.Qubes != null)
			foreach (Qube_Status q in World.Qubes)
				if (q && !q.Falling && q.CurrentPosition.x == x && q.CurrentPosition.y == z) return q;
		return null;
	}

	void StoppedAt(int x, int z) {
		Until(() => QubeAt(x, z) && World.CurrentYieldCount > 0, 30);
	}

	void StepBack() {
		// Holding the axis back for 0.28 s gives 14 frames.
		Play("axis Vertical -1", "wait 0.28", "axis Vertical 0");
	}

	// A marker where the player stands, a step back, and the detonation once a qube stops on it.
	void Capture(int x, int z) {
		Play("tap Detonate");
		StepBack();
		StoppedAt(x, z);
		Play("tap Detonate");
	}

	void FinishPlate() {
		Play("hold Boost");
		// Boost is held until WaitUntilNextQuiz turns true, and 2 s more run after it is released.
		Until(() => World.WaitUntilNextQuiz, 40);
		Play("release Boost", "wait 2");
	}

	int[] PlateTypes() {
		int[] types = new int[World.PlateSize * World.X_Size];
		for (int z = 0; z < World.PlateSize; z++)
			for (int x = 0; x < World.X_Size; x++)
				types[z * World.X_Size + x] = World.Qubes[World.Qube_MoveZBack + z, x].Type;
		return types;
	}

	[Fact]
	public void TheMenuStartsStageOneAtIQ90WithRandomPlatesWithinTheTable() {
		NormalGame();
		Assert.True(Loaded("1"));
		Assert.Equal(90, Find<UserData>().IQ);
		Assert.Equal(1, World.CurrentStage);
		int[] types = PlateTypes();
		int advantage = System.Array.FindAll(types, t => t == 1).Length, forbidden = System.Array.FindAll(types, t => t == 2).Length;
		Assert.InRange(advantage, Qube_Table.EXMinByStage[1], Qube_Table.EXMaxByStage[1]);
		Assert.InRange(forbidden, 0, Qube_Table.FBMaxByStage[1]);
		Assert.Equal(12, types.Length);
	}

	[Fact]
	public void ACaptureCountsTheWalkAndAPerfectPlatePaysCoinsAddsARowAndShowsAMessage() {
		UserStage(Quiz);
		Capture(2, 10);
		Assert.Null(QubeAt(2, 10));
		Assert.Equal(1, World.CurrentWalk);
		StoppedAt(1, 11);
		Play("tap Explode");
		FinishPlate();
		Assert.Equal(2, World.CurrentWalk);
		Assert.Equal(33, Find<UserData>().Coin);
		Assert.Equal(25, World.Z_Size);
		Assert.Equal("tx_Messages[2]", Find<World_Render>().g_Messages.texture.name);
		Assert.Equal(120.4f, Find<UserData>().IQ, 3);
	}

	[Fact]
	public void AdvantageQubesLeaveMinesAndAnExplosionTakesTheThreeByThreeAroundIt() {
		UserStage(Quiz);
		Capture(2, 10);
		Assert.Equal(PANELSTATE.EXPLOSION, World.Panels.States[10, 2]);
		Play("tap Explode");
		Until(() => World.Panels.ExplosionCount <= 0, 5);
		for (int x = 0; x < 4; x++) {
			// The explosion at (2, 10) clears columns 1 to 3 of rows 9 and 10, keeps column 0 and
			// leaves row 8 whole; a qube cast to bool is false when it is null.
			Assert.Equal(x == 0, (bool)QubeAt(x, 10));
			Assert.Equal(x == 0, (bool)QubeAt(x, 9));
			Assert.True(QubeAt(x, 8));
		}
	}

	[Fact]
	public void HoldingExplodeThenDetonateAwakensAMineForFifteenCoins() {
		UserStage(Quiz);
		// Explode is held for 0.7 s, 35 frames, before Detonate is tapped.
		Play("hold Explode", "wait 0.7", "tap Detonate", "release Explode", "wait 0.1");
		Assert.Equal(PANELSTATE.EXPLOSION, World.Panels.States[10, 2]);
		Assert.Equal(15, Find<UserData>().Coin);
		Assert.True(World.MineAwaken);
		Play("tap Explode");
		Assert.False(World.MineAwaken);
		Assert.Equal(PANELSTATE.EXPLODED, World.Panels.States[11, 3]);
	}

	[Fact]
	public void ACapturedForbiddenQubeAndEveryFiveFallenQubesBreakTheBackRow() {
		UserStage("01003311111111311111111313111111");
		Capture(2, 10);
		Play("wait 0.1");
		// Z_Size drops one row at the capture and one more by the end of the plate.
		Assert.Equal(23, World.Z_Size);
		FinishPlate();
		Assert.Equal(22, World.Z_Size);
		Assert.Equal(3, World.BlockMeter);
		Assert.Equal(119, Find<UserData>().IQ);
		Assert.Null(QubeAt(0, 22));
	}

	[Fact]
	public void FallingOffEndsTheGameAndAContinuePaysThirtyCoinsThenTooFewCoinsBeep() {
		NormalGame();
		Play("axis Horizontal 1", "wait 1", "axis Horizontal 0");
		Assert.True(Find<Widget_Controller>().IsGameOver);
		Play("wait 6");
		Assert.Equal("tx_Messages[0]", Find<World_Render>().g_Messages.texture.name);
		Play("tap Boost", "wait 0.5");
		World_Render render = Find<World_Render>();
		Assert.True(render.g_Continue.enabled);
		// With 30 coins the cursor opens at x -177; once the continue has left 0 coins, it opens
		// at 10 and the left axis does not move it.
		Assert.Equal(-177, render.g_Cursur.pixelInset.x);
		Play("tap Detonate", "wait 1.1");
		Assert.Equal(2, Regex.Matches(Output.ToString(), "level 1").Count);
		Assert.Equal(0, Find<UserData>().Coin);

		Ready();
		Play("axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 6", "tap Boost", "wait 0.5");
		Assert.Equal(10, Find<World_Render>().g_Cursur.pixelInset.x);
		Play("axis Horizontal -1", "wait 0.1", "axis Horizontal 0");
		Assert.Equal(10, Find<World_Render>().g_Cursur.pixelInset.x);
		Assert.NotNull(GameObject.Find("pr_noCoin"));
		Play("tap Detonate", "wait 0.1");
		Assert.True(Loaded("0"));
	}

	[Fact]
	public void PauseCostsSixCoinsTheTogglesAreSavedAndBoostInPauseGoesToTheTitle() {
		NormalGame();
		Play("tap Pause");
		// Frames still run at timeScale 0, so "wait 1" is 50 frames in which game time stands
		// still.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("tx_Messages[4]", Find<World_Render>().g_Messages.texture.name);
		Play("wait 1", "tap Detonate");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(24, Find<UserData>().Coin);

		Play("tap Toggle_SE", "tap Toggle_BGM", "tap Toggle_Hint");
		Assert.Equal(0, Find<World_Sound>().SE_Volume);
		Assert.Equal(0, Find<World_Sound>().BGM_Volume);
		// Indexes 0 to 3 hold the coins and then three 0s.
		Assert.Equal(new[] { "24", "0", "0", "0" }, File.ReadAllLines("userdata.txt")[0..4]);
		Assert.Equal(0, Find<UserData>().ShowHint);
		Assert.False(Find<World_Render>().g_Hint.enabled);

		Play("tap Pause", "tap Boost");
		Assert.True(Loaded("0"));
	}

	// Stage 1's classic quizzes all fall to one play: the advantage qube, then its explosion.
	void ClassicPlate(bool first) {
		Ready();
		// Every plate after the first starts with the same 14 frames of forward axis that the last
		// Capture's StepBack took back.
		if (!first) Play("axis Vertical 1", "wait 0.28", "axis Vertical 0");
		Capture(2, 10);
		StoppedAt(1, 11);
		Play("tap Explode", "wait 1.2");
		FinishPlate();
	}

	[Fact]
	public void ClearingAStageLoadsTheNextWithFiveMoreIQ() {
		ClassicGame();
		// Nine perfect plates take IQ from 90 to 99 and coins from 30 to 57, 1 IQ and 3 coins
		// each; the stage clear then adds 5 IQ, giving 104.
		for (int plate = 0; plate < 9; plate++) ClassicPlate(plate == 0);
		Assert.Equal(99, Find<UserData>().IQ);
		Assert.Equal(57, Find<UserData>().Coin);
		Until(() => Loaded("2"), 30);
		Assert.Equal(104, Find<UserData>().IQ);
		Assert.Equal(2, Find<UserData>().CurrentStage);
	}

	[Fact]
	public void AboveAnIQOf120APerfectClassicPlateGainsLess() {
		ClassicGame();
		Find<UserData>().IQ = 150;
		ClassicPlate(true);
		Assert.Equal(150.55f, Find<UserData>().IQ, 3);
	}

	[Fact]
	public void TheClassicModeTakesItsQuizzesAndTheoryFromTheStageFile() {
		ClassicGame();
		Assert.Equal(1, Find<UserData>().GetGameMode());
		Assert.Equal(2, World.CurrentTheory);
		Assert.Equal(2, World.Stage.CurrentStageData.length);
		int[] types = PlateTypes();
		Assert.Equal(new[] { 2, 0, 0, 0 }, types[4..8]);
		Assert.Equal(new[] { 2, 0, 1, 0 }, types[8..12]);
	}

	[Fact]
	public void TheUserStageFileChoosesTheStageAndQuizzesAndWithoutItTheDefaultPlays() {
		UserStage("03005" + "111111111" + "222221111" + "111111111" + "311111111");
		Assert.True(Loaded("8"));
		Assert.Equal(3, World.CurrentStage);
		Assert.Equal(5, World.X_Size);
		Assert.Equal(5, World.CurrentTheory);
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 1, 1, 1, 1, 1 }, PlateTypes()[0..10]);
		Assert.Equal(2, PlateTypes()[15]);
		Assert.Equal(0, PlateTypes()[16]);

		File.Delete("Stages\\userstage.txt");
		UserStage(null);
		Assert.Equal(1, World.CurrentStage);
		Assert.Equal(1, World.CurrentTheory);
		// Without the file, stage 1 is played with every qube of the plate forbidden.
		Assert.All(PlateTypes(), t => Assert.Equal(2, t));
		FinishPlate();
		Assert.Equal(119, Find<UserData>().IQ);
	}

	[Fact]
	public void ALostClassicPlateCostsOneIQ() {
		ClassicGame();
		FinishPlate();
		// IQ goes from 90 down to 89, and the 30 coins stay.
		Assert.Equal(89, Find<UserData>().IQ);
		Assert.Equal(30, Find<UserData>().Coin);
	}

	[Fact]
	public void ADetonationWithNoQubeOnItTakesNothingAndClearsAfterASecond() {
		UserStage(Quiz);
		Play("tap Detonate", "tap Detonate");
		Assert.Equal(PANELSTATE.DETONATED, World.Panels.States[10, 2]);
		// One second later the panel is empty again, no walk has been counted and the qube at (2,
		// 8) still stands.
		Play("wait 1");
		Assert.Equal(PANELSTATE.EMPTY, World.Panels.States[10, 2]);
		Assert.Equal(0, World.CurrentWalk);
		Assert.True(QubeAt(2, 8));
	}
}
