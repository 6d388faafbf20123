/*
 * Turns a raw field value into a display name and a click action for one kind of lookup. The
 * constructor picks, by type, a key prefix, a normalizing modifier, a filter, an optional display
 * modifier, the click action and, for two types, a resolver that takes a callback. Preview stores
 * the normalized value and checks a cache and a blacklist shared by all instances under one lock.
 * It then either sets DisplayName and Click at once or starts the resolver, which reports through
 * previewForValue and posts the callback to the UI thread. Click actions read the stored value, so
 * Preview must run first.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Pelvedor.Scripting;

namespace A
{
	internal sealed class LookupProvider
	{
		private string _value;

		private string _keyPrefix;

		/// <summary>
		/// Keys are the prefix plus the normalized value. The blacklist holds values that failed to
		/// resolve, and the cache maps resolved values to display names; both are touched only
		/// inside lock(_sync).
		/// </summary>
		private static HashSet<string> _blacklist = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<string,string> _cache = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static readonly object _sync = new object();

		private static Androider _androider = new Androider();

		private Action _click;

		public Action Click
		{
			get { return _click; }
			private set { _click = value; }
		}

		private readonly Action _action;

		/// <summary>
		/// Set only for the map and Facebook types; when present, Preview hands off to it instead
		/// of computing the display name itself.
		/// </summary>
		private readonly Action<Action> _actionWithParameter;

		private readonly Func<string, bool> _filter;

		private readonly Func<string, string> _modifier;

		private readonly Func<string, string> _displayModifier;

		private string _name;

		public string DisplayName
		{
			get { return _name; }
			private set { _name = value; }
		}

		public LookupProvider(string type)
		{
			this._keyPrefix = String.Empty;
			this._filter = s => true; // no filter by default
			// The default modifier turns null into an empty string and trims spaces, tabs and line
			// breaks.
			this._modifier = s => (s ?? String.Empty).Trim("\r\n\t ".ToCharArray());
			this.Click = null;
			this.DisplayName = AppTerms.Current["Look Up"];

			// A null type reaches the default branch and throws; IsValidType lists the same names
			// so callers can check first.
			switch ((type ?? String.Empty).ToLowerInvariant())
			{
				case "bdmaps":
				case "googlemaps":
					this._keyPrefix = "maps";
					this._action = this._mapsclick;
					this._actionWithParameter = this.LookUpUser;
					break;
				case "browser":
				case "url":
					this._keyPrefix = "browser";
					this._modifier = NormalizeUrl;
					this._displayModifier = s => s.Replace("http://", string.Empty).Replace("https://", string.Empty);
					this._filter = s => (s ?? String.Empty).StartsWith("http://", StringComparison.OrdinalIgnoreCase) || (s ?? String.Empty).StartsWith("https://", StringComparison.OrdinalIgnoreCase); // only when starting with http:// or https://
					this._action = this._browserclick;
					break;
				case "email":
				case "mail":
					this._keyPrefix = "sms";
					this._action = this._mailclick;
					break;
				case "phone":
				case "tel":
					this._keyPrefix = "phone";
					this._action = this._phoneclick;
					break;
				case "youtube":
					this._keyPrefix = "youtube";
					this._action = this._youtubeclick;
					break;
				case "facebook":
					this._keyPrefix = "facebook";
					this._displayModifier = str => System.Text.RegularExpressions.Regex.Replace(str, @"^((http||https):\/\/|)(www.|)(facebook\.com\/|fb\.com\/|)(profile.php\?(id=|)|p\/|public\/)", string.Empty);
					this._actionWithParameter = this.CheckProfileUrl;
					this._action = this._facebookclick;
					break;
				default:
					throw new ApplicationException("Unknown lookupprovider");
			}
		}

		public static bool IsValidType(string type)
		{
			return new[] {
				"bdmaps", // (Google) Maps Provider
				"googlemaps", // (Google) Maps Provider
				"browser", // URL of website that starts with http(s) browser protocol
				"url", // URL of website that starts with http(s) browser protocol
				"email", // E-Mail
				"mail", // E-Mail
				"phone", // Telephone / Mobile
				"tel", // Telephone / Mobile
				"youtube", // Youtube
				"facebook", // Facebook
			}.IndexOf(type, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		public string Preview(string value, Action callback = null)
		{
			// The normalized value stays in _value, which resolvers, cache keys and click actions
			// read later.
			this._value = this._modifier(value);
			if(string.IsNullOrEmpty(this._value))
			{
				return DisplayName = _value;
			}
			var fullKey = this._keyPrefix + this._value;
			lock (_sync)
			{
				if (_blacklist.Contains(fullKey) || this._filter(this._value) == false)
				{
					return DisplayName = string.Empty;
				}
				if (_cache.ContainsKey(fullKey)) {
					this.Click = this._action;
					return DisplayName = _cache[fullKey];
				}
				// Shrinks the cache to 256 entries by removing whichever key enumerates first; the
				// blacklist is cleared entirely once it exceeds 64.
				while(_cache.Count > 256) {
					_cache.Remove(_cache.FirstOrDefault().Key); // drop the first item if cache is too full
				}
				if (_blacklist.Count > 64)
				{
					_blacklist.Clear();
				}
			}
			if (this._actionWithParameter == null)
			{
				DisplayName = this._displayModifier != null ? this._displayModifier(this._value) : this._value;
				this.Click = this._action;
			}
			else
			{
				// Returns DisplayName as it was before; the resolved name arrives later through
				// previewForValue.
				this._actionWithParameter(callback);
			}

			return DisplayName;
		}

		private void LookUpUser(Action callback)
		{
			FacebookService.Instance.GetUser(_value, (user, error) =>
			{
				// No error and a user caches the user's name; anything else blacklists the value
				// with an empty name.
				previewForValue(error == null && user != null, error != null || user == null ? String.Empty : user.name);
				UiThread.Post(callback);
			});
		}

		private void CheckProfileUrl(Action callback)
		{
			// A value containing facebook.com past its first character is cached as is, with no
			// request.
			if (_value.IndexOf("facebook.com", StringComparison.OrdinalIgnoreCase) > 0)
			{
				previewForValue(true, _value);
				return;
			}

			Task.Run(async () =>
			{
				using (var client = HttpClientExtensions.Create(TimeSpan.FromSeconds(5)))
				{
					// Tries the hosts in order and keeps the first URL whose HEAD request does not
					// throw. An error status still counts, since only exceptions are caught. That
					// URL replaces _value for the cache key and the click.
					foreach (var host in new[] { "www.", "m.", "" })
					{
						var url = String.Format("https://{1}facebook.com/{0}", _value, host);
						try
						{
							await client.SendAsync(new HttpRequestMessage(HttpMethod.Head, url));
							_value = url;
							previewForValue(true, url);
							UiThread.Post(callback);
							return;
						}
						catch
						{
						}
					}
				}

				// Every host failed, so the value is blacklisted.
				previewForValue(false, String.Empty);
				UiThread.Post(callback);
			});
		}

		private static string NormalizeUrl(string s)
		{
			var url = s ?? String.Empty;
			url = url.Trim("\r\n\t ".ToCharArray());
			if (string.IsNullOrEmpty(url))
			{
				return url;
			}
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
			{
				return url;
			}
			if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				return url;
			}
			return "http://" + url;
		}

		private void previewForValue(bool isCached, string name)
		{
			// isCached picks the store, cache or blacklist, and existing entries are left alone.
			// Click is enabled only for a non-empty name.
			name = this._displayModifier != null ? this._displayModifier(name) : name;
			var fullKey = this._keyPrefix + this._value;
			lock (_sync)
			{
				if (isCached)
				{
					if (!_cache.ContainsKey(fullKey))
					{
						_cache.Add(fullKey, name);
					}
				}
				else
				{
					if (!_blacklist.Contains(fullKey))
					{
						_blacklist.Add(fullKey);
					}
				}
			}
			this.DisplayName = name;
			if (!String.IsNullOrEmpty(this.DisplayName)) this.Click = this._action;
		}

		private void _mapsclick()
		{
			_androider.OpenWebSite(AppTerms.Current["Open map in Google Maps"], String.Format("http://maps.google.com/maps?q={0}", this._value));
		}

		private void _browserclick()
		{
			_androider.OpenWebSite(this._value);
		}

		private void _mailclick()
		{
			_androider.Email(this._value, null, null);
		}

		private void _phoneclick()
		{
			_androider.Call(this._value);
		}

		private void _youtubeclick()
		{
			_androider.OpenWebSite(AppTerms.Current["Watch this video"], String.Format("http://www.youtube.com/watch?v={0}", this._value));
		}

		private void _facebookclick()
		{
			_androider.OpenWebSite(AppTerms.Current["Open profile in Facebook"], this._value, false, true);
		}
	}
}
