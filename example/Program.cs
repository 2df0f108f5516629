// The start example: it does the engine's part. It registers the scenes (built in code, with
// only the objects the scripts look up or are attached to, and blank placeholder art named after
// each field), loads scene 0 and runs frames, reading input commands one a line from the file
// named by its argument, or from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the three scenes and two prefabs in code. Scene indices are fixed: Main loads index 0,
/// and the game scene is index 1 under the name GameScene.
/// </summary>
public static class Scenes
{
	public const string GameScene = "BreakTheBails";

	/// <summary>
	/// The prefabs are registered before the scenes. Game looks up "sticks" through Resources.Load
	/// when scene 1 is built, so that prefab must already be registered.
	/// </summary>
	public static void Register()
	{
		Engine.AddPrefab("sticks", Sticks);
		Engine.AddPrefab("Numberanimation", () => Placeholders(new GameObject("Numberanimation").AddComponent<numberanim>()).gameObject);
		Engine.AddScene(0, "MainMenu", MainMenu);
		Engine.AddScene(1, GameScene, Game);
		Engine.AddScene(2, "LeaderBoard", LeaderBoard);
	}

	/// <summary>Gives every unset public texture, clip, style and skin field a blank placeholder named after the field.</summary>
	public static T Placeholders<T>(T component) where T : Component
	{
		// Only public instance fields are filled. A field that already holds a value is kept. The
		// Texture check uses IsAssignableFrom, so a Texture2D field also gets a 64x64 texture
		// named after the field. A GUIStyle gets an unnamed default style.
		foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.GetValue(component) != null) continue;
			if (typeof(Texture).IsAssignableFrom(f.FieldType)) f.SetValue(component, new Texture2D(64, 64) { name = f.Name });
			else if (f.FieldType == typeof(AudioClip)) f.SetValue(component, new AudioClip(f.Name));
			else if (f.FieldType == typeof(GUIStyle)) f.SetValue(component, new GUIStyle());
			else if (f.FieldType == typeof(GUISkin)) f.SetValue(component, new GUISkin { name = f.Name });
		}
		return component;
	}

	/// <summary>
	/// A null music name gives the camera no AudioSource. LeaderBoard passes null and puts its own
	/// source on the board object instead.
	/// </summary>
	static void Camera(string music)
	{
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 1, -10);
		camera.AddComponent<Camera>();
		if (music != null) camera.AddComponent<AudioSource>().clip = new AudioClip(music);
	}

	/// <summary>
	/// Every child gets a Renderer. Text children also get a TextMesh with font size 14.
	/// </summary>
	static GameObject Child(GameObject parent, string name, bool text)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.AddComponent<Renderer>();
		if (text) child.AddComponent<TextMesh>().fontSize = 14;
		return child;
	}

	static void MainMenu()
	{
		Camera("menuMusic");
		GameObject manager = new GameObject("GameManager");
		Placeholders(manager.AddComponent<GameManager>());
		GameObject menu = new GameObject("Menu");
		Placeholders(menu.AddComponent<EventDelegate>());
		menu.AddComponent<playscreen>();
		// These three are bare objects with no components.
		new GameObject("playbtn");
		new GameObject("LeaderboardBtn");
		new GameObject("fbshare");
		GameObject banner = new GameObject("NewsBanner");
		banner.transform.localScale = new Vector3(0.6f, 1, 1.7f);
		banner.AddComponent<NewsFeedConnector>();
		banner.AddComponent<Renderer>();
		// The names are built as "Banner_" plus the part, for example "Banner_Like_Count". The
		// banner gets eight children, and only the last four carry a TextMesh.
		foreach (string part in new[] { "Image", "Like_Icon", "DisLike_Icon", "CyvofenSmile" }) Child(banner, "Banner_" + part, false);
		foreach (string part in new[] { "Text1", "Text2", "Like_Count", "DisLike_Count" }) Child(banner, "Banner_" + part, true);
		GameObject background = new GameObject("Background");
		background.AddComponent<SpriteRenderer>().sprite = new Sprite(20.48f, 10.24f);
		background.AddComponent<screenResolution>();
	}

	/// <summary>
	/// Each stick sits at an x offset of (i - 2) * 0.1: i = 1 gives -0.1, i = 2 gives 0 and i = 3
	/// gives 0.1. Each stick gets its own stickhittest.
	/// </summary>
	static GameObject Sticks()
	{
		GameObject sticks = new GameObject("sticks") { tag = "stick" };
		for (int i = 1; i <= 3; i++)
		{
			GameObject stick = Child(sticks, "stick" + i, false);
			stick.transform.localPosition = new Vector3((i - 2) * 0.1f, 0, 0);
			stick.AddComponent<stickhittest>();
		}
		return sticks;
	}

	static void Game()
	{
		Camera("gameMusic");
		GameObject ball = new GameObject("cricketBall");
		ball.transform.position = new Vector3(0, 0.5f, 0);
		Placeholders(ball.AddComponent<swipeandroid>());
		ball.AddComponent<TrailRenderer>();
		ball.AddComponent<Rigidbody>();
		new GameObject("ground");
		// The sticks prefab is placed at z = 18, which relies on Register having added "sticks".
		UnityEngine.Object.Instantiate(Resources.Load("sticks"), new Vector3(0, 0.5f, 18), Quaternion.identity);
		GameObject arrow = new GameObject("arrow") { tag = "arrow" };
		arrow.AddComponent<anglerotate>();
		arrow.AddComponent<Renderer>();
	}

	static void LeaderBoard()
	{
		Camera(null);
		GameObject board = new GameObject("LeaderBoard");
		board.AddComponent<AudioSource>().clip = new AudioClip("leaderboardMusic");
		Placeholders(board.AddComponent<LeaderboardUI>());
	}
}

