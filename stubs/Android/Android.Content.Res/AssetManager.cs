// Stand-in for Mono.Android's Android.Content.Res.AssetManager: the app's asset files, from the Assets folder
// beside the program.
using System.IO;

namespace Android.Content.Res
{
	public sealed partial class AssetManager : Java.Lang.Object
	{
		internal AssetManager()
		{
		}

		public Stream Open(string fileName)
		{
			var path = Path.Combine(System.AppContext.BaseDirectory, "Assets", fileName);
			if (!File.Exists(path))
				throw new Java.IO.FileNotFoundException(fileName);
			return File.OpenRead(path);
		}
	}
}
