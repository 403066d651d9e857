// The Unity player's part, shared by the host and the tests: opens screens through Scenes, steps frames at 60 per second and turns commands into pointer and key input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Player
{
	/// <summary>
	/// Every simulated step uses this fixed delta of one sixtieth of a second, so Wait(1) calls
	/// Engine.Step about 60 times and each input helper below adds whole frames.
	/// </summary>
	public const float Frame = 1f / 60f;
	/// <summary>
	/// The log sink does nothing until a host assigns one; Program points it at Console.WriteLine,
	/// so every Unity log line and every command error reaches standard output.
	/// </summary>
	public static Action<string> Log = s => { };
	/// <summary>
	/// Holds every Unity log line received since the last Start, which clears it, with non-plain
	/// messages prefixed by their log type in brackets.
	/// </summary>
	public static readonly List<string> Lines = new List<string>();
	/// <summary>
	/// Keeps the logMessageReceived handler from being added again by a later Start; without it
	/// each restart would add another handler and every line would be stored and logged twice or
	/// more.
	/// </summary>
	static bool listening;

	public static string ContentURL
	{
		// The GAMES_CONTENT_URL environment variable wins; otherwise the value is a file URI for
		// the Content folder beside the executable, the same folder Services reads the default
		// manifest from.
		get { return Environment.GetEnvironmentVariable("GAMES_CONTENT_URL") ?? new Uri(Path.Combine(AppContext.BaseDirectory, "Content")).AbsoluteUri; }
	}
	public static string DataFolder
	{
		// GAMES_DATA wins; otherwise the folder is Games under the user's local application data;
		// Start uses it only when no dataFolder argument is given.
		get { return Environment.GetEnvironmentVariable("GAMES_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Games"); }
	}

	public static void Start(string screen, string dataFolder = null)
	{
		// Resetting the engine and clearing Lines comes first, and persistentDataPath and the
		// scene loader are set before any screen loads, so saved data goes to the chosen folder
		// and loaded screens are built by Scenes.Load.
		Engine.Reset();
		Lines.Clear();
		Application.persistentDataPath = dataFolder ?? DataFolder;
		Engine.SceneLoader = Scenes.Load;
		if (!listening)
		{
			listening = true;
			Application.logMessageReceived += (text, stack, type) =>
			{
				string line = type == LogType.Log ? text : "[" + type + "] " + text;
				Lines.Add(line);
				Log(line);
			};
		}
		// "StoryScreen:Goobert" sets the story character to Goobert and opens plain StoryScreen;
		// Substring(12) skips the 12-character prefix, and a name that is not a StoryCharacter
		// makes Enum.Parse throw, which Start does not catch.
		if (screen.StartsWith("StoryScreen:"))
		{
			StoryScreen.currentCharacter = (StoryCharacter)Enum.Parse(typeof(StoryCharacter), screen.Substring(12));
			screen = "StoryScreen";
		}
		// a character's story or game opens directly only once the select screen has unlocked it (Noodle's egg is open from the start)
		string character = screen == "StoryScreen" ? StoryScreen.currentCharacter.ToString() : screen.EndsWith("Game") ? screen.Substring(0, screen.Length - 4) : null;
		// Any stored value other than the exact text "False" counts as locked; for example
		// "GoobertGame" checks the key for Goobert and falls back to HomeScreen unless that key
		// holds "False".
		if (character != null && character != "Noodle" && PlayerPrefs.GetString("Crumbster locked: " + character) != "False")
		{
			Debug.Log(character + " is locked: unlock it on the select screen with its code or 30 trophies");
			screen = "HomeScreen";
		}
		// HomeScreen goes through LoadLevel, whose scene method builds its own camera and
		// services; every other screen is reached by a fade, so the services are passed to
		// Engine.Build first.
		if (screen == "HomeScreen")
			Application.LoadLevel(screen);
		else
		{
			Engine.Build(Scenes.Services);
			// a character's story or game opened directly gets its sounds loaded, as GameScrollArea does on the select screen
			if (character != null)
			{
				SoundManager.instance.LoadSFX(character);
				SoundManager.instance.LoadVoiceOver(character);
				SoundManager.instance.LoadMusic(character);
			}
			ScreenFader.FadeToScreen(screen, false);
		}
		// Runs the first frames before any command: with Frame at 1/60, the loop in Wait steps at
		// t = 0, 1/60, ... 5/60, which is 6 frames.
		Wait(0.1f);
	}

	public static void Run(string line)
	{
		// Splitting on spaces with empty entries removed means runs of spaces never produce empty
		// arguments, and a blank line returns before any command runs.
		string[] p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0)
			return;
		// Rejoins every word after the command with single spaces, so tap can take an object name
		// that contains spaces.
		string rest = string.Join(" ", p.Skip(1));
		try
		{
			switch (p[0])
			{
				case "tap": Tap(rest); break;
				// The last two words are dx and dy and the words between are the name: "drag Paint
				// Red 100 -50" drags "Paint Red" by (100, -50).
				case "drag": Drag(string.Join(" ", p.Skip(1).Take(p.Length - 3)), Number(p[p.Length - 2]), Number(p[p.Length - 1])); break;
				// The last word is the seconds and the words before it are the name, so "hold Egg
				// 1.5" presses Egg for 1.5 seconds.
				case "hold": Hold(string.Join(" ", p.Skip(1).Take(p.Length - 2)), Number(p[p.Length - 1])); break;
				case "wait": Wait(Number(p[1])); break;
				// Key names are matched ignoring case, so "key escape" presses KeyCode.Escape.
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true)); break;
				case "screen": Log(Screen()); break;
				default: Log("unknown command: " + p[0] + " (tap NAME, drag NAME X Y, hold NAME SECONDS, wait SECONDS, key NAME, screen, quit)"); break;
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
		{
			Log(e.Message);
		}
	}

	/// <summary>
	/// Parses with the invariant culture, so "0.5" means one half in every locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Wait(float seconds)
	{
		// The 0.0001 margin absorbs float drift from adding Frame, so Wait(0.1) stops after 6
		// steps instead of 7; zero or negative seconds step nothing.
		for (float t = 0f; t < seconds - 0.0001f; t += Frame)
			Engine.Step(Frame);
	}

	public static GameObject Find(string name)
	{
		// Unity's GameObject.Find only returns active objects; a miss becomes an
		// ArgumentException, which Run reports as a log line.
		GameObject go = GameObject.Find(name);
		if (go == null)
			throw new ArgumentException("no active object named " + name);
		return go;
	}

	public static Vector3 PointOf(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		Collider2D c2 = go.GetComponent<Collider2D>();
		// The target point is the centre of a 3D collider if there is one, otherwise of a 2D
		// collider, otherwise the object's position.
		return c != null ? c.bounds.center : c2 != null ? c2.bounds.center : go.transform.position;
	}

	public static void PointerAt(Vector3 world)
	{
		Camera cam = Camera.main;
		// Without a main camera the world point is used directly as the screen position.
		Input.SetPointer(cam != null ? cam.WorldToScreenPoint(world) : world);
	}

	/// <summary>
	/// Press moves the pointer, holds button 0 down and steps one frame so scripts see the press;
	/// Release lifts it and steps one frame.
	/// </summary>
	public static void Press(Vector3 world) { PointerAt(world); Input.SetButton(0, true); Engine.Step(Frame); }
	public static void Release() { Input.SetButton(0, false); Engine.Step(Frame); }

	public static void Tap(string name)
	{
		// A tap takes four frames: press, one held frame, release and one frame to settle.
		Press(PointOf(Find(name)));
		Engine.Step(Frame);
		Release();
		Engine.Step(Frame);
	}

	public static void Drag(string name, float dx, float dy)
	{
		Vector3 start = PointOf(Find(name));
		Press(start);
		// The pointer moves in 20 equal steps, one frame each: "drag X 100 -50" moves it by (5,
		// -2.5) world units per frame and reaches the full offset at i = 20.
		for (int i = 1; i <= 20; i++)
		{
			PointerAt(start + new Vector3(dx, dy, 0f) * (i / 20f));
			Engine.Step(Frame);
		}
		Release();
		Engine.Step(Frame);
	}

	public static void Hold(string name, float seconds)
	{
		Press(PointOf(Find(name)));
		// The button stays down for the whole wait: "hold X 1" is 1 press frame, 60 held frames
		// and 1 release frame.
		Wait(seconds);
		Release();
	}

	public static void Key(KeyCode key)
	{
		// The key is down for one frame and up for the next.
		Input.SetKey(key, true);
		Engine.Step(Frame);
		Input.SetKey(key, false);
		Engine.Step(Frame);
	}

	public static string Screen()
	{
		StringBuilder sb = new StringBuilder("screen " + Application.loadedLevelName + "\n");
		foreach (GameObject go in Engine.AllObjects)
			if (go.transform.parent == null && go.activeInHierarchy && go.hideFlags == HideFlags.None)
				Describe(go, 0, sb);
		return sb.ToString().TrimEnd();
	}

	static void Describe(GameObject go, int depth, StringBuilder sb)
	{
		Vector3 p = go.transform.position;
		// Each depth level indents two spaces, and the position is rounded to whole numbers, so
		// (12.6, -3.2, 0) prints as (13, -3, 0).
		StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(go.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0}, {1:0}, {2:0})", p.x, p.y, p.z));
		bool quiet = true;
		foreach (Component c in go.GetComponents<Component>())
		{
			string state = Scenes.Describe(c);
			if (!string.IsNullOrEmpty(state))
				line.Append(' ').Append(state);
			// The object stays quiet only while every component is a Transform or an AudioSource
			// whose description is null, meaning it is not playing; && binds before ||.
			quiet &= c is Transform || c is AudioSource && state == null;
		}
		StringBuilder children = new StringBuilder();
		foreach (Transform child in go.transform)
			if (child.gameObject.activeSelf)
				Describe(child.gameObject, depth + 1, children);
		// The line is written when a component has something to report, when any child printed, or
		// when the object is a childless leaf with no AudioSource; a quiet parent with no printed
		// children is left out.
		if (!quiet || children.Length > 0 || go.transform.childCount == 0 && go.GetComponent<AudioSource>() == null)
			sb.Append(line).Append('\n').Append(children);
	}
}
