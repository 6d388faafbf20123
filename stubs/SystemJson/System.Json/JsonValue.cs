// Stand-in for System.Json's JsonValue (Xamarin's System.Json): a JSON value read with Parse or built in code, and
// written back by ToString. Reading and writing hand on to Newtonsoft.Json; JSON null reads as a null JsonValue.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System.Json
{
	public abstract partial class JsonValue
	{
		public abstract JsonType JsonType { get; }

		public static JsonValue Parse(string jsonString)
		{
			if (jsonString == null)
				throw new ArgumentNullException(nameof(jsonString));
			JsonLoadSettings settings = new JsonLoadSettings { CommentHandling = CommentHandling.Ignore };
			using (JsonTextReader reader = new JsonTextReader(new IO.StringReader(jsonString)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
			{
				try
				{
					JToken token = JToken.ReadFrom(reader, settings);
					if (reader.Read())
						throw new ArgumentException("Extra characters after the JSON value at position " + reader.LinePosition, nameof(jsonString));
					return FromToken(token);
				}
				catch (JsonReaderException e)
				{
					throw new ArgumentException(e.Message, nameof(jsonString), e);
				}
			}
		}

		public override string ToString()
		{
			return ToToken().ToString(Formatting.None);
		}

		internal abstract JToken ToToken();

		static JsonValue FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					return new JsonObject(((JObject)token).Properties().Select(p => new KeyValuePair<string, JsonValue>(p.Name, FromToken(p.Value))));
				case JTokenType.Array:
					return new JsonArray(token.Select(FromToken));
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				case JTokenType.Boolean:
					return new JsonPrimitive((bool)token);
				case JTokenType.Integer:
					return new JsonPrimitive(Convert.ToInt64(((JValue)token).Value, CultureInfo.InvariantCulture));
				case JTokenType.Float:
					return new JsonPrimitive(Convert.ToDecimal(((JValue)token).Value, CultureInfo.InvariantCulture));
				default:
					return new JsonPrimitive((string)token);
			}
		}
	}
}
