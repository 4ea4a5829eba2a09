// Part of the engine stand-in: runs actions a number of real (unscaled) seconds later, on a frame of the loop, the way
// a native plug-in's callbacks reach the game on Unity's main thread. Used by the ad and Play Games stand-ins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Later : MonoBehaviour
	{
		static Later instance;
		List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

		static Later()
		{
			EngineLoop.onReset += () => instance = null;
		}

		public static void Run(float seconds, Action action)
		{
			if (instance == null) instance = new Later();
			instance.pending.Add(new KeyValuePair<float, Action>(Time.unscaledTime + seconds, action));
		}

		void Update()
		{
			List<KeyValuePair<float, Action>> due = pending.FindAll(p => p.Key <= Time.unscaledTime);
			foreach (KeyValuePair<float, Action> p in due)
			{
				pending.Remove(p);
				p.Value();
			}
		}
	}
}
