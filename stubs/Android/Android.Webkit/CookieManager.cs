// Stand-in for Mono.Android's Android.Webkit.CookieManager: the cookies of the web views, by host, in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Webkit
{
	public partial class CookieManager : Java.Lang.Object
	{
		static readonly CookieManager instance = new CookieManager();

		readonly Dictionary<string, Dictionary<string, string>> cookies = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

		CookieManager()
		{
		}

		public static CookieManager Instance
		{
			get { return instance; }
		}

		public bool AcceptCookie { get; set; } = true;

		static string Host(string url)
		{
			Uri uri;
			return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Host : url;
		}

		// Keeps a Set-Cookie value ("name=value; path=/; ...") for the host of the address.
		public void SetCookie(string url, string value)
		{
			if (!AcceptCookie || string.IsNullOrEmpty(value))
				return;
			string pair = value.Split(';')[0];
			int equals = pair.IndexOf('=');
			if (equals <= 0)
				return;
			string host = Host(url);
			Dictionary<string, string> byName;
			if (!cookies.TryGetValue(host, out byName))
				cookies[host] = byName = new Dictionary<string, string>();
			byName[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1).Trim();
		}

		// The cookies for the address as a Cookie header value ("a=1; b=2"), or null when there are none. Cookies
		// of a parent domain count for its subdomains.
		public string GetCookie(string url)
		{
			string host = Host(url);
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, Dictionary<string, string>> domain in cookies)
				if (host.Equals(domain.Key, StringComparison.OrdinalIgnoreCase) || host.EndsWith("." + domain.Key.TrimStart('.'), StringComparison.OrdinalIgnoreCase))
					pairs.AddRange(domain.Value.Select(c => c.Key + "=" + c.Value));
			return pairs.Count > 0 ? string.Join("; ", pairs) : null;
		}
	}
}
