// Stand-in for System.Json's JsonType (Xamarin's System.Json): the kind of a JsonValue.
namespace System.Json
{
	public enum JsonType
	{
		String,
		Number,
		Object,
		Array,
		Boolean,
	}
}
