// Stand-in for the support library's Android.Support.V4.Content.FileProvider: hands out content:// URIs for the app's
// files so that other apps may open them. With no provider paths file here, every file is served under the "root"
// path, as a <root-path name="root" path="."/> entry does.
using System.Linq;
using Android.Content;

namespace Android.Support.V4.Content
{
	public partial class FileProvider : Java.Lang.Object
	{
		public static global::Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			string path = System.IO.Path.GetFullPath(file.AbsolutePath);
			string encoded = string.Join("/", path.Split('/')
				.Select(segment => System.Uri.EscapeDataString(segment)));
			return global::Android.Net.Uri.Parse("content://" + authority + "/root" + encoded);
		}
	}
}
