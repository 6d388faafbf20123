/*
 * Serves documents by file name through a static disk-backed cache. TVI lower-cases the configured
 * name, builds the download URL from DocumentsUrl and hands NWI a CXU request; ResolveLocalPath
 * maps the parsed name to a path under the cache's base directory. DecodeDocument keeps data whose
 * bytes 1 to 3 are 80, 68 and 70, and otherwise runs it through CoffeeEncryption keyed with
 * UsageUrl.
 */
using System;
using System.IO;
using Pelvedor;
namespace A
{
	[RCU("PDFViewer", 1)]
	internal sealed class PdfViewerImageContentModuleProvider: GIU<WJI>
	{
		public PdfViewerImageContentModuleProvider ()
		{
			// These settings are static and are set again by every new instance: entries never
			// time out, and loads wait for the disk cache.
			DocumentCache.Timeout = TimeSpan.MaxValue;
			DocumentCache.WaitForDiskCache = true;
		}
		private static readonly Cache<string, string> DocumentCache = new Cache<string, string>(string.Empty, DecodeDocument, null, Path.Combine(RHI.Current.BaseDir, WEB.U(217412)));
		protected override string YVI (Pelvedor.ApplicationItem config)
		{
			return config[WEB.U(160447)];
		}
		protected override WJI TVI (Pelvedor.ApplicationItem config)
		{
			string fileName = config[WEB.U(160447)];
			if (! string.IsNullOrEmpty(fileName))
			{
				fileName = fileName.ToLowerInvariant();
				string url = string.Format(WEB.U(566583), AJI.MitaDex.DocumentsUrl, fileName);
				// The request carries the lower-cased name, the download URL and a local name made
				// from the name's hash plus a suffix.
				NWI<string, string, string> dataSource = new NWI<string, string, string>(DocumentCache, new CXU(fileName, url, string.Format(string.Concat(fileName.GetHashCode().ToString(), WEB.U(120159)), new object[0]), ""));
				dataSource.ParseHandler = ResolveLocalPath;
				return dataSource;
			}
			return null;
		}
		private static string ResolveLocalPath(string fileName)
		{
			if (!string.IsNullOrEmpty(fileName))
			{
				return Path.Combine(DocumentCache.BaseDirectory, fileName);
			}
			return string.Empty;
		}
		private static string DecodeDocument(byte[] data, ICacheRequest<string> identifier, out byte[] output)
		{
			// Data of five bytes or fewer skips the check and goes straight to decryption.
			if (data.Length > 4)
			{
				if (data[1] == 80 && data[2] == 68 && data[3] == 70)
				{
					ZWI.C(WEB.U(566606), new object[0]);
					try
					{
						output = data;
						return identifier.OutputPath;
					}
					catch (Exception ex)
					{
						ZWI.NU(WEB.U(566665), new object[]{ ex.ToString(), identifier.OutputPath });
						output = new byte[0];
						return string.Empty;
					}
				}
			}
			CoffeeEncryption decoder = new CoffeeEncryption(AJI.MitaDex.UsageUrl);
			if (decoder != null)
			{
				using (MemoryStream input = new MemoryStream(data))
				{
					using (MemoryStream result = new MemoryStream())
					{
						try
						{
							// If decryption throws, the undecrypted bytes are kept; either way the
							// output path is returned.
							decoder.DecryptStream(input, result);
							result.Position = 0L;
							output = result.ToArray();
						}
						catch (Exception ex)
						{
							ZWI.NU(WEB.U(566734), new object[]{ ex.ToString(), identifier.OutputPath });
							output = data;
						}
						return identifier.OutputPath;
					}
				}
			}
			output = new byte[0];
			return string.Empty;
		}
	}
}
