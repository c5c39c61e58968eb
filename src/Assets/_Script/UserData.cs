/*
 * Keeps the player's coins, settings and seven-row high-score table on one object, and loads
 * userdata.txt in Awake after the base class's Awake. Each method that changes the coins, the
 * volumes or the table rewrites the whole file through SaveData. LoadData reads the file back in
 * the same fixed order.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.IO;

// The player's data, alive across the levels; the coins, settings and high scores are kept in userdata.txt.
[Serializable]
public class UserData : _PersistentSingleton<UserData> {
	public int CurrentStage = 1;
	public float IQ = 120;
	public int Coin = 30;
	public int ShowHint = 1;
	public int InvertVertical = 0;
	public float SEVolume = 0.8f;
	public float BGMVolume = 0.6f;
	public int ExtraGameAvailable = 0;

	public string[] RankName = new string[] { "CPU", "CPU", "CPU", "CPU", "CPU", "CPU", "CPU" };
	public int[] RankScore = new int[] { 150, 140, 130, 120, 110, 100, 90 };
	public int[] RankDate = new int[] { 101, 101, 101, 101, 101, 101, 101 };

	private int GameMode = 0;
	private string FileName = "userdata.txt";

	public override void Awake() {
		base.Awake();
		LoadData();
	}

	public int GetGameMode() {
		return GameMode;
	}

	public void ChangeGameMode(int mode) {
		GameMode = mode;
	}

	public void AddCoin(int coin) {
		Coin += coin;
		SaveData();
	}

	public void PayCoin(int coin) {
		Coin -= coin;
		SaveData();
	}

	// The IQ goes into the table in score order, as "YOU" with today's date (MMDD); the lowest row drops out.
	public void AddHighScore() {
		int score = (int)IQ;
		// Worked: with scores 150 down to 90, an IQ of 125.7 becomes 125. The first smaller score
		// is 120 at index 3, so rows 3 to 5 move down one, the 90 row drops out and 125 takes
		// index 3. An equal score goes below the existing one, and a score of 90 or less leaves
		// the table unchanged.
		int rank = Array.FindIndex(RankScore, s => s < score);
		if (rank < 0) return;
		for (int i = RankScore.Length - 1; i > rank; i--) {
			RankName[i] = RankName[i - 1];
			RankScore[i] = RankScore[i - 1];
			RankDate[i] = RankDate[i - 1];
		}
		RankName[rank] = "YOU";
		RankScore[rank] = score;
		RankDate[rank] = DateTime.Now.Month * 100 + DateTime.Now.Day;
		SaveData();
	}

	public void SaveSEVolume(float volume) {
		SEVolume = volume;
		SaveData();
	}

	public void SaveBGMVolume(float volume) {
		BGMVolume = volume;
		SaveData();
	}

	public void SaveData() {
		// Overwrites the file in the working directory in this order: coins, the invert flag, both
		// volumes with a dot as the decimal mark, the extra-game flag, then one "name score date"
		// line per rank.
		StreamWriter sw = new StreamWriter(FileName);
		sw.WriteLine(Coin);
		sw.WriteLine(InvertVertical);
		sw.WriteLine(SEVolume.ToString(CultureInfo.InvariantCulture));
		sw.WriteLine(BGMVolume.ToString(CultureInfo.InvariantCulture));
		sw.WriteLine(ExtraGameAvailable);
		for (int i = 0; i < RankScore.Length; i++)
			sw.WriteLine(RankName[i] + " " + RankScore[i] + " " + RankDate[i]);
		sw.Close();
	}

	public void LoadData() {
		if (!File.Exists(FileName))
			return;

		StreamReader sr = new StreamReader(FileName);
		// Reads back in exactly SaveData's order, so a line that is missing or not a number makes
		// the parse throw.
		Coin = int.Parse(sr.ReadLine());
		InvertVertical = int.Parse(sr.ReadLine());
		SEVolume = float.Parse(sr.ReadLine(), CultureInfo.InvariantCulture);
		BGMVolume = float.Parse(sr.ReadLine(), CultureInfo.InvariantCulture);
		ExtraGameAvailable = int.Parse(sr.ReadLine());
		for (int i = 0; i < RankScore.Length; i++) {
			string[] row = sr.ReadLine().Split(' ');
			RankName[i] = row[0];
			RankScore[i] = int.Parse(row[1]);
			RankDate[i] = int.Parse(row[2]);
		}
		sr.Close();
	}
}
