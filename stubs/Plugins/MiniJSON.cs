// Stand-in for the MiniJSON helper (Hashtable/ArrayList flavour with the toJson() extension): parsing and writing through System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
	/// <summary>
	/// Objects come out as Hashtable, arrays as ArrayList, numbers as double, and strings, bools
	/// and null as themselves. Text that is not JSON gives null.
	/// </summary>
	public static object jsonDecode(string json)
	{
		return decode(json, () => new Hashtable(), () => new ArrayList());
	}

	/// <summary>The JSON text with objects and arrays in the kinds of table and list given; null
	/// when it is not JSON. The other JSON helpers decode through it too.</summary>
	internal static object decode(string json, Func<IDictionary> newTable, Func<IList> newList)
	{
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF'), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				return toObject(doc.RootElement, newTable, newList);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object toObject(JsonElement e, Func<IDictionary> newTable, Func<IList> newList)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			IDictionary table = newTable();
			foreach (JsonProperty p in e.EnumerateObject())
				table[p.Name] = toObject(p.Value, newTable, newList);
			return table;
		case JsonValueKind.Array:
			IList list = newList();
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(toObject(item, newTable, newList));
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

public static class MiniJsonExtensions
{
	/// <summary>Writes a Hashtable (with ArrayLists, strings, numbers, bools and nulls inside) as JSON text.</summary>
	public static string toJson(this Hashtable obj)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				write(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static void write(Utf8JsonWriter writer, object value)
	{
		if (value == null)
			writer.WriteNullValue();
		else if (value is string)
			writer.WriteStringValue((string)value);
		else if (value is bool)
			writer.WriteBooleanValue((bool)value);
		else if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(Convert.ToString(entry.Key, System.Globalization.CultureInfo.InvariantCulture));
				write(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is IEnumerable)
		{
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value)
				write(writer, item);
			writer.WriteEndArray();
		}
		else if (value is double || value is float || value is decimal)
			writer.WriteNumberValue(Convert.ToDouble(value));
		else if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is sbyte || value is ushort)
			writer.WriteNumberValue(Convert.ToInt64(value));
		else
			writer.WriteStringValue(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
	}
}
