// Stand-in for the App42 cloud service itself: the scores and JSON documents, kept in memory
// behind one lock. Every method hands back copies. App42API.Initialize calls Reset; when the
// environment variable APP42_STORE names a file that exists, the store is loaded from it and the
// whole store is written back to it, indented, after each change. File format (every key optional):
//
// {
//   "friends": [ "1001", "1002" ],      the user ids that count as the signed-in player's friends
//   "scores": [
//     { "id": "s1", "game": "BreakTheBails_Easy", "user": "1002", "value": 120,
//       "time": "2024-05-01T10:00:00Z" }
//   ],
//   "documents": [
//     { "db": "BreakTheBailsDB", "collection": "FBUserDetails", "docId": "d1",
//       "json": { "userId": "1002", "name": "Asha Rao" },
//       "geo": { "lat": 12.97, "lng": 77.59 } }   "geo" may be left out
//   ]
// }
//
// A score or document without an id is given a new one; "json" must be a JSON object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace com.shephertz.app42.paas.sdk.csharp
{
	internal static class Store
	{
		internal class ScoreRow
		{
			public string Id;
			public string Game;
			public string User;
			public double Value;
			public DateTime Time;

			public ScoreRow Copy()
			{
				return (ScoreRow)MemberwiseClone();
			}
		}

		internal class DocumentRow
		{
			public string Db;
			public string Collection;
			public string DocId;
			public string Json;
			public GeoTag Geo;

			public DocumentRow Copy()
			{
				return (DocumentRow)MemberwiseClone();
			}
		}

		private static readonly object Gate = new object();
		private static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private static List<string> friends = new List<string>();
		private static List<ScoreRow> scores = new List<ScoreRow>();
		private static List<DocumentRow> documents = new List<DocumentRow>();
		private static string path;

		internal static void Reset()
		{
			lock (Gate)
			{
				friends = new List<string>();
				scores = new List<ScoreRow>();
				documents = new List<DocumentRow>();
				path = null;
				string file = Environment.GetEnvironmentVariable("APP42_STORE");
				if (!string.IsNullOrEmpty(file) && File.Exists(file))
				{
					Load(file);
					path = file;
				}
			}
		}

		internal static ScoreRow AddScore(string game, string user, double value)
		{
			lock (Gate)
			{
				ScoreRow row = new ScoreRow { Id = NewId(), Game = game, User = user, Value = value, Time = DateTime.UtcNow };
				scores.Add(row);
				Save();
				return row.Copy();
			}
		}

		/// <summary>Each user's best score in the game (the earlier of equal ones), highest first.</summary>
		internal static List<ScoreRow> BestScores(string game, bool friendsOnly, int max)
		{
			lock (Gate)
			{
				return scores
					.Where(s => s.Game == game && (!friendsOnly || friends.Contains(s.User)))
					.OrderByDescending(s => s.Value)
					.ThenBy(s => s.Time)
					.GroupBy(s => s.User)
					.Select(g => g.First())
					.Take(Math.Max(0, max))
					.Select(s => s.Copy())
					.ToList();
			}
		}

		internal static DocumentRow AddDocument(string db, string collection, string json, GeoTag geo)
		{
			lock (Gate)
			{
				CheckObject(json);
				DocumentRow row = new DocumentRow { Db = db, Collection = collection, DocId = NewId(), Json = json, Geo = geo };
				documents.Add(row);
				Save();
				return row.Copy();
			}
		}

		internal static DocumentRow UpdateDocument(string db, string collection, string docId, string json)
		{
			lock (Gate)
			{
				DocumentRow row = documents.FirstOrDefault(d => d.Db == db && d.Collection == collection && d.DocId == docId);
				if (row == null)
				{
					throw new KeyNotFoundException("No document '" + docId + "' in " + db + "/" + collection + ".");
				}
				CheckObject(json);
				row.Json = json;
				Save();
				return row.Copy();
			}
		}

		internal static List<DocumentRow> FindDocuments(string db, string collection, Query query)
		{
			lock (Gate)
			{
				return documents
					.Where(d => d.Db == db && d.Collection == collection && (query == null || query.Matches(d.Json)))
					.Select(d => d.Copy())
					.ToList();
			}
		}

		private static string NewId()
		{
			return Guid.NewGuid().ToString("N");
		}

		private static void CheckObject(string json)
		{
			if (json == null || !(JsonNode.Parse(json) is JsonObject))
			{
				throw new ArgumentException("The document is not a JSON object.");
			}
		}

		private static void Load(string file)
		{
			JsonNode root = JsonNode.Parse(File.ReadAllText(file));
			foreach (JsonNode id in Items(root["friends"]))
			{
				friends.Add(id.GetValue<string>());
			}
			foreach (JsonNode s in Items(root["scores"]))
			{
				scores.Add(new ScoreRow
				{
					Id = s["id"] == null ? NewId() : s["id"].GetValue<string>(),
					Game = s["game"].GetValue<string>(),
					User = s["user"].GetValue<string>(),
					Value = s["value"].GetValue<double>(),
					Time = s["time"] == null ? DateTime.UtcNow : s["time"].GetValue<DateTime>(),
				});
			}
			foreach (JsonNode d in Items(root["documents"]))
			{
				JsonNode geo = d["geo"];
				documents.Add(new DocumentRow
				{
					Db = d["db"].GetValue<string>(),
					Collection = d["collection"].GetValue<string>(),
					DocId = d["docId"] == null ? NewId() : d["docId"].GetValue<string>(),
					Json = d["json"].AsObject().ToJsonString(),
					Geo = geo == null ? null : new GeoTag(geo["lat"].GetValue<double>(), geo["lng"].GetValue<double>()),
				});
			}
		}

		private static IEnumerable<JsonNode> Items(JsonNode array)
		{
			return array == null ? Enumerable.Empty<JsonNode>() : array.AsArray();
		}

		private static void Save()
		{
			if (path == null)
			{
				return;
			}
			JsonArray scoreArray = new JsonArray();
			foreach (ScoreRow s in scores)
			{
				scoreArray.Add(new JsonObject
				{
					["id"] = s.Id,
					["game"] = s.Game,
					["user"] = s.User,
					["value"] = s.Value,
					["time"] = s.Time,
				});
			}
			JsonArray documentArray = new JsonArray();
			foreach (DocumentRow d in documents)
			{
				JsonObject document = new JsonObject
				{
					["db"] = d.Db,
					["collection"] = d.Collection,
					["docId"] = d.DocId,
					["json"] = JsonNode.Parse(d.Json),
				};
				if (d.Geo != null)
				{
					document["geo"] = new JsonObject { ["lat"] = d.Geo.Latitude, ["lng"] = d.Geo.Longitude };
				}
				documentArray.Add(document);
			}
			JsonObject root = new JsonObject
			{
				["friends"] = new JsonArray(friends.Select(f => (JsonNode)f).ToArray()),
				["scores"] = scoreArray,
				["documents"] = documentArray,
			};
			File.WriteAllText(path, root.ToJsonString(FileOptions));
		}
	}
}
