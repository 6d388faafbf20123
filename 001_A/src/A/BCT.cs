using Action = System.Action;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using FacebookModel;

namespace A
{
    /// <summary>
    ///     The social networks.
    /// </summary>
    internal sealed class BCT
    {
        /// <summary>
        ///     The urls that could not be resolved.
        /// </summary>
        private static HashSet<string> noSocialUrls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        ///     The resolved display names by url.
        /// </summary>
        private static Dictionary<string, string> disp = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        ///     Guards the shared name and failure caches.
        /// </summary>
        private static readonly object cacheLock = new object();

        /// <summary>
        ///     The launcher used to open sites, mails and calls.
        /// </summary>
        private static IJJ launcher = new IJJ();

        /// <summary>
        ///     The url.
        /// </summary>
        private string urlString;

        /// <summary>
        ///     The display name prefix.
        /// </summary>
        private readonly string displayNamePrefix;

        /// <summary>
        /// The click.
        /// </summary>
        private Action click;

        /// <summary>
        /// The action that opens the url.
        /// </summary>
        private Action openAction;

        /// <summary>
        /// The action that resolves the display name.
        /// </summary>
        private Action<Action> clickAction;

        /// <summary>
        /// The is valid social url.
        /// </summary>
        private Func<string, bool> isValidSocialUrl = uri => true;

        /// <summary>
        /// The translate social url.
        /// </summary>
        private Func<string, string> translateSocialUrl;

        /// <summary>
        /// The normalized uril.
        /// </summary>
        private Func<string, string> normalizedUril = uri => uri.Trim(" /".ToCharArray());

        /// <summary>
        ///     Initializes a new instance of the <see cref="BCT" /> class.
        /// </summary>
        /// <param name="G">
        ///     The name.
        /// </param>
        /// <exception cref="ApplicationException">
        ///     Social network should be one of
        /// </exception>
        public BCT(string G)
        {
            this.displayNamePrefix = string.Empty;

            this.Click = null;

            // The default name shows until a lookup or cache hit replaces it.
            this.DisplayName = IZT.U[IZK.SocialDefaultName];

            switch (G)
            {
                case IZK.TwitterSocialKey:
                case IZK.InstagramSocialKey:
                    this.displayNamePrefix = IZK.TwitterAtPrefix;
                    this.openAction = this.OpenProfile;
                    this.clickAction = this.LoadFacebookName;
                    break;
                case IZK.FacebookSocialKey:
                case IZK.YoutubeSocialKey:
                    this.displayNamePrefix = IZK.InstagramAtPrefix;
                    // Websites get a scheme added and only addresses passing IsWebsite are
                    // accepted; the shown name has the scheme parts stripped.
                    this.normalizedUril = NormalizeWebsite;
                    this.translateSocialUrl = user =>
                        user.Replace(IZK.DefaultUrlScheme, string.Empty)
                            .Replace(IZK.VimeoUrl, string.Empty);
                    this.isValidSocialUrl = IsWebsite;
                    this.openAction = this.OpenWebSite;
                    break;
                case IZK.YoutubeLinkSocialKey:
                case IZK.VimeoSocialKey:
                    this.displayNamePrefix = IZK.YoutubeAtPrefix;
                    this.openAction = this.SendEmail;
                    break;
                case IZK.VimeoLinkSocialKey:
                case IZK.LinkedinSocialKey:
                    this.displayNamePrefix = IZK.PinterestAtPrefix;
                    this.openAction = this.Call;
                    break;
                case IZK.PinterestSocialKey:
                    this.displayNamePrefix = IZK.YoutubeLinkPrefix;
                    this.openAction = this.OpenPage;
                    break;
                case IZK.SnapchatSocialKey:
                    this.displayNamePrefix = IZK.VimeoLinkPrefix;
                    // The shown name is the address with the regular-expression matches removed.
                    this.translateSocialUrl =
                        user =>
                            System.Text.RegularExpressions.Regex.Replace(
                                user,
                                IZK.VimeoSocialRegEx,
                                string.Empty);
                    // This network finds its address by probing domains rather than by a name
                    // lookup.
                    this.clickAction = this.ProbeWebsite;
                    this.openAction = this.OpenLink;
                    break;
                default:
                    // Only the keys handled above are accepted; GJ(string) lists the same ten, so
                    // callers can check first and avoid this exception.
                    throw new ApplicationException(IZK.SocialError);
            }
        }

