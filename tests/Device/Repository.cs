using System;
using System.IO;

namespace Tests
{
	// The checkout that the tests run from: the folder of App.sln above the tests' output folder.
	internal static class Repository
	{
		internal static readonly string Root = Find();

		static string Find()
		{
			var folder = new DirectoryInfo(AppContext.BaseDirectory);
			while (folder != null && !File.Exists(Path.Combine(folder.FullName, "App.sln")))
				folder = folder.Parent;
			return folder?.FullName ?? throw new InvalidOperationException("App.sln not found above " + AppContext.BaseDirectory);
		}
	}
}
