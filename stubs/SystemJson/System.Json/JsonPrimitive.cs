// Stand-in for System.Json's JsonPrimitive (Xamarin's System.Json): a JSON string, number or boolean.
using Newtonsoft.Json.Linq;

namespace System.Json
{
	public partial class JsonPrimitive : JsonValue
	{
		readonly object value;
		readonly JsonType type;

		public JsonPrimitive(string value)
		{
			this.value = value;
			type = JsonType.String;
		}

		public JsonPrimitive(bool value)
		{
			this.value = value;
			type = JsonType.Boolean;
		}

		public JsonPrimitive(decimal value)
		{
			this.value = value;
			type = JsonType.Number;
		}

		public JsonPrimitive(double value)
		{
			this.value = value;
			type = JsonType.Number;
		}

		public JsonPrimitive(long value)
		{
			this.value = value;
			type = JsonType.Number;
		}

		public object Value
		{
			get { return value; }
		}

		public override JsonType JsonType
		{
			get { return type; }
		}

		internal override JToken ToToken()
		{
			return new JValue(value);
		}
	}
}