        /// <summary>
        ///     Gets the click action.
        /// </summary>
        public Action Click
        {
            get
            {
                return this.click;
            }

            private set
            {
                this.click = value;
            }
        }

        /// <summary>
        ///     Gets the display name.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        ///     Whether the network is valid or not.
        /// </summary>
        /// <param name="G">
        ///     The network.
        /// </param>
        /// <returns>
        ///     a value indicating whether the social name is recognized
        /// </returns>
        public static bool GJ(string G) => XHT.G(
            new[]
            {
                IZK.InstagramSocialKey,
                IZK.TwitterSocialKey,
                IZK.FacebookSocialKey,
                IZK.YoutubeSocialKey,
                IZK.YoutubeLinkSocialKey,
                IZK.VimeoSocialKey,
                IZK.VimeoLinkSocialKey,
                IZK.LinkedinSocialKey,
                IZK.PinterestSocialKey,
                IZK.SnapchatSocialKey
            },
            G,
            StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        ///     Tries to get the social network name.
        /// </summary>
        /// <param name="G">The url string.</param>
        /// <param name="J">The on updated handler invoked when the name has been retrieved</param>
        /// <returns>the user name if it could be retrieved from cache otherwise empty.</returns>
        public string GJ(string G, Action J = null)
        {
            // Every lookup starts from the normalized address; the default normalizer only trims
            // spaces and slashes at both ends, while websites use NormalizeWebsite.
            this.urlString = this.normalizedUril(G);

            // A blank address clears the display name to empty and leaves Click as it was, so no
            // open action is set.
            if (string.IsNullOrEmpty(this.urlString))
            {
                return this.DisplayName = this.urlString;
            }

            // Cache keys combine the prefix and the address, so networks that share a prefix share
            // cache entries for the same address.
            var fullUrl = this.displayNamePrefix + this.urlString;
            lock (cacheLock)
            {
                // Known failures and addresses rejected by the network's filter yield an empty name
                // before any cache or network work.
                if (noSocialUrls.Contains(fullUrl) || !this.isValidSocialUrl(this.urlString))
                {
                    return this.DisplayName = string.Empty;
                }

                // A cached name also arms the click, since that name was only stored after a
                // successful lookup.
                if (disp.ContainsKey(fullUrl))
                {
                    this.Click = this.openAction;
                    return this.DisplayName = disp[fullUrl];
                }

                // Keeps the name cache at no more than 256 entries, dropping whichever key the
                // dictionary enumerates first; this is not a least-recently-used order.
                while (disp.Count > 256)
                {
                    disp.Remove(disp.FirstOrDefault().Key);
                }

                // The failure set is wiped whole once it passes 64 entries, so failed addresses are
                // retried after that.
                if (noSocialUrls.Count > 64)
                {
                    noSocialUrls.Clear();
                }
            }

            // Networks with no lookup step show the (optionally translated) address at once and
            // are always clickable.
            if (this.clickAction == null)
            {
                this.DisplayName = this.translateSocialUrl != null
                                       ? this.translateSocialUrl(this.urlString)
                                       : this.urlString;
                this.Click = this.openAction;
            }
            else
            {
                // Asynchronous lookups return the current DisplayName now; the real name arrives
                // through SaveResult and the handler.
                this.clickAction(J);
            }

            return this.DisplayName;
        }

        /// <summary>
        /// Normalizes a website address.
        /// </summary>
        /// <param name="url">
        /// The address.
        /// </param>
        /// <returns>
        /// The address with a scheme.
        /// </returns>
        private static string NormalizeWebsite(string url)
        {
            // Leading and trailing '@' are also trimmed here, unlike the default normalizer.
            url = (url ?? string.Empty).Trim(" /@".ToCharArray());
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }

            // Addresses that already start with this prefix are kept as they are, so a scheme is
            // never added twice.
            if (url.StartsWith(IZK.InstagramUrl, StringComparison.OrdinalIgnoreCase))
            {
                return url;
            }

            if (url.StartsWith(IZK.HostPrefix))
            {
                return IZK.HostPrefixScheme + url;
            }

            return IZK.DefaultUrlScheme + url;
        }

