// Stand-in for UnityEngine's Input, KeyCode, Time and Debug (the input device is the script read by Engine)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		static Input() { Clear(); }
		internal static void Clear()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			foreach (var a in new[] { "Mouse X", "Mouse Y", "Mouse ScrollWheel", "Horizontal", "Vertical" }) axes[a] = 0f;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static float GetAxis(string axisName)
		{
			if (!axes.TryGetValue(axisName, out float v)) throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			return v;
		}
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.dt; } }
		// simulated, so runs repeat
		public static float realtimeSinceStartup { get { return (float)Engine.time; } }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		/// <summary>
		/// Writes a line with a LOG prefix to the engine's output, not to Unity's console.
		/// </summary>
		public static void Log(object message) { Engine.Out.WriteLine("LOG " + (message ?? "Null")); }
	}

	/// <summary>
	/// Only a subset of Unity's key codes is declared, each with Unity's number; keys such as A, D,
	/// S and W have no member here.
	/// </summary>
	public enum KeyCode
	{
		Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		B = 98, C, E = 101, F, G, H, I, J, K, L, M, N, O, P, Q, R, T = 116, U, V, X = 120, Y, Z,
		F1 = 282, F9 = 290,
		RightShift = 303, LeftControl = 306, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2,
	}
}
