// Stand-in for Mono.Android's Android.Provider.MediaStore: the names of the device's media store, whose rows
// Android.Content.ContentResolver keeps.
namespace Android.Provider
{
	public sealed partial class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";

		public sealed partial class Images
		{
			public sealed partial class Media
			{
				public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

				public static Android.Net.Uri InternalContentUri { get; } = Android.Net.Uri.Parse("content://media/internal/images/media");
			}

			public sealed partial class ImageColumns
			{
				public const string DateTaken = "datetaken";
				public const string Description = "description";
				public const string MimeType = "mime_type";
				public const string Title = "title";
			}

			public sealed partial class Thumbnails
			{
				public const string Height = "height";
				public const string ImageId = "image_id";
				public const string Kind = "kind";
				public const string Width = "width";

				public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/thumbnails");
			}
		}
	}
}
