/*
 * Detail screen for one item of a list that the parent screen's data source holds. After wiring,
 * Setup reads that list, the selected item, the sort order and the display flags from the
 * application item's settings, then calls Update. Update fills the title and date, renders the
 * body through RssHelper.ParsHTML and decides whether the read-more button shows. RssHelper calls
 * back into DownloadImage to resolve image urls and into LoadHtml to inject the final markup into
 * the web view. Through CurrentCollection, CurrentItem and MakeSiblingApplicationItem the screen
 * supports next/previous paging, and UpdateFromApplicationItem swaps the shown item in place.
 * OnShow and OnHide resume and pause the web view, and OnShow also plays the item's audio when it
 * has an "AudioUrl" value.
 */
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using NineOldAndroids.Animator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using MitaDex;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor
{
    internal class RSSDetail : DataWidgetBase<LinearLayout>, IAMNextPrevious, IAMUpdateable {

		/// <summary>
		/// List from the data source, possibly re-sorted in Setup; it is exposed as
		/// CurrentCollection for paging.
		/// </summary>
		private List<CMSListContent> items;
		/// <summary>
		/// Item being shown; it stays null until Setup or UpdateFromApplicationItem finds a
		/// CMSListContent.
		/// </summary>
		private CMSListContent activeItem;

		private TextView tvTitle;
		private TextView tvPublicationDate;
		private DWButton btnReadMore;
		private DWButton btnShare;
		private DWScrollView scrlView;
		private DWWebView wvContent;

		/// <summary>
		/// Display flags parsed in Setup from the application item's settings; ImageClickable comes
		/// from the "alleenlezen" key.
		/// </summary>
		private bool ImageClickable, ShowDate, ShowImage, readMoreDisabled, readMoreOpenExternal;

		public RSSDetail()
            : base (Resource.Layout.AMRSSDetail, Resource.Id.Panel)
        {
        }

        public RSSDetail(IntPtr ptr, JniHandleOwnership transfer)
            : base(ptr, transfer)
        {
        }

		#region Activity Lifecycle
		public override void OnViewCreated (View view, global::Android.OS.Bundle savedInstanceState)
		{
			tvTitle = this.FindView<TextView> (Resource.Id.tvTitle);
			// Converts the layout's pixel size to dip and passes it through Theme.ConvertFontSize,
			// so the theme's font scaling applies to the label.
			tvTitle.SetTextSize (ComplexUnitType.Dip, Theme.ConvertFontSize (Theme.ConvertToDip (tvTitle.TextSize)));
			tvPublicationDate = this.FindView<TextView> (Resource.Id.tvPublicationDate);
			tvPublicationDate.SetTextSize (ComplexUnitType.Dip, Theme.ConvertFontSize (Theme.ConvertToDip (tvPublicationDate.TextSize)));
			btnReadMore = this.FindView<DWButton> (Resource.Id.btnReadMore);
			// Removing the handler before adding it keeps a single subscription if this runs again
			// on the same button.
			btnReadMore.OnClick -= OnReadMoreClick;
			btnReadMore.OnClick += OnReadMoreClick;
			btnShare = this.FindView<DWButton> (Resource.Id.btnShare);
			btnShare.OnClick -= OnShareClick;
			btnShare.OnClick += OnShareClick;
			scrlView = this.FindView<DWScrollView> (Resource.Id.scrlView);
			wvContent = this.FindView<DWWebView>(Resource.Id.wvContent);
            base.OnViewCreated(view, savedInstanceState);
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			// Setup needs ApplicationItem and its Parent, so it runs only once the widget is
			// wired.
			Setup();
		}

		public override void OnHide()
		{
			base.OnHide ();
            // Pauses the web view while hidden; OnShow resumes it.
            AndroidExtensions.NotDestroyed(wvContent, w => w.Pause());
		}
		#endregion

		#region Setup UI
		private void Setup()
        {
            try
            {
                // The data source is looked up on the parent item's widget, so this screen works
                // on the same list the parent displayed.
                var ds = DataConnectors.GetDataSource<IDataSource>(ApplicationItem.Parent.Widget, ApplicationItem.Parent);
                if (ds == null || ds.DataObject == null)
                {
                    System.Log.Warning("Unable to find the specified datasource");
                    return;
                }
                // A direct cast: a DataObject of any other type throws, and the catch below logs
                // the exception.
                items = (List<CMSListContent>)ds.DataObject;
                
                if (items == null)
                {
                    System.Log.Warning("Unable to find the specified RSS Channel");
                    return;
                }
                
                // The selected object is cast with "as", so an object of another type gives null
                // and Setup stops with a warning.
                activeItem = ApplicationItem.GetSelectedObject() as CMSListContent;
                
                if (activeItem == null)
                {
                    System.Log.Warning("Unable to find the specified RSS Item");
                    return;
                }
                
                // "1" sorts newest first and any other non-empty value sorts oldest first; an
                // empty value keeps the source order. ToList makes a new list, so the data
                // source's own list is not reordered. Items with no PublishDateTime sort before
                // dated ones in ascending order.
                if (!string.IsNullOrEmpty(ApplicationItem["sortering"]))
                    if (ApplicationItem["sortering"] == "1")
                        items = items.OrderByDescending(x => x.PublishDateTime).ToList();
                    else
                        items = items.OrderBy(x => x.PublishDateTime).ToList();
                
                Validation.TryParseBool(ApplicationItem["alleenlezen"], out ImageClickable);
                Validation.TryParseBool(ApplicationItem["datum tonen"], out ShowDate);
                Validation.TryParseBool(ApplicationItem["plaatje tonen"], out ShowImage);
			
				Validation.TryParseBool(ApplicationItem["DisableReadMore"], out readMoreDisabled);
				Validation.TryParseBool(ApplicationItem["OpenReadMoreExternal"], out readMoreOpenExternal);
                // Update reads ShowDate and readMoreDisabled, so it must run after all the flags
                // above are parsed.
                Update();
            }
            catch (Exception ex)
            {
                System.Log.Error (ex);
            }
        }

		private void Update() 
		{
			if (activeItem != null)
            {
				// Scrolls back to the top, so a newly paged item does not open at the previous
				// scroll position.
				scrlView.FullScroll (FocusSearchDirection.Up);

                tvTitle.Text = activeItem.Name.HtmlDecode().RemoveHtmlTags();

                if (ShowDate)
                {
                    // An unset date or DateTime.MinValue gives empty text, but the label still
                    // stays visible.
                    tvPublicationDate.Text = activeItem.PublishDateTime.HasValue && activeItem.PublishDateTime.Value != DateTime.MinValue ? activeItem.PublishDateTime.Value.FormatDatumTijd() : string.Empty;
                    tvPublicationDate.Visibility = ViewStates.Visible;
                }
                else
                    tvPublicationDate.Visibility = ViewStates.Gone;

                // The body is rendered before the read-more check, because that branch returns
                // early.
                LoadWebview();

                if (readMoreDisabled || string.IsNullOrEmpty (activeItem.Url)) {
                    btnReadMore.Visibility = ViewStates.Gone;
                    return;
                }

                // read more button
                string strUrl = Validation.CreateValidUrl(activeItem.Url);
                // Visibility depends on the normalized url, while OnReadMoreClick opens
                // activeItem.Url as it stands.
                btnReadMore.Visibility = string.IsNullOrEmpty (strUrl) ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		private void OnReadMoreClick (object sender, EventArgs e)
		{
			// activeItem is not null-checked here; the button is only made visible by Update when
			// an item with a url is shown.
			UIManager.OpenUrl (activeItem.Url, Context, !readMoreOpenExternal, true, true, false, false, true);
		}

		private void OnShareClick (object sender, EventArgs e)
		{
            // The shared text is the item name, a newline, then its url; the chooser title is the
            // localized "Share" followed by "...".
            UIManager.StartActivity (Pelvedor.Helpers.IntentHelper.CreateShareIntent(activeItem.Name + System.Environment.NewLine + activeItem.Url, L.S["Share"] + "..."), Context);
		}
		#endregion

		/// <summary>
		/// Nothing is downloaded: the image url is resolved against this["url"], and onDone is
		/// called synchronously with the original and the absolute url.
		/// </summary>
		private void DownloadImage(string url, Action<string, string> onDone)
		{		    
		    onDone(url, RssHelper.ConvertRelativeToAbsoluteUri(this["url"], url));
		}
	    /// <summary>
	    /// Matches an img or image tag in three forms: self-closing, with content up to its closing
	    /// tag, or an open tag alone. The value group captures the attribute text.
	    /// </summary>
	    private const string ImageCapturing = @"<(img|image)(?<value>([^<>]*))(/>|>(.*)</image>|>(.*)</img>|>)";

	    private void LoadWebview()
		{
            // ParsHTML receives DownloadImage to resolve image urls and LoadHtml to receive the
            // finished HTML.
            RssHelper.ParsHTML(activeItem, ShowImage, DownloadImage, LoadHtml, ImageClickable);		    
		}

		public override void OnShow ()
		{
			base.OnShow ();
		    AndroidExtensions.NotDestroyed(wvContent, w => w.Resume());

            // The null-conditional gives null when OnShow runs before an item is set, and the
            // audio step is then skipped.
            string url = activeItem?.GetValue("AudioUrl") as string;
            if (!string.IsNullOrEmpty(url))
            {
                DWTrack track = new DWTrack
                {
                    StreamUrl = url,
                    Title = activeItem.Name,
                    IsLikable = false,
                    IsSharable = false
                };
                ServiceLocator.Default.Resolve<IAudioService>().Play(track, AudioSource.Internal);
            }
		}

		private void LoadHtml(string html)
		{
            // heightTag matches height="…" with word characters only; heightStyle matches a CSS
            // height in px or % together with any trailing semicolons.
            Regex heightTag = new Regex(@"height=\""(?<height>\w*)\""");
            Regex heightStyle = new Regex(@"height:\s*\d+\s*(px|%);*");

			// Heights are removed only inside image tags. Example: <img src="a.png" height="200"
			// style="height: 120px;"> becomes <img src="a.png"  style="">, and the max-width rule
			// below then scales the image to the view width.
			html = Regex.Replace(html, ImageCapturing, match=> {
                string value = heightTag.Replace(match.Value, string.Empty);
                value = heightStyle.Replace(value, string.Empty);
                return value;
            });

			// Doubled braces are literal CSS braces; {1} is the body color used for p and the
			// wrapper div, {2} is the link color, and {3} is the HTML-decoded content.
			html = string.Format("<html><head><style type=\"text/css\">body {{ margin: 0; padding:0; }} img {{ margin:5px 0 5px 0; padding:0; display:block; max-width: 100%; border:none;}} p {{ padding:0; color:{1} !important; font-family: 'Helvetica, Arial' }} a {{ text-decoration: none; color:{2} !important; }} </style></head><body><div style=\"padding:0;  margin:0; color:{1} !important; font-family: 'Helvetica, Arial'\">{3}</div></body></html>", ApplicationItem.Style.Colors["ImageBorder"].ToHex(), ApplicationItem.Style.BodyColor.ToHex(), ApplicationItem.Style.LinkColor.ToHex(), HttpUtility.HtmlDecode(html));

			// With a null base URL and a null mime type, the markup is loaded as in-memory data
			// encoded as UTF-8.
			wvContent.LoadDataWithBaseURL(null, html, null, "UTF-8", null);
			wvContent.RefreshDrawableState ();
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			if (ApplicationItem != null)
			{
				scrlView.NotDestroyed(v => v.SetBackgroundColor(ApplicationItem.Style.Colors["CellAlternatingBackgroundColor"]));
				tvTitle.NotDestroyed(v => v.SetTextColor(ApplicationItem.Style.TitleColor));
				tvPublicationDate.NotDestroyed(v => v.SetTextColor(ApplicationItem.Style.BodyColor));
				btnReadMore.NotDestroyed(v => v.SetNormalText(L.S["More"]));
				btnShare.NotDestroyed(v => v.SetNormalText(L.S["Share"]));
			}
		}

		private class CustomWebViewClient : WebViewClient {

			public CustomWebViewClient (IntPtr handle, JniHandleOwnership transfer)
				: base(handle, transfer)
			{
				
			}

			public CustomWebViewClient ()
			{
				
			}
			/// <summary>
			/// Returning true tells the WebView not to navigate to tapped links itself.
			/// </summary>
			public override bool ShouldOverrideUrlLoading (WebView view, string url)
			{
				return true;
			}
		}

        /// <summary>
        /// Together with MakeSiblingApplicationItem, these let a pager build a sibling item that
        /// selects another element of items.
        /// </summary>
        public IList CurrentCollection { get { return items; } }
        public object CurrentItem { get { return activeItem; } }

        public ApplicationItem MakeSiblingApplicationItem(object newCurrentItem)
        {
            ApplicationItem retVal = ApplicationItem.CreateSibling();
            retVal.SetSelectedObject(newCurrentItem);
            return retVal;
        }

        /// <summary>
        /// The check compares references, so passing the current item does nothing. Setup is not
        /// rerun, so the list, its sort order and the flags stay as first loaded.
        /// </summary>
        public void UpdateFromApplicationItem(ApplicationItem newItem)
        {
            if (ApplicationItem != newItem)
            {
                ApplicationItem = newItem;

                activeItem = newItem.GetSelectedObject() as CMSListContent;

                Update();
            }
        }
    }
}
