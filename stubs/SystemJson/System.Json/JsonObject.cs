// Stand-in for System.Json's JsonObject (Xamarin's System.Json): a JSON object, its members by name in the order added.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace System.Json
{
	public partial class JsonObject : JsonValue, IEnumerable<KeyValuePair<string, JsonValue>>
	{
		readonly List<KeyValuePair<string, JsonValue>> members = new List<KeyValuePair<string, JsonValue>>();

		public JsonObject(IEnumerable<KeyValuePair<string, JsonValue>> items)
		{
			foreach (KeyValuePair<string, JsonValue> item in items)
				this[item.Key] = item.Value;
		}

		public override JsonType JsonType
		{
			get { return JsonType.Object; }
		}

		public int Count
		{
			get { return members.Count; }
		}

		public JsonValue this[string key]
		{
			get
			{
				int index = members.FindIndex(m => m.Key == key);
				if (index < 0)
					throw new KeyNotFoundException(key);
				return members[index].Value;
			}
			set
			{
				int index = members.FindIndex(m => m.Key == key);
				if (index < 0)
					members.Add(new KeyValuePair<string, JsonValue>(key, value));
				else
					members[index] = new KeyValuePair<string, JsonValue>(key, value);
			}
		}

		public bool ContainsKey(string key)
		{
			return members.Any(m => m.Key == key);
		}

		public IEnumerator<KeyValuePair<string, JsonValue>> GetEnumerator()
		{
			return members.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal override JToken ToToken()
		{
			return new JObject(members.Select(m => new JProperty(m.Key, m.Value == null ? JValue.CreateNull() : m.Value.ToToken())));
		}
	}
}
