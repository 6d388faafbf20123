/*
 * Keeps two process-wide values in static fields and renders a directory tree as text by recursing
 * into each subdirectory.
 */
namespace A {
	using System.IO;
	using System.Text;
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using System.Collections.Concurrent;
	using System.Linq;
	
	internal static class AppStorage {
		static string drawing;
		static int? appId;

		internal static string Drawing {
			get { return drawing; }
			set { drawing = value; }
		}

		internal static int? AppId {
			get { return appId; }
			set { appId = value; }
		}
		internal static string PrintDirectoryTree(string path, int depth = 0) {
			var directory = new DirectoryInfo(path);
			var builder = new StringBuilder();
			// Indentation is the depth in spaces, so a directory at depth 2 receives two spaces.
			builder.AppendLine (string.Format(IPC.D(138887), string.Empty.PadLeft(depth, ' '), directory.Name));
			var directories = directory.GetDirectories(IPC.D(138906), SearchOption.TopDirectoryOnly).ToList() ?? new List<DirectoryInfo>();
			var files = directory.GetFiles(IPC.D(138906), SearchOption.TopDirectoryOnly).ToList()  ?? new List<FileInfo>();
					
			// Subtrees are appended before this directory's files, so nested contents print ahead
			// of sibling files.
			if (directories.Count > 0)
				directories.ForEach(subDirectory => builder.Append(PrintDirectoryTree(subDirectory.FullName, depth + 1)));
					
			if (files.Count > 0)
				files.ForEach(file => builder.AppendLine(string.Format(IPC.D(582241), string.Empty.PadLeft(depth + 1, ' '), file.Name)));
			return builder.ToString();
		}
	}
}
