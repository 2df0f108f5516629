// Stand-in for the Unity engine (headless): the host side that the start example drives, with
// the frame loop, the scripts' life cycle, coroutines, scenes, Time, Application, Debug and
// Resources. Nothing is rendered and no physics is simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameSeconds = 1f / 30f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
		static readonly List<Action> inputEvents = new List<Action>();
		static readonly List<string> log = new List<string>();
		static List<Component> deferred;
		static bool buildingAsset;
		static int pendingLevel = -1;
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double nextFrameAt;

		/// <summary>True once Application.Quit was called: the host ends its run.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>What the last frame's OnGUI calls drew, in order.</summary>
		public static readonly List<GUIRecord> Drawn = new List<GUIRecord>();

		/// <summary>Every line that Debug.Log and the stand-ins logged since the last Reset.</summary>
		public static List<string> Log { get { lock (log) return log.ToList(); } }

		internal static void Write(string line)
		{
			lock (log) log.Add(line);
			Console.WriteLine(line);
		}

		/// <summary>Destroys every object, forgets the scenes, prefabs and input, and starts the clock and PlayerPrefs anew.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Live().Where(g => g.transform.parent == null)) go.DestroyTree();
			objects.Clear(); scenes.Clear(); prefabs.Clear(); coroutines.Clear(); later.Clear(); inputEvents.Clear(); Drawn.Clear();
			lock (log) log.Clear();
			pendingLevel = -1;
			QuitRequested = false;
			Application.loadedLevel = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Load();
			WWW.RegisterFolderForWebClient();
		}

		public static void AddScene(int buildIndex, string name, Action build)
		{
			scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
		}

		/// <summary>The object that build makes is kept out of the scene for Resources.Load and Instantiate.</summary>
		public static void AddPrefab(string name, Func<GameObject> build)
		{
			buildingAsset = true;
			try { prefabs[name] = build(); }
			finally { buildingAsset = false; }
		}

		internal static GameObject Prefab(string name)
		{
			GameObject prefab;
			return prefabs.TryGetValue(name, out prefab) ? prefab : null;
		}

		internal static int SceneIndex(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
				if (s.Value.Key == name) return s.Key;
			return -1;
		}

		internal static void RequestLevel(int index)
		{
			if (scenes.ContainsKey(index)) pendingLevel = index;
			else Debug.LogError("Level " + index + " couldn't be loaded: it is not in the build");
		}

		/// <summary>Unloads the scene's objects but for DontDestroyOnLoad ones, then builds the level and wakes what it made.</summary>
		public static void LoadLevel(int index)
		{
			foreach (GameObject go in Live().Where(g => !g.persistent && g.transform.parent == null).ToList()) go.DestroyTree();
			Application.loadedLevel = index;
			deferred = new List<Component>();
			try { scenes[index].Value(); }
			finally
			{
				List<Component> made = deferred;
				deferred = null;
				foreach (Component c in made) Awaken(c);
			}
		}

		internal static void Register(GameObject go)
		{
			if (!buildingAsset) objects.Add(go);
		}

		internal static IEnumerable<GameObject> Live()
		{
			objects.RemoveAll(g => g.destroyed);
			return objects.ToList();
		}

		internal static void Created(Component c)
		{
			if (!objects.Contains(c.gameObject)) return;
			if (deferred != null) deferred.Add(c);
			else Awaken(c);
		}

		static void Awaken(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.destroyed || b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.destroyed) Call(b, "OnEnable");
		}

		internal static void Removed(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (b.awoken && b.enabled) Call(b, "OnDisable");
			foreach (Coroutine co in coroutines.Where(co => co.owner == b)) co.done = true;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Live().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
		}

		static void Call(MonoBehaviour b, string method)
		{
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m == null) return;
			try { m.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
		}

		/// <summary>Calls the named one-argument (or argument-less) method on each live behaviour of the object.</summary>
		internal static bool Send(GameObject go, string method, object value)
		{
			bool found = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (b.destroyed) continue;
				MethodInfo m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
				if (m == null) continue;
				found = true;
				try { m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : new object[0]); }
				catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
			}
			return found;
		}

		/// <summary>Queues an action for a later frame (after that frame's Update): the stand-ins' callbacks.</summary>
		internal static void Later(Action action)
		{
			lock (later) later.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}

		internal static void AtInput(Action action)
		{
			inputEvents.Add(action);
		}

		/// <summary>
		/// Runs one frame of 1/30 s game time (times timeScale), paced to real time: Start, the host's
		/// input and collisions, Update, due callbacks and coroutines, LateUpdate, OnGUI, then a
		/// requested level load.
		/// </summary>
		public static void Frame()
		{
			Time.Advance();
			foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started && b.enabled))
			{
				b.started = true;
				if (!b.destroyed) Call(b, "Start");
			}
			foreach (Action a in inputEvents.ToList()) a();
			inputEvents.Clear();
			ForEachLive("Update");
			List<KeyValuePair<int, Action>> due;
			lock (later)
			{
				due = later.Where(l => l.Key < Time.frameCount).ToList();
				later.RemoveAll(due.Contains);
			}
			foreach (KeyValuePair<int, Action> l in due)
			{
				try { l.Value(); }
				catch (Exception e) { Debug.LogError(e.ToString()); }
			}
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.owner.destroyed) co.done = true;
				if (!co.done && co.lastStep < Time.frameCount && Ready(co)) Step(co);
			}
			coroutines.RemoveAll(co => co.done);
			ForEachLive("LateUpdate");
			Drawn.Clear();
			GUI.BeginFrame();
			ForEachLive("OnGUI");
			Input.EndFrame();
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
			}
			double wait = nextFrameAt - clock.Elapsed.TotalSeconds;
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			nextFrameAt = Math.Max(nextFrameAt, clock.Elapsed.TotalSeconds - FrameSeconds) + FrameSeconds;
		}

		static void ForEachLive(string method)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (!b.destroyed && b.enabled && b.started) Call(b, method);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		sealed class Deadline { public float at; }

		static bool Ready(Coroutine co)
		{
			object w = co.waitFor;
			if (w is Deadline) return Time.time >= ((Deadline)w).at;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		static void Step(Coroutine co)
		{
			co.lastStep = Time.frameCount;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e.ToString()); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitFor = y is WaitForSeconds ? new Deadline { at = Time.time + ((WaitForSeconds)y).seconds } : y;
				return;
			}
			co.done = true;
		}

		/// <summary>Saves PlayerPrefs at the end of a run, as the engine does on quitting.</summary>
		public static void Shutdown()
		{
			PlayerPrefs.Save();
		}

		// The host's input, for the next frame. Points are screen pixels from the top left.

		/// <summary>A press on the object under the pointer: OnMouseDown, and Raycast hits it.</summary>
		public static void Press(GameObject target, float x, float y)
		{
			Input.Pointer(target, x, y, true);
			AtInput(() => { if (target) Send(target, "OnMouseDown", null); });
		}

		/// <summary>A release: OnMouseUp goes to the object that had the press.</summary>
		public static void Release(float x, float y)
		{
			GameObject pressed = Input.pressed;
			Input.Pointer(Input.pointer, x, y, false);
			AtInput(() => { if (pressed) Send(pressed, "OnMouseUp", null); });
		}

		/// <summary>A GUI click: the first GUI.Button drawn under the point in the frame returns true.</summary>
		public static void Click(float x, float y)
		{
			Input.Pointer(null, x, y, true);
			GUI.click = new Vector2(x, y);
		}

		public static void Key(KeyCode key)
		{
			Input.keysDown.Add(key);
		}

		/// <summary>A finger at the point, moved by deltaY pixels down the screen since the last frame.</summary>
		public static void Finger(TouchPhase phase, float x, float y, float deltaY)
		{
			Input.touchList.Add(new Touch
			{
				position = new Vector2(x, Screen.height - y),
				deltaPosition = new Vector2(0, -deltaY),
				deltaTime = FrameSeconds,
				phase = phase
			});
		}

		/// <summary>A contact: each object gets OnCollisionEnter naming the other.</summary>
		public static void Collide(GameObject a, GameObject b)
		{
			AtInput(() =>
			{
				if (a && b) Send(a, "OnCollisionEnter", new Collision { gameObject = b });
				if (a && b) Send(b, "OnCollisionEnter", new Collision { gameObject = a });
			});
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale = 1;

		internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1; }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = Engine.FrameSeconds * timeScale;
			time += deltaTime;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		/// <summary>From the setting UNITY_PLATFORM; a desktop player when unset.</summary>
		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform p;
				return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out p) ? p : RuntimePlatform.LinuxPlayer;
			}
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }

		public static void LoadLevel(string name)
		{
			int index = Engine.SceneIndex(name);
			if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded: it is not in the build");
			else Engine.RequestLevel(index);
		}

		public static void Quit()
		{
			Engine.Write("Application.Quit");
			Engine.QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write(Convert.ToString(message)); }
		public static void LogError(object message) { Engine.Write("Error: " + message); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.Prefab(path); }
	}
}
