/*
 * Media kinds None, Audio and Video; None is the zero value.
 */
namespace A
{
	internal enum MediaKind
	{
		None,
		Audio,
		Video
	}
}
