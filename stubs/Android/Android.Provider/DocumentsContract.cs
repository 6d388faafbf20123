// Stand-in for Mono.Android's Android.Provider.DocumentsContract: the form of the addresses that document providers
// (storage, downloads, media) hand out: content://<authority>/document/<id>, or .../tree/<id>/document/<id> under a
// granted tree.
using Android.Content;

namespace Android.Provider
{
	public sealed partial class DocumentsContract
	{
		const string PathDocument = "document";
		const string PathTree = "tree";

		public static bool IsDocumentUri(Context context, Android.Net.Uri uri)
		{
			if (uri == null || !"content".Equals(uri.Scheme, System.StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(uri.Authority))
				return false;
			var segments = uri.PathSegments;
			if (segments.Count == 2)
				return segments[0] == PathDocument;
			if (segments.Count == 4)
				return segments[0] == PathTree && segments[2] == PathDocument;
			return false;
		}

		public static string GetDocumentId(Android.Net.Uri documentUri)
		{
			var segments = documentUri.PathSegments;
			if (segments.Count >= 2 && segments[0] == PathDocument)
				return segments[1];
			if (segments.Count >= 4 && segments[0] == PathTree && segments[2] == PathDocument)
				return segments[3];
			throw new Java.Lang.IllegalArgumentException("Invalid URI: " + documentUri);
		}
	}
}
