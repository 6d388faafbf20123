// Stand-in for Mono.Android's Android.Content.Res.AssetManager (minimal, for the graphics stand-in): the files that
// an app ships as assets, read from the Assets folder beside the running program.
using System;
using System.IO;

namespace Android.Content.Res
{
	public sealed partial class AssetManager : Java.Lang.Object
	{
		/// <summary>The asset at the path (relative to the Assets folder, '/' between folders); throws
		/// FileNotFoundException when there is none, as on Android.</summary>
		public Stream Open(string fileName)
		{
			string path = System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName.Replace('/', System.IO.Path.DirectorySeparatorChar));
			if (!File.Exists(path))
				throw new FileNotFoundException(fileName);
			return File.OpenRead(path);
		}
	}
}
