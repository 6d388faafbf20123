/*
 * Shows a single CMSListContent item in full. The title, an optional publish date and the body
 * HTML go into a web view, with buttons to open the item's URL or share it. BLN switches to
 * another GPL, reads its selected object as the current item and redraws. RLN builds a sibling GPL
 * for a given item. DisplayContent hands the item to FQN.Q together with ResolveImageUrl and
 * LoadHtml, so the finished HTML reaches the web view through LoadHtml. OnShow resumes the web
 * view and, if the item carries a stream URL, passes it to the BMN service; OnHide pauses the web
 * view.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Webkit;
using Android.Widget;

using Pelvedor;

namespace A
{
	using Android.OS;
	using Android.Views;


	internal sealed partial class RKL: XO<LinearLayout>, UWL, HWL
	{
		#region "Privatni clanovi"

		private CMSListContent currentItem;

		private TextView tvTitle;
		private TextView tvSubtitle;
		private DWButton btnShare;
		private DWButton btnShowWeb;
		private DWScrollView contentScrollView;
		private bool useFullContent;
		private bool showPublishDate;
		private bool showImages;
		private bool hideWebButton;
		private bool openInBrowser;
		private DWWebView wbReader;

		/// <summary>
		/// Matches an img or image opening tag and captures its attributes in the group value. The
		/// match ends at a self-closing "/&gt;", at a matching closing tag, or at a bare "&gt;".
		/// </summary>
		private const string ImageTagPattern = "<(img|image)(?<value>([^<>]*))(/>|>(.*)</image>|>(.*)</img>|>)";

		#endregion

		public RKL()
			: base(Resource.Layout.simple_rss_item, Resource.Id.webview) { }

		public RKL(IntPtr a, Android.Runtime.JniHandleOwnership b)
			: base(a, b) { }

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			tvTitle = this.FindView<TextView>(Resource.Id.tvTitle);
			// Each font size goes through XM.U and then XM.LL before being applied in dip units;
			// the web view size goes through XM.agm as well.
			float fv = XM.U(tvTitle.TextSize);

			tvTitle.SetTextSize(Android.Util.ComplexUnitType.Dip, XM.LL(fv, false));

			tvSubtitle = this.FindView<TextView>(Resource.Id.tvSubtitle);
			fv = XM.U(tvSubtitle.TextSize);
			tvSubtitle.SetTextSize(Android.Util.ComplexUnitType.Dip, XM.LL(fv, false));

			btnShowWeb = this.FindView<DWButton>(Resource.Id.btnOpenWeb);
			// Removing the handler before adding it keeps a single subscription if OnViewCreated
			// runs again on the same button.
			btnShowWeb.KHL -= OpenWebClicked;
			btnShowWeb.KHL += OpenWebClicked;

			btnShare = this.FindView<DWButton>(Resource.Id.btnShare);
			btnShare.KHL -= ShareClicked;
			btnShare.KHL += ShareClicked;

			contentScrollView = this.FindView<DWScrollView>(Resource.Id.content_scroll_view);

			wbReader = this.FindView<DWWebView>(Resource.Id.wbReader);

			fv = wbReader.Settings.DefaultFontSize;
			wbReader.Settings.SetTextSize(XM.agm(XM.LL(fv, false)));

			base.OnViewCreated(view, savedInstanceState);
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			IAN();
		}

		public override void OnHide()
		{
			base.OnHide();
			wbReader.NotDestroyed(w => w.Pause());
		}

		private void ShowCurrentItem()
		{
			if(currentItem == null)
				return;

			// The scroll view returns to the top so a newly shown item does not open at the
			// previous item's scroll position; the result is not used.
			bool _b = contentScrollView.FullScroll(FocusSearchDirection.Up);

			tvTitle.Text = NDL.J(NDL.I(currentItem.Name));

			if(showPublishDate)
			{
				tvSubtitle.Text = currentItem.PublishDateTime == null || currentItem.PublishDateTime.Value == DateTime.MinValue ? string.Empty : NDL.U(currentItem.PublishDateTime.Value);
				tvSubtitle.Visibility = ViewStates.Visible;
			}
			else
			{
				tvSubtitle.Visibility = ViewStates.Gone;
			}

			DisplayContent();

			// The web button is hidden by the setting or by an empty URL. Otherwise it shows only
			// when LSL.J turns the URL into a non-empty string.
			if(hideWebButton || string.IsNullOrEmpty(currentItem.Url))
			{
				btnShowWeb.Visibility = ViewStates.Gone;
				return;
			}

			string url = LSL.J(currentItem.Url);
			btnShowWeb.Visibility = string.IsNullOrEmpty(url) ? ViewStates.Gone : ViewStates.Visible;
		}

		private void OpenWebClicked(object a, EventArgs b)
		{
			// The inverse of openInBrowser is passed as the third argument. A null current item is
			// not checked here.
			bool _b = UIManager.OpenUrl(currentItem.Url, ((OO) this).Context, !openInBrowser, true, true, false, false, true, null, false);
		}

		private void ShareClicked(object a, EventArgs b)
		{
			// The format string receives the name as {0}, the URL as {1} and a line break as {2}.
			string content = string.Format(OJK.N(28482), currentItem.Name, currentItem.Url, Environment.NewLine);
			string title = string.Concat(AK.J[OJK.N(25037)], OJK.N(7625));

			UIManager.StartActivity(FYN.N(content, title), ((OO) this).Context);
		}

		private void ResolveImageUrl(string imageId, Action<string, string> cb)
		{
			// The callback gets the original image id together with the URL that FQN.N builds from
			// it and this item's value.
			cb(imageId, FQN.N(this[OJK.N(30010)], imageId));
		}

		private void DisplayContent()
		{
			FQN.Q(currentItem, showImages, new FQN.UVL(ResolveImageUrl), new Action<string>(LoadHtml), useFullContent);
		}

		public override void OnShow()
		{
			base.OnShow();

			wbReader.NotDestroyed(w => w.Resume());

			string webStreamUrl = currentItem.GetValue(OJK.N(73647)) as string;

			if(!string.IsNullOrEmpty(webStreamUrl))
			{
				// The stream entry is marked neither likable nor sharable.
				var extra = new FEL() {
					StreamUrl = webStreamUrl,
					Title = currentItem.Name,
					IsLikable = false,
					IsSharable = false
				};

				Pelvedor.IoC.ServiceLocator.Default.Resolve<BMN>().RN(extra, DMN.N);
			}
		}

		private void LoadHtml(String loadData)
		{
			Regex reStyle = new Regex("(style|width|height)=\"(.*?)\"");
			// Each matched image tag keeps its own text, with its style, width and height
			// attributes removed. As a result, image tags stay in the HTML.
			loadData = Regex.Replace(loadData, ImageTagPattern, (m) =>
				{
					string nodeValue = m.Value;
					// Given <img src="a.png" width="300"/>, reStyle removes width="300" and leaves
					// <img src="a.png" />.
					nodeValue = reStyle.Replace(nodeValue, string.Empty);
					return nodeValue;
				});

			// The HTML is decoded only after the image tags are cleaned, and is then placed into the
			// template along with the theme's colours.
			loadData = string.Format(OJK.N(73711),
				UG.N(ApplicationItem.OT.C[OJK.N(66254)], false, false),
				UG.N(ApplicationItem.OT.BodyColor, false, false),
				UG.N(ApplicationItem.OT.LinkColor, false, false),
				HttpUtility.HtmlDecode(loadData)
			);
			// A null base URL makes the WebView use about:blank as the base, so relative links and
			// images in the HTML are not resolved against a site.
			wbReader.LoadDataWithBaseURL(null, loadData, null, "utf-8", null);
			wbReader.RefreshDrawableState();
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();

			if(ApplicationItem != null)
			{
				contentScrollView.NotDestroyed(css => css.SetBackgroundColor(ApplicationItem.OT.C[OJK.N(33942)]));
				tvTitle.NotDestroyed(tt => tt.SetTextColor(ApplicationItem.OT.TitleColor));
				tvSubtitle.NotDestroyed(tst => tst.SetTextColor(ApplicationItem.OT.BodyColor));
				// The returned values are not used; the calls only set the button texts while the
				// buttons are alive.
				var bof = btnShowWeb.NotDestroyed(bs => bs.ajh(AK.J[OJK.N(66589)], false));
				var bof2 = btnShare.NotDestroyed(bhs => bhs.ajh(AK.J[OJK.N(25037)], false));
			}
		}

		private List<CMSListContent> matchedItems;

		public System.Collections.IList WLN { get { return matchedItems; } }

		public object CLN { get { return currentItem; } }

		public GPL RLN(object item)
		{
			// The sibling holds the given item through VZ.Q, so BLN can later read it back with
			// VZ.ajl.
			GPL gpl = ApplicationItem.CreateSibling();
			VZ.Q(gpl, item);

			return gpl;
		}

		public void BLN(GPL gpl)
		{
			// Passing the GPL already in use does nothing, so no redraw or scroll reset happens.
			// Any other GPL becomes the application item, and its object becomes the current item.
			// If that object is not a CMSListContent, the current item becomes null and
			// ShowCurrentItem returns at once.
			if(ApplicationItem != gpl)
			{
				ApplicationItem = gpl;

				currentItem = VZ.ajl(gpl) as CMSListContent;

				ShowCurrentItem();
			}
		}

		private sealed class BKL: WebViewClient
		{
			public BKL(IntPtr a, Android.Runtime.JniHandleOwnership b)
				: base(a, b) { }

			public BKL() { }

			public override bool ShouldOverrideUrlLoading(WebView view, string url)
			{
				// Returning true tells the WebView the link is handled elsewhere, so it never
				// navigates inside the view.
				return true;
			}
		}

	}
}
