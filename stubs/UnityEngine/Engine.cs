// Stand-in for the Unity engine's own part: its player loop (Time, Input, MonoBehaviour Start/Update/Invoke by name).
// There is no engine here: the host and the tests call EngineLoop.Step to run one frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public static void Destroy(Object obj) { }
	}

	public class MonoBehaviour : Object
	{
		internal bool started;

		public MonoBehaviour()
		{
			EngineLoop.Register(this);
		}

		// Calls the named method of this behaviour (private ones too) after delay seconds of game time.
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, Time.time + time);
		}

		internal bool CallByName(string methodName, params object[] args)
		{
			Type[] types = Array.ConvertAll(args, a => a.GetType());
			for (Type t = GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
				if (m != null)
				{
					try { m.Invoke(this, args); }
					catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
					return true;
				}
			}
			return false;
		}
	}

	public static class EngineLoop
	{
		class PendingInvoke { public MonoBehaviour target; public string method; public float time; }

		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<PendingInvoke> invokes = new List<PendingInvoke>();
		static List<Touch> queuedTouches = new List<Touch>();
		static HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();

		public static bool quitRequested;
		public static event Action onReset;

		internal static void Register(MonoBehaviour b) { behaviours.Add(b); }

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new PendingInvoke { target = target, method = method, time = time });
		}

		public static void QueueTouch(int fingerId, Vector2 pixelPos, TouchPhase phase)
		{
			queuedTouches.Add(new Touch { fingerId = fingerId, position = pixelPos, phase = phase });
		}

		public static void QueueKey(KeyCode key) { queuedKeys.Add(key); }

		// Sends a message by method name to every behaviour that has it, as a native plug-in does.
		public static void SendMessage(string methodName, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) b.CallByName(methodName, args);
		}

		// One frame: advance Time, make the queued input current, run due Invokes, then Start (once) and Update.
		public static void Step(float seconds = 1f / 60f)
		{
			Time.Advance(seconds);
			Input.SetFrame(queuedTouches.ToArray(), queuedKeys);
			queuedTouches.Clear();
			queuedKeys = new HashSet<KeyCode>();

			List<PendingInvoke> due = invokes.FindAll(i => i.time <= Time.time);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			foreach (PendingInvoke i in due)
			{
				invokes.Remove(i);
				i.target.CallByName(i.method);
			}

			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started)
				{
					b.started = true;
					b.CallByName("Start");
				}
				b.CallByName("Update");
			}
		}

		// Forgets every behaviour, invoke and queued input and sets the clock back, for a fresh game in the same process.
		public static void Reset()
		{
			behaviours.Clear();
			invokes.Clear();
			queuedTouches.Clear();
			queuedKeys.Clear();
			quitRequested = false;
			Time.Reset();
			Input.SetFrame(new Touch[0], new HashSet<KeyCode>());
			if (onReset != null) onReset();
		}
	}

	public static class Time
	{
		static float _timeScale = 1f;

		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }

		// Game time stops while timeScale is 0.
		public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }

		internal static void Advance(float seconds)
		{
			unscaledDeltaTime = seconds;
			unscaledTime += seconds;
			deltaTime = seconds * _timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			_timeScale = 1f;
			deltaTime = time = unscaledDeltaTime = unscaledTime = 0f;
			frameCount = 0;
		}
	}

	public enum KeyCode { Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] _touches = new Touch[0];
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Touch[] touches { get { return _touches; } }

		// True for the one frame in which the host pressed the key.
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void SetFrame(Touch[] touches, HashSet<KeyCode> keys)
		{
			_touches = touches;
			keysDown = keys;
		}
	}

	public static class Screen
	{
		// A phone-sized default; the host may change it before the game starts.
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}

	public static class Application
	{
		// The folder named by the GAME_DATA_PATH environment variable, else a folder under the user's home.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				System.IO.Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		// The host stops when the game asks to quit.
		public static void Quit() { EngineLoop.quitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
