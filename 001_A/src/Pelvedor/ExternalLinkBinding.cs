/*
 * Turns a raw contact value, such as a profile name, website, e-mail address or phone number, into
 * a display name and a Click action that opens it. The constructor picks per-type cleaning,
 * validation, display conversion, an optional resolver that may run asynchronously, and the open
 * action. Bind cleans the input, then answers from static caches shared by every instance or works
 * out the name directly or through the resolver, which reports back through SetResult. Click stays
 * null until a name is known, and the caches are guarded by locking the lookup dictionary.
 */
namespace Pelvedor
{
	using Pelvedor.DataModel;
	using Pelvedor.Scripting;
	using Pelvedor.Services;
	using DataModel;
	using MitaDex;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using static System.DateTime;
	using AmEnvironment = Environment;

	class ExternalLinkBinding
	{

		/// <summary>
		/// Keys in both caches are the type prefix plus the cleaned input, so the same text under
		/// different types is cached separately.
		/// </summary>
		private static HashSet<string> failed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private static Dictionary<string, string> lookup = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private static AppCommands actions = new AppCommands();

		public Action Click { get; private set; }
		public string DisplayName { get; private set; }
		private string prefix = string.Empty;
		private string input;
		private Action Open;
		private Action<Action> Resolver;
		private Func<string, string> Convert;
		private Func<string, bool> IsInputValid = value => true;
		private Func<string, string> Clean = value => value.Trim(" \\/\r\t\n".ToCharArray());

		public static bool Supports(string type)
		{
			return (new[] {
				"facebook",
				"fb",
				"url",
				"website",
				"email",
				"mail",
				"phone",
				"tel",
				"twitter",
				"linkedin",
			}).IndexOf(type, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// A null or unsupported type throws, and DisplayName starts as the L.S text for "pending"
		/// until a name is set.
		/// </summary>
		public ExternalLinkBinding(string type)
		{
			Click = null;
			DisplayName = L.S["pending"];

			switch (type?.ToLowerInvariant())
			{
				case "fb":
				case "facebook":
					{
						prefix = "fb:";
						Open = delegate { actions.OpenWebSite(L.S["Facebook"], string.Format("http://www.facebook.com/{0}", input)); };
						Resolver = ResolveFacebook;
						break;
					}
				case "url":
				case "website":
					{
						prefix = "url:";
						// CleanWebsite adds a scheme for opening and Convert strips it again for
						// display, so a bare host shows as typed but opens over http.
						Clean = CleanWebsite;
						Convert = value => value.Replace("http://", string.Empty).Replace("https://", string.Empty);
						IsInputValid = value => (value ?? string.Empty).StartsWith("http", StringComparison.OrdinalIgnoreCase);
						Open = delegate { actions.OpenWebSite(input); };
						break;
					}
				case "email":
				case "mail":
					{
						prefix = "mail:";
						Open = delegate { actions.Email(input, null, null); };
						break;
					}
				case "phone":
				case "tel":
					{
						prefix = "tel:";
						Open = delegate { actions.Call(input); };
						break;
					}
				case "twitter":
					{
						prefix = "tw:";
						Open = delegate { actions.OpenWebSite(L.S["Twitter"], string.Format("http://www.twitter.com/{0}", input)); };
						break;
					}
				case "linkedin":
					{
						prefix = "li:";
						Convert = value => System.Text.RegularExpressions.Regex.Replace(value, @"https?://([^\.]+).linkedin.com/(in|pub|company+?)/", string.Empty);
						Resolver = ResolveLinkedIn;
						Open = delegate { actions.OpenWebSite(L.S["LinkedIn"], input, false, true); };
						break;
					}
				default:
					throw new ApplicationException("Invalid or missing type");
			}
		}

		public string Bind(string raw, Action completed = null)
		{
			input = Clean(raw);
			if (string.IsNullOrEmpty(input))
			{
				return DisplayName = input;
			}
			var key = prefix + input;
			lock (lookup)
			{
				// A key that failed before, or input the type rejects, gives an empty name and no
				// Click; a cached name is reused without resolving again.
				if (failed.Contains(key) || !IsInputValid(input))
				{
					return DisplayName = string.Empty;
				}
				if (lookup.ContainsKey(key))
				{
					Click = Open;
					return DisplayName = lookup[key];
				}
				// Trims the name cache back to 256 entries and clears the failure set once it
				// holds more than 64 keys.
				while (lookup.Count > 256)
				{
					lookup.Remove(lookup.FirstOrDefault().Key);
				}
				if (failed.Count > 64)
				{
					failed.Clear();
				}
			}
			// Without a resolver the name is set at once. Otherwise the resolver sets DisplayName
			// and Click through SetResult, possibly after Bind has returned the pending text.
			if (Resolver == null)
			{
				DisplayName = Convert != null ? Convert(input) : input;
				Click = Open;
			}
			else
			{
				Resolver(completed);
			}
			return DisplayName;
		}

		private void ResolveFacebook(Action completed)
		{
			FacebookDataConnector.Instance.GetUserInfo(input, (user, error) =>
			{
				SetResult(error == null && user != null, error != null || user == null ? string.Empty : user.name);
				UIManager.Execute(completed);
			});
		}

		private void ResolveLinkedIn(Action completed)
		{
			// Input that already holds a LinkedIn host after its first character is taken as the
			// name directly, with no request.
			if (input.IndexOf(".linkedin.com", StringComparison.OrdinalIgnoreCase) > 0)
			{
				SetResult(true, input);
				return;
			}
			Task.Run(async () =>
			{
				using (var client = System.Net.Http.HttpClientExtensions.Create(TimeSpan.FromSeconds(5)))
				{
					// Tries the company, pub and in paths in that order with HEAD requests. The
					// first request that does not throw is taken whatever status it returns, and
					// input becomes that link so Open uses it.
					foreach (var type in new[] { "company", "pub", "in" })
					{
						var link = string.Format("https://www.linkedin.com/{1}/{0}", input, type);
						var message = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Head, link);
						try
						{
							var res = await client.SendAsync(message);
							input = link;
							SetResult(true, link);
							UIManager.Execute(completed);
							return;
						}
						catch
						{
							// continue
						}
					}
				}
				SetResult(false, string.Empty);
				UIManager.Execute(completed);
			});
		}

		private static string CleanWebsite(string url)
		{
			url = (url ?? string.Empty).Trim(" \r\n\t\\/".ToCharArray());
			if (string.IsNullOrEmpty(url))
			{
				return url;
			}
			else if (url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
			{
				return url;
			}
			else if (url.StartsWith("//", StringComparison.OrdinalIgnoreCase))
			{
				return "https:" + url;
			}
			return "http://" + url;
		}

		/// <summary>
		/// Runs Convert on the name before caching, so a later cache hit shows the same text. A
		/// failure is recorded, and Click is only set for a non-empty name.
		/// </summary>
		private void SetResult(bool ok, string name)
		{
			name = Convert != null ? Convert(name) : name;
			var key = prefix + input;
			lock (lookup)
			{
				if (ok)
				{
					if (!lookup.ContainsKey(key))
						lookup.Add(key, name);
				}
				else
				{
					if (!failed.Contains(key))
						failed.Add(key);
				}
			}
			DisplayName = name;
			if (!string.IsNullOrEmpty(DisplayName))
			{
				Click = Open;
			}
		}
	}
}
