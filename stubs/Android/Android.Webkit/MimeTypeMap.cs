// Stand-in for Mono.Android's Android.Webkit.MimeTypeMap: MIME types by file extension, and the extension of a URL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Android.Webkit
{
	public partial class MimeTypeMap : Java.Lang.Object
	{
		static readonly MimeTypeMap singleton = new MimeTypeMap();

		static readonly Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "html", "text/html" }, { "htm", "text/html" }, { "txt", "text/plain" }, { "css", "text/css" }, { "csv", "text/comma-separated-values" },
			{ "xml", "text/xml" }, { "js", "application/javascript" }, { "json", "application/json" }, { "pdf", "application/pdf" },
			{ "zip", "application/zip" }, { "apk", "application/vnd.android.package-archive" }, { "doc", "application/msword" },
			{ "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" }, { "xls", "application/vnd.ms-excel" },
			{ "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" }, { "ppt", "application/vnd.ms-powerpoint" },
			{ "pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" }, { "jpg", "image/jpeg" }, { "jpeg", "image/jpeg" },
			{ "png", "image/png" }, { "gif", "image/gif" }, { "bmp", "image/x-ms-bmp" }, { "webp", "image/webp" }, { "svg", "image/svg+xml" },
			{ "mp3", "audio/mpeg" }, { "wav", "audio/x-wav" }, { "ogg", "audio/ogg" }, { "m4a", "audio/mpeg" }, { "aac", "audio/aac" },
			{ "mp4", "video/mp4" }, { "3gp", "video/3gpp" }, { "mov", "video/quicktime" }, { "avi", "video/avi" }, { "webm", "video/webm" },
			{ "vcf", "text/x-vcard" }, { "ics", "text/calendar" },
		};

		MimeTypeMap()
		{
		}

		public static MimeTypeMap Singleton
		{
			get { return singleton; }
		}

		public string GetMimeTypeFromExtension(string extension)
		{
			string type;
			return !string.IsNullOrEmpty(extension) && types.TryGetValue(extension, out type) ? type : null;
		}

		// The extension of the file at the end of the URL's path ("" when there is none), as the device finds it:
		// without query or fragment, and only for characters a URL may hold.
		public static string GetFileExtensionFromUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
				return string.Empty;
			int cut = url.IndexOfAny(new[] { '#', '?' });
			if (cut >= 0)
				url = url.Substring(0, cut);
			string file = url.Substring(url.LastIndexOf('/') + 1);
			if (file.Length == 0 || !Regex.IsMatch(file, @"^[a-zA-Z_0-9.\-()%]+$"))
				return string.Empty;
			int dot = file.LastIndexOf('.');
			return dot >= 0 ? file.Substring(dot + 1) : string.Empty;
		}
	}
}
