using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Tests
{
	// A fresh device that the app is started on as a user starts it: the host program (stubs/AndroidHost, the program
	// that `dotnet run --project stubs/AndroidHost` runs) in a process of its own, whose temp folder (TMPDIR) is a new
	// folder holding the device's storage. The test's app definition is installed there as the runtime installs the
	// bundled app (files/apps.dat, the marker and files/1234AB/dd.dat), so Main loads it instead of unpacking
	// resources.zip. Settings ("key=value") replace those of the app's settings asset (001_A/Assets/InternalConfiguration)
	// in a copy of the host's folder; without them the host's own folder is run.
	internal sealed class Device : IDisposable
	{
		static readonly string HostFolder = Path.Combine(Repository.Root, "stubs", "AndroidHost", "bin", Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar))), "net10.0");

		readonly string host = HostFolder;

		internal Device(AppDefinition app, params string[] settings)
		{
			Folder = Directory.CreateTempSubdirectory("device-").FullName;
			var configuration = ReadSettings(Path.Combine(HostFolder, "Assets", "InternalConfiguration"));
			if (settings.Length > 0)
			{
				foreach (var setting in settings)
				{
					int split = setting.IndexOf('=');
					configuration[setting.Substring(0, split)] = setting.Substring(split + 1);
				}
				host = Path.Combine(Folder, "host");
				Copy(HostFolder, host);
				var asset = Path.Combine(host, "Assets", "InternalConfiguration");
				File.Delete(asset);
				File.WriteAllLines(asset, configuration.Where(kv => kv.Value.Length > 0).Select(kv => kv.Key + "=" + kv.Value));
			}
			Url = configuration.TryGetValue("url", out var url) ? url : null;
			Files = Path.Combine(Folder, "android-device", "data", "data", "androidhost", "files");
			if (app != null)
			{
				var bundle = Path.Combine(Repository.Root, "001_A", "Assets", "resources");
				Directory.CreateDirectory(Path.Combine(Files, AppDefinition.DrawingNo));
				File.Copy(Path.Combine(bundle, "apps.dat"), Path.Combine(Files, "apps.dat"));
				File.Copy(Path.Combine(bundle, configuration["marker"]), Path.Combine(Files, configuration["marker"]));
				app.Write(Path.Combine(Files, AppDefinition.DrawingNo, "dd.dat"), Url);
			}
		}

		/// <summary>The device's temp folder: its storage is the android-device folder in it.</summary>
		internal string Folder { get; }

		/// <summary>The app's private files folder on the device.</summary>
		internal string Files { get; }

		/// <summary>The web service address that the app's settings give.</summary>
		internal string Url { get; }

		/// <summary>A log beside the host's output that "waitfor" reads too, such as a server's.</summary>
		internal Func<string> Log { get; set; }

		/// <summary>Variables of the host's environment, such as http_proxy, which points the app's outside requests at a test's listener.</summary>
		internal Dictionary<string, string> Environment { get; } = new Dictionary<string, string>();

		/// <summary>
		/// Starts the app on the device, gives the host the commands one a line and then quit, and returns what it printed.
		/// For what the app does by itself meanwhile, a command "waitfor &lt;text&gt;" holds the next one back until the host
		/// has printed the text (or Log has it), and "show &lt;text&gt;" asks the host for the tree again until a tree has a
		/// line with the text (each at most a minute).
		/// </summary>
		internal string Run(params string[] commands)
		{
			var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(host, "AndroidHost.dll") + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = Folder,
			};
			start.Environment["TMPDIR"] = Folder;
			foreach (var variable in Environment)
				start.Environment[variable.Key] = variable.Value;
			var output = new StringBuilder();
			using (var process = new Process { StartInfo = start })
			{
				process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
				process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
				process.Start();
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
				foreach (var command in commands)
				{
					// "waitfor" and "show" are the test's own: the next command goes to the host once the text is there.
					if (command.StartsWith("waitfor "))
					{
						process.StandardInput.Flush();
						for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 60000; System.Threading.Thread.Sleep(100))
							lock (output) if (output.ToString().Contains(command.Substring(8)) || Log?.Invoke().Contains(command.Substring(8)) == true) break;
						continue;
					}
					if (command.StartsWith("show "))
					{
						for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 60000 && !TreeShows(process, output, command.Substring(5)); System.Threading.Thread.Sleep(200))
						{
						}
						continue;
					}
					process.StandardInput.WriteLine(command);
				}
				process.StandardInput.WriteLine("quit");
				process.StandardInput.Flush();
				if (!process.WaitForExit(180000))
				{
					process.Kill(true);
					lock (output) output.AppendLine("(the host did not end within three minutes)");
				}
				process.WaitForExit();
			}
			lock (output) return output.ToString();
		}

		// Asks the host for the tree and reads it as it comes: true as soon as a line of it has the text, false once the
		// host has printed nothing more for half a second.
		static bool TreeShows(Process process, StringBuilder output, string text)
		{
			int start;
			lock (output) start = output.Length;
			process.StandardInput.WriteLine("tree");
			process.StandardInput.Flush();
			int length = start;
			for (var quiet = Stopwatch.StartNew(); quiet.ElapsedMilliseconds < 500 || length == start && quiet.ElapsedMilliseconds < 10000; System.Threading.Thread.Sleep(50))
				lock (output)
				{
					if (output.ToString(start, output.Length - start).Split('\n').Any(l => l.Contains(text)))
						return true;
					if (output.Length != length)
					{
						length = output.Length;
						quiet.Restart();
					}
				}
			return false;
		}

		public void Dispose()
		{
			try
			{
				Directory.Delete(Folder, true);
			}
			catch (IOException)
			{
			}
		}

		static Dictionary<string, string> ReadSettings(string file)
		{
			var settings = new Dictionary<string, string>();
			foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Contains('=')))
				settings[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
			return settings;
		}

		// The host's folder: its program copied (so that the program's folder, where the app's assets are read, is the copy),
		// its Assets folder made anew with links to the assets, the rest linked.
		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (var file in Directory.GetFiles(from))
			{
				var target = Path.Combine(to, Path.GetFileName(file));
				if (Path.GetFileName(file).StartsWith("AndroidHost."))
					File.Copy(file, target);
				else
					File.CreateSymbolicLink(target, file);
			}
			foreach (var folder in Directory.GetDirectories(from))
			{
				var target = Path.Combine(to, Path.GetFileName(folder));
				if (Path.GetFileName(folder) != "Assets")
				{
					Directory.CreateSymbolicLink(target, folder);
					continue;
				}
				Directory.CreateDirectory(target);
				foreach (var asset in Directory.GetFileSystemEntries(folder))
					File.CreateSymbolicLink(Path.Combine(target, Path.GetFileName(asset)), asset);
			}
		}
	}
}
