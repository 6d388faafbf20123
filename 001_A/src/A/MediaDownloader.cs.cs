/*
 * Builds several Android UI pieces. Two list-cell holders fill and colour text views. One cell
 * shows either a day and month block or a start and end time block. A screen hosts a WebView that
 * loads a URL built from the Facebook API version, an app id and a permission scope, then saves
 * the token it receives and closes with an OK result. A widget type copies settings into an
 * application item before it starts. An intro screen keeps a snapshot of content sorted by order
 * and binds it to a ViewPager with a circle indicator.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Android.Graphics;
	using Android.Runtime;
	using Android.Support.V4.View;
	using Android.Views;
	using Android.Webkit;
	using Android.Widget;

	internal sealed class XTC<T> : KW<T>
	{
		public XTC(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public XTC(Pelvedor.Style style) : base(style)
		{
		}

		/// <summary>
		/// Each child view is found by resource id through view.D, so the layout must contain all
		/// ten ids. ApplyTheme and both QNB overloads use these properties without null checks.
		/// </summary>
		public XTC(LR view, Pelvedor.Style style) : base(view, style)
		{
			TextViewDay = view.D<TextView>(2131427513);
			TextViewMonth = view.D<TextView>(2131427514);
			TextViewTitle = view.D<TextView>(2131427518);
			TextViewSubtitle = view.D<TextView>(2131427519);
			TextViewDateTime = view.D<TextView>(2131427520);
			DateSector = view.D<LinearLayout>(2131427512);
			TimeSector = view.D<LinearLayout>(2131427515);
			TextViewStartTime = view.D<TextView>(2131427516);
			TextViewEndTime = view.D<TextView>(2131427517);
			Calendar = view.D<Pelvedor.DWImageView>(2131427511);
		}

		public TextView TextViewDay { get; private set; }

		public TextView TextViewMonth { get; private set; }

		public TextView TextViewTitle { get; private set; }

		public TextView TextViewSubtitle { get; private set; }

		public TextView TextViewDateTime { get; private set; }

		internal Pelvedor.DWImageView Calendar { get; private set; }

		internal LinearLayout DateSector { get; private set; }

		internal LinearLayout TimeSector { get; private set; }

		internal TextView TextViewStartTime { get; private set; }

		internal TextView TextViewEndTime { get; private set; }

		public override LR View { get; set; }

		public override T DataObject { get; set; }

		public override object Tag { get; set; }

		/// <summary>
		/// Text colours come from the style in PYB, title colour for most fields. Each view is then
		/// passed to AndroidExtensions.Q with PYB and an empty string, and the calendar image URL
		/// is read from PYB.Q.
		/// </summary>
		public override void ApplyTheme()
		{
			TextViewDateTime.SetTextColor(PYB.SubscriptColor);
			TextViewDay.SetTextColor(PYB.TitleColor);
			TextViewMonth.SetTextColor(PYB.TitleColor);
			TextViewSubtitle.SetTextColor(PYB.BodyColor);
			TextViewTitle.SetTextColor(PYB.TitleColor);
			TextViewStartTime.SetTextColor(PYB.TitleColor);
			TextViewEndTime.SetTextColor(PYB.TitleColor);
			Pelvedor.AndroidExtensions.Q(TextViewSubtitle, PYB, "");
			Pelvedor.AndroidExtensions.Q(TextViewMonth, PYB, "");
			Pelvedor.AndroidExtensions.Q(TextViewDay, PYB, "");
			Pelvedor.AndroidExtensions.Q(TextViewDateTime, PYB, "");
			Pelvedor.AndroidExtensions.Q(TextViewTitle, PYB, "");
			Pelvedor.AndroidExtensions.Q(TextViewStartTime, PYB, "");
			Pelvedor.AndroidExtensions.Q(TextViewEndTime, PYB, "");
			Calendar.ImageUrl = PYB.Q[KOZ.Z(192264)];
		}

		public override void YYB(string title)
		{
			Pelvedor.AndroidExtensions.T(TextViewTitle, title, true);
		}

		public override void MYB(string subtitle)
		{
			// Unlike the title, the subtitle is passed through XCZ.Y before it is shown.
			string text = XCZ.Y(subtitle);
			Pelvedor.AndroidExtensions.T(TextViewSubtitle, text, true);
		}

		public override void OYB(string value)
		{
		}

		/// <summary>
		/// Date-only mode hides the time block and shows the date block. A null date clears both
		/// day and month so text from an earlier bind does not stay on screen.
		/// </summary>
		public void QNB(DateTime? date)
		{
			TimeSector.Visibility = ViewStates.Gone;
			DateSector.Visibility = ViewStates.Visible;
			if (date.HasValue)
			{
				Pelvedor.AndroidExtensions.abb(TextViewDay, date.Value.ToString(KOZ.Z(192291)), false);
				// The month text is upper-cased after formatting.
				Pelvedor.AndroidExtensions.abb(TextViewMonth, date.Value.ToString(KOZ.Z(192296)).ToUpper(), false);
				return;
			}
			Pelvedor.AndroidExtensions.abb(TextViewDay, string.Empty, false);
			Pelvedor.AndroidExtensions.abb(TextViewMonth, string.Empty, false);
		}

		/// <summary>
		/// Time mode does the reverse of the date overload. The end time is shown only when
		/// showEndTime is set, end has a value and it differs from start; with start 10:00 and end
		/// 10:00 the end field is cleared. A null start clears both fields even when end has a
		/// value.
		/// </summary>
		public void QNB(DateTime? start, DateTime? end, bool showEndTime)
		{
			TimeSector.Visibility = ViewStates.Visible;
			DateSector.Visibility = ViewStates.Gone;
			if (start.HasValue)
			{
				Pelvedor.AndroidExtensions.abb(TextViewStartTime, QDB.I(start.Value), false);
				if (showEndTime && end.HasValue && start.Value != end.Value)
				{
					Pelvedor.AndroidExtensions.abb(TextViewEndTime, QDB.I(end.Value), false);
					return;
				}
				Pelvedor.AndroidExtensions.abb(TextViewEndTime, string.Empty, false);
				return;
			}
			Pelvedor.AndroidExtensions.abb(TextViewStartTime, string.Empty, false);
			Pelvedor.AndroidExtensions.abb(TextViewEndTime, string.Empty, false);
		}
	}

	internal sealed class VTC<T> : TW<T>
	{
		public VTC(LR view, Pelvedor.Style style) : base(view, style)
		{
			// Colours are set once here from the style; ApplyTheme only calls the base, so they
			// are not applied again on a theme change.
			DateView = view.D<TextView>(2131427565);
			UserView = view.D<TextView>(2131427561);
			UserView.SetTextColor(style.TitleColor);
			Title.SetLinkTextColor(style.LinkColor);
			DateView.SetTextColor(style.SubscriptColor);
		}

		public TextView DateView { get; set; }

		public TextView UserView { get; set; }

		public override void ApplyTheme()
		{
			base.ApplyTheme();
		}
	}

	internal sealed class FSC : TA<LinearLayout>
	{
		private WebView webView;
		private ProgressBar progressBar;
		/// <summary>
		/// Each permission is added to the scope followed by a separator, and trailing commas are
		/// trimmed later. With the single entry here the scope holds one permission.
		/// </summary>
		private string[] permissions = new string[] { KOZ.Z(193187) };

		public FSC() : base(2130903099, 2131427576)
		{
		}

		/// <summary>
		/// PZB and ApplyTheme use webView without a null check, so they need this lookup to have
		/// run first.
		/// </summary>
		protected override void WZB()
		{
			base.WZB();
			webView = KNB<WebView>(2131427465);
			webView.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
			webView.RequestFocus(FocusSearchDirection.Down);
			progressBar = KNB<ProgressBar>(2131427442);
		}

		/// <summary>
		/// Called by the RTC client. Any exception while hiding the bar is swallowed so the page
		/// flow goes on.
		/// </summary>
		private void HideProgress()
		{
			try
			{
				if (progressBar != null)
				{
					progressBar.Visibility = ViewStates.Gone;
				}
			}
			catch
			{
			}
		}

		protected override void PZB()
		{
			base.PZB();
			string scope = string.Empty;
			if (permissions != null)
			{
				foreach (string permission in permissions)
				{
					scope = string.Concat(scope, permission, KOZ.Z(133534));
				}
			}
			string appId = ApplicationItem[KOZ.Z(134435)];
			string format = KOZ.Z(192843);
			// Format arguments in order: {0} API version, {1} app id from the application item,
			// {2} and {3} fixed values, {4} the trimmed scope.
			string url = string.Format(format,
				Pelvedor.FacebookHelper.GetCurrentApiVersion(),
				appId,
				KOZ.Z(193075),
				KOZ.Z(193176),
				scope.TrimEnd(new char[] { ',' }));
			// The client gets QNB as its token callback and HideProgress as its progress callback.
			webView.SetWebViewClient(new RTC(new Action<string>(QNB), new Action(HideProgress)));
			webView.LoadUrl(url);
			webView.RefreshDrawableState();
		}

		/// <summary>
		/// After VIB.QNB.U stores the token, OnTokenSaved hands CloseWithResult to JO.WC, which
		/// sets an Ok result and then calls NZB.
		/// </summary>
		public void QNB(string token)
		{
			VIB.QNB.U(token, new Action(OnTokenSaved));
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			webView.SetBackgroundColor(Color.Transparent);
		}

		private void OnTokenSaved()
		{
			JO.WC(new Action(CloseWithResult));
		}

		private void CloseWithResult()
		{
			base.QNB(Android.App.Result.Ok);
			NZB();
		}
	}

	[JWC("FoodOrdering")]
	[FRC("41F84392-9BD2-4510-AF22-7DE7E3E5CA9A")]
	internal sealed class HSC : SGC
	{
		internal const string YQC = "DataSource";
		internal const string MQC = "OrdrInRestaurantId";
		internal const string OQC = "ExternalOrderingUrl";

		public HSC()
		{
		}

		protected HSC(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>
		/// The value is kept as a string in the item's settings. It is written through PHB.amu from
		/// the enum's int value and read back through PHB.amt with a cast.
		/// </summary>
		protected CP.R UDB
		{
			get
			{
				return (CP.R)PHB.amt(this[KOZ.Z(193216)]);
			}
			set
			{
				this[KOZ.Z(193216)] = PHB.amu((int)value);
			}
		}

		/// <summary>
		/// A null item is ignored. Otherwise the controller type is set, one setting is copied
		/// under a second key, and another key gets "True", the text of true.ToString().
		/// </summary>
		internal static void PreInitializeWidget(Pelvedor.ApplicationItem applicationItem)
		{
			if (applicationItem != null)
			{
				applicationItem.ControllerType = DGB.N(KOZ.Z(159987));
				applicationItem[KOZ.Z(193237)] = applicationItem[KOZ.Z(193244)];
				applicationItem[KOZ.Z(92970)] = true.ToString();
			}
		}
	}

	[UOC(2130903116)]
	[FRC("153C2BC1-DFB6-44EB-BD6E-34E059E50242", "Intro widget")]
	[VOC(2131427447)]
	[JWC("Intro")]
	internal sealed class OSC : TA<Pelvedor.CMSListContent>
	{
		/// <summary>
		/// currentPage lasts across view rebuilds; items stays null until DPB supplies content.
		/// </summary>
		private int currentPage;
		private List<Pelvedor.CMSListContent> items;

		public OSC(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>
		/// Only the parameterless constructor subscribes to content changes; the JNI handle
		/// constructor does not.
		/// </summary>
		public OSC()
		{
			SubscribeToChanges();
		}

		protected ViewPager mPager { get; set; }

		[XOC(2131427608)]
		protected Pelvedor.Controls.CirclePageIndicator mIndicator { get; set; }

		/// <summary>
		/// Sorting by Order runs before any binding, and the page index is reset to the first page.
		/// </summary>
		protected override void PZB()
		{
			base.PZB();
			mPager = base.QNB<ViewPager>(2131427607);
			mIndicator.SetBackgroundColor(YHC.H(Color.Black, 0.7f));
			SortByOrder();
			currentPage = 0;
		}

		/// <summary>
		/// Failures from YPB are logged through PJB.W instead of being thrown.
		/// </summary>
		protected override void YZB()
		{
			base.YZB();
			try
			{
				YPB<PCB>(null, false);
			}
			catch (Exception ex)
			{
				PJB.W(KOZ.Z(193918), new object[] { ex.ToString() });
			}
		}

		/// <summary>
		/// When content arrived before the view existed, the pager is bound here.
		/// </summary>
		public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			if (items != null)
			{
				RefreshPager();
			}
		}

		private void RefreshPager()
		{
			if (!IsViewAvailable)
			{
				return;
			}
			JO.WC(new Action(BindPager));
		}

		private Android.Support.V4.App.Fragment CreatePage(int position, IList<Pelvedor.CMSListContent> list)
		{
			return new GSC(QDB.Q<Pelvedor.CMSListContent>(list, position), ApplicationItem.ZM);
		}

		private void OnPageSelected(int position)
		{
			currentPage = position;
		}

		/// <summary>
		/// Drops kf and destroys the pager before the base tears down the view.
		/// </summary>
		public override void OnDestroyView()
		{
			if (kf != null)
			{
				kf = null;
			}
			Pelvedor.AndroidExtensions.Destroy(mPager);
			base.OnDestroyView();
		}

		private void SortByOrder()
		{
			QNB(content => content.Order);
		}

		private void OnContentChanged(object sender, EventArgs e)
		{
			RefreshPager();
		}

		protected override void DPB(ICollection<Pelvedor.CMSListContent> content)
		{
			base.DPB(content);
			// ToList takes a snapshot, so the pager only sees later content after the next DPB
			// call.
			items = content.ToList();
		}

		private void SubscribeToChanges()
		{
			// Adding the handler under the TH lock keeps it from racing other changes to HS.
			lock (TH)
			{
				HS += OnContentChanged;
			}
		}

		private void UnsubscribeFromChanges()
		{
			lock (TH)
			{
				HS -= OnContentChanged;
			}
		}

		private void BindPager()
		{
			// Binding stops if the extension checks report true for the fragment, the pager or the
			// indicator.
			if (Pelvedor.AndroidExtensions.Q((Java.Lang.Object)this) || Pelvedor.AndroidExtensions.aax(mPager) || Pelvedor.AndroidExtensions.aax(mIndicator))
			{
				return;
			}
			mPager.Adapter = new VI<Pelvedor.CMSListContent>(ChildFragmentManager, items, new VI<Pelvedor.CMSListContent>.TI(CreatePage), (VI<Pelvedor.CMSListContent>.SI)null);
			// An empty list hides the indicator. Otherwise the saved page is restored: if the user
			// was on page 2 before the view was rebuilt, the pager opens on page 2.
			if (items.Count > 0)
			{
				mIndicator.Visibility = ViewStates.Visible;
				mIndicator.SetViewPager(mPager);
				mIndicator.SetOnPageChangeListener(new AI(base.QNB, new AI.JI(OnPageSelected)));
				OnPageSelected(currentPage);
				mIndicator.SetCurrentItem(currentPage);
				return;
			}
			mIndicator.Visibility = ViewStates.Gone;
		}
	}
}
