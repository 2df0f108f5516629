// Stand-in for the Unity engine (headless): the network and storage calls. WWW answers from a
// folder (the setting UNITY_WWW_ROOT) in place of the network, Ping pings the host of the
// setting UNITY_PING_HOST in place of the address in the scripts, and PlayerPrefs keeps its
// values in memory and in the file of the setting UNITY_PLAYERPREFS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>A URL answers with the file root/host/path (the query is ignored); no real network call is made.</summary>
	public class WWW
	{
		public readonly string url;
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			this.url = url;
			string file = File(new Uri(url));
			if (file == null) error = "404 Not Found";
			else bytes = System.IO.File.ReadAllBytes(file);
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2) { name = Path.GetFileName(new Uri(url).AbsolutePath) };
				if (bytes != null) t.LoadImage(bytes);
				return t;
			}
		}

		internal static string File(Uri uri)
		{
			string root = Environment.GetEnvironmentVariable("UNITY_WWW_ROOT");
			if (string.IsNullOrEmpty(root)) return null;
			string path = Path.Combine(root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
			return System.IO.File.Exists(path) ? path : null;
		}

		/// <summary>
		/// The scripts' own WebClient calls are answered from the same folder. The prefixes are
		/// longer than the built-in "http:" and "https:", so they take precedence over them.
		/// </summary>
		internal static void RegisterFolderForWebClient()
		{
			WebRequest.RegisterPrefix("http://", new FolderRequest());
			WebRequest.RegisterPrefix("https://", new FolderRequest());
		}

		sealed class FolderRequest : WebRequest, IWebRequestCreate
		{
			Uri uri;
			WebRequest IWebRequestCreate.Create(Uri uri) { return new FolderRequest { uri = uri }; }
			public override Uri RequestUri { get { return uri; } }
			public override string Method { get; set; }
			public override ICredentials Credentials { get; set; }
			public override IWebProxy Proxy { get; set; }
			public override WebHeaderCollection Headers { get; set; } = new WebHeaderCollection();

			public override WebResponse GetResponse()
			{
				string file = File(uri);
				if (file == null) throw new WebException("The remote server returned an error: (404) Not Found.");
				return new FolderResponse { file = file };
			}
		}

		sealed class FolderResponse : WebResponse
		{
			public string file;
			public override Stream GetResponseStream() { return System.IO.File.OpenRead(file); }
		}
	}

	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}

	/// <summary>isDone once a real ping of UNITY_PING_HOST answers; with no setting nothing is sent and it stays false.</summary>
	public sealed class Ping
	{
		volatile bool done;
		public bool isDone { get { return done; } }

		public Ping(string address)
		{
			string host = Environment.GetEnvironmentVariable("UNITY_PING_HOST");
			if (string.IsNullOrEmpty(host)) return;
			Task.Run(async () =>
			{
				try
				{
					using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
						done = (await ping.SendPingAsync(host, 2000)).Status == System.Net.NetworkInformation.IPStatus.Success;
				}
				catch (Exception) { }
			});
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		static Dictionary<string, float> floats = new Dictionary<string, float>();
		static Dictionary<string, string> strings = new Dictionary<string, string>();

		sealed class Stored
		{
			public Dictionary<string, int> ints { get; set; }
			public Dictionary<string, float> floats { get; set; }
			public Dictionary<string, string> strings { get; set; }
		}

		static string FileName { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS"); } }

		internal static void Load()
		{
			Stored s = !string.IsNullOrEmpty(FileName) && System.IO.File.Exists(FileName)
				? JsonSerializer.Deserialize<Stored>(System.IO.File.ReadAllText(FileName)) : new Stored();
			ints = s.ints ?? new Dictionary<string, int>();
			floats = s.floats ?? new Dictionary<string, float>();
			strings = s.strings ?? new Dictionary<string, string>();
		}

		static T Get<T>(Dictionary<string, T> from, string key, T unset)
		{
			T value;
			return from.TryGetValue(key, out value) ? value : unset;
		}

		static void Set<T>(Dictionary<string, T> to, string key, T value)
		{
			ints.Remove(key); floats.Remove(key); strings.Remove(key);
			to[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(ints, key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(floats, key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(strings, key, defaultValue); }
		public static void SetInt(string key, int value) { Set(ints, key, value); }
		public static void SetFloat(string key, float value) { Set(floats, key, value); }
		public static void SetString(string key, string value) { Set(strings, key, value); }
		public static bool HasKey(string key) { return ints.ContainsKey(key) || floats.ContainsKey(key) || strings.ContainsKey(key); }
		public static void DeleteAll() { ints.Clear(); floats.Clear(); strings.Clear(); }

		public static void Save()
		{
			if (string.IsNullOrEmpty(FileName)) return;
			System.IO.File.WriteAllText(FileName, JsonSerializer.Serialize(new Stored { ints = ints, floats = floats, strings = strings },
				new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
