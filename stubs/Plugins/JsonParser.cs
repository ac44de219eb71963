// Stand-in for the bundled JSON decoding helpers JsonParser and fastJSON.JsonParser: parsing through System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Objects come out as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, numbers as
/// double. success tells whether the text was JSON; when it was not the result is null.
/// </summary>
public class JsonParser
{
	public static object JsonDecode(string json, ref bool success)
	{
		success = false;
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF'), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				object result = toObject(doc.RootElement);
				success = true;
				return result;
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object toObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			Dictionary<string, object> table = new Dictionary<string, object>();
			foreach (JsonProperty p in e.EnumerateObject())
				table[p.Name] = toObject(p.Value);
			return table;
		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(toObject(item));
			return list;
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			return e.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}

namespace fastJSON
{
	/// <summary>
	/// Objects come out as Dictionary&lt;string, object&gt;, arrays as ArrayList (the caller casts
	/// a restored SKU list to it), numbers as double. Text that is not JSON gives null.
	/// </summary>
	public class JsonParser
	{
		public static object JsonDecode(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF'), new JsonDocumentOptions { AllowTrailingCommas = true }))
				{
					return toObject(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object toObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> table = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
					table[p.Name] = toObject(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(toObject(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
