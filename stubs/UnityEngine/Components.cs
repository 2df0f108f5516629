// Stand-in for the Unity engine (headless): camera, screen, renderers, text meshes, sound,
// rigidbodies and textures. Nothing is rendered or heard: renderers keep their state, sound
// calls are logged, and textures hold real pixel arrays.
using System;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The camera of the object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go ? go.GetComponent<Camera>() : null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray { origin = ScreenToWorldPoint(position), direction = new Vector3(0, 0, 1) };
		}

		/// <summary>A linear map: half the screen height is orthographicSize world units, at the point's depth from the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = orthographicSize / (Screen.height / 2f);
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x - Screen.width / 2f) * unit, p.y + (position.y - Screen.height / 2f) * unit, p.z + position.z);
		}
	}

	public static class Screen
	{
		static int Size(int part, int unset)
		{
			string[] wh = (Environment.GetEnvironmentVariable("UNITY_SCREEN") ?? "").Split('x');
			int value;
			return wh.Length == 2 && int.TryParse(wh[part], out value) ? value : unset;
		}

		/// <summary>From the setting UNITY_SCREEN, "WxH"; 1080x1920 when unset.</summary>
		public static int width { get { return Size(0, 1080); } }
		public static int height { get { return Size(1, 1920); } }
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		/// <summary>A text mesh grows with its text: longest line times a character width, lines times a line height.</summary>
		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text == null) return new Bounds(transform.position, transform.localScale);
				string[] lines = text.text.Split('\n');
				float size = text.fontSize > 0 ? text.fontSize : 13;
				return new Bounds(transform.position, new Vector3(lines.Max(l => l.TrimEnd('\r').Length) * size * TextMesh.CharacterWidth, lines.Length * size * TextMesh.LineHeight, 0));
			}
		}
	}

	public class TextMesh : Component
	{
		internal const float CharacterWidth = 0.05f, LineHeight = 0.1f;
		public string text = string.Empty;
		public int fontSize;
		public Font font;
		public FontStyle fontStyle;
	}

	public class Sprite : Object
	{
		public Bounds bounds;
		public Sprite(float width, float height) { bounds = new Bounds(new Vector3(), new Vector3(width, height, 0)); }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class TrailRenderer : Renderer { }

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>Plays nothing: each call is logged and isPlaying kept.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		void Say(string what, AudioClip c) { Engine.Write("[audio] " + name + ": " + what + (c == null ? "" : " " + c.name)); }

		public void Play() { isPlaying = true; Say("Play", clip); }
		public void Pause() { isPlaying = false; Say("Pause", clip); }
		public void Stop() { isPlaying = false; Say("Stop", clip); }
		public void PlayOneShot(AudioClip c) { Say("PlayOneShot", c); }
	}

	/// <summary>Keeps its state and the sum of the forces added; nothing moves it.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 addedForce;
		public void AddForce(Vector3 force) { addedForce = addedForce + force; }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	/// <summary>Pixels from the bottom left, as in Unity.</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new Color[width * height];
		}

		/// <summary>Decodes PNG or JPEG bytes, taking the image's size.</summary>
		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try { image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			width = image.Width; height = image.Height; format = TextureFormat.RGBA32;
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
				}
			return true;
		}

		public Color[] GetPixels(int miplevel = 0) { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors, int miplevel = 0) { pixels = (Color[])colors.Clone(); }
		public void Apply() { }

		Color At(int x, int y) { return pixels[Math.Min(Math.Max(y, 0), height - 1) * width + Math.Min(Math.Max(x, 0), width - 1)]; }

		/// <summary>u and v from 0 to 1 across the texture, blending the four nearest pixels.</summary>
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * width - 0.5f, fy = v * height - 0.5f;
			int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
			float tx = fx - x, ty = fy - y;
			return Color.Lerp(Color.Lerp(At(x, y), At(x + 1, y), tx), Color.Lerp(At(x, y + 1), At(x + 1, y + 1), tx), ty);
		}
	}
}
