using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// What the tests that run the engine stand-in share: a save folder of the test's own, the start
/// of the engine on the game's resources, the reset and clean-up after the test, and the helpers
/// that several test classes use.
/// </summary>
public abstract class EngineTest : IDisposable
{
	/// <summary>The test's own save folder (the engine's persistent data path), deleted after the test.</summary>
	protected readonly string dataDir_;
	/// <summary>The console before <see cref="CaptureConsole"/>, put back after the test (null when nothing was captured).</summary>
	private TextWriter console_;
	/// <summary>What the run printed since <see cref="CaptureConsole"/>: the stand-ins' [engine] and [sdk] lines.</summary>
	private StringWriter output_;

	protected EngineTest()
	{
		dataDir_ = Directory.CreateTempSubdirectory(GetType().Name).FullName;
	}

	/// <summary>Resets the engine, puts the console back if it was captured and deletes the save folder.</summary>
	public virtual void Dispose()
	{
		EngineHost.Reset();
		if (console_ != null) {
			Console.SetOut(console_);
		}
		Directory.Delete(dataDir_, true);
	}

	//---------------------------------------------------------------------------
	// Engine
	//---------------------------------------------------------------------------

	/// <summary>The game's resources folder, found from this source file's place in the repository.</summary>
	protected static string ResourcesDir([CallerFilePath] string sourceFile = "")
	{
		return Path.Combine(Path.GetDirectoryName(sourceFile), "..", "002_Prirobex", "Resources");
	}

	/// <summary>
	/// The engine reads one resources folder: this one links into dir every entry of the game's
	/// resources but the one named except.
	/// </summary>
	protected static void LinkResources(string dir, string except = null)
	{
		foreach (string entry in Directory.GetFileSystemEntries(ResourcesDir())) {
			string link = Path.Combine(dir, Path.GetFileName(entry));
			if (Path.GetFileName(entry) == except) {
				continue;
			}
			if (Directory.Exists(entry)) {
				Directory.CreateSymbolicLink(link, Path.GetFullPath(entry));
			} else {
				File.CreateSymbolicLink(link, Path.GetFullPath(entry));
			}
		}
	}

	/// <summary>Starts the engine clean on the game's resources and the test's save folder.</summary>
	protected void StartEngine()
	{
		EngineHost.Start(ResourcesDir(), dataDir_);
	}

	/// <summary>Steps frames until the condition holds, at most the given seconds; tells whether it held.</summary>
	protected static bool RunUntil(Func<bool> done, float seconds)
	{
		for (int frame = 0; frame < seconds * 60f && !done(); frame++) {
			EngineHost.Step();
		}
		return done();
	}

	//---------------------------------------------------------------------------
	// Scenes and UI
	//---------------------------------------------------------------------------

	protected static bool Loaded(string scene)
	{
		return SceneManager.GetSceneByName(scene).isLoaded;
	}

	protected static void Click(string name)
	{
		Assert.True(UIHost.Click(GameObject.Find(name)), name);
	}

	/// <summary>The object at the path of names below parent, or null.</summary>
	protected static GameObject FindUnder(Transform parent, string path)
	{
		foreach (string name in path.Split('/')) {
			Transform next = null;
			for (int i = 0; i < parent.childCount && next == null; i++) {
				if (parent.GetChild(i).name == name) {
					next = parent.GetChild(i);
				}
			}
			if (next == null) {
				return null;
			}
			parent = next;
		}
		return parent.gameObject;
	}

	//---------------------------------------------------------------------------
	// Console
	//---------------------------------------------------------------------------

	/// <summary>From now until the test ends, keeps what is printed for <see cref="Printed"/>.</summary>
	protected void CaptureConsole()
	{
		console_ = Console.Out;
		output_ = new StringWriter();
		Console.SetOut(output_);
	}

	/// <summary>How many printed lines contain the text.</summary>
	protected int Printed(string text)
	{
		int count = 0;
		foreach (string line in output_.ToString().Split('\n')) {
			if (line.Contains(text)) {
				count++;
			}
		}
		return count;
	}
}
