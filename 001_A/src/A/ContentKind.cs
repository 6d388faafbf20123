/*
 * Content kinds: none, text, image, video, audio or link.
 */
namespace A
{
	internal enum ContentKind
	{
		None,
		Text,
		Image,
		Video,
		Audio,
		Link
	}
}
