using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the example's levels and input, in a folder of its own (userdata.txt, Stages\userstage.txt).
public abstract class Game : IDisposable {
	protected StringWriter Output = new StringWriter();
	/// <summary>
	/// Each test runs in its own temporary folder as the current directory, so userdata.txt and
	/// Stages files never carry over. Parallel runs are off because the directory and the engine
	/// are shared.
	/// </summary>
	string folder = Directory.CreateTempSubdirectory("qube").FullName;
	string before = Directory.GetCurrentDirectory();

	protected Game() {
		Directory.SetCurrentDirectory(folder);
	}

	public void Dispose() {
		// The folder is restored first, so it is no longer the current directory when it is
		// deleted.
		Directory.SetCurrentDirectory(before);
		Directory.Delete(folder, true);
	}

	protected void Start() {
		// A new writer for each start, so Loaded sees only this game's levels.
		Output = new StringWriter();
		Host.Start(Output);
	}

	protected void Play(params string[] commands) {
		foreach (string c in commands) Host.Execute(c);
	}

	protected static T Find<T>() where T : Component {
		return (T)Engine.Find(typeof(T).Name);
	}

	// Frames until the condition holds; fails after the given seconds of play.
	protected void Until(Func<bool> condition, float seconds) {
		for (int i = 0; !condition(); i++) {
			// At 50 frames a second, a limit of 30 s allows 1500 frames.
			Assert.True(i < seconds * 50, "timed out");
			Host.Frames(1);
		}
	}

	protected bool Loaded(string level) {
		return Output.ToString().Contains("level " + level + Environment.NewLine);
	}

	// The title up to its menu: the logo, then any key.
	protected void ToMenu() {
		Start();
		Play("wait 4", "tap Detonate", "wait 1.5");
	}

	// Menu right, left, up, down: one step of the axis.
	protected void Menu(string axis, float value) {
		// 0.04 s is two frames.
		Play("axis " + axis + " " + value, "wait 0.04", "axis " + axis + " 0");
	}
}
