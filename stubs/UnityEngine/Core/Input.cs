// Stand-in for UnityEngine.Input (Unity 4.6 engine): the pointer, buttons and keys are set by the host or a test through SetPointer, SetButton and SetKey; there are no touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static readonly bool[] buttons = new bool[3], previousButtons = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), previousKeys = new HashSet<KeyCode>();
		static Touch[] currentTouches = new Touch[0];
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Acceleration can be set here and starts fixed at (0, -1, 0), whereas in Unity it is
		/// read-only and comes from the device's accelerometer.
		/// </summary>
		public static Vector3 acceleration { get; set; } = new Vector3(0f, -1f, 0f);

		public static void SetPointer(Vector3 position) { mousePosition = position; }
		public static void SetButton(int button, bool down) { buttons[button] = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }

		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !previousButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && previousButtons[button]; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !previousKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && previousKeys.Contains(key); }
		public static int touchCount { get { return currentTouches.Length; } }
		public static Touch GetTouch(int index) { return currentTouches[index]; }

		internal static void EndFrame()
		{
			buttons.CopyTo(previousButtons, 0);
			previousKeys.Clear();
			previousKeys.UnionWith(keys);
		}

		internal static void Reset()
		{
			for (int i = 0; i < 3; i++)
				buttons[i] = previousButtons[i] = false;
			keys.Clear();
			previousKeys.Clear();
			currentTouches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}
}
