/*
 * Holds two process-wide static values, a string and an optional int, behind plain get/set
 * properties with no validation, and renders a directory as indented text. GetDirectoryTree writes
 * the directory's own line, then recurses into each subdirectory, then lists its files.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace A
{
    internal static class DiagnosticsInfo
    {
        static string DrawingTable_;

        static int? AppId_;

        internal static string Drawing
        {
            get
            {
                return DrawingTable_;
            }
            set
            {
                DrawingTable_ = value;
            }
        }

        internal static int? AppId
        {
            get
            {
                return AppId_;
            }
            set
            {
                AppId_ = value;
            }
        }

        /// <summary>
        /// Indentation is one space per depth level: a directory at depth 2 gets two spaces and its
        /// files get three. Subdirectory subtrees are appended before the directory's own files, so
        /// a folder's files appear after all of its nested content.
        /// </summary>
        internal static string GetDirectoryTree(string path, int depth = 0)
        {
            var DirectoryInfo_One = new DirectoryInfo(path);

            var StringBuilder_ = new StringBuilder();

            var StringBuilder_Tree = StringBuilder_.AppendLine(string.Format(OJK.N(225214), string.Empty.PadLeft(depth, ' '), DirectoryInfo_One.Name));

            var List_DirectoryInfo = DirectoryInfo_One.GetDirectories(OJK.N(80557), SearchOption.TopDirectoryOnly).ToList() ?? new List<DirectoryInfo>();

            var List_FileInfo = DirectoryInfo_One.GetFiles(OJK.N(80557), SearchOption.TopDirectoryOnly).ToList() ?? new List<FileInfo>();

            if (List_DirectoryInfo.Count > 0)
            {
                List_DirectoryInfo.ForEach(DirectoryInfo_Two => StringBuilder_.Append(GetDirectoryTree(DirectoryInfo_Two.FullName, depth + 1)));
            }

            if (List_FileInfo.Count > 0)
            {
                List_FileInfo.ForEach(FileInfo_ => StringBuilder_.AppendLine(string.Format(OJK.N(572543), string.Empty.PadLeft(depth + 1, ' '), FileInfo_.Name)));
            }

            return StringBuilder_.ToString();
        }
    }
}
