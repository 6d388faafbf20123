/*
 * Connects a window to a package folder on disk and answers the page's requests through the
 * Handle* methods. AA(OFJ) creates the ASA instance on a port derived from the application item,
 * calls contentLoader.HHA for the package and shows a loading page. LoadPackage later points
 * server at the package folder, passes each handler to server.Q under one or two route keys and
 * feeds the welcome page's HTML to the window's browser. Each handler takes a path and a query
 * string and returns bytes; many act through the window, GTA.ITA.X or the browser's OCA call and
 * return the shared empty array, answering the page through a callback string. Callbacks go out
 * only after HandleCoreScript has enabled the callback feature, and LoadPackage clears features
 * and the cached user, item and web-service scripts so the next ApplyPlaceholders call rebuilds
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using Android.Graphics.Drawables;
using Android.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;
using A;

namespace Pelvedor
{
	internal sealed class DAN
	{
		/// <summary>
		/// Delegate over File.ReadAllText, used by LoadPackage to read the whole welcome file as
		/// one string.
		/// </summary>
		private static readonly Func<string, string> ReadAllText = System.IO.File.ReadAllText;
		/// <summary>
		/// Shared zero-length body returned by many handlers that answer the page through a browser
		/// callback instead of the response; every caller gets this same array instance.
		/// </summary>
		private static byte[] NoContent = new byte[0];

		/// <summary>
		/// Its YJA and SJA events are wired to OnPackageUpdated and OnPackageFailed in AA(OFJ); its
		/// HHA overloads are called for the initial fetch, forced updates and key/value changes.
		/// </summary>
		private RAN contentLoader = new RAN();
		// Fields
		private ASA server;
		/// <summary>
		/// Set once in AA(OFJ) from server.Q; LoadPackage prefixes the DynamicUrls with it and
		/// ApplyPlaceholders writes it into served scripts.
		/// </summary>
		internal string BaseUrl
		{
			get { return this.baseUrl; }
			private set { this.baseUrl = value; }
		}
		private string baseUrl;
		/// <summary>
		/// Read from the window's settings through WWA.Z in AA(OFJ); nothing else in this class
		/// writes it.
		/// </summary>
		internal bool PositionFixed
		{
			get { return this.positionFixed; }
			private set { this.positionFixed = value; }
		}
		private bool positionFixed;
		internal bool ScaleViewport
		{
			get { return this.scaleViewport; }
			private set { this.scaleViewport = value; }
		}
		private bool scaleViewport;
		/// <summary>
		/// styleTemplate is filled by HandleIndex; dataTemplate and scriptTemplate are filled
		/// together by HandleData, whose body is the two outputs joined.
		/// </summary>
		private BIA styleTemplate = new BIA(BIN.N(543520));
		private BIA dataTemplate = new BIA(BIN.N(543808));
		private BIA scriptTemplate = new BIA(BIN.N(544294));
		private string[] dynamicUrls;
		/// <summary>
		/// Rebuilt by each LoadPackage call as BaseUrl plus eight fixed suffixes, so it stays null
		/// until the first successful load.
		/// </summary>
		internal string[] DynamicUrls
		{
			get { return this.dynamicUrls; }
			private set { this.dynamicUrls = value; }
		}
		/// <summary>
		/// Concatenation of formatted feature tokens: EnableFeature appends, IsFeatureEnabled
		/// searches it, SetFeatures replaces it for the current package and LoadPackage empties it.
		/// </summary>
		private string enabledFeatures = string.Empty;
		/// <summary>
		/// Starts a day in the past so WaitForContent returns at once before any package load;
		/// LoadPackage moves it and OA sets it to now.
		/// </summary>
		private DateTime contentReadyTime = DateTime.UtcNow.AddDays(-1);

		/// <summary>
		/// When set, LoadPackage hands it the welcome file path and does not load the HTML itself;
		/// RootFolderChanged receives the package folder before server is pointed at it.
		/// </summary>
		internal Action<string> RootPageLoaded;
		internal Action<string> RootFolderChanged;
		/// <summary>
		/// Keys are matched ignoring case; HandleThemeStyle looks each value up in the current item
		/// to build the color for the placeholder named after the key.
		/// </summary>
		private Dictionary<string, string> themeColors;
		/// <summary>
		/// Maps a custom property's Type to the converter GetItemScript applies to its value; types
		/// not listed fall back to WWA.amu.
		/// </summary>
		private Dictionary<Guid, Func<object, object>> propertyConverters;

		internal string VERSION { get { return BIN.N(263810); } }
		internal int PROTOCOL { get { return 1; } }
		/// <summary>
		/// Built lazily by GetUserScript, GetItemScript and GetWebservicesScript and reset to null
		/// by LoadPackage, so each package load rebuilds them on first use.
		/// </summary>
		private string userScript;
		private string itemScript;
		private string webservicesScript;
		internal OFJ CurrentWindow
		{
			get { return currentWindow; }
			set { currentWindow = value; }
		}
		private OFJ currentWindow;
		/// <summary>
		/// Welcome page candidates, compared with file names stripped of their extension, ignoring
		/// case.
		/// </summary>
		private static readonly string[] WelcomeFileNames = { BIN.N(561006), BIN.N(84299), BIN.N(106781), BIN.N(91436) };
		// Methods
		public DAN() : this(null) { }
		/// <summary>
		/// Fills the theme color and property converter tables, then runs the same setup as
		/// AA(OFJ); with the null window from the parameterless constructor that setup throws
		/// inside its try block, leaving server null.
		/// </summary>
		public DAN(OFJ window)
		{
			this.themeColors = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
			{
				{BIN.N(246529), BIN.N(91968)},
				{BIN.N(246510), BIN.N(82609)},
				{BIN.N(246550), BIN.N(82827)}, 
				{BIN.N(123002), BIN.N(123002) }, 
				{BIN.N(122941), BIN.N(122941) }
			};
			this.propertyConverters = new Dictionary<Guid, Func<object, object>>()
			{
				{ JK.AA.SJ, v => WWA.amu(v) },
				{ JK.AA.W, v => WWA.amw(v) },
				{ JK.AA.D, v => (decimal)(double)WWA.anb(v) },
				{ JK.AA.N, v => WWA.amt(v) },
				{ JK.AA.V, v => WWA.Z(v) }
			};
			this.AA(window);
		}

		/// <summary>
		/// AA, WA and KA forward a single call to server when it exists and keep the reference.
		/// </summary>
		public void AA()
		{
			if (server != null)
			{
				server.X();
			}
		}
		/// <summary>
		/// Drops the reference after server.D, so AA, WA and KA do nothing until AA(OFJ) creates a
		/// new instance.
		/// </summary>
		public void NA()
		{
			if (server != null)
			{
				server.D();
				server = null;
			}
		}
		/// <summary>
		/// Same call as NA but keeps the reference, so later calls still reach the same instance.
		/// </summary>
		public void WA()
		{
			if (server != null)
			{
				server.D();
			}
		}
		public void KA()
		{
			if (server != null)
			{
				server.Q();
			}
		}
		/// <summary>
		/// Marks content ready now, releasing any WaitForContent loop at its next 150 ms check.
		/// </summary>
		public void OA()
		{
			contentReadyTime = DateTime.UtcNow;
		}

		private int GetPort()
		{
			uint sum = 0;
			if (CurrentWindow.ApplicationItem.WL)
			{
				// All with a lambda that always returns true serves only to visit every byte and
				// add it to sum; ApplicationItem.WL decides which identifier's bytes are used.
				CurrentWindow.ApplicationItem.Id.ToByteArray().All(v => { sum += v; return true; });
			}
			else
			{
				PMA.apl(CurrentWindow.ApplicationItem).ToByteArray().All(v => { sum += v; return true; });
			}

			// Example: a byte sum of 5123 becomes 123 here, giving port 30124; the result for one
			// identifier is the same on every run.
			sum = sum % 5000;
			if (GTA.DJ)
			{
				WDA.AJ(BIN.N(523176), new object[0]);
			}

			// Ports therefore lie between 30001 and 35000 inclusive.
			return 30001 + (int)sum;
		}
		// Methods
		public void AA(OFJ window)
		{
			try
			{
				// Order matters: CurrentWindow must be set before GetPort reads its application
				// item, and server must exist before BaseUrl is formatted from it.
				YEA.J(window);

				this.CurrentWindow = window;
				window.Host = this;
				this.ScaleViewport = WWA.Z(window[BIN.N(523287)]);
				this.PositionFixed = WWA.Z(window[BIN.N(523314)]);

				// The last argument is true when QDA.PlatformOS contains the given text, ignoring
				// case.
				server = new ASA(GetPort(), false, 12, QDA.PlatformOS.IndexOf(BIN.N(491369), StringComparison.OrdinalIgnoreCase) >= 0);
				contentLoader.YJA += this.OnPackageUpdated;
				contentLoader.SJA += this.OnPackageFailed;
				// With neither flag set, a stored date older than PackageDate, or no stored date
				// at all, forces the update; an equal or newer stored date leaves it false, and
				// without a PackageDate the stored date is never read.
				var forceUpdate = GTA.DJ || GTA.InLiveviewSession;
				if (forceUpdate == false && this.PackageDate.HasValue)
				{
					var storedDate = WWA.amz(GTA.ITA.X.Q(this.PackageDateKey, null));
					if (!storedDate.HasValue || storedDate.Value < this.PackageDate.Value)
					{
						forceUpdate = true;
					}
				}
				var downloaded = contentLoader.HHA(this.PackageId, forceUpdate);
				// Installation is queued only when the call returned a non-empty array and
				// contentLoader.HHA is false.
				if (downloaded != null && downloaded.Length > 0)
				{
					if (!contentLoader.HHA)
					{
						YI.XJ(this.InstallPackage);
					}
				}

				// The loading page is shown now; the package itself is shown later by LoadPackage
				// through Reload or OnPackageUpdated.
				this.BaseUrl = string.Format(BIN.N(523341), server.Q);
				// show the loading page
				this.CurrentWindow.HHA(this.FormatPage(BIN.N(523388), TCA.O[BIN.N(535810)], TCA.O[BIN.N(278759)]));
			}
			catch (Exception ex)
			{
				// Any setup failure is passed to WDA.X and swallowed; fields assigned before the
				// failing step keep their values.
				WDA.X(ex);
			}
		}
		/// <summary>
		/// Ignored unless packageId equals PackageId in an ordinal, case-sensitive comparison; the
		/// given string replaces the features instead of being appended.
		/// </summary>
		internal void SetFeatures(string packageId, string features)
		{
			if (this.PackageId == packageId)
			{
				this.enabledFeatures = features;
			}
		}
		/// <summary>
		/// Read from the window's indexer with two keys on each access, so it follows changes to
		/// the window's settings.
		/// </summary>
		internal string PackageId
		{
			get { return this.CurrentWindow[new[] { BIN.N(188342), BIN.N(523105) }]; }
		}
		/// <summary>
		/// Key for the last applied package date, built from the upper-cased PackageId so ids
		/// differing only by case share one key.
		/// </summary>
		internal string PackageDateKey
		{
			get { return string.Format(BIN.N(523151), PackageId.ToUpper()); }
		}
		/// <summary>
		/// Compared in AA(OFJ) with the stored date and saved under PackageDateKey by
		/// OnPackageUpdated.
		/// </summary>
		internal DateTimeOffset? PackageDate
		{
			get { return WWA.amz(this.CurrentWindow[BIN.N(523128)]); }
		}
		internal void Reload()
		{
			this.LoadPackage(this.PackageId);
		}
		private void ReloadPackage(string packageId)
		{
			this.LoadPackage(packageId);
		}
		/// <summary>
		/// Cache folder, a fixed segment, then the package id.
		/// </summary>
		private string GetPackageFolder(string packageId)
		{
			return Path.Combine(GTA.MitaDex.NA.CacheFolder, BIN.N(184191), packageId);
		}
		/// <summary>
		/// Returns early when the window or browser is missing, the package folder does not exist,
		/// or contentLoader.HHA is false; otherwise it resets per-package state before registering
		/// handlers so no script or feature from the previous package survives.
		/// </summary>
		private void LoadPackage(string packageId)
		{ 
			WDA.PJ(BIN.N(535827), BIN.N(535844), new object[] { packageId });
			if (this.CurrentWindow == null || this.CurrentWindow.Browser == null)
			{
				return;
			}
			try
			{
				var rootFolder = this.GetPackageFolder(packageId);
				if (!Directory.Exists(rootFolder)) // we need to check if the folder actually exists
				{
					WDA.AJ(BIN.N(535883), new object[0]);
					return;
				}
				if (!contentLoader.HHA)
				{
					WDA.AJ(BIN.N(535950), new object[] { BIN.N(535967) });
					return;
				}
				if (RootFolderChanged != null)
				{
					RootFolderChanged(rootFolder);
				}
				// server.Y runs before the new RootFolder is assigned and before the handlers are
				// registered again.
				server.Y();
				server.RootFolder = rootFolder;
				enabledFeatures = string.Empty;
				itemScript = null;
				userScript = null;
				webservicesScript = null;
				// Without bk_, data requests wait up to 1500 ms in WaitForContent; with it the
				// ready time is already past and they answer at once.
				if (!CurrentWindow.bk_)
				{
					contentReadyTime = DateTime.UtcNow.AddMilliseconds(1500);
				}else
				{
					contentReadyTime = DateTime.UtcNow.AddMilliseconds(-500);
				}


				DynamicUrls = new string[]
					{
						BaseUrl + BIN.N(536022), BaseUrl + BIN.N(536065), BaseUrl + BIN.N(536104), 
						BaseUrl + BIN.N(536135), BaseUrl + BIN.N(536170), BaseUrl + BIN.N(536203), 
						BaseUrl + BIN.N(536248), BaseUrl + BIN.N(536279)
					}; 
				// Each handler receives the request path and query string and returns the response
				// body; both the single-key and the two-key overloads of server.Q are used.
				server.Q(BIN.N(536316), new Func<string, string, byte[]>(HandleIndex));
				server.Q(BIN.N(536357), new Func<string, string, byte[]>(HandleData));
				server.Q(BIN.N(536394), new Func<string, string, byte[]>(HandleUpdate));
				server.Q(BIN.N(536425), new Func<string, string, byte[]>(HandleOpenUrl));

				server.Q(BIN.N(536458), new Func<string, string, byte[]>(HandleLocation));
				server.Q(BIN.N(536487), new Func<string, string, byte[]>(HandleCoreScript));
				server.Q(BIN.N(536516), new Func<string, string, byte[]>(HandleStyleResource));
				server.Q(BIN.N(536549), new Func<string, string, byte[]>(HandleExtraResource));
				server.Q(BIN.N(536580), new Func<string, string, byte[]>(HandleSourceResource));
				server.Q(BIN.N(536609), new Func<string, string, byte[]>(HandleLoaderResource));
				server.Q(BIN.N(536652), new Func<string, string, byte[]>(HandleThemeStyle));
				server.Q(BIN.N(536687), new Func<string, string, byte[]>(HandleCallWebservice));
				server.Q(new[] { BIN.N(536734), BIN.N(536763) }, new Func<string, string, byte[]>(this.HandleNavigateToItem));
				server.Q(new[] { BIN.N(536802), BIN.N(536843) }, new Func<string, string, byte[]>(this.HandleSelectItem));
				server.Q(new[] { BIN.N(536894), BIN.N(536935) }, new Func<string, string, byte[]>(this.HandleCurrentItem));
				server.Q(new[] { BIN.N(536986), BIN.N(537015) }, new Func<string, string, byte[]>(HandleItems));
				server.Q(new[] { BIN.N(537054), BIN.N(537075) }, new Func<string, string, byte[]>(this.HandleClose));
				server.Q(new[] { BIN.N(537106), BIN.N(537137) }, new Func<string, string, byte[]>(this.HandleGetVariable));
				server.Q(new[] { BIN.N(537178), BIN.N(537209) }, new Func<string, string, byte[]>(this.HandleSetVariable));
				server.Q(new[] { BIN.N(537250), BIN.N(537281) }, new Func<string, string, byte[]>(this.HandleGetImageUrl));
				server.Q(new[] { BIN.N(537322), BIN.N(537351) }, new Func<string, string, byte[]>(HandleShowActivity));
				server.Q(new[] { BIN.N(537390), BIN.N(537419) }, new Func<string, string, byte[]>(HandleHideActivity));
				server.Q(BIN.N(537458), new Func<string, string, byte[]>(HandleNotification));
				server.Q(BIN.N(537487), new Func<string, string, byte[]>(HandleScriptAction));
				server.Q(BIN.N(537526), new Func<string, string, byte[]>(HandleScriptStart));
				server.Q(BIN.N(537557), new Func<string, string, byte[]>(HandleScriptStop));
				server.Q(BIN.N(537586), new Func<string, string, byte[]>(this.HandleDataSet));
				server.Q(BIN.N(537631), new Func<string, string, byte[]>(this.HandleDataGet));
				server.Q(BIN.N(537676), new Func<string, string, byte[]>(this.HandleDataRemove));
				server.Q(BIN.N(537727), new Func<string, string, byte[]>(HandleLoadImage));
				server.Q(BIN.N(537784), new Func<string, string, byte[]>(HandleScheduleNotification));
				server.Q(BIN.N(537875), new Func<string, string, byte[]>(HandleCancelNotification));
				server.Q(BIN.N(537966), new Func<string, string, byte[]>(HandleSelectOption));
				server.Q(BIN.N(538029), new Func<string, string, byte[]>(HandleTakePicture));
				server.Q(BIN.N(538074), new Func<string, string, byte[]>(HandleVerify));
				server.Q(BIN.N(538121), new Func<string, string, byte[]>(HandleShare));
				server.Q(BIN.N(538150), new Func<string, string, byte[]>(HandleShareFacebook));
				server.Q(BIN.N(538199), new Func<string, string, byte[]>(HandleShareTwitter));
				server.Q(BIN.N(538246), new Func<string, string, byte[]>(HandleShareEmail));
				var isRootFile = true;

				// The first pattern is searched first; only when it yields no welcome file is the
				// second tried, and a file found that way counts as not a root file.
				var files = Directory.GetFileSystemEntries(rootFolder, BIN.N(538289));
				var welcomeFile = files.FirstOrDefault(v => WelcomeFileNames.Contains(Path.GetFileNameWithoutExtension(v), StringComparer.OrdinalIgnoreCase));
				if (welcomeFile == null)
				{
					isRootFile = false;
					files = Directory.GetFileSystemEntries(rootFolder, BIN.N(137502));
					welcomeFile = files.FirstOrDefault(v => WelcomeFileNames.Contains(Path.GetFileNameWithoutExtension(v), StringComparer.OrdinalIgnoreCase));
				}
				// If RootPageLoaded is set but no welcome file was found, execution falls through
				// to loading a page below.
				if (RootPageLoaded != null)
				{
					if (File.Exists(welcomeFile))
					{
						RootPageLoaded(welcomeFile);
						return;
					}
				}
				// File.Exists returns false for a null path, so a missing welcome file shows the
				// formatted error page.
				string html = File.Exists(welcomeFile) ? ReadAllText(welcomeFile) : this.FormatPage(BIN.N(538302), TCA.O[BIN.N(278891)], TCA.O[BIN.N(278947)]);
				// A non-root welcome file passes server.D(welcomeFile) as the second argument; a
				// root file passes null.
				CurrentWindow.Browser.KCA(html, !isRootFile ? server.D(welcomeFile) : null);
			}
			catch (Exception ex)
			{
				// The error page is shown only while the browser still exists; the exception is
				// then passed to WDA.X.
				if (CurrentWindow.Browser != null)
				{
					CurrentWindow.Browser.KCA(FormatPage(BIN.N(538302), TCA.O[BIN.N(278891)], TCA.O[BIN.N(279095)]), null);
				}
				WDA.X(ex);
			}
		}
		/// <summary>
		/// Sends nothing when the query lacks the callback parameter or the callback feature is
		/// off; JTokens go out as indented JSON through one format string, other values through a
		/// second.
		/// </summary>
		private void SendCallback(NameValueCollection query, object value)
		{
			var callback = query[BIN.N(539724)];
			if (callback == null)
			{
				return;
			}
			if (!this.IsFeatureEnabled(BIN.N(539761)))
			{
				return;
			}
            
			JToken token = value as JToken;
			if (token != null)
			{
				CurrentWindow.Browser.OCA(string.Format(BIN.N(539770), callback, token.ToString(Formatting.Indented)), false, 1000);
				return;
			}
			CurrentWindow.Browser.OCA(string.Format(BIN.N(539843), callback, value), false, 1000);
		}
		internal void EnableFeature(string feature)
		{
			// The token uses the lower-cased name, so EnableFeature("X") and IsFeatureEnabled("x")
			// match; an existing token is not appended twice.
			var token = string.Format(BIN.N(539920), feature.ToLowerInvariant());
			if (enabledFeatures.IndexOf(token) < 0)
			{
				enabledFeatures += token;
			}
		}
		internal bool IsFeatureEnabled(string feature)
		{
			return enabledFeatures.IndexOf(string.Format(BIN.N(539920), feature.ToLowerInvariant())) >= 0;
		}
		/// <summary>
		/// Writes null under both the per-item session key and the global key for the id, the same
		/// JJ call HandleDataSet uses to write; a missing id yields a JSON error with code 500.
		/// </summary>
		private byte[] HandleDataRemove(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var cacheId = query[BIN.N(138456)];
				if (string.IsNullOrEmpty(cacheId))
				{
					return Encoding.UTF8.GetBytes(CreateError(500, BIN.N(539931)));
				}
				var sessionKey = string.Format(BIN.N(539994), PMA.apl(CurrentWindow.ApplicationItem).ToString(BIN.N(224124)), cacheId);
				var globalKey = string.Format(BIN.N(540019), cacheId);
				GTA.ITA.X.JJ(sessionKey, null);
				GTA.ITA.X.JJ(globalKey, null);
			}
			return NoContent;
		}
		private byte[] HandleDataGet(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
            
			if (query != null)
			{
				var cacheId = query[BIN.N(138456)];
				if (string.IsNullOrEmpty(cacheId))
				{
					return Encoding.UTF8.GetBytes(CreateError(500, BIN.N(539931)));
				}

				var customBlock = FindCustomBlock(CurrentWindow.ApplicationItem);
				// The session key uses the nearest custom block's identifier when FindCustomBlock
				// finds one, otherwise the window's application item.
				var sessionKey = string.Format(BIN.N(539994), customBlock == null ? PMA.apl(CurrentWindow.ApplicationItem).ToString(BIN.N(224124)) : PMA.apl(customBlock).ToString(BIN.N(224124)), cacheId);
				// The session-scoped value wins; the global key is read only when the session
				// lookup gives null.
				var value = GTA.ITA.X.Q(sessionKey, null) ?? GTA.ITA.X.Q(string.Format(BIN.N(540019), cacheId), null);
				SendCallback(query, value);
			}
			return NoContent;
		}
		private byte[] HandleDataSet(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var cacheId = query[BIN.N(138456)];
				var value = query[BIN.N(136694)];
				// A missing scope flag falls back through KMA.J to the given default before WWA.Z
				// turns it into a boolean.
				var cacheInSession = WWA.Z(KMA.J(query[BIN.N(540034)], BIN.N(82658)));
				if (string.IsNullOrEmpty(cacheId))
				{
					return Encoding.UTF8.GetBytes(CreateError(500, BIN.N(539931)));
				}
				var customBlock = FindCustomBlock(CurrentWindow.ApplicationItem);
				var itemKey = customBlock == null ? PMA.apl(CurrentWindow.ApplicationItem).ToString(BIN.N(224124)) : PMA.apl(customBlock).ToString(BIN.N(224124));
				// With the flag true the value lands under a key combining the item identifier and
				// the id, which HandleDataGet reads first; with false it goes under the id-only
				// key shared by all items.
				var key = cacheInSession ? string.Format(BIN.N(539994), itemKey, cacheId) : string.Format(BIN.N(540019), cacheId);
				GTA.ITA.X.JJ(key, value);
			}
			return NoContent;
		}
		/// <summary>
		/// Walks from the item up through Parent and returns the first CustomBlockDefinition found;
		/// null when neither the item nor any ancestor has one.
		/// </summary>
		private BPA FindCustomBlock(BPA item)
		{
			while (item != null)
			{
				if (item.CustomBlockDefinition != null)
				{
					return item.CustomBlockDefinition;
				}
				item = item.Parent; // loop back as long as we have a Parent
			}
			return null;
		}
		/// <summary>
		/// With no current item this returns null rather than the shared empty array.
		/// </summary>
		private byte[] HandleCurrentItem(string path, string queryString)
		{
			WaitForContent();
			CMSListContent item = ((LG)CurrentWindow).HHA;
			if (item != null)
			{
				var encoding = Encoding.UTF8;
				var json = HMA.apr(item, new[] { BIN.N(184790), BIN.N(152683), BIN.N(184817), BIN.N(184838), BIN.N(184859), BIN.N(184878), BIN.N(184897) });
				return encoding.GetBytes(json.ToString(Formatting.Indented));
			}
			return null;
		}
		/// <summary>
		/// Blocks the request in 150 ms steps only when at most 1500 ms remain; with 400 ms left it
		/// sleeps three times, about 450 ms, while a ready time further out returns immediately.
		/// </summary>
		private void WaitForContent()
		{
			if (contentReadyTime <= DateTime.UtcNow)
			{
				return;
			}
			//Wait for content to load
			var remaining = contentReadyTime.Subtract(DateTime.UtcNow);
			if (remaining.TotalMilliseconds <= 1500)
			{
				do
				{
					Thread.Sleep(150);
				}
				while (contentReadyTime > DateTime.UtcNow);
			}
		}
		/// <summary>
		/// Returns null when EOA is not a ReadOnlyCollection of list items; otherwise one HMA.apr
		/// object per item, using the same seven field names as HandleCurrentItem.
		/// </summary>
		private byte[] HandleItems(string path, string queryString)
		{
			WaitForContent();
			var items = CurrentWindow.EOA as ReadOnlyCollection<CMSListContent>;
			if (items == null)
			{
				return null;
			}
			JArray result = new JArray();
			foreach (CMSListContent item in items)
			{
				result.Add(HMA.apr(item, new[] { BIN.N(184790), BIN.N(152683), BIN.N(184817), BIN.N(184838), BIN.N(184859), BIN.N(184878), BIN.N(184897) }));
			}
			return Encoding.UTF8.GetBytes(result.ToString(Formatting.Indented));
		}
		private byte[] HandleScheduleNotification(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				// Nothing is scheduled without a parsable date.
				var date = WWA.ane(query[BIN.N(540047)]);
				if (date.HasValue)
				{
					// The type keeps JPN.J unless the query value converts; a conversion exception
					// goes to WDA.PJ and scheduling continues with the default.
					var type = JPN.J;
					try
					{
						var typeValue = WWA.amv(query[BIN.N(540064)]);
						if (typeValue.HasValue)
						{
							type = (JPN)typeValue.Value;
						}
					}
					catch (Exception ex)
					{
						WDA.PJ(ex);
					}
					var id = GTA.ITA.X.H(query[BIN.N(91059)], date.Value, string.Empty, null, type);
					// An empty id means nothing was scheduled, so no callback is sent.
					if (id != Guid.Empty)
					{
						var result = new JObject
						{
							new JProperty(BIN.N(106637), new JValue(id.ToString(BIN.N(224124)))),
							new JProperty(BIN.N(91059), new JValue(query[BIN.N(91059)])),
							new JProperty(BIN.N(540047), new JValue(date.Value))
						};

						if (IsFeatureEnabled(BIN.N(539761))) {
							CurrentWindow.Browser.OCA(string.Format(BIN.N(539770), query[BIN.N(539724)], result.ToString(Formatting.Indented)), false, 1000);
						}
					}
				}
			}

			return NoContent;
		}
		private byte[] HandleCancelNotification(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				// Only a parsed, non-empty id is passed to V; the callback format takes just the
				// callback name, so no value goes back to the page.
				var id = WWA.ams(query[BIN.N(514227)]);
				if (id.HasValue)
				{
					if (id.Value != Guid.Empty)
					{
						GTA.ITA.X.V(id.Value);
						if (IsFeatureEnabled(BIN.N(539761))) {
							CurrentWindow.Browser.OCA(string.Format(BIN.N(540093), query[BIN.N(539724)]), false, 1000);
						}
					}
				}
			}

			return NoContent;
		}
		private byte[] HandleSetVariable(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var name = query[BIN.N(138456)];
				var value = query[BIN.N(136694)];

				// An unknown name gets a new string-typed variable; the value is passed through
				// WWA.amu before assignment.
				var variable = GTA.ITA.X.EJ.ScriptScope.GetVariable(name);
				if (variable == null)
				{
					variable = GTA.ITA.X.EJ.ScriptScope.DefineVariable(name, typeof(string), true);
				}

				if (variable != null)
				{
					variable.Value = WWA.amu(value);
				}
			}

			return NoContent;
		}
		private byte[] HandleGetVariable(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var name = query[BIN.N(138456)];

				// An unknown variable produces no callback at all.
				var variable = GTA.ITA.X.EJ.ScriptScope.GetVariable(name);
				if (variable != null)
				{
					var result = new JObject(new JProperty(BIN.N(136694), new JValue(variable.Value)));

					if (IsFeatureEnabled(BIN.N(539761))) {
						CurrentWindow.Browser.OCA(string.Format(BIN.N(539770), query[BIN.N(539724)], result.ToString(Formatting.Indented)), false, 1000);
					}
				}
			}

			return NoContent;
		}
		private byte[] HandleGetImageUrl(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var image = query[BIN.N(124211)];
				// A null result from GTA.IJ sends no callback.
				var url = GTA.IJ(image, -1, null, false);
				if (url != null)
				{
					if (IsFeatureEnabled(BIN.N(539761))) {
						CurrentWindow.Browser.OCA(string.Format(BIN.N(539843), query[BIN.N(539724)], url), false, 1000);
					}
				}
			}

			return NoContent;
		}
		private byte[] HandleNavigateToItem(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				// The parameter is tried as an identifier first; when WWA.ams gives no value, the
				// same text is matched against Caption, then VariableName, both ignoring case, and
				// the first item matching either wins.
				var itemId = WWA.ams(query[BIN.N(103161)]);
				if (itemId.HasValue)
				{
					var item = GTA.ITA.X.EJ.Items.FirstOrDefault(v => v.Id == itemId.Value);
					if (item != null)
					{
						// Items without a ControllerType are ignored; navigation runs through
						// YI.XJ instead of directly in the handler.
						if (item.ControllerType != null)
						{
							YI.XJ(delegate()
								{ 
									CurrentWindow.JWA(item, true);
								});
						}
					}
				}
				else
				{
					var name = WWA.amu(query[BIN.N(103161)]);
					var item = GTA.ITA.X.EJ.Items.FirstOrDefault(v =>
						{
							if (String.Equals(v.Caption, name, StringComparison.OrdinalIgnoreCase))
							{
								return true;
							}
							return String.Equals(v.VariableName, name, StringComparison.OrdinalIgnoreCase);
						});
					if (item != null)
					{
						if (item.ControllerType != null)
						{
							YI.XJ(() =>
								{ 
									CurrentWindow.JWA(item, true);
								});
						}
					}
				}
			}
			return NoContent;
		}
		private byte[] HandleSelectItem(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				// Without a select action from PMA.J, or without an item whose AMInternalId
				// matches among the window's current items, nothing happens.
				var onSelect = PMA.J<Action<CMSListContent>>(CurrentWindow.ApplicationItem, BIN.N(188378), null);
				if (onSelect != null)
				{
					var itemId = WWA.ams(query[BIN.N(540168)]);
					if (itemId.HasValue)
					{
						var items = CurrentWindow.EOA as ReadOnlyCollection<CMSListContent>;
						if (items != null)
						{
							var item = items.FirstOrDefault(v => v.AMInternalId == itemId.Value);
							if (item != null)
							{
								YI.XJ(delegate()
									{ 
										onSelect(item);
									});
							}
						}
					}
				}
			}
			return NoContent;
		}
		private byte[] HandleClose(string path, string queryString)
		{
			CurrentWindow.UHA();
			return NoContent;
		}
		private byte[] HandleHideActivity(string path, string queryString)
		{
			if (CurrentWindow != null)
			{
				YI.XJ(HideActivity);
			}
			return NoContent;
		}
		private byte[] HandleShowActivity(string path, string queryString)
		{
			if (CurrentWindow != null)
			{
				YI.XJ(ShowActivity);
			}
			return NoContent;
		}
		private byte[] HandleLoadImage(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var callback = query[BIN.N(539724)];
				var imageType = query[BIN.N(82667)];
				var url = query[BIN.N(102010)];
				// On success the bitmap bytes from AKJ.G become a base64 data URL sent through the
				// value callback format; on failure the error text is wrapped in fixed strings and
				// sent through the JSON callback format.
				YWJ.PJ((View)((BM<XJJ>)CurrentWindow).HHA, url, (Drawable drawable) =>
					{
						var bitmapDrawable = drawable as BitmapDrawable;
						var data = AKJ.G(bitmapDrawable.Bitmap);
						var dataUrl = string.Format(BIN.N(112436), imageType, Convert.ToBase64String(data));

						CurrentWindow.Browser.OCA(string.Format(BIN.N(539843), callback, dataUrl), false, 1000);
					}, (string error) =>
					{
						CurrentWindow.Browser.OCA(string.Format(BIN.N(539770), callback, string.Concat(BIN.N(597878), error, BIN.N(597901))), false, 1000);
					}, CacheMode.None, default(System.Drawing.Size));
			}
			return NoContent;
		}
		private byte[] HandleCallWebservice(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				if (query.AllKeys.Contains(BIN.N(230009)))
				{
					var webserviceId = WWA.ams(query[BIN.N(230009)]);
					if (webserviceId.HasValue)
					{
						var webservice = GTA.ITA.X.EJ.Webservices.FirstOrDefault(v => v.WL == webserviceId.Value);
						if (webservice != null)
						{
							if (IsFeatureEnabled(BIN.N(539761)))
							{
								// A script evaluated in the browser returns parameter values as
								// JSON; each property whose name matches a parameter, ignoring
								// case, has its selected value passed to parameter.I.
								var script = string.Format(BIN.N(540193), webservice.ApplicationItem.VariableName);
								var parameters = CurrentWindow.Browser.OCA(script, true, 1000);
								AMA.J(parameters, (string json) =>
								{
									JObject values = JObject.Parse(json);
									if (values != null)
									{
										foreach (var property in values)
										{
											var parameter = webservice.WL.FirstOrDefault(p => string.Equals(p.Name, property.Key, StringComparison.OrdinalIgnoreCase));
											if (parameter != null)
											{
												var value = property.Value.SelectToken(BIN.N(136694)) as JValue;
												if (value != null)
												{
													parameter.I(value.Value, true);
												}
											}
										}
									}
								});
							}

							// Set to null first so the lambda can refer to itself; it unsubscribes
							// on its first run, so each request's handler fires once and handlers
							// do not pile up across requests.
							EventHandler<YRJ> completed = null;
							completed = (sender, e) =>
								{
									webservice.GA -= completed;
									if (query.AllKeys.Contains(BIN.N(539724)))
									{
										if (IsFeatureEnabled(BIN.N(539761))) {
											CurrentWindow.Browser.OCA(string.Format(BIN.N(539770), query[BIN.N(539724)], BIN.N(263345)), false, 1000);
										}
									}
								};
							webservice.GA += completed;

							// Runs after the handler is attached, so a completion raised during
							// the call still reaches it.
							webservice.WL(true); // execute webservice call
						}
					}
				}
			}
			return NoContent;
		}
		private byte[] HandleTakePicture(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				// Everything happens inside the permission callback; without full camera
				// permission nothing is done, and the picture reaches the page only through the
				// callback, never the null response.
				PermissionsManager.CheckPermission(Permissions.CameraJS, (PermissionsResult result) =>
				{
					if (result != null && result.AllGranted)
					{
						var camera = GTA.ITA.X.EJ.ScriptScope.GetVariable(BIN.N(229758)).Value as Pelvedor.Scripting.Camera;
						if (camera != null)
						{
							EventHandler<ResultEventArgs> completed = null;
							completed = (sender, e) =>
								{
									camera.TakePictureCompleted -= completed;

									var bitmap = e.Result as Android.Graphics.Bitmap;
									if (bitmap != null)
									{
										byte[] data = AndroidExtensions.V(bitmap, null, 100);
										string dataUrl = string.Format(BIN.N(597927), Convert.ToBase64String(data));

										if (query.AllKeys.Contains(BIN.N(539724)))
										{
											if (IsFeatureEnabled(BIN.N(539761)))
											{
												CurrentWindow.Browser.OCA(string.Format(BIN.N(539843), query[BIN.N(539724)], dataUrl), false, 1000);
											}
										}
									}
								};
							bool useGallery = false;
							if (query.AllKeys.Contains(BIN.N(597908)))
							{
								useGallery = WWA.Z(query[BIN.N(597908)]);
								// The gallery is used only on API level 19 or higher; earlier
								// devices always pass false.
								useGallery = useGallery && (int)Android.OS.Build.VERSION.SdkInt >= 19;
							}
							camera.TakePictureCompleted += completed;

							YI.XJ(() => camera.TakePicture(useGallery));
						}
					}
				}, null);
			}

			return null;
		}
		/// <summary>
		/// Evaluates the formatted expression in the browser, tests the returned string with AKJ.G
		/// and answers with a boolean plus, when false, a fixed message; a second script with the
		/// raw expression is evaluated afterwards in either case.
		/// </summary>
		private byte[] HandleVerify(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var expression = query[BIN.N(86026)];
				expression = CurrentWindow.Browser.OCA(string.Format(BIN.N(540310), expression), true, 1000);
				var result = new JObject();
				if (AKJ.G(expression))
				{
					result.Add(new JProperty(BIN.N(479708), new JValue(true)));
				}
				else
				{
					result.Add(new JProperty(BIN.N(479708), new JValue(false)));
					result.Add(new JProperty(BIN.N(91059), new JValue(BIN.N(540383))));
				}
				if (IsFeatureEnabled(BIN.N(539761))) {
					CurrentWindow.Browser.OCA(string.Format(BIN.N(539770), query[BIN.N(539724)], result.ToString()), false, 1000);
				}
			}

			CurrentWindow.Browser.OCA(string.Format(BIN.N(540450), query[BIN.N(86026)]), false, 1000);

			return new byte[0];
		}
		private byte[] HandleNotification(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				// Query text passes through CustomJSHost.ScriptText before it is placed into the
				// script run by RunScript.
				this.RunScript(string.Format(BIN.N(540539), CustomJSHost.ScriptText(query[BIN.N(102010)])), null);
			}
			return NoContent;
		}
		private byte[] HandleScriptAction(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				// Five query values, each passed through CustomJSHost.ScriptText, fill the action
				// script's placeholders.
				var script = string.Format(BIN.N(540596), CustomJSHost.ScriptText(query[BIN.N(85645)]), CustomJSHost.ScriptText(query[BIN.N(102010)]), CustomJSHost.ScriptText(query[BIN.N(540695)]), CustomJSHost.ScriptText(query[BIN.N(540708)]), CustomJSHost.ScriptText(query[BIN.N(540723)]));
				this.RunScript(script, null);
			}
			return NoContent;
		}
		private byte[] HandleScriptStart(string path, string queryString)
		{
			this.RunScript(BIN.N(540746), null);
			return NoContent;
		}
		private byte[] HandleScriptStop(string path, string queryString)
		{
			this.RunScript(BIN.N(540795), null);
			return NoContent;
		}
		private byte[] HandleShare(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				// Missing values become empty strings, so the share call always receives non-null
				// arguments; the Twitter variant passes only the first two, and the email variant
				// puts the recipient first.
				var first = query[BIN.N(112091)] ?? string.Empty;
				var second = query[BIN.N(85983)] ?? string.Empty;
				var third = query[BIN.N(86159)] ?? string.Empty;
				GTA.ITA.X.Share(first, second, third);
			}
			return NoContent;
		}
		private byte[] HandleShareFacebook(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var first = query[BIN.N(112091)] ?? string.Empty;
				var second = query[BIN.N(85983)] ?? string.Empty;
				var third = query[BIN.N(86159)] ?? string.Empty;
				GTA.ITA.X.ShareWithFacebook(first, second, third);
			}
			return NoContent;
		}
		private byte[] HandleShareTwitter(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var first = query[BIN.N(112091)] ?? string.Empty;
				var second = query[BIN.N(85983)] ?? string.Empty;
				GTA.ITA.X.ShareWithTwitter(first, second);
			}
			return NoContent;
		}
		private byte[] HandleShareEmail(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var recipient = query[BIN.N(141019)] ?? string.Empty;
				var first = query[BIN.N(112091)] ?? string.Empty;
				var second = query[BIN.N(85983)] ?? string.Empty;
				GTA.ITA.X.ShareWithEmail(recipient, first, second);
			}
			return NoContent;
		}
		private byte[] HandleSelectOption(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				// Options arrive as JSON array text and are converted to strings; the callback
				// reports the chosen index and the string at that index, and the response body is
				// null.
				var options = JArray.Parse(query[BIN.N(540842)]);
				if (options == null)
				{
					return null;
				}
				var values = options.Select(v => WWA.amu((v as JValue).Value)).ToArray();
				GTA.ITA.X.U(query[BIN.N(83940)], query[BIN.N(91059)], values, (int index) =>
					{
						var result = new JObject
						{
							new JProperty(BIN.N(561006), new JValue(index)),
							new JProperty(BIN.N(85414), new JValue(values[index]))
						};
						if (IsFeatureEnabled(BIN.N(539761))) {
							CurrentWindow.Browser.OCA(string.Format(BIN.N(539770), query[BIN.N(539724)], result.ToString()), false, 1000);
						}
					}, false);
			}
			return null;
		}
		private byte[] HandleLoaderResource(string path, string queryString)
		{ 
			// The resource handlers load one fixed resource through AWA.aml and run it through
			// ApplyPlaceholders, so served text carries the current user, device, item and
			// web-service scripts and the base URL.
			return Encoding.UTF8.GetBytes(this.ApplyPlaceholders(AWA.aml(BIN.N(540857))));
		}
		private byte[] HandleSourceResource(string path, string queryString)
		{
			return Encoding.UTF8.GetBytes(this.ApplyPlaceholders(AWA.aml(BIN.N(540940))));
		}
		private byte[] HandleExtraResource(string path, string queryString)
		{
			return Encoding.UTF8.GetBytes(this.ApplyPlaceholders(AWA.aml(BIN.N(541009))));
		}
		private byte[] HandleStyleResource(string path, string queryString)
		{
			return Encoding.UTF8.GetBytes(this.ApplyPlaceholders(AWA.aml(BIN.N(541080))));
		}
		/// <summary>
		/// Joins the core and extension resources with a newline and enables the callback feature,
		/// which then stays on until the next LoadPackage; a failure returns the empty body without
		/// enabling it.
		/// </summary>
		private byte[] HandleCoreScript(string path, string queryString)
		{
			try
			{
				var core = this.ApplyPlaceholders(AWA.aml(BIN.N(541153)));
				var extension = this.ApplyPlaceholders(AWA.aml(BIN.N(541222)));
				var script = string.Format(BIN.N(541305), core, global::System.Environment.NewLine, extension);
				EnableFeature(BIN.N(539761));
				return Encoding.UTF8.GetBytes(script);
			}
			catch (Exception)
			{
				return NoContent;
			}
		}
		private byte[] HandleThemeStyle(string path, string queryString) 
		{
			var style = AWA.aml(BIN.N(541324));
			if (style != null)
			{
				foreach (var key in themeColors.Keys)
				{
					var color = KWJ.W(((LG)CurrentWindow).HHA.Z(themeColors[key]).Trim());
					var placeholder = string.Format(BIN.N(541401), key);
					var className = key.ToLower();
					// The alpha is scaled to 0..1 and any comma becomes a dot: A=128 gives
					// 0.5019608, which a culture using comma decimals would print as 0,5019608.
					var value = string.Format(BIN.N(137573), color.R, color.G, color.B, (color.A / 255f).ToString().Replace(',', '.'));
					style = style.Replace(placeholder, string.Format(BIN.N(541436), className, value));
				}

				// The placeholder-filled style is then filled as a template from the window's
				// current item.
				var template = new BIA(style);
				if (template != null)
				{
					return Encoding.UTF8.GetBytes(template.CJ(((LG)CurrentWindow).HHA));
				}
			}
			return NoContent;
		}
		/// <summary>
		/// Creates a new ScriptEngine over the shared script scope for each call, parses the script
		/// and triggers ExecuteEvent with fixed names, passing completed through unchanged.
		/// </summary>
		private void RunScript(string script, Action completed = null)
		{ 
			YEA.J(BIN.N(479827), script);
			var engine = new ScriptEngine(GTA.ITA.X.EJ.ScriptScope);
			if (engine != null)
			{
				engine.ParseScript(script);
				engine.ExecuteEvent(BIN.N(494912), BIN.N(419184), completed, 0);
			}
		}
		/// <summary>
		/// Replaces five placeholders in turn; if any builder throws, the message goes to WDA.AJ
		/// and the original text comes back with no replacement at all.
		/// </summary>
		private string ApplyPlaceholders(string text)
		{ 
			try
			{ 
				return text.Replace(BIN.N(541646), this.GetUserScript()).Replace(BIN.N(541693), this.GetDeviceScript()).Replace(BIN.N(541744), this.GetItemScript()).Replace(BIN.N(541803), this.GetWebservicesScript()).Replace(BIN.N(541864), string.Format(BIN.N(541917), this.BaseUrl));
			}
			catch (Exception ex)
			{
				WDA.AJ(BIN.N(541958), new object[] { ex.Message });
			}
			return text;
		}
		/// <summary>
		/// Cached until LoadPackage resets it, but a null web-service list returns an empty string
		/// uncached. Only web services whose cd_ is true are written; one that throws is passed to
		/// WDA.R and skipped while the rest continue.
		/// </summary>
		private string GetWebservicesScript()
		{
			if (this.webservicesScript != null)
			{
				return this.webservicesScript;
			}
			var builder = new StringBuilder();
			var webservices = GTA.ITA.X.EJ.Webservices;
			if (webservices == null)
			{
				return string.Empty;
			}
			var visibleWebservices = webservices.Where(v => v.cd_).ToList();
			foreach (var webservice in visibleWebservices)
			{
				try
				{
					var definition = new JObject(new JProperty(BIN.N(261371), new JValue(webservice.WL)), new JProperty(BIN.N(85645), new JValue(webservice.ApplicationItem.VariableName)), new JProperty(BIN.N(541993), new JValue(webservice.ApplicationItem.Caption)), new JProperty(BIN.N(505116), new JValue(webservice.WL.ToString())))
					{
						new JProperty(BIN.N(542016), webservice.BodyContentType.ToString())
					};

					if (webservice.WL != null)
					{
						if (webservice.WL.Count > 0)
						{
							var parameters = new JObject();
							foreach (var parameter in webservice.WL)
							{
								// Duplicate parameter names keep the first parameter only.
								if (parameters.Property(parameter.Name) == null)
								{
									parameters.Add(new JProperty(parameter.Name, new JObject(new JProperty(BIN.N(261371), new JValue(parameter.Id)), new JProperty(BIN.N(82667), new JValue(parameter.DataType)), new JProperty(BIN.N(233605), new JValue(parameter.ParameterType.ToString())), new JProperty(BIN.N(542047), new JValue(parameter.IsRequired)), new JProperty(BIN.N(136694), new JValue(parameter.aku())))));
								}
							}
							definition.Add(new JProperty(BIN.N(228525), parameters));
						}
					}

					definition.Add(new JProperty(BIN.N(542068), new JValue(string.Format(BIN.N(542083), webservice.ApplicationItem.VariableName))));
					AMA.J(builder, BIN.N(542279), new object[] { webservice.ApplicationItem.VariableName, definition.ToString().Replace(BIN.N(542352), string.Empty).Replace(BIN.N(542375), string.Empty) });
				}
				catch (Exception ex)
				{
					WDA.R(ex);
				}
			}

			return this.webservicesScript = builder.ToString();
		}
		private string GetUserScript()
		{
			if (this.userScript != null)
			{
				return this.userScript;
			}

			var user = GTA.ITA.X.EJ.ApplicationUserInstance;
			if (user == null)
			{
				return string.Empty;
			}
			// The hash combines AMA.J of the account id and of the application id through REA.J;
			// with no user nothing is cached and the empty string is returned.
			var userHash = REA.J(new int[] { AMA.J(user.AccountId), AMA.J(GTA.ITA.X.EJ.Id) });
			
			var json = new JObject(new JProperty(BIN.N(106637), new JValue(userHash.ToString())), new JProperty(BIN.N(85645), new JValue(user.FullName)), new JProperty(BIN.N(83445), new JValue(user.EmailAddress)), new JProperty(BIN.N(542400), new JValue(user.Level.ToString())), new JProperty(BIN.N(83530), new JValue(user.PhoneNumber)));
			return this.userScript = string.Format(BIN.N(542409), json.ToString());
		}
		/// <summary>
		/// Not cached, so each ApplyPlaceholders call rebuilds it; its hash uses user.Id, whereas
		/// GetUserScript uses AccountId, and stays empty without a user.
		/// </summary>
		private string GetDeviceScript()
		{ 
			var platformName = QDA.PlatformName;
			var model = QDA.Model;
			var userHash = string.Empty;
			var user = GTA.ITA.X.EJ.ApplicationUserInstance;
			if (user != null)
			{
				userHash = REA.J(new int[] { AMA.J(user.Id), AMA.J(GTA.ITA.X.EJ.Id) }).ToString();
			}
			var json = new JObject(new JProperty(BIN.N(245627), new JValue(QDA.PlatformOS)), new JProperty(BIN.N(242487), new JValue(platformName)), new JProperty(BIN.N(542462), new JValue(model)), new JProperty(BIN.N(106637), new JValue(userHash)), new JProperty(BIN.N(242716), new JValue(QDA.FJ(BIN.N(242716), string.Empty))));
			return string.Format(BIN.N(542473), json.ToString());
		}
		private string GetItemScript()
		{
			if (this.itemScript != null)
			{
				return this.itemScript;
			}
			// Requires the window's application item to have a Parent, whose Id is written into
			// the JSON.
			var json = new JObject(new JProperty(BIN.N(261371), new JValue(CurrentWindow.ApplicationItem.Id)), new JProperty(BIN.N(542534), new JValue(CurrentWindow.ApplicationItem.Parent.Id)), new JProperty(BIN.N(542555), new JValue(GTA.ITA.X.EJ.Id)), new JProperty(BIN.N(542586), new JValue(GTA.IJ(CurrentWindow.ApplicationItem.Image, -1, null, false))), new JProperty(BIN.N(542599), new JValue(CurrentWindow.ApplicationItem.Caption)), new JProperty(BIN.N(542618), new JValue(GTA.MitaDex.ApiUrl)), new JProperty(BIN.N(542635), new JValue(TCA.O)));
            
			var customBlock = this.FindCustomBlock(CurrentWindow.ApplicationItem);
			if (customBlock != null)
			{
				json.Add(new JProperty(BIN.N(542656), new JValue(customBlock.Id)));
			}
			// Each custom property from this XML becomes a JSON property named after its key with
			// spaces turned into underscores, e.g. "Max Items" becomes "Max_Items".
			var propertiesXml = CurrentWindow.ApplicationItem[BIN.N(486783)] as string;
			if (WWA.amu(propertiesXml).Length > 0)
			{
				var serializer = new System.Xml.Serialization.XmlSerializer(typeof(CustomJSPropertiesInfo));
				using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(propertiesXml)))
				using (var reader = new System.Xml.XmlTextReader(stream))
				{
					// A null XmlResolver keeps the reader from fetching external entities or DTDs
					// referenced by the XML.
					reader.XmlResolver = null;
					CustomJSPropertiesInfo properties = null;
					try
					{
						properties = serializer.Deserialize(reader) as CustomJSPropertiesInfo;
					}
					catch (Exception ex)
					{
						// A malformed document is reported through WDA.X and its properties are
						// skipped.
						WDA.X(BIN.N(542683), new object[] { ex.ToString() });
					}
					if (properties != null)
					{
						foreach (var property in properties.Values)
						{
							var template = new BIA(property.DefaultValue);
							// The default value is itself a template filled from
							// CurrentWindow.XOA; it is used whenever Value is null or empty.
							property.DefaultValue = template.CJ(CurrentWindow.XOA);
                            Func<object, object> convert = v => WWA.amu(v);
							if (this.propertyConverters.ContainsKey(property.Type))
							{
								convert = this.propertyConverters[property.Type];
							}
							json.Add(new JProperty(property.Key.Replace(' ', '_'), new JValue(string.IsNullOrEmpty(property.Value) ? convert(property.DefaultValue) : convert(property.Value))));
						}
					}
				}
			}
			return this.itemScript = string.Format(BIN.N(542784), json.ToString());
		}
		/// <summary>
		/// Serializes an anonymous object, so CreateError(0, "timeout") gives {"J":0,"N":"timeout"}
		/// and a null message gives "N":null.
		/// </summary>
		private string CreateError(int code, string message = null)
		{
			var error = new
			{
				J = code,
				N = message
			};
			return JsonConvert.SerializeObject(error);
		}
		private byte[] ToBytes(string text)
		{
			return Encoding.UTF8.GetBytes(text);
		}
		internal byte[] HandleLocation(string path, string queryString)
		{
			var locationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<FIJ>();
			if (locationService != null)
			{
				// Resolves FIJ on each request; the text carries the current UTC time as a file
				// time (100-nanosecond ticks since 1601) plus latitude and longitude.
				return this.ToBytes(string.Format(BIN.N(542894), DateTime.UtcNow.ToFileTimeUtc(), locationService.MyLocation.Latitude, locationService.MyLocation.Longitude));
			}

			return NoContent;
		}
		private byte[] HandleOpenUrl(string path, string queryString)
		{
			// The whole URL-decoded query string is the target passed to the browser's ICA through
			// YI.XJ; path is ignored.
			YI.XJ(() => CurrentWindow.Browser.ICA(HttpUtility.UrlDecode(queryString)));
			return NoContent;
		}
		private byte[] HandleUpdate(string path, string queryString)
		{
			// Forces contentLoader.HHA for the current package only when the query string contains
			// the marker text.
			if (queryString.Contains(BIN.N(543204)))
			{
				contentLoader.HHA(PackageId, true);
			}
			return NoContent;
		}
		internal byte[] HandleIndex(string path, string queryString)
		{
			// The style template is served unless the application item's flag is true, in which
			// case the body is empty.
			return Encoding.UTF8.GetBytes(!WWA.Z(CurrentWindow.ApplicationItem[BIN.N(543219)]) ? styleTemplate.CJ(null) : string.Empty);
		}
		internal byte[] HandleData(string path, string queryString)
		{
			var webserviceDetails = new List<string>();
			GTA.MitaDex.NA.ake(CurrentWindow.ApplicationItem.Id).ForEach(v =>
				{
					// A detail that fails to serialize is reported and left out, so the join holds
					// only successful entries.
					try
					{
						webserviceDetails.Add(JsonConvert.SerializeObject(v));
					}
					catch (Exception ex)
					{
						WDA.AJ(BIN.N(597980), new object[] { v.Name, ex.Message });
					}
				});

			var details = string.Join(BIN.N(133534), webserviceDetails.Where(v => !string.IsNullOrEmpty(v)));
			if (string.IsNullOrEmpty(details))
			{
				details = BIN.N(492994);
			}

			var record = new FDA();
			var reservedFields = new string[] {
				BIN.N(184790),
				BIN.N(152683),
				BIN.N(184817),
				BIN.N(184838),
				BIN.N(184859),
				BIN.N(184878),
				BIN.N(184897)
			};

			CMSListContent item = ((LG)CurrentWindow).HHA;
			if (item != null)
			{
				WJA list;
				// The list lookup runs under a lock on CmsData.
				lock (GTA.MitaDex.NA.CmsData)
				{
					list = GTA.MitaDex.NA.CmsData.C(item.CMSListId);
				}
				if (list != null)
				{
					// Visible, non-reserved fields are copied under their declared names; without
					// a list, non-empty string extra fields are copied with lower-cased keys
					// instead.
					foreach (var field in ((RPA<CMSListContent>)list).LJ)
					{
						if (field.IsVisible)
						{
							if (!reservedFields.Contains(field.Name, StringComparer.OrdinalIgnoreCase))
							{
								record[field.Name] = WWA.amu(UUA.Z<CMSListContent>(item, field));
							}
						}
					}
				}
				else
				{
					foreach (var extra in ((LG)CurrentWindow).HHA.ExtraFields)
					{
						if (reservedFields.Contains(extra.Key, StringComparer.OrdinalIgnoreCase))
						{
							continue;
						}
						if (!(extra.Value is string))
						{
							continue;
						}
						if (string.IsNullOrEmpty(extra.Value as string))
						{
							continue;
						}
						record[extra.Key.ToLowerInvariant()] = extra.Value as string;
					}
				}
			}

			var recordJson = JsonConvert.SerializeObject(record);
			if (string.IsNullOrEmpty(recordJson))
			{
				recordJson = BIN.N(263345);
			}
			var emptyJson = BIN.N(263345);
			var customProperties = CurrentWindow.ApplicationItem[BIN.N(486783)] as string;
			var propertiesInfo = WSA.J<CustomJSPropertiesInfo>(customProperties);
			if (propertiesInfo != null)
			{
				// Parsed properties become a key-to-value object where a null Value falls back to
				// DefaultValue; otherwise the raw text is used, and empty text becomes the
				// fallback value.
				customProperties = JsonConvert.SerializeObject(propertiesInfo.Values.ToDictionary(v => v.Key, v => v.Value ?? v.DefaultValue));
			}
			if (string.IsNullOrEmpty(customProperties))
			{
				customProperties = BIN.N(263345);
			}
			var values = new FDA().N(BIN.N(543279), details).N(BIN.N(543294), recordJson).N(BIN.N(256649), emptyJson).N(BIN.N(543311), customProperties).N(BIN.N(242661), TCA.O);
			return Encoding.UTF8.GetBytes(this.dataTemplate.CJ(values) + this.scriptTemplate.CJ(this));
		}
		private string FormatPage(string template, string title, string message)
		{
			// Using the error template also reports the message through WDA.AJ; null title or
			// message become empty strings.
			if (template.Equals(BIN.N(538302), StringComparison.OrdinalIgnoreCase))
			{
				WDA.AJ(BIN.N(543332), new object[] { message });
			}
			return template.Replace(BIN.N(543369), title ?? string.Empty).Replace(BIN.N(543388), message ?? string.Empty);
		}
		internal string Evaluate(string script)
		{
			var result = string.Empty;
			// Returns whatever result holds when YI.XJ returns: empty if the delegate has not run
			// yet, a CreateError JSON with code 0 if evaluation threw.
			YI.XJ(delegate()
				{
					try
					{
						result = CurrentWindow.Browser.OCA(string.Format(BIN.N(598021), script), false, 1000);
					}
					catch (Exception ex)
					{
						WDA.PJ(BIN.N(598140), new object[] { ex.Message });
						result = CreateError(0, ex.Message);
					}
				});
			return result;

		}
		internal void CheckForUpdates(bool force = false)
		{
			contentLoader.HHA(PackageId, force);
		}
		internal void UpdatePackage(string key, string value)
		{
			contentLoader.HHA(PackageId, key, value);
		}

		private void OnPackageUpdated(object sender, EventArgs e)
		{
			// Saving PackageDate under PackageDateKey gives AA(OFJ) the stored date it compares on
			// the next start before deciding whether to force an update.
			var date = PackageDate;
			if (date.HasValue)
			{
				GTA.ITA.X.JJ(PackageDateKey, PackageDate.Value);
			}
			YI.XJ(ReloadCurrentPackage);
		}
		private void OnPackageFailed(object sender, EventArgs e)
		{
			YI.XJ(ShowErrorPage);
		}
		private void InstallPackage()
		{
			// Queued by AA(OFJ) through YI.XJ when the initial call returned data.
			contentLoader.ZGA(PackageId);
		}
		private void ReloadCurrentPackage()
		{
			ReloadPackage(PackageId); 
		}
		private void ShowErrorPage()
		{
			if (CurrentWindow.Browser != null)
			{
				CurrentWindow.Browser.KCA(FormatPage(BIN.N(538302), TCA.O[BIN.N(278891)], TCA.O[BIN.N(543411)]), null);
			}
		}

		private void HideActivity()
		{ 
			this.CurrentWindow.HideActivityIndicator();
		}

		private void ShowActivity()
		{
			this.CurrentWindow.ShowActivityIndicator(null);
		}
	}
}
