using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's part: starts the engine stand-in on the game's resources and save folder,
/// registers the scenes' builders, loads the first scene (Logo) and runs frames for the given
/// seconds of game time, feeding the input file's timed lines.
/// Usage: player [--input FILE] [--seconds N] [--data DIR]
/// </summary>
public static class Program
{
	/// <summary>One timed line of the input file.</summary>
	class InputLine
	{
		public float time;
		public string[] words;
		public string text;
	}

	public static int Main(string[] args)
	{
		string root = FindRepositoryRoot();
		string inputFile = null;
		float seconds = 30f;
		string dataDir = Path.Combine(root, "player", "savedata");
		for (int i = 0; i + 1 < args.Length; i += 2) {
			switch (args[i]) {
			case "--input": inputFile = args[i + 1]; break;
			case "--seconds": seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
			case "--data": dataDir = args[i + 1]; break;
			default:
				Console.Error.WriteLine("usage: player [--input FILE] [--seconds N] [--data DIR]");
				return 2;
			}
		}
		List<InputLine> input = inputFile != null ? ReadInput(inputFile) : new List<InputLine>();

		EngineHost.Start(Path.Combine(root, "002_Prirobex", "Resources"), dataDir);
		SceneBuilders.RegisterAll();
		SceneManager.LoadScene("Logo");
		int frames = (int)Math.Round(seconds / Time.deltaTime);
		int next = 0;
		for (int frame = 1; frame <= frames; frame++) {
			float frameTime = frame * Time.deltaTime;
			while (next < input.Count && input[next].time <= frameTime + 1e-4f) {
				Feed(input[next++]);
			}
			EngineHost.Step();
		}
		EngineHost.Quit();
		return 0;
	}

	/// <summary>The folder holding Prirobex.slnx, from the working folder or the program's folder up.</summary>
	static string FindRepositoryRoot()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent) {
				if (File.Exists(Path.Combine(dir.FullName, "Prirobex.slnx"))) {
					return dir.FullName;
				}
			}
		}
		return Directory.GetCurrentDirectory();
	}

	/// <summary>The file's lines "seconds command arguments", in time order; blank lines and lines from '#' are skipped.</summary>
	static List<InputLine> ReadInput(string file)
	{
		List<InputLine> lines = new List<InputLine>();
		foreach (string raw in File.ReadAllLines(file)) {
			string text = raw.Trim();
			if (text.Length == 0 || text.StartsWith("#")) {
				continue;
			}
			string[] words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			lines.Add(new InputLine { time = float.Parse(words[0], CultureInfo.InvariantCulture), words = words, text = text });
		}
		// A stable sort keeps lines of the same time in file order.
		List<InputLine> sorted = new List<InputLine>(lines);
		sorted.Sort((a, b) => a.time != b.time ? a.time.CompareTo(b.time) : lines.IndexOf(a) - lines.IndexOf(b));
		return sorted;
	}

	/// <summary>Feeds one line to the engine: a tap, a key, or a click, toggle or slider move on a UI object, or the VR head's rotation.</summary>
	static void Feed(InputLine line)
	{
		Console.WriteLine("[player] " + line.text);
		string[] w = line.words;
		string command = w.Length > 1 ? w[1] : string.Empty;
		bool delivered = true;
		switch (command) {
		case "tap": {
				Vector2 position = w.Length > 3 ? new Vector2(Number(w[2]), Number(w[3])) : new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
				Input.BeginTouch(0, position);
				Input.EndTouch(0, position);
				break;
			}
		case "key":
			Input.PressKey(w[2]);
			Input.ReleaseKey(w[2]);
			break;
		case "click":
			delivered = UIHost.Click(Find(Join(w, 2, w.Length)));
			break;
		case "toggle":
			delivered = UIHost.SetToggle(Find(Join(w, 2, w.Length - 1)), w[w.Length - 1] == "on");
			break;
		case "slider":
			delivered = UIHost.SetSlider(Find(Join(w, 2, w.Length - 1)), Number(w[w.Length - 1]));
			break;
		case "head":
			GvrViewer.Instance.SetHeadRotation(Number(w[2]), Number(w[3]));
			break;
		default:
			Console.WriteLine("[player] unknown command: " + command);
			return;
		}
		if (!delivered) {
			Console.WriteLine("[player] not delivered (no such active object, or no active event system)");
		}
	}

	static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	static string Join(string[] words, int from, int to)
	{
		return string.Join(" ", words, from, Math.Max(0, to - from));
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
