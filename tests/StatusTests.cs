/*
 * Tests for the status widget, for the persistent and accessible singleton bases, and for the
 * high-score table and save file kept by UserData. Each test first reaches the menu with ToMenu,
 * then drives the game with scripted Play steps and reads fields directly. The save test calls
 * ToMenu a second time to check what a fresh UserData reads back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StatusTests : Game {
	[Fact]
	public void LifeAndEnergyRecoverUpToTheirMaximumAndNoLifeStopsTheCharacterForASecond() {
		ToMenu();
		Play("tap Detonate", "wait 6");
		Widget_Status status = Find<Widget_Status>();
		Widget_Controller controller = Find<Widget_Controller>();
		// Life starts at 4, so recovering 3 stays under the cap. Recovering 5 more would reach 12,
		// but the asserts show Life stops at 10, and Energy also ends at 10.
		status.Life = 4;
		status.RecoverLife(3);
		Assert.Equal(7, status.Life);
		status.RecoverLife(5);
		status.RecoverEnergy(1);
		Assert.Equal(10, status.Life);
		Assert.Equal(10, status.Energy);

		// Damage of 12 from 10 clamps Life to 0, not -2. Movement stays locked for about a second:
		// still locked at 0.9 s, free again by 1.1 s, with Life refilled to 10.
		status.DamageLife(12);
		Assert.Equal(0, status.Life);
		Assert.False(controller.isMovable);
		Play("wait 0.9");
		Assert.False(controller.isMovable);
		Play("wait 0.2");
		Assert.True(controller.isMovable);
		Assert.Equal(10, status.Life);
	}

	[Fact]
	public void TheSingletonsHoldTheirInstanceAndDropItOnDestroy() {
		ToMenu();
		UserData user = Find<UserData>();
		Assert.Same(user, _PersistentSingleton<UserData>.instance);
		Play("tap Detonate", "wait 0.1");
		Assert.True(Loaded("1"));
		Assert.Same(user, _PersistentSingleton<UserData>.instance);

		// Destroy takes effect at the end of the frame, so one frame passes before isValid is
		// read.
		Object.Destroy(user.gameObject);
		Host.Frames(1);
		Assert.False(_PersistentSingleton<UserData>.isValid);

		GameObject holder = new GameObject("holder");
		Accessible accessible = holder.AddComponent<Accessible>();
		Assert.Same(accessible, _AccessibleSingleton<Accessible>.instance);
		Object.Destroy(holder);
		Host.Frames(1);
		Assert.False(_AccessibleSingleton<Accessible>.isValid);
	}

	public class Accessible : _AccessibleSingleton<Accessible> {
	}

	[Fact]
	public void AHighScoreGoesInScoreOrderAndTheLowestRowDrops() {
		ToMenu();
		UserData user = Find<UserData>();
		// A score of 125.7 is stored as 125 between 130 and 120, and the old lowest row drops out
		// of the seven. The date is month times 100 plus day, so March 5 gives 305.
		user.IQ = 125.7f;
		user.AddHighScore();
		Assert.Equal(new[] { 150, 140, 130, 125, 120, 110, 100 }, user.RankScore);
		Assert.Equal("YOU", user.RankName[3]);
		Assert.Equal(System.DateTime.Now.Month * 100 + System.DateTime.Now.Day, user.RankDate[3]);
		// A score of 90 is below the last row of 100, so the table stays unchanged.
		user.IQ = 90;
		user.AddHighScore();
		Assert.Equal(100, user.RankScore[6]);
	}

	[Fact]
	public void WhatSaveDataWroteIsWhatTheNextRunReads() {
		ToMenu();
		UserData user = Find<UserData>();
		user.Coin = 57;
		user.ExtraGameAvailable = 2;
		user.SaveSEVolume(0);
		user.IQ = 170;
		user.AddHighScore();

		// A second ToMenu builds a new UserData that must read back every saved value. BGM volume,
		// which this test never sets, reads 0.6.
		ToMenu();
		UserData next = Find<UserData>();
		Assert.NotSame(user, next);
		Assert.Equal(57, next.Coin);
		Assert.Equal(2, next.ExtraGameAvailable);
		Assert.Equal(0, next.SEVolume);
		Assert.Equal(0.6f, next.BGMVolume);
		Assert.Equal(new[] { "YOU", "CPU", "CPU", "CPU", "CPU", "CPU", "CPU" }, next.RankName);
		Assert.Equal(170, next.RankScore[0]);
		Assert.True(File.Exists("userdata.txt"));
	}
}
