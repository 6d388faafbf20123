/*
 * Shows the detail screen for one item picked from a list. OnCreate reads the current item and its
 * sibling list from ApplicationItem, and UF then calls BindItem, which fills the title,
 * description, view count, duration, likes and upload date into the attribute-bound views. A
 * USVideo gets an embedded web view holding an iframe player. Any other item shows a thumbnail
 * with a play icon, and tapping the thumbnail starts an activity built from the player URL. SG and
 * DC swap the shown item: SG puts an object under "ChildItem" in a new JAF's arguments, and DC
 * takes such a JAF back, reads the item and rebinds.
 */
using IList = System.Collections.IList;
using A;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Text.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.Appanalytics;
using Pelvedor.Caching;
using Pelvedor.Components;
using Pelvedor.Components.Services;
using Pelvedor.Components.Views;
using Pelvedor.Controllers;
using Com.NineOldAndroids.Animations;

namespace Pelvedor.Controllers
{
	internal sealed class CNF:SN<LinearLayout>,EFF,TY
	{
		/// <summary>
		/// The item on screen. It stays null until OnCreate or DC assigns it, and every use below
		/// checks it first.
		/// </summary>
		private BZC _item;

		/// <summary>
		/// The sibling items read together with _item. KG returns this list unchanged.
		/// </summary>
		private List<BZC> _items;

		/// <summary>
		/// The web view that hosts the current embedded player. It is kept so that RemoveWebView
		/// can detach it before a new player is added or when a non-video item is bound.
		/// </summary>
		private DWWebView _webView;

		[FEF(2131427711)]
		protected TextView TextViewDuration 
		{
			get;
			set;

		}
		[FEF(2131427503)]
		protected TextView TextViewTitle 
		{
			get;
			set;

		}
		[FEF(2131427753)]
		protected DWImageView ImageViewLikeIcon 
		{
			get;
			set;

		}
		[FEF(2131427754)]
		protected TextView TextViewLikes 
		{
			get;
			set;

		}
		[FEF(2131427678)]
		protected TextView TextViewDate
		{
			get;
			set;

		}
		[FEF(2131427755)]
		protected TextView TextViewViews 
		{
			get;
			set;

		}
		[FEF(2131427726)]
		protected TextView TextViewContent
		{
			get;
			set;

		}
		[FEF(2131427750)]
		protected DWImageView ImageViewThumbnail 
		{
			get;
			set;

		}
		[FEF(2131427751)]
		protected DWImageView PlayIcon
		{
			get;
			set;

		}
		/// <summary>
		/// Passes two resource ids to the base. The handle constructor below is the one the Android
		/// runtime uses to wrap an existing Java object.
		/// </summary>
		public CNF() : base(2130903167, 2131427434)
		{
		}

