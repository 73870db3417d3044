using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the ball-drawing game and plays it from commands on standard input, one a line:
/// "tap X Y", "key NAME", "type TEXT", "wait S". After each command it prints the text of every
/// active label by object name. The optional argument (or GAMES_SAVE_FOLDER) is the save folder.
/// </summary>
public static class Program
{
	public static int Main(string[] _args)
	{
		string folder = _args.Length > 0 ? _args[0] : Environment.GetEnvironmentVariable("GAMES_SAVE_FOLDER");
		if (!string.IsNullOrEmpty(folder))
		{
			Application.persistentDataPath = Path.GetFullPath(folder);
		}
		Directory.CreateDirectory(Application.persistentDataPath);
		Engine.Reset();
		CGameScene.Build();
		Engine.Frame();
		PrintLabels();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line);
			string[] parts = line.Split(' ', 2);
			string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			try
			{
				switch (parts[0].ToLowerInvariant())
				{
					case "tap":
						string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
						CGameScene.Tap(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
						break;
					case "key":
						Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
						Engine.Frame();
						break;
					case "type":
						Engine.FinishKeyboard(rest);
						Engine.Frame();
						break;
					case "wait":
						Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
						break;
					default:
						Console.WriteLine("unknown command: " + parts[0] + " (tap X Y, key NAME, type TEXT, wait S)");
						continue;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("bad command: " + line);
				continue;
			}
			PrintLabels();
		}
		return 0;
	}

	/// <summary>Prints each active label's text, by object name.</summary>
	private static void PrintLabels()
	{
		foreach (GameObject go in Engine.AllObjects())
		{
			CBaseBitmapFont label = go.GetComponent<CBaseBitmapFont>();
			if (label != null && go.activeInHierarchy)
			{
				Console.WriteLine("  " + go.name + ": " + label.m_DefaultText);
			}
		}
	}
}
