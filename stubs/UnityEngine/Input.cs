// Stand-in for the Unity engine (headless): Input as a device that the host feeds each frame,
// the location service from a setting, and the Physics calls the scripts make. Nothing moves
// by itself and no ray is really cast: the host says which object the pointer is on.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static GameObject pointer, pressed;
		static bool mouseDown;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly List<Touch> touchList = new List<Touch>();

		/// <summary>In Unity's screen coordinates, from the bottom left.</summary>
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static readonly LocationService location = new LocationService();

		internal static void Pointer(GameObject target, float x, float y, bool down)
		{
			pointer = target;
			if (down) pressed = target;
			mouseDown = down;
			mousePosition = new Vector3(x, Screen.height - y, 0);
		}

		internal static void EndFrame()
		{
			mouseDown = false;
			keysDown.Clear();
			touchList.Clear();
			GUI.click = null;
		}

		internal static void Reset()
		{
			EndFrame();
			pointer = pressed = null;
			mousePosition = new Vector3();
			location.Stop();
		}
	}

	public struct LocationInfo
	{
		public float latitude, longitude;
	}

	/// <summary>Enabled with the fix "lat,lng" of the setting UNITY_LOCATION; Running from the frame after Start.</summary>
	public class LocationService
	{
		LocationServiceStatus state;
		int startFrame;

		static string Fix { get { return Environment.GetEnvironmentVariable("UNITY_LOCATION"); } }

		public bool isEnabledByUser { get { return !string.IsNullOrEmpty(Fix); } }

		public LocationServiceStatus status
		{
			get
			{
				if (state == LocationServiceStatus.Initializing && Time.frameCount > startFrame) state = LocationServiceStatus.Running;
				return state;
			}
		}

		public LocationInfo lastData
		{
			get
			{
				string[] parts = (Fix ?? "0,0").Split(',');
				return new LocationInfo
				{
					latitude = float.Parse(parts[0], CultureInfo.InvariantCulture),
					longitude = float.Parse(parts[1], CultureInfo.InvariantCulture)
				};
			}
		}

		public void Start()
		{
			startFrame = Time.frameCount;
			state = isEnabledByUser ? LocationServiceStatus.Initializing : LocationServiceStatus.Failed;
		}

		public void Stop() { state = LocationServiceStatus.Stopped; }
	}

	public class Collision
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public static class Physics
	{
		/// <summary>Hits the object the host says the pointer is on.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit { transform = Input.pointer ? Input.pointer.transform : null };
			return hit.transform != null;
		}
	}
}
