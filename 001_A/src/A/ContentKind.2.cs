/*
 * Classifies a content entry as text, image, video, audio or link.
 */
namespace A
{
	internal enum ContentKind
	{
		Text,
		Image,
		Video,
		Audio,
		Link,
	}
}
