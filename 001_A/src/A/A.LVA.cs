/*
 * Names the two text formats, HTML and XML, that callers can choose.
 */
namespace A
{
	internal enum TextFormat : int
	{
		Html,
		Xml
	};
}
