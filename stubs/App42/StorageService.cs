// Stand-in for the App42 cloud SDK: the JSON document storage service, its Storage result and
// GeoTag, working on the local store (see Store.cs).
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using com.shephertz.app42.paas.sdk.csharp;

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
	public class StorageService
	{
		private static readonly JsonSerializerOptions TextOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private GeoTag geoTag;

		internal StorageService()
		{
		}

		/// <summary>Kept for inspection only; FindDocumentsByQuery takes its own query.</summary>
		internal Query Query { get; private set; }

		public void SetQuery(string collectionName, Query query)
		{
			Query = query;
		}

		/// <summary>Stays set for every later insert through this service.</summary>
		public void SetGeoTag(GeoTag geoTag)
		{
			this.geoTag = geoTag;
		}

		/// <summary>The matching documents, possibly none; a null query matches every document.</summary>
		public Storage FindDocumentsByQuery(string dbName, string collectionName, Query query)
		{
			return new Storage(Store.FindDocuments(dbName, collectionName, query));
		}

		/// <summary>Stores the dictionary as a new document, then reports to the callback.</summary>
		public void InsertJSONDocument(string dbName, string collectionName, Dictionary<string, object> json, App42CallBack callBack)
		{
			Storage result;
			try
			{
				if (json == null)
				{
					throw new ArgumentNullException("json");
				}
				string text = JsonSerializer.Serialize(json, TextOptions);
				result = new Storage(new[] { Store.AddDocument(dbName, collectionName, text, geoTag) });
			}
			catch (Exception ex)
			{
				if (callBack != null)
				{
					callBack.OnException(ex);
				}
				return;
			}
			if (callBack != null)
			{
				callBack.OnSuccess(result);
			}
		}

		/// <summary>Replaces the document's JSON; throws KeyNotFoundException for a docId not held.</summary>
		public Storage UpdateDocumentByDocId(string dbName, string collectionName, string docId, string json)
		{
			return new Storage(new[] { Store.UpdateDocument(dbName, collectionName, docId, json) });
		}
	}

	public class Storage
	{
		public List<JSONDocument> jsonDocList = new List<JSONDocument>();

		internal Storage(IEnumerable<Store.DocumentRow> rows)
		{
			foreach (Store.DocumentRow row in rows)
			{
				jsonDocList.Add(new JSONDocument { docId = row.DocId, jsonDoc = row.Json });
			}
		}

		public IList<JSONDocument> GetJsonDocList()
		{
			return jsonDocList;
		}

		public class JSONDocument
		{
			public string docId;
			public string jsonDoc;
		}
	}

	public class GeoTag
	{
		internal readonly double Latitude;
		internal readonly double Longitude;

		public GeoTag(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}
	}
}
