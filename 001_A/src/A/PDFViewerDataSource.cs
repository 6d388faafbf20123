/*
 * Supplies PDFs for the viewer. The binding's Pdfname is lowercased, appended to the documents URL
 * and fetched through a file cache under the application's base directory. Downloaded bytes pass
 * through the static ParsePdfUrlForOutputPath overload, which keeps real PDFs and converts other
 * content from SVG before it is written.
 */
using System;
using System.IO;

namespace A
{

    /// <summary>
    /// DataSource für den PDF-Viewer
    /// </summary>
    [XamlData("PDFViewer", 1)]
	sealed class PDFViewerDataSource : JsonDataSource<BaseDownloader>
    {
        public PDFViewerDataSource()
        {
            // The cache is static, so each construction re-applies these settings to it: entries
            // never time out and reads wait for the disk cache.
            PdfCache.Timeout = TimeSpan.MaxValue;
            PdfCache.WaitForDiskCache = true;
        }
        /// <summary>
        /// Built when the type is first used, so ApplicationUnit.Current must already be available
        /// at that point.
        /// </summary>
        private static readonly FileCacheSpec<string, string> PdfCache = new FileCacheSpec<string, string>(string.Empty, ParsePdfUrlForOutputPath, null, System.IO.Path.Combine(ApplicationUnit.Current.BaseDir, "Pdf/JustForReader"));

        protected override string GetBindingString(DataItem Binding)
        {
            return Binding["Pdfname"];
        }

        protected override BaseDownloader GetItemDownloader(DataItem Binding)
        {
            var binding = Binding["Pdfname"];
            // Without a Pdfname no downloader is created and null is returned.
            if (!string.IsNullOrEmpty(binding))
            {
                binding = binding.ToLowerInvariant();

                var url = string.Format("{0}{1}", MitaDexApplication.DocumentsUrl, binding);
                return new JsonFileDownloader<string, string, string>(PdfCache, new FileRequest(binding, url, string.Format("{0}_r1.jpg", binding.GetHashCode())
                ,"") )
                {
                    ParseHandler = ParsePdfUrlForOutputPath
                };
            }
            return null;
        }

        /// <summary>
        /// Maps a name to a path inside the cache directory; empty input gives an empty string.
        /// </summary>
        private string ParsePdfUrlForOutputPath(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                return System.IO.Path.Combine(PdfCache.BaseDirectory, input);
            }

            return string.Empty;
        }

        private static string ParsePdfUrlForOutputPath(byte[] input, IFileRequest<string> itemModel, out byte[] o)
        {
            // PDF files begin with %PDF, so bytes 1 to 3 are checked for P, D and F while byte 0
            // is not checked. Such input is stored unchanged.
            if (input.Length > 4 && input[1] == 80/*P*/ && input[2] == 68/*D*/ && input[3] == 70/*F*/)
            {
                Log.Info("direct pdf-file received");

                try
                {
                    o = input;
                    return itemModel.OutputPath;
                }
                catch (System.Exception e)
                {
                    Log.Error("exception in filecreation {0}, {1}", e.ToString(), itemModel.OutputPath);
                }
            }
            else
            {
                // Anything else is taken as SVG. If conversion throws, the original bytes are
                // stored anyway under the same output path.
                var converter = new SvgToPdfConverter(MitaDexApplication.UsageUrl);

                if (converter != null)
                {
                    using (MemoryStream memStreamDecompress = new MemoryStream(input))
                    {
                        using (MemoryStream memStreamPDF = new MemoryStream())
                        {
                            try
                            {
                                converter.Convert(memStreamDecompress, memStreamPDF);

                                memStreamPDF.Position = 0;

                                o = memStreamPDF.ToArray();
                            }
                            catch (System.Exception e)
                            {
                                Log.Error("exception in svgTrampoline.ConvertSVGtoPDF {0}, {1}", e.ToString(), itemModel.OutputPath);
                                o = input;
                            }
                            return itemModel.OutputPath;
                        }
                    }
                }
            }

            // Reached only if reading OutputPath throws in the PDF branch: the output bytes are
            // empty and the returned path is empty.
            o = new byte[0];

            return string.Empty;
        }
    }

}