        /// <summary>
        /// Whether the address is a website address.
        /// </summary>
        /// <param name="url">
        /// The address.
        /// </param>
        /// <returns>
        /// a value indicating whether the address is a website address
        /// </returns>
        private static bool IsWebsite(string url)
        {
            return (url ?? string.Empty).StartsWith(IZK.InstagramUrl, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Looks the name up at the social service.
        /// </summary>
        /// <param name="onUpdated">
        /// The action.
        /// </param>
        private void LoadFacebookName(Action onUpdated)
        {
            // Any error or missing user counts as a failure, and the failure is cached so the
            // address is not looked up again until the failure set is cleared.
            YVT.YKT.YKT(this.urlString, (user, error) =>
            {
                this.SaveResult(error == null && user != null, error != null || user == null ? string.Empty : user.name);
                YW.LJ(onUpdated);
            });
        }

        /// <summary>
        /// Probes the web domains for the address.
        /// </summary>
        /// <param name="onUpdated">
        /// The action.
        /// </param>
        private void ProbeWebsite(Action onUpdated)
        {
            // Only a match after position 0 counts; an address starting with the key still goes
            // through the probes.
            if (this.urlString.IndexOf(IZK.ShowVimeoKey, StringComparison.OrdinalIgnoreCase) > 0)
            {
                this.SaveResult(true, this.urlString);
            }
            else
            {
                // The probes run off the calling thread, each with a five-second client timeout.
                Task.Run(async () =>
                {
                    using (var client = HttpClientExtensions.Create(TimeSpan.FromSeconds(5)))
                    {
                        var postFixes = new[]
                        {
                            IZK.InstagramDomain,
                            IZK.TwitterUrl,
                            IZK.TumblrUrl
                        };

                        // The domains are tried in order and the first HEAD request that completes
                        // without throwing wins, whatever its status code; urlString is then
                        // replaced by the probed address.
                        for (var index = 0; index < postFixes.Length; index++)
                        {
                            var postFix = postFixes[index];
                            var url = string.Format(IZK.PostfixUrlFormat, this.urlString, postFix);
                            var req = new HttpRequestMessage(HttpMethod.Head, url);
                            try
                            {
                                await client.SendAsync(req);
                                this.urlString = url;

                                this.SaveResult(true, url);
                                YW.LJ(onUpdated);
                                return;
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Reached only when every probe threw, and it caches the address as a failure.
                    this.SaveResult(false, string.Empty);
                    YW.LJ(onUpdated);
                });
            }
        }

        /// <summary>
        /// Stores the result of a lookup.
        /// </summary>
        /// <param name="found">
        /// Whether the name was found.
        /// </param>
        /// <param name="name">
        /// The social name.
        /// </param>
        private void SaveResult(bool found, string name)
        {
            // The translated name is both cached and shown, so cache hits return it without
            // translating it again.
            var normalized = this.translateSocialUrl != null ? this.translateSocialUrl(name) : name;
            // The key uses the current urlString, which for probes is the rewritten address, not
            // the one GJ checked.
            var fullUrl = this.displayNamePrefix + this.urlString;
            lock (cacheLock)
            {
                if (found)
                {
                    if (!disp.ContainsKey(fullUrl))
                    {
                        disp.Add(fullUrl, normalized);
                    }
                }
                else if (!noSocialUrls.Contains(fullUrl))
                {
                    noSocialUrls.Add(fullUrl);
                }
            }

            this.DisplayName = normalized;

            // An empty name, including any failure, leaves Click unchanged, so it is never armed
            // by a failure.
            if (!string.IsNullOrEmpty(this.DisplayName))
            {
                this.Click = this.openAction;
            }
        }

        /// <summary>
        ///     Opens the profile page.
        /// </summary>
        private void OpenProfile()
        {
            // The address is formatted into a profile link before it is opened.
            launcher.OpenWebSite(IZT.U[IZK.InstagramSocial], string.Format(IZK.UrlAt, this.urlString));
        }

        /// <summary>
        ///     Opens the website.
        /// </summary>
        private void OpenWebSite()
        {
            launcher.OpenWebSite(this.urlString);
        }

        /// <summary>
        ///     Sends an e-mail.
        /// </summary>
        private void SendEmail()
        {
            launcher.Email(this.urlString, null, null);
        }

        /// <summary>
        ///     Places a call.
        /// </summary>
        private void Call()
        {
            launcher.Call(this.urlString);
        }

        /// <summary>
        ///     Opens the page.
        /// </summary>
        private void OpenPage()
        {
            launcher.OpenWebSite(IZT.U[IZK.VimeoSocial], string.Format(IZK.ShowVimeoUrl, this.urlString));
        }

        /// <summary>
        ///     Opens the link.
        /// </summary>
        private void OpenLink()
        {
            launcher.OpenWebSite(IZT.U[IZK.YoutubeLinkKPurposeKey], this.urlString, false, true);
        }
    }
}
