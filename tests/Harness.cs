// Runs the game as the start example joins it: its scene builders and its input commands, on the
// engine stand-in, with settings and data in a temporary folder of the test's own.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Run : IDisposable
{
	static readonly string[] Settings = { "UNITY_WWW_ROOT", "UNITY_LOCATION", "UNITY_PING_HOST", "UNITY_PLAYERPREFS", "UNITY_PLATFORM",
		"UNITY_SCREEN", "FB_USER_ID", "FB_USER_NAME", "APP42_STORE" };

	public readonly string Dir = Directory.CreateTempSubdirectory("game").FullName;

	/// <summary>Settings are "NAME=value"; "APP42_STORE" alone points the store at a file in the folder.</summary>
	public Run(int level, params string[] settings)
	{
		foreach (string name in Settings) Environment.SetEnvironmentVariable(name, null);
		Environment.SetEnvironmentVariable("UNITY_WWW_ROOT", Path.Combine(Dir, "www"));
		foreach (string s in settings)
		{
			string[] kv = s.Split('=', 2);
			Environment.SetEnvironmentVariable(kv[0], kv.Length > 1 ? kv[1] : Path.Combine(Dir, "store.json"));
		}
		ResetScripts();
		FB.Logout();
		Engine.Reset();
		Scenes.Register();
		Engine.LoadLevel(level);
	}

	static Dictionary<FieldInfo, object> initial;

	/// <summary>The scripts keep static state: each run starts from the values they had before the first (collections made anew).</summary>
	static void ResetScripts()
	{
		if (initial == null)
			initial = typeof(GameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		foreach (KeyValuePair<FieldInfo, object> f in initial)
			f.Key.SetValue(null, f.Value is System.Collections.ICollection ? Activator.CreateInstance(f.Value.GetType()) : f.Value);
	}

	public void Do(params string[] commands)
	{
		foreach (string c in commands) Program.Run(c);
	}

	public void Frames(int n) { Do("frames " + n); }

	/// <summary>Runs frames until the condition holds, for at most the given seconds of game time.</summary>
	public bool Until(Func<bool> condition, float seconds = 5)
	{
		for (int i = 0; i < seconds * 30 && !condition(); i++) Engine.Frame();
		return condition();
	}

	public static IEnumerable<string> Drawn(string kind) { return Engine.Drawn.Where(r => r.kind == kind).Select(r => r.text); }

	/// <summary>Clicks the middle of the last thing drawn with that text or texture name.</summary>
	public void Click(string drawn)
	{
		Rect r = Engine.Drawn.Last(d => d.text == drawn).rect;
		Do("click " + (r.x + r.width / 2) + " " + (r.y + r.height / 2));
	}

	public void Write(string path, string text) { Write(path, System.Text.Encoding.UTF8.GetBytes(text)); }

	public void Write(string path, byte[] data)
	{
		string file = Path.Combine(Dir, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, data);
	}

	public string Store { get { return File.ReadAllText(Path.Combine(Dir, "store.json")); } }

	/// <summary>A store file of players (id, name, score), each picture at http://pics.test/id; friends lists the ids that count as friends.</summary>
	public void Players(string[] friends, params (string id, string name, int score)[] players)
	{
		Write("store.json", "{\"friends\":[" + string.Join(",", friends.Select(f => "\"" + f + "\"")) + "],\"scores\":["
			+ string.Join(",", players.Select(p => "{\"game\":\"BreakTheBails_Easy\",\"user\":\"" + p.id + "\",\"value\":" + p.score + "}"))
			+ "],\"documents\":[" + string.Join(",", players.Select(p => "{\"db\":\"BreakTheBailsDB\",\"collection\":\"FBUserDetails\",\"json\":{\"userId\":\""
			+ p.id + "\",\"name\":\"" + p.name + "\",\"profilePic\":\"http://pics.test/" + p.id + "\"}}")) + "]}");
	}

	/// <summary>A plain PNG of one colour.</summary>
	public static byte[] Png(int width, int height)
	{
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		byte[] header = new byte[13];
		Big(header, 0, width); Big(header, 4, height); header[8] = 8; header[9] = 2;
		Chunk(png, "IHDR", header);
		MemoryStream raw = new MemoryStream();
		using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			for (int y = 0; y < height; y++) { z.WriteByte(0); z.Write(Enumerable.Repeat(new byte[] { 30, 120, 60 }, width).SelectMany(b => b).ToArray()); }
		Chunk(png, "IDAT", raw.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Big(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

	static void Chunk(Stream s, string type, byte[] data)
	{
		byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint crc = 0xffffffff;
		foreach (byte b in body)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xedb88320 & (uint)-(int)(crc & 1));
		}
		byte[] n = new byte[4], c = new byte[4];
		Big(n, 0, data.Length); Big(c, 0, (int)~crc);
		s.Write(n); s.Write(body); s.Write(c);
	}

	public void Dispose()
	{
		for (int i = 0; i < 100 && Workers().Any(w => w.IsBusy); i++) Thread.Sleep(50);
		Engine.Reset();
		Directory.Delete(Dir, true);
	}

	static IEnumerable<BackgroundWorker> Workers()
	{
		return typeof(LeaderBoardConnector).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
			.Where(f => f.FieldType == typeof(BackgroundWorker)).Select(f => (BackgroundWorker)f.GetValue(null)).Where(w => w != null);
	}
}
