using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>The game started as the Player starts it (the same scene stand-in), played with the Player's commands.</summary>
public class Game
{
	public readonly string Prefs;
	public DragRaceGame Script;
	StringWriter output;

	public Game(string prefs = null)
	{
		Prefs = prefs ?? Path.GetTempFileName();
		Start();
	}

	void Start()
	{
		Facebook.Unity.FB.ResetStandIn();
		Script = Scene.Load(Prefs, 1);
		Host.Output = output = new StringWriter();
	}

	/// <summary>A new run on the same PlayerPrefs file.</summary>
	public void Restart()
	{
		Host.SavePrefs();
		Start();
	}

	/// <summary>Plays the Player's commands, one a line, and returns what they printed.</summary>
	public string Play(string script)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string line in script.Split('\n')) Program.Run(line);
		return output.ToString().Substring(from);
	}

	public string Screen() { return Program.ShowScreen(); }

	/// <summary>A field of the game, for rules that the screen does not show.</summary>
	public T Field<T>(string name)
	{
		return (T)typeof(DragRaceGame).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(Script);
	}
}
