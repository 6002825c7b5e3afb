// Stand-in for the game's Unity scene (engine scenes are not written): makes the objects that the game
// finds by name and fills the Inspector's fields, then adds DragRaceGame as the scene would hold it.
// The Player and the tests both start the game through this code.
using System;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	static readonly string[] canvases = { "play_ui", "bg_ui", "season_ui", "bracket_ui", "standings_ui", "seasonend_ui", "menubutton_ui",
		"payout_ui", "shop_ui", "pit_ui", "showroom_ui", "settings_ui", "main_ui", "net_ui" };
	static readonly string[] others = { "sponsor_plate", "sponsor_tease", "game_one", "game_two", "game_three", "game_custom" };

	/// <summary>A fresh world with the scene's objects and the game on it; the game wakes here and starts on the first frame.</summary>
	public static DragRaceGame Load(string prefsFile, int seed)
	{
		Host.Reset(prefsFile, seed);
		foreach (string n in canvases) new GameObject(n).AddComponent<Canvas>();
		foreach (string n in others) new GameObject(n);
		new GameObject("main_camera").AddComponent<Camera>();
		GameObject go = new GameObject("game");
		go.SetActive(false);
		go.AddComponent<AudioSource>();
		go.AddComponent<Light>();
		DragRaceGame game = go.AddComponent<DragRaceGame>();
		FillInspector(game);
		NetPanels(game);
		go.SetActive(true);
		return game;
	}

	static bool IsSceneType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

	static UnityEngine.Object Make(string name, Type t)
	{
		GameObject go = new GameObject(name);
		return t == typeof(GameObject) ? (UnityEngine.Object)go : go.AddComponent(t);
	}

	/// <summary>Each of the lobby's three challenge panels (game_one, game_two, game_three) holds its slot's picture and texts.</summary>
	static void NetPanels(DragRaceGame game)
	{
		foreach (FieldInfo f in typeof(DragRaceGame).GetFields())
			if (f.Name.StartsWith("net_game_") && typeof(Component).IsAssignableFrom(f.FieldType.GetElementType() ?? typeof(object)))
				for (int i = 0; i < 3; i++) ((Component)((Array)f.GetValue(game)).GetValue(i)).transform.parent = GameObject.Find(others[2 + i]).transform;
	}

	/// <summary>The Inspector's part: serialized object fields left null get an object of their own; null array slots too; null arrays become empty.</summary>
	static void FillInspector(MonoBehaviour mb)
	{
		foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
			Type t = f.FieldType;
			object v = f.GetValue(mb);
			if (IsSceneType(t) && (UnityEngine.Object)v == null) f.SetValue(mb, Make(f.Name, t));
			else if (t.IsArray && !t.GetElementType().IsArray)
			{
				Array a = (Array)v;
				if (a == null) f.SetValue(mb, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsSceneType(t.GetElementType()))
					for (int i = 0; i < a.Length; i++)
						if ((UnityEngine.Object)a.GetValue(i) == null) a.SetValue(Make(f.Name + "[" + i + "]", t.GetElementType()), i);
			}
		}
	}
}
