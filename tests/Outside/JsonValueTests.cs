using System;
using System.Json;
using Xunit;

namespace Tests.Outside
{
	public class JsonValueTests
	{
		[Fact]
		public void ParseReadsNestedValuesAndToStringWritesThemBack()
		{
			JsonObject value = (JsonObject)JsonValue.Parse("{ \"name\": \"caf\\u00e9\", \"items\": [1, 2.5, true, null], \"empty\": {} }");

			Assert.Equal("café", ((JsonPrimitive)value["name"]).Value);
			JsonArray items = (JsonArray)value["items"];
			Assert.Equal(4, items.Count);
			Assert.Equal(JsonType.Boolean, items[2].JsonType);
			Assert.Null(items[3]);
			Assert.Equal("{\"name\":\"café\",\"items\":[1,2.5,true,null],\"empty\":{}}", value.ToString());
		}

		[Fact]
		public void ParseRejectsTextAfterTheValue()
		{
			Assert.Throws<ArgumentException>(() => JsonValue.Parse("[1] 2"));
		}
	}
}
