/*
 * Renders a directory tree as indented text. Each directory line has its depth in spaces followed
 * by " + " and its name. Its subdirectories are rendered recursively before its own files, and
 * file names sit one level deeper.
 */
using System.IO;
using System.Linq;
using System.Text;

namespace Pelvedor.Helpers
{
  static class SollevanUtil
  {
		internal static string Drawing { get; set; }
		internal static int? AppId { get; set; }

		/// <summary>
		/// For a root holding one file, this gives " + root" and then the file name after four
		/// spaces. A missing root makes GetDirectories throw.
		/// </summary>
		internal static string PrintCacheFolder (string root, int depth = 0)
		{
			var info = new DirectoryInfo (root);
			StringBuilder sb = new StringBuilder ();
			sb.AppendLine ($"{string.Empty.PadLeft (depth)} + {info.Name}");
			var infos = info.GetDirectories ("*.*", SearchOption.TopDirectoryOnly).ToList () ?? new System.Collections.Generic.List<DirectoryInfo> ();
			var fileinfos = info.GetFiles ("*.*", SearchOption.TopDirectoryOnly).ToList () ?? new System.Collections.Generic.List<FileInfo> ();
			if (infos.Count > 0) {
				infos.ForEach (d => {
					sb.Append (PrintCacheFolder (d.FullName, depth + 1));
				});
			}
			if (fileinfos.Count > 0) {
				fileinfos.ForEach (f => {
					sb.AppendLine ($"{string.Empty.PadLeft (depth + 1)}   {f.Name}");
				});
			}

			return sb.ToString ();
		}

  }
}
