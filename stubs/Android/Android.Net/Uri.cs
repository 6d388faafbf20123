// Stand-in for Mono.Android's Android.Net.Uri: an immutable URI reference, split as RFC 3986 splits it.
// Parse keeps the text as given and never throws, as on a device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.OS;

namespace Android.Net
{
	public partial class Uri : Java.Lang.Object, IParcelable
	{
		static readonly Regex parts = new Regex(@"^(?:([^:/?#]+):)?(?://([^/?#]*))?([^?#]*)(?:\?([^#]*))?(?:#(.*))?$", RegexOptions.Singleline);

		readonly string text;
		readonly Match match;

		Uri(string text)
		{
			this.text = text;
			match = parts.Match(text);
		}

		public static Uri Parse(string uriString)
		{
			if (uriString == null)
				throw new Java.Lang.NullPointerException("uriString");
			return new Uri(uriString);
		}

		public static Uri FromFile(Java.IO.File file)
		{
			if (file == null)
				throw new Java.Lang.NullPointerException("file");
			return new Uri("file://" + string.Join("/", file.AbsolutePath.Split('/').Select(System.Uri.EscapeDataString)));
		}

		string Part(int group)
		{
			var g = match.Groups[group];
			return g.Success ? g.Value : null;
		}

		static string Decode(string s)
		{
			return s == null ? null : System.Uri.UnescapeDataString(s);
		}

		public string Scheme
		{
			get { return Part(1); }
		}

		public string Authority
		{
			get { return Decode(Part(2)); }
		}

		public string Host
		{
			get
			{
				var authority = Part(2);
				if (authority == null)
					return null;
				int at = authority.LastIndexOf('@');
				var host = authority.Substring(at + 1);
				int colon = host.LastIndexOf(':');
				return Decode(colon >= 0 && !host.EndsWith("]") ? host.Substring(0, colon) : host);
			}
		}

		public string EncodedPath
		{
			get { return Scheme != null && Part(2) == null && !Part(3).StartsWith("/") ? null : Part(3); }
		}

		public string Path
		{
			get { return Decode(EncodedPath); }
		}

		public string EncodedQuery
		{
			get { return Part(4); }
		}

		public string Query
		{
			get { return Decode(EncodedQuery); }
		}

		public string Fragment
		{
			get { return Decode(Part(5)); }
		}

		public IList<string> PathSegments
		{
			get { return (EncodedPath ?? string.Empty).Split('/').Where(s => s.Length > 0).Select(Decode).ToList(); }
		}

		public string LastPathSegment
		{
			get { return PathSegments.LastOrDefault(); }
		}

		public override string ToString()
		{
			return text;
		}

		public override bool Equals(object obj)
		{
			return obj is Uri other && other.text == text;
		}

		public override int GetHashCode()
		{
			return text.GetHashCode();
		}

		public int DescribeContents()
		{
			return 0;
		}

		public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
			dest.WriteValue(this);
		}
	}
}
