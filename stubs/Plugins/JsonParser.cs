// Stand-in for the bundled JSON decoding helpers JsonParser and fastJSON.JsonParser: parsing through System.Text.Json (MiniJSON.decode).
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Objects come out as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, numbers as
/// double. success tells whether the text was JSON; when it was not the result is null.
/// </summary>
public class JsonParser
{
	public static object JsonDecode(string json, ref bool success)
	{
		object result = MiniJSON.decode(json, () => new Dictionary<string, object>(), () => new List<object>());
		success = result != null;
		return result;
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
			return MiniJSON.decode(json, () => new Dictionary<string, object>(), () => new ArrayList());
		}
	}
}