		public CNF(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>
		/// Returns false whenever VL() does. Otherwise the result is ALL.C applied to TEL.D of an
		/// indexer lookup.
		/// </summary>
		internal override bool QF
		{
			get
			{
				if(!VL()){
					return false;
				}
				string value = this[new string[] { "", "" }];
				return ALL.C(TEL.D(value, ""));
			}
		}

		/// <summary>
		/// Wires the views once, each through its NotDestroyed helper. The description gets web-URL
		/// auto-linking, the thumbnail gets its scale type and click handler, and the play icon
		/// starts out gone.
		/// </summary>
		protected override void GL()
		{
			base.GL();
			TextViewContent.NotDestroyed<TextView, MatchOptions>(EnableWebLinks);
			ImageViewThumbnail.NotDestroyed<DWImageView>(SetUpThumbnail);
			PlayIcon.NotDestroyed<DWImageView, ViewStates>(HidePlayIcon);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Both _item and _items come from the one SZC.D call as out parameters, so they are
			// always set together.
			SZC.D(ApplicationItem, out _item, out _items);
		}
		
		protected override void UF()
		{
			base.UF();
			BindItem();
			MF();
		}
		
		public override void OnPause()
		{
			base.OnPause();
			if(_item!=null){
				// Logs the title with BVL.H when the screen pauses. BindItem logs the same title
				// with BVL.V.
				YVL.C(YVL.PVL.C, YVL.BVL.H, AVL.D.R, _item.Title,_item.Title, null,null);
			}
		}
		
		public override void OnDestroyView()
		{
			// Removes the click handler added in SetUpThumbnail before the base tears the views
			// down.
			ImageViewThumbnail.NotDisposed<DWImageView>(DetachThumbnail);
			base.OnDestroyView();
		}
		/// <summary>
		/// Called from UF and from DC, so it must handle rebinding. The non-video branch removes
		/// any player left over from the previous item before the thumbnail is shown again.
		/// </summary>
		void BindItem()
		{
			SpannableString content;
			if(_item!=null){
				YVL.C(YVL.PVL.C, YVL.BVL.V, AVL.D.R, _item.Title,_item.Title, null,null);
				if(this._item is USVideo)
				{
					ShowEmbeddedVideo(_item as USVideo);
				}
				else
				{
					RemoveWebView();
					PlayIcon.NotDestroyed<DWImageView>(ShowPlayIcon);
					string imageUrl = ImageViewThumbnail.NotDestroyed<DWImageView, string>(LoadThumbnail);
				}
				TextView str = this.TextViewTitle.C(this._item.Title,true);
				// Environment.NewLine sequences become "<br />" before the description is handed
				// to C.
				TextView value = this.TextViewContent.C(TEL.D(this._item.Description, string.Empty).Replace(global::System.Environment.NewLine,"<br />"),true);
				// The singular "View" label is used only when Views is exactly 1; for example, 0
				// or 2 both get "Views".
				var TextViews=this.TextViewViews.jkq(string.Format("{0} {1}",this._item.D(),this._item.Views==1?BEL.D["View"]:BEL.D["Views"]),false);
				View durationView = TextViewDuration.D(_item.Duration.HasValue, false);
				View likeIconView = ImageViewLikeIcon.D(_item.Likes > 0, true);
				View likesView = TextViewLikes.D(_item.Likes > 0, true);
				// The date view is set with false here, and it is set with true again only for a
				// VMVideo that has an upload date.
				View dateView = TextViewDate.D(false, false);
				// Reuses the text when it already is a SpannableString and wraps it otherwise, so
				// ReplaceSpans always receives one. Each URLSpan is then swapped for a
				// ClickableString that calls OpenUrl.
				SpannableString formatted = TextViewContent.TextFormatted as SpannableString ?? new SpannableString(TextViewContent.TextFormatted);
				content = HelperClick.ReplaceSpans(formatted, new Func<URLSpan, ClickableString>(this.ToClickableString));
				TextViewContent.TextFormatted = content;
				if(_item.Duration!=null){
					// Minutes are written in full and the remaining seconds as ss; for 75 seconds the
					// text is "1'15".
					TextViewDuration.Text = string.Format("{0}'{1}", (int)_item.Duration.Value.TotalMinutes,_item.Duration.Value.ToString(@"ss"));
				}
				if(_item.Likes>0){
					ImageViewLikeIcon.SetImageDrawable(QZF.D(2130837624).D<Drawable>(ApplicationItem.R.BodyColor,false));
					TextViewLikes.Text=TEL.D(_item.Likes, BEL.D["Like"], BEL.D["Likes"]);
				}
				if(_item is VMVideo){
					if(!String.IsNullOrEmpty(_item.UploadDate)){
						View uploadDateView = TextViewDate.D(true, false);
						TextViewDate.Text = _item.UploadDate;
					}
				}
			}
		}
		/// <summary>
		/// The width from 250.Ios() is used both for J and as the viewport width in the page. The
		/// old player is removed before the new one is added, and _webView then points at the new
		/// one. The player URL is HTML-encoded into the iframe src, and a null URL becomes empty.
		/// Doubled braces emit literal CSS braces through string.Format.
		/// </summary>
		void ShowEmbeddedVideo(USVideo video)
		{
			int value = 250.Ios();
			DWWebView webView = new DWWebView(((PS)this).RS);
			webView.Z();
			DWWebView value4 = webView.J<DWWebView>(value);
			FrameLayout value2 = ((PS)this).RS<FrameLayout>(2131427749);
			value2.ForEachChildRecursive(ApplyToChild);
			RemoveWebView();
			value2.AddView(webView);
			_webView = webView;
			webView.RS(string.Format(@"<!DOCTYPE >
				<html><head>
				<style>
html, body, iframe
{{
    margin: 0;
    padding: 0;
    width: 100%;
    height: 100%;
}}
.content
{{
    box-sizing: border-box;
    padding: 2%;
}}
</style>
<meta name=""viewport"" content=""width={0}, initial-scale=1.0, user-scalable=yes""/></head><body><iframe  src=""{1}""></iframe></body></html>", value, TextUtils.HtmlEncode(video.PlayerUrl ?? string.Empty)), false);
		}

		/// <summary>
		/// Detaches the view from its parent when it has one and clears the field in every case, so
		/// a second call does nothing.
		/// </summary>
		private void RemoveWebView()
		{
			if(_webView!=null){
				ViewGroup parent = _webView.Parent as ViewGroup;
				if(parent!=null){
					parent.RemoveView(_webView);
				}
				_webView = null;
			}
		}

		/// <summary>
		/// Does nothing when there is no item or no player URL. When the URL contains "dailymotion"
		/// in any letter case and FYL.D yields an id, the URL is replaced by an autoplay embed
		/// page. Otherwise the raw URL is kept, and either string goes to AZF.D.
		/// </summary>
		void OnThumbnailClick(Object sender, EventArgs e)
		{
			if(this._item!=null){
				if(!string.IsNullOrEmpty(this._item.PlayerUrl)){
					var url=this._item.PlayerUrl;
					if(url.ToLowerInvariant().Contains("dailymotion")){
						var videoId=string.Empty;
						if(FYL.D(this._item.PlayerUrl,out videoId)){
							url=string.Format("<html><head><style>html,body{{padding:0;margin:0;height:100%;width:100%;}}</style></head><body><iframe width=\"100%\" height=\"100%\" src=\"//www.dailymotion.com/embed/video/{0}?autoplay=1&start=0\" frameborder=\"0\" allowfullscreen=\"1\"></iframe></body></html>",TextUtils.HtmlEncode(videoId ?? string.Empty));
						}
					}
					StartActivity(AZF.D(url));
				}	
			}
		}
		internal override void EL()
		{
			// Copies _item into a local so the null check and the three reads all see the same
			// item.
			var item=_item;
			if(item!=null){
				AVL.TVL.D.Share(item.Title,item.PreviewImageUrl,item.PlayerUrl);
			}
		}
		public override void ApplyTheme()
		{
			base.ApplyTheme();
			yk.SetBackgroundColor (ApplicationItem.R.D["ThinBrdColor"]);
			TextViewTitle.D(ApplicationItem.R,"");
			TextViewTitle.SetTextColor(ApplicationItem.R.TitleColor);
			TextViewLikes.D(ApplicationItem.R,"");
			TextViewLikes.SetTextColor(ApplicationItem.R.SubscriptColor);
			TextViewDate.D(ApplicationItem.R,"");
			TextViewDate.SetTextColor(ApplicationItem.R.SubscriptColor);
			TextViewViews.D(ApplicationItem.R,"");
			TextViewViews.SetTextColor(ApplicationItem.R.SubscriptColor);
			TextViewContent.D(ApplicationItem.R,"");
			TextViewContent.SetTextColor(ApplicationItem.R.BodyColor);
		}
		/// <summary>
		/// _items is a List&lt;BZC&gt;, so it satisfies the non-generic IList aliased at the top of
		/// the file.
		/// </summary>
		public IList KG {
			get {
				return this._items;
			}
		}
		
		/// <summary>
		/// Returns the current item or, when none is set, the "ChildItem" argument read through
		/// XEL.D with a null default.
		/// </summary>
		public object RG {
			get {
				var item=this._item;
				if(item==null){
					item=XEL.D<BZC>(ApplicationItem, "ChildItem", null);
				}
				return item;
			}
		}
		
		/// <summary>
		/// Gets a JAF from ApplicationItem.J() and stores the object under "ChildItem". DC reads
		/// that same key back.
		/// </summary>
		public JAF SG(object D)
		{
			var child=ApplicationItem.J();
			child.Arguments ["ChildItem"] = D;
			return child;
		}

		/// <summary>
		/// A null argument is ignored. When the argument has no "ChildItem", _item ends up null and
		/// BindItem leaves the views untouched.
		/// </summary>
		public void DC(JAF D)
		{
			if(D!=null){
				ApplicationItem=D;
				_item=XEL.D<BZC>(D, "ChildItem", null);
				BindItem();
			}
		}
		/// <summary>
		/// Returns the assigned value so the method fits the Func shape that NotDestroyed takes.
		/// HidePlayIcon does the same.
		/// </summary>
		private static MatchOptions EnableWebLinks(TextView view)
		{
			return view.AutoLinkMask = MatchOptions.WebUrls;
		}
		void SetUpThumbnail(DWImageView view)
		{
			view.ImageScaleType = DWImageView.BX.C;
			view.Clickable = true;
			view.Click+=new EventHandler(OnThumbnailClick);
		}
		private static ViewStates HidePlayIcon(DWImageView view)
		{
			return view.Visibility = ViewStates.Gone;
		}
		void DetachThumbnail(DWImageView view)
		{
			view.Click-=new EventHandler(OnThumbnailClick);
		}
		private static void ShowPlayIcon(DWImageView view)
		{
			view.Visibility = ViewStates.Visible;
			// The play icon fades back in through view.D(400, null). The returned animator is not
			// used.
			ObjectAnimator animator = view.D(400, (Action)null);
		}
		private string LoadThumbnail(DWImageView view)
		{
			// Prefers the large image and falls back to the preview URL.
			string url = this._item.LargeImgUri ?? this._item.PreviewImageUrl;
			view.ImageUrl = url;
			return url;
		}
		private ClickableString ToClickableString(URLSpan span)
		{
			return new ClickableString(span.URL, new Action<string>(this.OpenUrl));
		}
		void OpenUrl(string url)
		{
			// Reuses the first child whose controller type is NNF and creates one only when no
			// such child exists, so repeated link taps share a single web controller.
			var target = ApplicationItem.Children.FirstOrDefault<JAF>(IsWebController) ?? ApplicationItem.G(ApplicationItem.Caption, typeof(NNF), true, null);
			target["Url"] = url;
			((PS)this).RS(target);
		}
		private static bool IsWebController(JAF item)
		{
			return item.ControllerType == typeof(NNF);
		}
		private static void ApplyToChild(View view)
		{
			view.U();
		}
		void OnShareClick(object sender, EventArgs e)
		{
			EL();
		}
	}
}
