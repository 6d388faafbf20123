// Stand-in for System.Json's JsonArray (Xamarin's System.Json): a JSON array of values.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace System.Json
{
	public partial class JsonArray : JsonValue, IEnumerable<JsonValue>
	{
		readonly List<JsonValue> items;

		public JsonArray(IEnumerable<JsonValue> items)
		{
			this.items = new List<JsonValue>(items);
		}

		public override JsonType JsonType
		{
			get { return JsonType.Array; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public JsonValue this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Add(JsonValue item)
		{
			items.Add(item);
		}

		public IEnumerator<JsonValue> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal override JToken ToToken()
		{
			return new JArray(items.Select(i => i == null ? JValue.CreateNull() : i.ToToken()));
		}
	}
}
