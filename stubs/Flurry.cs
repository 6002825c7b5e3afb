// Stand-in for the Flurry analytics SDK for Unity (namespace Analytics), written for this project from the game's
// calls in src/DragRaceGame.StartupAndFacebook.cs and .BracketAndPurchasing.cs; not the maker's SDK. Nothing is
// sent and nothing is printed: LogEvent records each event in Flurry.Events, as "name key=value,key=value", for
// tests to read.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics {
	/// <summary>One component of type T per process: Instance makes it, on a new GameObject named T, when there is none.</summary>
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {
		static T instance;
		public static T Instance {
			get {
				if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}
	}

	public class Flurry : MonoSingleton<Flurry> {
		/// <summary>Every LogEvent of this process, in order, as "name key=value,key=value".</summary>
		public static readonly List<string> Events = new List<string>();
		public void StartSession(string androidApiKey, string iosApiKey) { }
		public void LogUserID(string userId) { }
		public void LogEvent(string eventName, Dictionary<string, string> parameters) {
			Events.Add(eventName + " " + string.Join(",", (parameters ?? new Dictionary<string, string>()).Select(p => p.Key + "=" + p.Value)));
		}
	}

	public static class FlurryAndroid { public static void SetLogEnabled(bool enabled) { } }
	public static class FlurryIOS { public static void SetDebugLogEnabled(bool enabled) { } }
}
