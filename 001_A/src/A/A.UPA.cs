/*
 * Selects which half of a key-value pair is meant: key or value.
 */
namespace A
{
	internal enum KeyValuePart : int
	{
		Key,
		Value
	};
}
