using System.IO;
using System.Linq;
using System.Text;

namespace Pelvedor
{
    /// <summary>
    /// Prints the content of a folder as an indented tree
    /// </summary>
    internal static class DirectoryPrinter
    {
        /// <summary>
        /// Drawing and AppId are only stored here; nothing in this class reads them.
        /// </summary>
        private static string drawing;
        private static int? appId;

        internal static string Drawing
        {
            get { return drawing; }
            set { drawing = value; }
        }

        internal static int? AppId
        {
            get { return appId; }
            set { appId = value; }
        }

        /// <summary>
        /// Lists the folder, its sub folders and its files, one name a line
        /// </summary>
        /// <param name="path">folder to list</param>
        /// <param name="indent">number of leading spaces</param>
        internal static string Print(string path, int indent = 0)
        {
            // Recurses into every sub folder with one more space of indent. A missing or
            // unreadable folder throws here, and nothing in this method catches it.
            var directory = new DirectoryInfo(path);
            var builder = new StringBuilder();

            builder.AppendLine(string.Format(StringTable.Get(137762), string.Empty.PadLeft(indent, ' '), directory.Name));

            var subDirectories = directory.GetDirectories(StringTable.Get(137781), SearchOption.TopDirectoryOnly).ToList();
            var files = directory.GetFiles(StringTable.Get(137781), SearchOption.TopDirectoryOnly).ToList();

            if (subDirectories.Count > 0)
            {
                // Sub folder trees are printed before the files of this folder, so the files
                // appear below any nested trees.
                subDirectories.ForEach(sub => builder.Append(Print(sub.FullName, indent + 1)));
            }

            if (files.Count > 0)
            {
                // Files are indented one space deeper than the name line of their own folder.
                files.ForEach(file => builder.AppendLine(string.Format(StringTable.Get(588173), string.Empty.PadLeft(indent + 1, ' '), file.Name)));
            }

            return builder.ToString();
        }
    }
}
