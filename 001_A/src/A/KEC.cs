using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
#if __ANDROID__
#else
using System.Web;
using Pelvedor.Managed;
#endif

namespace A
{
    sealed class KEC
    {
        internal static MemoryStream Z(byte[] data)
        {
            if (data == null || data.Length < 5)
                throw new ArgumentNullException(MGB.Q(495620));

            var output = new MemoryStream();
            using (var input = new MemoryStream(data))
            {
                ZipStrings.CodePage = 0;
                using (var zip = new ZipInputStream(input))
                {
                    ZipEntry entry = zip.GetNextEntry();
                    int read;
                    byte[] buffer = new byte[2048];
                    while (0 < (read = zip.Read(buffer, 0, buffer.Length)))
                        output.Write(buffer, 0, read);

                    output.Position = 0;
                    return output;
                }
            }
        }
        internal static byte[] atd(byte[] data)
        {
            Pelvedor.Guard.NotNull(MGB.Q(495651), data);
            using (var output = new MemoryStream())
            {
                using (var input = new MemoryStream(data))
                {
                    ZipStrings.CodePage = 0;
                    using (var gzip = new GZipInputStream(input))
                    {
                        int read;
                        byte[] buffer = new byte[2048];
                        while (0 < (read = gzip.Read(buffer, 0, buffer.Length)))
                            output.Write(buffer, 0, read);
                        output.Position = 0;
                        return output.ToArray();
                    }
                }
            }
        }
        internal static void Z(Stream stream, string targetDir, bool deleteExisting = true)
        {
            Z(stream, targetDir, System.TimeSpan.Zero, deleteExisting);
        }
        internal static void Z(Stream stream, string targetDir, System.TimeSpan age, bool deleteExisting = true)
        {
            long totalBytes = 0;
            int fileCount = 0;
            int directoryCount = 0;
            DateTime started = DateTime.UtcNow;
            try
            {
                if (stream == null || !stream.CanRead)
                    return;
                if (deleteExisting)
                {
                    if (Directory.Exists(targetDir))
                        new DirectoryInfo(targetDir).Delete(true);
                }
                if (!Directory.Exists(targetDir)) { Directory.CreateDirectory(targetDir); }
                ZipStrings.CodePage = 0;
                using (ZipInputStream zip = new ZipInputStream(stream))
                {
                    if (4294967296L < totalBytes) throw new ApplicationException(MGB.Q(495674));
                    ZipEntry entry;
                    int read;
                    byte[] buffer = new byte[2048];
                    while ((entry = zip.GetNextEntry()) != null)
                    {
                        if (entry.IsDirectory)
                        {
                            directoryCount++;
                            string directoryPath = Path.Combine(targetDir, entry.Name);
                            if (!IsWithinDirectory(targetDir, directoryPath))
                                continue;

                            if (!Directory.Exists(directoryPath))
                            {
                                Directory.CreateDirectory(directoryPath);
                            }
                            continue;
                        }
                        fileCount++;
                        if (67108864L < entry.Size) throw new ApplicationException(string.Format(MGB.Q(495735), entry.Name, Pelvedor.Util.BytesSize(entry.Size)));
                        if (0 <= entry.Size) totalBytes += entry.Size;
                        if (4294967296L < totalBytes) throw new ApplicationException(MGB.Q(495674));
                        var filePath = Path.Combine(targetDir, entry.Name);
                        if (!IsWithinDirectory(targetDir, filePath))
                            continue;


                        if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                        }
                        try
                        {
                            using (FileStream file = File.Open(filePath, FileMode.Create, FileAccess.ReadWrite))
                            {
                                while (0 < (read = zip.Read(buffer, 0, buffer.Length)))
                                {
                                    if (0 <= entry.Size)
                                    {
                                        if (file.Position > entry.Size)
                                            break;
                                    }
                                    else
                                    {
                                        totalBytes += read;
                                        if (4294967296L < totalBytes) throw new ApplicationException(MGB.Q(495674));
                                    }
                                    file.Write(buffer, 0, read);
                                }
                            }
                            if (age != System.TimeSpan.Zero)
                            {
                                var info = new FileInfo(filePath);
                                info.CreationTime = info.LastWriteTime = info.LastAccessTime = DateTime.Now - age;
                            }
                        }
                        catch (System.Exception exception)
                        {
                            Log.Error(exception);
                        }
                    }
                }
            }
            finally { Log.Info(MGB.Q(495790), new object[] { Pelvedor.Util.BytesSize(totalBytes), Pelvedor.SharedUtil.DurationSince(started), fileCount, directoryCount }); }
        }
        private static bool IsWithinDirectory(string baseDir, string path)
        {
            string separator = Path.DirectorySeparatorChar.ToString();
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(separator, StringComparison.Ordinal))
                root += separator;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.Ordinal) || string.Equals(full + separator, root, StringComparison.Ordinal);
        }
    }
}
