// The app builder's server stand-in (stubs/AppServer, README): `dotnet run --project stubs/AppServer -- [port] [folder]`
// serves the apps in the folder (default 001_A/Assets/resources, the bundled app) on http://127.0.0.1:<port>/ (default
// 5080, the port of the bundled app's settings) until it is stopped (Ctrl+C).
using System;
using System.IO;

namespace AppServer
{
	internal static class Program
	{
		internal const int DefaultPort = 5080;

		static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
			string folder = args.Length > 1 ? args[1] : Path.Combine(FindRoot(), "001_A", "Assets", "resources");
			using (var server = new Server(port, folder, Console.Out))
			{
				server.Start();
				Console.WriteLine("AppServer: {0} apps from {1} at {2}", server.Apps.All.Count, server.Apps.Folder, server.Url);
				var stop = new System.Threading.ManualResetEventSlim();
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				stop.Wait();
			}
			return 0;
		}

		// The checkout the program runs from: the folder of App.sln above the program's folder, else the working folder.
		static string FindRoot()
		{
			for (var folder = new DirectoryInfo(AppContext.BaseDirectory); folder != null; folder = folder.Parent)
				if (File.Exists(Path.Combine(folder.FullName, "App.sln")))
					return folder.FullName;
			return Directory.GetCurrentDirectory();
		}
	}
}