public static class Program
{
	/// <summary>
	/// This flag is set by the quit command. Main checks it before reading each further line.
	/// </summary>
	static bool stopped;

	/// <summary>
	/// The loop ends at an engine quit request, a quit command or the end of input. Shutdown runs
	/// in every one of these cases.
	/// </summary>
	public static int Main(string[] args)
	{
		Engine.Reset();
		Scenes.Register();
		Engine.LoadLevel(0);
		using (TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In)
		{
			string line;
			while (!Engine.QuitRequested && !stopped && (line = input.ReadLine()) != null) Run(line);
		}
		Engine.Shutdown();
		return 0;
	}

	/// <summary>
	/// Parsing uses the invariant culture, so "0.5" reads the same in any locale. Bad text throws
	/// FormatException, which Run reports.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Named(string name)
	{
		GameObject go = GameObject.Find(name);
		// The ArgumentException makes Run report the line and skip it.
		if (go == null) throw new ArgumentException("no object named " + name);
		return go;
	}

	static void Frames(int n)
	{
		// This stops early once a quit is requested. An n of zero or less runs no frames.
		for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
	}

	/// <summary>Runs one command; a line it can't read is reported and skipped.</summary>
	public static void Run(string line)
	{
		// Text after '#' is dropped, and the rest is split on whitespace with empty entries
		// removed. For example, "tap  playbtn # go" gives ["tap", "playbtn"].
		string[] w = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		Console.WriteLine("> " + string.Join(" ", w));
		try
		{
			float cx = Screen.width / 2f, cy = Screen.height / 2f;
			// The key is the command plus its word count, for example "tap/2". A known command
			// given the wrong number of arguments falls to default and is reported.
			switch (w[0] + "/" + w.Length)
			{
				case "frames/2": Frames(int.Parse(w[1])); break;
				// Seconds are turned into whole frames, rounded up. If a frame were 0.2 s, "wait
				// 0.5" would give Ceiling(2.5) = 3 frames.
				case "wait/2": Frames((int)Math.Ceiling(F(w[1]) / Engine.FrameSeconds)); break;
				// A frame runs between the press and the release, so the two are seen on separate
				// frames.
				case "tap/2": Engine.Press(Named(w[1]), cx, cy); Frames(1); Engine.Release(cx, cy); Frames(1); break;
				case "swipe/6": Engine.Press(Named(w[1]), F(w[2]), F(w[3])); Frames(1); Engine.Release(F(w[4]), F(w[5])); Frames(1); break;
				case "click/3": Engine.Click(F(w[1]), F(w[2])); Frames(1); break;
				case "drag/4":
					// Given "drag 100 200 50", the finger begins at (100, 200), moves to (100,
					// 250) passing 50, and ends there. Each phase gets its own frame.
					Engine.Finger(TouchPhase.Began, F(w[1]), F(w[2]), 0); Frames(1);
					Engine.Finger(TouchPhase.Moved, F(w[1]), F(w[2]) + F(w[3]), F(w[3])); Frames(1);
					Engine.Finger(TouchPhase.Ended, F(w[1]), F(w[2]) + F(w[3]), F(w[3])); Frames(1);
					break;
				// Enum.Parse throws ArgumentException for a name that is not a KeyCode, and this
				// is caught below.
				case "key/2": Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Frames(1); break;
				case "collide/3": Engine.Collide(Named(w[1]), Named(w[2])); Frames(1); break;
				// This prints what Engine.Drawn holds without advancing a frame.
				case "gui/1": foreach (GUIRecord r in Engine.Drawn) Console.WriteLine("  " + r); break;
				case "show/2": Show(Named(w[1]).transform, "  "); break;
				case "quit/1": stopped = true; break;
				default: throw new ArgumentException("unknown command");
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
		{
			Console.WriteLine("  can't read \"" + line.Trim() + "\": " + e.Message);
		}
	}

	/// <summary>
	/// Prints one line per object, then its children, each level indented by two more spaces.
	/// </summary>
	static void Show(Transform t, string indent)
	{
		GameObject go = t.gameObject;
		string line = indent + go.name + " position " + t.position + " rotation " + t.rotation + " scale " + t.localScale;
		Renderer r = go.renderer;
		// A placeholder texture shows up here with its field name and 64x64.
		if (r != null) line += " renderer " + (r.enabled ? "on" : "off") + (r.material.mainTexture == null ? "" : " " + r.material.mainTexture.name + " " + r.material.mainTexture.width + "x" + r.material.mainTexture.height);
		TextMesh text = go.GetComponent<TextMesh>();
		// Line breaks become '|' so each object stays on one output line.
		if (text != null) line += " text \"" + text.text.Replace("\r", "").Replace("\n", "|") + "\"";
		if (go.rigidbody != null) line += " velocity " + go.rigidbody.velocity + (go.rigidbody.isKinematic ? " kinematic" : "");
		if (go.audio != null) line += go.audio.isPlaying ? " playing" : " silent";
		Console.WriteLine(line);
		foreach (Transform child in t.Children) Show(child, indent + "  ");
	}
}
