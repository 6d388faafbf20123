// Stand-in for Mono.Android's Android.Content.ContentResolver: the device's media store. An insert into a
// collection (content://media/external/images/media) adds a row with the next number and a file for its data
// under the external storage's Android/media folder; content and file URIs open as streams of those files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.Content
{
	public partial class ContentResolver : Java.Lang.Object
	{
		static readonly Dictionary<string, Dictionary<string, object>> rows = new Dictionary<string, Dictionary<string, object>>();
		static long lastId;

		internal ContentResolver()
		{
		}

		public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
		{
			if (url.Scheme != "content")
				throw new ArgumentException("Unknown URL " + url);
			lock (rows)
			{
				var uri = url.ToString().TrimEnd('/') + "/" + (++lastId);
				var row = new Dictionary<string, object>(values?.Values ?? new Dictionary<string, object>());
				row["_id"] = lastId;
				row["_data"] = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Android", "media", url.Host ?? "media", lastId.ToString());
				rows[uri] = row;
				return Android.Net.Uri.Parse(uri);
			}
		}

		string FileOf(Android.Net.Uri uri)
		{
			if (uri.Scheme == "file")
				return uri.Path;
			lock (rows)
				if (rows.TryGetValue(uri.ToString(), out var row))
					return (string)row["_data"];
			throw new Java.IO.FileNotFoundException("No content provider: " + uri);
		}

		public System.IO.Stream OpenInputStream(Android.Net.Uri uri)
		{
			var file = FileOf(uri);
			if (!File.Exists(file))
				throw new Java.IO.FileNotFoundException(uri.ToString());
			return File.OpenRead(file);
		}

		public System.IO.Stream OpenOutputStream(Android.Net.Uri uri)
		{
			var file = FileOf(uri);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			return File.Create(file);
		}

		/// <summary>The row of a content URI, with the columns asked for; null for any other URI.</summary>
		public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			Dictionary<string, object> row;
			lock (rows)
				rows.TryGetValue(uri.ToString(), out row);
			if (uri.Scheme != "content")
				return null;
			var columns = projection ?? row?.Keys.ToArray() ?? new string[0];
			var cursor = new Android.Database.MatrixCursor(columns);
			if (row != null)
				cursor.AddRow(columns.Select(c => row.TryGetValue(c, out var v) ? v : null).ToArray());
			return cursor;
		}
	}
}
