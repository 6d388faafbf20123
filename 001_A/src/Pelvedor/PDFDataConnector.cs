/*
 * Provides PDF documents by id: it builds a download request from the documents url, and the
 * cache's processor stores a plain PDF as it is or decrypts an encrypted one before it is written.
 * The data source's parse step turns the stored output path into a full path under the cache
 * directory.
 */
using System;
using System.IO;
using Foundation;

namespace Pelvedor
{
	[DataConnector("PDFViewer", 1), Preserve(AllMembers = true)]
	internal class PDFDataConnector: DataConnector<IDataSource> {

		public PDFDataConnector() {
			// These settings on the static cache are applied again each time an instance is
			// created; entries never time out.
			cache.Timeout = TimeSpan.MaxValue;
			cache.WaitForDiskCache = true;
		}

		private static readonly Cache<string, string> cache = new Cache<string, string>(string.Empty, // default arguments object
		                                                                                ProcessCacheResult,      // Signature: (byte[], request, out byte[])  
		                                                                                null,
		                                                                                Path.Combine(CacheObj.Current.BaseDir, "pdf"));

		protected override string MakeKey(ApplicationItem properties) {
			return properties["DocumentId"];
		}
		
		protected override IDataSource MakeDataSource(ApplicationItem properties) {
			// Make key for caching
			string documentToFind = properties["DocumentId"];
			if(string.IsNullOrEmpty(documentToFind)) {
				return null;
			}
			// The id is lowercased before use in the url, request id and file name, while MakeKey
			// uses it unchanged.
			documentToFind = documentToFind.ToLowerInvariant();
			
			var uri = string.Format("{0}/?id={1}", AppData.MitaDex.DocumentsUrl, documentToFind);
			return new GenericDataSource<string, string, string>(cache, 
			                                                     new InternalDataRequest(documentToFind, 
			                                                                             uri, 
			                                                                             string.Format(documentToFind.GetHashCode() + ".pdf"), 
			                                                                             string.Empty)) {
					
					ParseHandler = ParseHandler
			};
		}
		private string ParseHandler(string data) {
			if(!string.IsNullOrEmpty(data)) {
				// An empty cache result maps to an empty path rather than to the bare base
				// directory.
				return Path.Combine(cache.BaseDirectory, data);
			}
			return string.Empty;
		}
		private static string ProcessCacheResult(byte[] input, ICacheRequest<string> request, out byte[] compressed) {
			// check if RAW data and not encrpted
			if(input.Length > 4 && input[1] == 80 && input[2] == 68 && input[3] == 70) { // PDF
				try {
					compressed = input;
					return request.OutputPath;
				} catch(Exception ex) {
					Log.Debug("Error processing pdf file {1}: {0}", ex.ToString(), request.OutputPath);
				}
			} else {
				var enc = new CoffeeEncryption(AppData.MitaDex.UsageUrl);
				if(enc != null) {
					using(var inputStream = new MemoryStream(input))
					using(var outputStream = new MemoryStream()) {
						// When decryption fails the request fails and nothing is stored. An empty
						// input is the marker PDFViewerController leaves once it moved the file.
						try {
							enc.DecryptStream(inputStream, outputStream);
            					
							outputStream.Position = 0;
							compressed = outputStream.ToArray();
							// Records in the request arguments that the stored bytes came from
							// decryption.
							request.Arguments["encrypted"] = 1;
						} catch(Exception ex) {
							Log.Debug("Error decrypting for file {1}: {0}", ex.ToString(), request.OutputPath);
							// A failed decryption of real data fails the request; only empty input
							// is stored unchanged, matching the marker described above.
							if(input.Length > 0)
								throw;
							compressed = input;
						}
						return request.OutputPath;
					}
				}
			}
			
			// Reached only when the plain-PDF branch threw; nothing is stored and the path is
			// empty.
			compressed = new byte[0];
			return string.Empty;
		}
	}
}
