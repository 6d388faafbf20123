/*
 * Formats a single field value, passed as object, into a string.
 */
namespace A
{
	internal delegate string FieldFormatter(object fieldValue);
}
