/*
 * Tests for the title screen: the logo fade, the step from press-any-key into the menu, the coin
 * digits, the two-axis menu cursor, the high-score screen and the locked extra mode.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests : Game {
	[Fact]
	public void LogoAnyKeyMenuCoinsAndASavedVerticalInvert() {
		Start();
		Title title = Find<Title>();
		// At 1.5 s the logo is showing. By 4 s it is disabled, and Mode stays 0 until a key is
		// pressed.
		Play("wait 1.5");
		Assert.True(title.g_tordefenLogo.color.a > 0);
		Play("wait 2.5");
		Assert.False(title.g_tordefenLogo.enabled);
		Assert.Equal(0, title.Mode);
		Play("tap Detonate", "wait 1.5");
		Assert.Equal(1, title.Mode);
		// The three coin digits read 0, 3, 0 from left to right.
		Assert.Equal(new[] { "tx_CoinNum[0]", "tx_CoinNum[3]", "tx_CoinNum[0]" }, System.Array.ConvertAll(title.g_CoinCount, g => g.texture.name));

		// One horizontal step sets Menu to 2. A vertical step then sets MenuV to 2 and also
		// changes Menu to 1.
		Menu("Horizontal", 1);
		Assert.Equal(2, title.Menu);
		Menu("Vertical", 1);
		Assert.Equal(2, title.MenuV);
		Assert.Equal(1, title.Menu);

		// Toggling vertical invert writes 1 to the second line of userdata.txt. It also reverses
		// the next vertical step, which now gives MenuV 1 instead of 2.
		Play("tap Toggle_VInvert");
		Assert.Equal(1, Find<UserData>().InvertVertical);
		Menu("Vertical", 1);
		Assert.Equal(1, title.MenuV);
		Assert.Equal("1", File.ReadAllLines("userdata.txt")[1]);
	}

	[Fact]
	public void TheHighScoreTableShowsUntilAKey() {
		ToMenu();
		Title title = Find<Title>();
		Menu("Horizontal", -1);
		Play("tap Detonate", "wait 1");
		Assert.True(title.g_Screen.enabled);
		Assert.Equal("tx_cpu", title.Scores[0, 0].texture.name);
		// Row 0 shows the CPU name and score digits 1, 5, 0 in columns 3 to 5. Row 6 shows digit 9
		// in column 4 and digit 1 in column 9.
		Assert.Equal(new[] { "tx_ScoreNum[1]", "tx_ScoreNum[5]", "tx_ScoreNum[0]" }, new[] { title.Scores[0, 3].texture.name, title.Scores[0, 4].texture.name, title.Scores[0, 5].texture.name });
		Assert.Equal("tx_ScoreNum[9]", title.Scores[6, 4].texture.name);
		Assert.Equal("tx_ScoreNum[1]", title.Scores[6, 9].texture.name);
		// Boost hides the screen, destroys the score sprites so they test false, and resets Menu
		// to 0.
		Play("tap Boost");
		Assert.False(title.g_Screen.enabled);
		Assert.False(title.Scores[0, 0]);
		Assert.Equal(0, title.Menu);
	}

	[Fact]
	public void TheExtraModeBeepsWhileLockedAndStartsOnceUnlocked() {
		ToMenu();
		Title title = Find<Title>();
		Menu("Vertical", -1);
		Play("tap Detonate", "wait 1");
		Assert.Equal("se_beep", title.audio.clip.name);
		Assert.False(Loaded("1"));

		// After saving 1 and reloading, ExtraGameAvailable reads 2, and the extra entry then
		// starts time attack.
		Find<UserData>().ExtraGameAvailable = 1;
		Find<UserData>().SaveData();
		ToMenu();
		Assert.Equal(2, Find<UserData>().ExtraGameAvailable);
		Menu("Vertical", -1);
		Play("tap Detonate", "wait 0.1");
		Assert.True(Loaded("1"));
		Assert.Equal(GAME_MODE.TIMEATTACK, Find<UserData>().GetGameMode());
		Play("wait 0.1");
		// One step into time attack, the camera distance is 6.3.
		Assert.Equal(6.3f, (float)Find<Widget_Camera>().distance, 3);
	}
}
