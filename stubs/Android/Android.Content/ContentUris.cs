// Stand-in for Mono.Android's Android.Content.ContentUris: content addresses that end in a row id
// (content://media/external/images/media/42).
namespace Android.Content
{
	public partial class ContentUris : Java.Lang.Object
	{
		public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id)
		{
			return Android.Net.Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
		}

		// The id at the end of the address, or -1 when the address ends in none.
		public static long ParseId(Android.Net.Uri contentUri)
		{
			long id;
			return long.TryParse(contentUri.LastPathSegment, out id) ? id : -1;
		}
	}
}
