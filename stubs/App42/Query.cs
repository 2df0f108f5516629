// Stand-in for the App42 cloud SDK: document queries. Only LIKE exists: a top-level JSON field,
// taken as its string value, must equal the value, where % stands for any run of characters.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
	public enum Operator
	{
		LIKE,
	}

	public static class QueryBuilder
	{
		public static Query Build(string key, object value, Operator op)
		{
			return new Query(key, value);
		}
	}

	public class Query
	{
		private readonly string key;
		private readonly Regex pattern;

		internal Query(string key, object value)
		{
			this.key = key;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
			string body = string.Join(".*", text.Split('%').Select(part => Regex.Escape(part)));
			pattern = new Regex("^" + body + "$", RegexOptions.Singleline);
		}

		/// <summary>False for a document without the field or with a null there.</summary>
		internal bool Matches(string json)
		{
			JsonNode field = JsonNode.Parse(json)[key];
			if (field == null)
			{
				return false;
			}
			string text = field.GetValueKind() == JsonValueKind.String ? field.GetValue<string>() : field.ToJsonString();
			return pattern.IsMatch(text);
		}
	}
}
