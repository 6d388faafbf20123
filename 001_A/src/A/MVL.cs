/*
 * A document viewer data source that fetches a document from UBL.MitaDex.DocumentsUrl plus the
 * configured location and keeps it in a disk cache under an RP folder. ConvertResponse handles the
 * downloaded bytes. Bytes that carry a fixed marker at offsets 1 to 3 are stored as they are, and
 * everything else goes through a JL converter built from UBL.MitaDex.UsageUrl. The parse step
 * turns the cached file name into a full path inside the cache's base directory.
 */
using System;
using System.IO;
using Pelvedor;

namespace A
{
    [ON("PDFViewer", 1)]
    internal sealed class MVL : YPL<TCL>
    {
        public MVL()
        {
            // These settings change the static cache shared by all instances, and every new
            // instance sets them again. Entries never time out, and reads wait for the disk cache.
            cache.Timeout = TimeSpan.MaxValue;
            cache.WaitForDiskCache = true;
        }

        private static readonly HTL<string, string> cache = new HTL<string, string>(string.Empty, ConvertResponse, null, Path.Combine(JEL.Current.BaseDir, "RP"));

        protected override string CKN(GPL configuration)
        {
            // Returns the raw location, which may be null or empty.
            return configuration["DocumentArticleLocation"];
        }
        protected override TCL RKN(GPL configuration)
        {
            var documentArticleLocation = configuration["DocumentArticleLocation"];

            // A missing location produces no data source at all.
            if (string.IsNullOrEmpty(documentArticleLocation))
                return null;

            // The location is lowercased before the URL, key and file name are built. For example,
            // "Docs/A" and "docs/a" share one cache entry.
            documentArticleLocation = documentArticleLocation.ToLowerInvariant();
            var urlString = $"{UBL.MitaDex.DocumentsUrl}{documentArticleLocation}";
            // The local file name is the lowercased location's hash plus ".pdf". GetLocalPath maps
            // the cached name to a full path.
            return new RWL<string, string, string>(cache, new AAL(documentArticleLocation, urlString, string.Format("{0}.pdf", documentArticleLocation.GetHashCode()), "")) { ParseHandler = GetLocalPath };
        }
        private string GetLocalPath(string fileName)
        {
            // A null or empty name gives an empty string rather than the bare base directory.
            if (!string.IsNullOrEmpty(fileName))
            {
                return Path.Combine(cache.BaseDirectory, fileName);
            }

            return string.Empty;
        }
        private static string ConvertResponse(byte[] data, ICacheRequest<string> request, out byte[] output)
        {
            // Responses of 4 bytes or fewer always go through the JL conversion below.
            if (data.Length > 4)
            {
                // Byte 0 is not checked; only bytes 1, 2 and 3 are compared with 80, 68 and 70.
                if (data[1] == 80 && data[2] == 68 && data[3] == 70)
                {
                    YK.U("Xml Response to Pdf.", new object[0]);
                    try
                    {
                        // Matching data is stored unchanged, and the cache's output path is
                        // returned.
                        output = data;
                        return request.OutputPath;
                    }
                    catch (Exception exception)
                    {
                        YK.H("Page extraction failed. {0}. OutputPath: {1}", new object[]
                        {
                            exception.ToString(),
                            request.OutputPath
                        });
                        output = new byte[0];
                        return string.Empty;
                    }
                }
            }

            // A new JL is created on every call, using UBL.MitaDex.UsageUrl.
            var dmxmlToBinary = new JL(UBL.MitaDex.UsageUrl);
            if (dmxmlToBinary != null)
            {
                using (var memoryStream = new MemoryStream(data))
                {
                    using (var memoryStream2 = new MemoryStream())
                    {
                        try
                        {
                            // JL.J reads the downloaded bytes from memoryStream and writes the
                            // converted bytes into memoryStream2, which become the stored output.
                            dmxmlToBinary.J(memoryStream, memoryStream2);
                            memoryStream2.Position = 0L;
                            output = memoryStream2.ToArray();
                        }
                        catch (Exception exception2)
                        {
                            YK.H("Page extraction failed. {0}. OutputPath: {1}", new object[]
                            {
                                exception2.ToString(),
                                request.OutputPath
                            });
                            // If conversion fails, the original bytes are stored, and the output
                            // path is still returned so the entry is kept.
                            output = data;
                        }
                        return request.OutputPath;
                    }
                }
            }
            // Reached only when dmxmlToBinary is null; nothing is stored, and an empty path is
            // returned.
            output = new byte[0];
            return string.Empty;
        }
    }
}
