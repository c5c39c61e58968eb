/*
 * Tests the end of the game after stage 9. ClearStageNine reaches stage 9 from the title, sets the
 * IQ and runs World_Status.GameClear itself, then waits for level 10 or level 11. The clear adds
 * 5, so an IQ of 155 reaches 160 and leads to level 10, with Widget_Ending, while 154.9 leads to
 * level 11, with Widget_BadEnd.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EndingTests : Game {
	// Stage 9, started from the title's Start_Stage, cleared with this IQ (the clear adds 5).
	void ClearStageNine(float iq) {
		ToMenu();
		Find<Title>().Start_Stage = 9;
		Play("tap Detonate", "wait 1");
		Assert.True(Loaded("9"));
		World_Status world = Find<World_Status>();
		Find<UserData>().IQ = iq;
		// The clear is started directly, with no plate played, so only the IQ set above decides
		// which level follows.
		world.StartCoroutine(world.GameClear());
		Until(() => Loaded("10") || Loaded("11"), 30);
	}

	[Fact]
	public void AfterStageNineAnIQOf160UnlocksTheExtraModeAndShowsTheEnding() {
		ClearStageNine(155);
		Assert.True(Loaded("10"));
		Assert.Equal("1", File.ReadAllLines("userdata.txt")[4]);
		Assert.Equal(160, Find<UserData>().RankScore[0]);

		ClearStageNine(154.9f);
		Assert.True(Loaded("11"));
	}

	[Fact]
	public void TheEndingShowsTheCreditsCountsTheIQUpAndThenTheCharacterWalks() {
		ClearStageNine(155);
		Widget_Ending ending = Find<Widget_Ending>();
		Play("wait 5");
		Assert.True(ending.endGUI[0].enabled);
		Until(() => ending.endGUI[4].enabled, 20);
		Assert.True(ending.FakeIQ < 160, Output.ToString());
		Play("wait 1");
		Assert.Equal(160, ending.FakeIQ);
		Assert.Equal(new[] { "tx_numbig[1]", "tx_numbig[6]", "tx_numbig[0]" }, System.Array.ConvertAll(ending.iqnum, g => g.texture.name));
		Until(() => ending.Count > 24, 5);
		float x = ending.transform.position.x;
		Play("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
		// Half a second of full Horizontal axis, 25 frames, moves the character 9 units, checked
		// to one decimal place.
		Assert.Equal(x + 9, ending.transform.position.x, 1);
		Play("tap Detonate");
		Assert.EndsWith("level 0" + System.Environment.NewLine, Output.ToString());
	}

	[Fact]
	public void DetonateWhileTheEndingCountsGoesToTheTitle() {
		ClearStageNine(155);
		Until(() => Find<Widget_Ending>().endGUI[4].enabled, 25);
		Play("tap Detonate");
		Assert.True(Loaded("0"));
		Assert.Equal(1, Find<UserData>().CurrentStage);
	}

	[Fact]
	public void TheBadEndCountsTheIQUpAndDetonateGoesToTheTitle() {
		ClearStageNine(100);
		Widget_BadEnd bad = Find<Widget_BadEnd>();
		Play("wait 1");
		// 100 plus the clear's 5 gives 105, shown digit by digit as 1, 0 and 5.
		Assert.Equal(105, bad.FakeIQ);
		Assert.Equal(new[] { "tx_numbig[1]", "tx_numbig[0]", "tx_numbig[5]" }, System.Array.ConvertAll(bad.iqnum, g => g.texture.name));
		Play("tap Detonate");
		Assert.True(Loaded("0"));
	}
}
