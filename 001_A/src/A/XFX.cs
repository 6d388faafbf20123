/*
 * Shows a selectable list built from a model resolved through the service locator, and defines
 * feeds that load lists of posts as JSON, plus a merger that combines them. XFX turns each model
 * entry into a CMSListContent and keeps one selected id, which cells draw as a subscript icon. It
 * hands the chosen entry to the model, later rebuilds the list, and closes itself once the shown
 * entry's flagged field tests true. VFX and LFX each build one OAuth-signed GET request when
 * constructed and parse the fetched text into a result cached under a lock, raising DSX on success
 * or CSX on failure. YFX listens to several LFX feeds and, once none is busy, unions their cached
 * posts, filters them by tag and sorts them by D, descending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;

using Newtonsoft.Json;

namespace A
{
	/// <summary>
	/// Selection state is an id string rather than a cell reference, because cells are redrawn and
	/// rebuilt while the selection must survive a reload.
	/// </summary>
	sealed class XFX : FF<CMSListContent, LinearLayout, EP<CMSListContent>>
	{
		/// <summary>
		/// Read by IMG and DWG, so MMG must have assigned it before the list is filled.
		/// </summary>
		private		URX			model;

		/// <summary>
		/// An empty string means nothing is selected. XKG calls Equals on it, so it must already be
		/// set by IMG before any tap arrives.
		/// </summary>
		private		string		selectedId;
		/// <summary>
		/// The last cell drawn with the icon, kept so XKG can clear that cell's icon when the
		/// selection moves elsewhere.
		/// </summary>
		private		EP<CMSListContent>	selectedCell;
		/// <summary>
		/// The id last handed to the model through PRG. While it is empty, DWG never closes the
		/// screen.
		/// </summary>
		private		string		shownId;
		private		DWButton	showButton;
		private		DWButton	closeButton;

		/// <summary>
		/// Non-null only while a refresh is pending, so repeated Show taps schedule a single
		/// refresh.
		/// </summary>
		private		XJG			refreshTimer;
		
		/// <summary>
		/// Points at the open instance from the end of IMG until the screen closes, through either
		/// the Close button or DWG.
		/// </summary>
		public	static	XFX		LSX;

		public XFX() : base(2130903153, 2131427447, 2130903093, 2130903069, 2131427445)
		{
		}

		/// <summary>
		/// Used by the Android runtime when it wraps an existing Java object.
		/// </summary>
		public XFX(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
		{
		}
		
		protected override void MMG()
		{
			base.MMG();
			model = Pelvedor.IoC.ServiceLocator.Default.Resolve<URX>();
			// ZKG and NHG cast every cell to CP, which relies on this cell type.
			FT = typeof(CP);
			CellLayout = 2130903163;
		}

		protected override void IMG()  
		{
			base.IMG();
			shownId = string.Empty;
			// Each entry becomes one row, and the key QRM.X(212545) carries the entry's T. That
			// key is the id compared by every selection check in the class.
			List<CMSListContent> items = model.XVG.ConvertAll(
									v => new CMSListContent
										{
											Name = v.V.Z(RAG.I[QRM.X(212558)]), ImageId = v.W, Lat = v.H, Long = v.I,
											[QRM.X(212573)] = v.R, [QRM.X(212592)] = v.Y,
											[QRM.X(212609)] = v.C, [QRM.X(212545)] = v.T
										});
			HHG(items);
			// With exactly one row, that row is preselected so Show works without a tap.
			selectedId = items.Count == 1
				? items[0][QRM.X(212545)].amv()
				: string.Empty;

			#region button

			showButton = null;
			showButton = new DWButton(((KE)this).YWG, ApplicationItem.Style)
			{
				LayoutParameters = new
					LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
					LinearLayout.LayoutParams.WrapContent),
				Text = RAG.I[QRM.X(181257)]
			};
			// Show passes the selection to the model. Close tears the screen down.
			showButton.EB += OnShowClicked;
			closeButton = new DWButton(((KE)this).YWG, ApplicationItem.Style)
			{
				LayoutParameters = new
					LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
					LinearLayout.LayoutParams.WrapContent),
				Text = RAG.I[QRM.X(110797)]
			};
			closeButton.EB += OnCloseClicked;

			((KE)this).YWG<LinearLayout>(2131427455)
				.Y(showButton, closeButton);

			#endregion
			LSX = this;
		}

		/// <summary>
		/// Finds the entry whose T equals selectedId. A match records shownId and passes the entry
		/// to PRG, and CHG runs in either case. A refresh is then scheduled through IJG.D with
		/// 2500, unless one is already pending.
		/// </summary>
		private void ShowSelected()
		{
			ONG selected = model.XVG.FirstOrDefault(v => v.T == selectedId);
			if (selected != null)
			{
				shownId = selected.T;
				model.PRG(selected);
			}
			CHG();
			if (refreshTimer == null)
			{
				refreshTimer = IJG.D(2500, OnRefreshTimer);
			}
		}

		private void OnShowClicked(object sender, EventArgs args)
		{
			ShowSelected();
		}

		/// <summary>
		/// LSX is cleared before LMG runs. The model must also implement HVX for the FWG call to
		/// reach it.
		/// </summary>
		private void OnCloseClicked(object sender, EventArgs args)
		{
			LSX = null;
			LMG();
			(model as HVX).FWG();
		}

		private void OnRefreshTimer()
		{
			// Clearing the field first lets the next ShowSelected schedule a new refresh. DWG
			// itself is posted through BV.PX.
			refreshTimer = null;
			BV.PX(DWG);
		}

		/// <summary>
		/// Rebuilds the rows with the same mapping as IMG, then checks whether the shown entry has
		/// finished. Example: if shownId is "7" and the new row with id "7" has a field
		/// QRM.X(212609) whose C() is true, shownId is cleared, LSX set to null, LMG run and FWG
		/// called.
		/// </summary>
		public void DWG()
		{
			List<CMSListContent> items = model.XVG.ConvertAll(
									v => new CMSListContent
										{
											Name = v.V.Z(RAG.I[QRM.X(212558)]), ImageId = v.W, Lat = v.H, Long = v.I,
											[QRM.X(212573)] = v.R, [QRM.X(212592)] = v.Y,
											[QRM.X(212609)] = v.C, [QRM.X(212545)] = v.T
										});
			if (items.Count == 1)
			{
				selectedId = items[0][QRM.X(212545)].amv();
			}

			WHG();
			HHG(items);
			if (!string.IsNullOrEmpty(shownId))
			{
				if (items.FirstOrDefault(v => v[QRM.X(212545)].amv() == shownId && v[QRM.X(212609)].C()) != null)
				{
					shownId = string.Empty;
					LSX = null;
					LMG();
					(model as HVX).FWG();
				}
			}
		}

		protected override void XKG(EP<CMSListContent> cell)
		{
			base.XKG(cell);
			CMSListContent item = cell.DataObject;
			string id = item[QRM.X(212545)].amv();
			// A tap toggles the selection. With selectedId "3", tapping id "3" clears it, while
			// tapping "5" selects "5" and the old cell is redrawn without its icon.
			bool isSelected = selectedId.Equals(id);
			EP<CMSListContent> previousCell = selectedCell;
			if (isSelected)
			{
				selectedId = string.Empty;
			}
			else
			{
				selectedId = id;
			}
			// Redraws the previously selected cell and the tapped cell, passing position 0, so
			// their selection icons follow selectedId.
			if (previousCell != null && previousCell != cell)
			{
				ZKG(0, previousCell, previousCell.DataObject);
			}
			ZKG(0, cell, cell.DataObject);
			// Without a Show button, a tap shows the entry at once.
			if (showButton == null)
			{
				ShowSelected();
			}
		}

		protected override void ZKG(int position, EP<CMSListContent> cell, CMSListContent item)
		{
			base.ZKG(position, cell, item);
			CP photoCell = cell as CP;
			string id = cell.DataObject[QRM.X(212545)].amv();
			// Cells without the subscript view get no icon and never become selectedCell.
			DWImageView subscript = photoCell.YWG.AX<DWImageView>(
				QRM.X(123470));
			if (subscript != null)
			{
				bool isSelected = selectedId == id;
				if (isSelected)
				{
					selectedCell = cell;
				}
				Drawable icon = isSelected
					? AIX.H(ApplicationItem.Style, 2130837605,
						(int) ApplicationItem.Style.SubscriptColor)
					: null;
				subscript.SetImageDrawable(icon);
			}
		}

		protected override void NHG(EP<CMSListContent> cell)
		{
			CP photoCell = cell as CP;
			// The null-conditional skips any cell that is not a CP.
			photoCell?.YWG(this[QRM.X(85249)]);
			base.NHG(cell);
		}

	}

	/// <summary>
	/// Search feed: fetching runs on the calling thread, and the parsed text fills the cached
	/// result.
	/// </summary>
	[SZX(AllMembers = true)]
	sealed class VFX : RFX<string>, KFX
	{
		private		TwitterHashObject	result;
		private		object				syncRoot;
		private		bool				isLoading;

		public VFX(string phrase, int count = 40)
		{
			syncRoot = new object();
			// Removes every copy of the marker QRM.X(140639) and trims leading and trailing
			// commas. One more substring is replaced before URL-encoding, so the encoded phrase is
			// used in both the URL and the cache key.
			string cleaned = phrase.Replace(QRM.X(140639), string.Empty)
						.Trim(',');
			SearchPhrase = HttpUtility.UrlEncode(cleaned.Replace(QRM.X(133593), QRM.X(212919)));
			isLoading				= false;
			ResultsPerPage			= count;
			BuildRequest();
		}

		/// <summary>
		/// Takes the current tokens from LFX.YWG. The prepared request is only a source of signed
		/// credentials and headers, which are copied into FQX under a key built from the phrase's
		/// hash plus a fixed suffix.
		/// </summary>
		private void BuildRequest()
		{
			OAuthTokens tokens		= LFX.YWG();
			string url				= string.Format(LFX.HJX + QRM.X(212802),
										SearchPhrase, ResultsPerPage);
			TwitterWebRequestBuilder builder = new TwitterWebRequestBuilder(new Uri(url),
										HTTPVerb.GET, tokens, string.Empty);
			var webRequest			= builder.PrepareRequest();
			Request					= new FQX(url,
											SearchPhrase.GetHashCode().ToString() + QRM.X(212835),
											QRM.X(212846), webRequest.Credentials as NetworkCredential,
											webRequest.Headers);
		}


		public string SearchPhrase { get; private set; }
		public int ResultsPerPage { get; private set; }

		public FQX Request { get; private set; }


		public TwitterHashObject YWG
		{
			get
			{
				// BY runs while this lock is held. ParseResponse takes syncRoot again on the same
				// thread, which Monitor allows because it is reentrant.
				lock (syncRoot)
				{
					if (result == null)
					{
						BY();
					}
				}

				lock (syncRoot)
				{
					return result;
				}
			}
		}

		/// <summary>
		/// Returns an empty list while no result is cached.
		/// </summary>
		public List<GFX> OEG() => YWG?.Results.Cast<GFX>().ToList() ?? new List<GFX>();

		public event IFX DSX;

		public event HFX CSX;

		/// <summary>
		/// Metot maksimum 30 saniye işleyecek ve geri dönüş yapacaktır.
		/// </summary>
		public void NIG()
		{
			// Forces a reload, waits 600 first, then polls isLoading every 50 until it clears or
			// 30 seconds from the start have passed. This blocks the caller.
			BY(true);
			DateTime start = DateTime.Now;
			Thread.Sleep(600);
			while (DateTime.Now < start.AddSeconds(30) && isLoading)
			{
				Thread.Sleep(50);
			}
		}

		public void BY(bool force = false)
		{
			OSG.XX(QRM.X(212875), force);
			isLoading = true;
			// The fetch result is parsed on this thread as soon as it returns. Request failures go
			// to OnRequestFailed.
			ParseResponse(AGX.XQ.C(SearchPhrase.GetHashCode().ToString(), Request, this, force, OnRequestFailed));
		}

		/// <summary>
		/// Empty text, or text that deserializes to null, keeps the previous result and raises
		/// nothing. The busy flag is cleared on every path.
		/// </summary>
		private void ParseResponse(string json)
		{
			if (!string.IsNullOrEmpty(json))
			{
				TwitterHashObject parsed = JsonConvert.DeserializeObject<TwitterHashObject>(json);
				if (parsed != null)
				{
					lock (syncRoot)
					{
						result = parsed;
					}

					if (DSX != null)
					{
						// The busy flag is cleared before the listener is called.
						isLoading = false;
						DSX(this);
					}
				}
			}
			isLoading = false;
		}

		/// <summary>
		/// Bu metot çalıştığında Stream içeriği gelen değerle dolacaktır
		/// </summary>
		public void BEG(string json)		// Synchronous
		{
			// Parses the caller's JSON through the same path as a fetch, reporting parse errors
			// through OnParseFailed.
			OSG.XX(QRM.X(212890));
			isLoading = false;
			ParseResponse(AGX.XQ.C(json, OnParseFailed));
		}

		private void OnRequestFailed(object error, SQX request)
		{
			// Clears the busy flag so waiting NIG loops end, then forwards the error together with
			// the failed request.
			isLoading = false;
			if (CSX != null)
			{
				CSX(this, error, request);
			}
		}

		private void OnParseFailed(object error)
		{
			if (CSX != null) 
			{
				// There is no request to report for a parse error, so null is passed.
				CSX(this, error, null);
			}
		}
	}

	/// <summary>
	/// Timeline feed for one user. BY loads on a background thread, and YFX reads the result
	/// through IsBusy and DWG.
	/// </summary>
	[SZX(AllMembers = true)]
	sealed class LFX : RFX<string>, KFX
    {
		private List<Tweet>	tweets;
		private object		syncRoot;
		private bool		isLoading;

		public LFX(string username, int count = 40)
		{
			syncRoot				= new object();
			isLoading				= false;
			Username				= username;
			Request					= BuildRequest(count);
		}

		#region Ayarlanan Statik Değişkenler

		internal		static		readonly		string		SSX			= "YOUR_TWITTER_CONSUMER_KEY";
		internal		static		readonly		string		JSX			= "YOUR_TWITTER_CONSUMER_SECRET";
		internal		static		readonly		string		FSX			= "YOUR_TWITTER_ACCESS_TOKEN";
		internal		static		readonly		string		USX			= "YOUR_TWITTER_ACCESS_TOKEN_SECRET";
		internal		static		readonly		string		QSX			= QRM.X(213605);
		internal		static		readonly		string		PSX			= QRM.X(213682);
		
		internal		static		readonly		string		NSX			= QRM.X(213769);
		
		internal		static		readonly		string		ZJX			= QRM.X(213848);
		
		internal		static		readonly		string		XJX			= QRM.X(213933);
		internal		static		readonly		string		GJX			= QRM.X(213990);

		internal		static		readonly		string		MJX			= string.Format(QRM.X(214045), XJX);
		internal		static		readonly		string		IJX			= string.Format(QRM.X(214106), XJX);
		internal		static		readonly		string		HJX			= string.Format(QRM.X(214159), XJX);

		#endregion

		/// <summary>
		/// Starts from the built-in values, then looks for the settings child whose Widget is
		/// ZAG.I. Any exception during that lookup keeps the built-in values. Each pair (access,
		/// consumer) is replaced only when both of its values are non-empty. Example: an access
		/// token with an empty secret leaves both access values unchanged.
		/// </summary>
		public static OAuthTokens YWG()
		{
			OAuthTokens tokens		= new OAuthTokens
										{
											AccessToken = FSX,
											AccessTokenSecret = USX, ConsumerKey = SSX,
											ConsumerSecret = JSX
										};
			LZG settings			= null;
			try
			{
				settings = PCG.MitaDex.MG.VisualRoot.Children.FirstOrDefault(v => v.Widget == ZAG.I);
			}
			catch
			{
			}
			if (settings != null)
			{
				if (!string.IsNullOrEmpty(settings[QRM.X(212936)]))
				{
					if (!string.IsNullOrEmpty(settings[QRM.X(212973)]))
					{
						tokens.AccessToken = settings[QRM.X(212936)].Trim();
						tokens.AccessTokenSecret = settings[QRM.X(212973)].Trim();
					}
				}
			}
			if (settings != null)
			{
				if (!string.IsNullOrEmpty(settings[QRM.X(213022)]))
				{
					if (!string.IsNullOrEmpty(settings[QRM.X(213059)]))
					{
						tokens.ConsumerKey = settings[QRM.X(213022)].Trim();
						tokens.ConsumerSecret = settings[QRM.X(213059)].Trim();
					}
				}
			}

			return tokens;
		}

		private FQX BuildRequest(int count = 40)
		{
			// Uses the same cache-key suffix as VFX, keyed by the hash of Username.
			string url = string.Format(MJX + QRM.X(213108),
				Username.U(), count);
			TwitterWebRequestBuilder builder = new TwitterWebRequestBuilder(new Uri(url), HTTPVerb.GET,
				YWG(), string.Empty);
			var webRequest			= builder.PrepareRequest();
			return new FQX(url, Username.GetHashCode().ToString() + QRM.X(212835),
				QRM.X(213254), webRequest.Credentials as NetworkCredential,
				webRequest.Headers);
		}


		public string Username { get; set; }

		/// <summary>
		/// Built once in the constructor, so assigning Username later does not change the URL.
		/// </summary>
		public FQX Request { get; private set; }


		/// <summary>
		/// BY here only starts a thread, so this getter can return null before that thread has
		/// stored a list.
		/// </summary>
		public List<Tweet> Tweets
		{
			get
			{
				lock (syncRoot)
				{
					if (tweets == null)
					{
						BY();
					}
				}

				lock (syncRoot)
				{
					return tweets;
				}
			}
		}

		public List<GFX> OEG() => Tweets?.Cast<GFX>().ToList() ?? new List<GFX>();


		/// <summary>
		/// YFX.Merge reads this to wait until every feed has settled.
		/// </summary>
		public bool IsBusy { get { return isLoading; } }

		/// <summary>
		/// Stream'den eğer senkron olarak veri var ise getirir
		/// </summary>
		public List<Tweet> DWG
		{
			// Returns the cache without starting a load, so merging never triggers new fetches.
			get
			{
				lock (syncRoot)
				{
					return tweets;
				}
			}
		}

		public event IFX DSX;

		public event HFX CSX;

		/// <summary>
		/// Bu metot çağırıldığı anda işletim yapılmıyorsa Stream içeriğini güncelleyecek.
		/// Metot maksimum 30 saniye işleyecek ve geri dönüş yapacaktır.
		/// </summary>
		public void NIG()
		{
			// BY returns at once when a load is already running. In that case this call just waits
			// for the current load.
			BY(true);
			DateTime start = DateTime.Now;
			Thread.Sleep(600);
			while (DateTime.Now < start.AddSeconds(30) && isLoading)
			{
				Thread.Sleep(50);
			}
		}

		public void BY(bool force = false)
		{
			// Guards against parallel loads of the same feed.
			if (isLoading)
			{
				return;
			}

			isLoading = true;
			new Thread(() => ParseResponse(VGX.XQ.C(Username.GetHashCode().ToString(), Request,
				this, force, (error, failedRequest) =>
				{
					// Clears the busy flag before logging the failed URL and raising CSX, so the
					// merger sees this feed as settled.
					isLoading = false;
					OSG.XX(QRM.X(593810), failedRequest.Url, error);
					if (CSX != null)
					{
						CSX(this, error, failedRequest);
					}
				}))).Start();
		}

		private void ParseResponse(string json)
		{
			if (!string.IsNullOrEmpty(json))
			{
				// A null list from deserialization is reported through CSX with the stored
				// Request, but only when a listener exists.
				List<Tweet> parsed	= JsonConvert.DeserializeObject<List<Tweet>>(json);
				if (parsed != null)
				{
					lock (syncRoot)
					{
						tweets		= parsed;
					}

					// The busy flag is cleared before the listener is called. Once it is cleared,
					// waiting loops and the merger can go on.
					if (DSX != null)
					{
						isLoading = false;
						DSX(this);
						return;
					}
				}
				else
				{
					if (CSX != null)
					{
						isLoading = false;
						CSX(this, null, Request);
					}
				}
			}
			isLoading = false;
		}

		/// <summary>
		/// Bu metot çalıştığında Stream içeriği gelen değerle dolacaktır
		/// </summary>
		public void BEG(string json)		// Synchronous
		{
			// Events raised from here fire on the calling thread, not a background one.
			isLoading = false;
			ParseResponse(VGX.XQ.C(json, OnParseFailed));
		}

		private void OnParseFailed(object error)
		{
			if (CSX != null)
			{
				CSX(this, error, null);
			}
		}
	}

    /// <summary>
    /// Combines several user feeds into one list. Each feed's success or failure triggers a merge
    /// attempt.
    /// </summary>
    [SZX(AllMembers = true)]
	sealed class YFX : KFX
	{
		private	string[]	tags;

		private		List<GFX>	items;

		private		List<LFX>	streams;

		public YFX(string[] usernames, string[] tagList, int count = 25)
		{
			tags				= tagList;
			// Each username gets its own LFX, with a default count of 25 rather than the feed's
			// own default of 40.
			streams				= usernames.Select(
				name => new LFX(name, count)).ToList();
			foreach (LFX stream in streams)
			{
				stream.DSX		+= OnStreamLoaded;
				stream.CSX		+= OnStreamFailed;
			}
		}

		public List<GFX> YWG
		{
			get
			{
				// BY only starts background loads, so the first read can still return null.
				if (items == null)
				{
					BY();
				}
				return items;
			}
		}

		public       List<GFX> OEG()            => YWG;

		public void OnStreamLoaded(KFX stream)
		{
			Merge(false, null, null);
		}

		public void OnStreamFailed(KFX stream, object error, SQX request)
		{
			Merge(true, error, request);
		}

		/// <summary>
		/// Synchronized locks on this instance, so merges triggered from different feed threads run
		/// one at a time. While any feed is still busy the merge returns early, so only the last
		/// feed to settle builds the list.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Merge(bool failed, object error, SQX request)
		{
			if (failed)
			{
				string message	= (error as Exception)?.Message;
				if (message == QRM.X(113548))
				{
					OSG.GX(QRM.X(214202));
				}
				else
				{
					OSG.Q(string.Format(QRM.X(214269), message));
				}
			}

			if (streams.FirstOrDefault(s => s.IsBusy) != null)
			{
				return;
			}
			
			List<GFX> merged	= new List<GFX>();
			foreach (LFX stream in streams)
			{
				if (stream.DWG != null)
				{
					var cached	= stream.DWG;
					// Keeps posts whose Text contains any tag followed by the marker VFX strips,
					// compared case-insensitively. With no tags, every post is kept.
					var tagged	= cached.Where(t => !string.IsNullOrEmpty(t.Text)
										&& tags.FirstOrDefault(tag =>
											t.Text.IndexOf(
												tag + QRM.X(140639),
												StringComparison.InvariantCultureIgnoreCase
												) >= 0) !=
										null);
					var selected	= tagged;
					if (!tags.Any())
					{
						selected	= cached;
					}

					if (selected != null)
					{
						// Union drops duplicates using the elements' own equality.
						merged	= merged.Union(selected.Cast<GFX>()).ToList();
					}
				}
			}

			// A failure with nothing merged stores an empty list and raises CSX instead of DSX. A
			// failure while other feeds still supplied posts falls through to DSX.
			if (failed && merged.Count == 0)
			{
				items			= merged;
				if (CSX != null)
				{
					CSX(this, error, request);
				}

				return;
			}

			items				= merged.OrderByDescending(item => item.D).ToList();
			if (DSX != null)
			{
				DSX(this);
			}
		}

		public event IFX DSX;

		public event HFX CSX;

		/// <summary>
		/// Her Stream için, çağırıldığı anda işletim yapılmıyorsa içeriği güncelleyecektir.
		/// </summary>
		public void NIG()
		{
			// Feeds are refreshed one after another, so the waits add up. Three stalled feeds can
			// block for about 90 seconds.
			foreach (LFX stream in streams)
			{
				stream.NIG();
			}
		}

		public void BY(bool force = false)
		{
			// Each feed starts its own thread and returns immediately.
			foreach (LFX stream in streams)
			{
				stream.BY(force);
			}
		}
	}
}
