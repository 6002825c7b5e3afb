// The start: a console host that plays Unity's part. It builds the scene stand-in, starts the game,
// runs frames, feeds input from standard input and prints the screen (see README, "Start").
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "player.prefs";
		int seed = 1;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--prefs") prefs = args[++i];
			else if (args[i] == "--seed") seed = int.Parse(args[++i]);
		}
		Scene.Load(prefs, seed);
		string line;
		while ((line = Console.In.ReadLine()) != null) Run(line);
		Host.SavePrefs();
		return 0;
	}

	static Vector2 At(string x, string y) { return new Vector2(float.Parse(x) * Screen.width, float.Parse(y) * Screen.height); }

	/// <summary>One input command (README, "Start").</summary>
	public static void Run(string line)
	{
		string[] w = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0])
		{
			case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Host.Frame(); break;
			case "wait": for (int i = (int)Math.Round(float.Parse(w[1]) / 0.02f); i > 0; i--) Host.Frame(); break;
			case "key": Host.KeyDown(Key(w[1])); Host.Frame(); Host.KeyUp(Key(w[1])); Host.Frame(); break;
			case "down": Host.KeyDown(Key(w[1])); break;
			case "up": Host.KeyUp(Key(w[1])); break;
			case "tap": Host.TouchBegin(At(w[1], w[2])); Host.Frame(); Host.TouchEnd(); Host.Frame(); break;
			case "hold": Host.TouchBegin(At(w[1], w[2])); break;
			case "lift": Host.TouchEnd(); break;
			case "tilt": Host.Acceleration = new Vector3(float.Parse(w[1]), 0, 0); break;
			case "screen": Host.Output.Write(ShowScreen()); break;
			case "prefs": Host.Output.Write(Host.PrefsText()); break;
			default: Host.Output.WriteLine("unknown command: " + line); break;
		}
	}

	static KeyCode Key(string k) { return (KeyCode)Enum.Parse(typeof(KeyCode), k, true); }

	/// <summary>The frame number, the enabled canvases, and every enabled Text on an active object with text, as name: text.</summary>
	public static string ShowScreen()
	{
		StringWriter o = new StringWriter();
		o.WriteLine("frame " + Host.FrameCount);
		o.WriteLine("canvases: " + string.Join(" ", Host.Objects.Where(g => g.GetComponent<Canvas>() != null && g.GetComponent<Canvas>().enabled).Select(g => g.name)));
		foreach (GameObject g in Host.Objects)
		{
			Text t = g.GetComponent<Text>();
			if (t != null && t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)) o.WriteLine(g.name + ": " + t.text.Replace("\n", " / "));
		}
		return o.ToString();
	}
}
