/*
 * Shows HTML text or a web page in a web view inside a scroll view, with an optional header image
 * above it. OnCreateView builds the scroll view, a vertical frame and the web view. OnViewCreated
 * styles the view and loads content: a URL only for items whose widget is "Html", otherwise the
 * "text" property after ParseHtml links its images and marks external links. The web view is
 * resumed on show and paused on hide, and OnDestroyView destroys the views.
 */
using System;
using System.Json;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Pelvedor.Core.Interfaces;


namespace Pelvedor.Widgets.Informatie
{
    [Widget("Informatie")]
    class Information : WidgetBase, ICustomTopImage
    {
        internal ViewGroup Container { get; private set; }

        internal LinearLayout Frame { get; private set; }

        internal DWWebView WebView { get; private set; }

        public Information ()
            : base ()
        {
        }

        public Information (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base (handle, transfer)
        {
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
			View view = base.OnCreateView (inflater, container, savedInstanceState);
			
			Container = new DWScrollView (Activity);
			Frame = new LinearLayout (Activity) { Orientation = Orientation.Vertical };
			
			WebView = new DWWebView (Activity);

			Container.AddView (Frame);
			 
			// Called before the web view is added, so a header image sits above it in the frame.
			HandleTopImage ();
			
			Frame.AddView (WebView);
			ContentView = Container;

			return view;
        }

        void HandleTopImage () 
		{
			var imageView = CaptureHeaderView ();

			if (imageView != null) {

				Frame.AddView (imageView);

				// With global parallax, the header image is given the scroll view.
				if (Theme.HasGlobalParallax)
					(imageView as Pelvedor.Controls.ParallaxImageView).NotDestroyed<Pelvedor.Controls.ParallaxImageView, View> (i => i.ScrollView = Container);
			}
        }

        public override void OnShow ()
        {
            base.OnShow ();

            WebView.NotDestroyed (v => v.Resume ());
        }

        public override void OnHide ()
        {
            base.OnHide ();

            WebView.NotDestroyed (v => v.Pause ());
        }

        public override void OnViewCreated (View view, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated (view, savedInstanceState);

			if (ApplicationItem == null || WebView.IsDestroyed ())
				return;
			
			view.NotDestroyed (v => v.SetBackgroundColor (ApplicationItem.Style.Colors ["CellAlternatingBackgroundColor"]));

			WebView.SetMargin (8.Dip ());
            // {0} and {1} are format slots, so the literal CSS braces are doubled; images are
            // limited to 98% width and long words wrap.
            WebView.HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type=" +
                @"'text/css'>" + "body" + "{{ word-wrap: break-word; }} " + "img" + "{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} " + @"</style></head><body><div id=""divid"">{1}</div></body></html>";
            WebView.Style = ApplicationItem.Style;


            // Items of any other widget always take the text path.
            var url = ApplicationItem.Widget == "Html" ? ApplicationItem ["url"] : string.Empty;
            
			if (string.IsNullOrEmpty (url)) {
              
				var text = ApplicationItem ["text"] ?? string.Empty;
                var html = ParseHtml (text);
               
				// Theming is applied unless IgnoreTheming parses as true; a missing or invalid
				// value counts as false.
				WebView.LoadHtml (html, !(ApplicationItem ["IgnoreTheming"].TryParseBoolDefault(false)));
            }
            else {
              
				WebView.OnProgress += ProgressHandler;
               
				// Extra request headers are optional; without them the plain LoadUrl is used.
				var additionalHeaders = ApplicationItem.GetArgument<System.Collections.Generic.Dictionary<string,string>>("AdditionalHeaders", null);
                
				if (additionalHeaders != null)
                    WebView.LoadUrl (url, additionalHeaders);
                else
                    WebView.LoadUrl (url);
            }
        }

        void ProgressHandler (object sender, ProgressEventArgs args)
        {
            SetProgress (args.Percentage);
        }

        /// <summary>
        /// Wraps img tags in links and prefixes external http links with "ext". The patterns use
        /// ".", which does not match newlines, so a tag split across lines is left unchanged.
        /// </summary>
        string ParseHtml (string value)
        {
			value = Regex.Replace (value, @"<img.+?src=[\""'](.+?)[\""'].*?>", (m) =>
			{
				var source = m.Groups [0].Value.ToString ();
				// Images marked nowrap="true" in any letter case stay unwrapped.
				if (source.ToLowerInvariant ().Contains ("nowrap=\"true\""))
					return source;

				var prefix = "data-imageguid";
				var index = source.IndexOf (prefix);

				if (index >= 0) {
					var quote = source [index + prefix.Length + 1];
					var guid = source.Substring (index + prefix.Length + 2);
					
					guid = guid.Substring (0, guid.IndexOf (quote));
					
					return "<a href=\"pelvedorimage://{0}\">{1}</a>".Fmt (guid,source);
				}

				// Without a guid, the link points at the image's own src.
				var img = (m.Groups [1].Value).ToString ();
				
				return "<a href=\"{0}\">{1}</a>".Fmt (img, source);
			});

			value = Regex.Replace (value, @"<a.+?href=[\""'](.+?)[\""'].*?>", (m) =>
			{
				var source = m.Groups [0].Value.ToString ();
				var url = (m.Groups [1].Value).ToString ();
				
				if (source.IndexOf("external=", StringComparison.OrdinalIgnoreCase) < 0)
					return source;

				if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
					return source;
				
				return source.Replace (url, "ext" + url);
			});
            
			return value;
        }

        public override void OnDestroyView ()
        {
            // The progress handler is removed before the web view is destroyed, and each view is
            // nulled after it is destroyed.
            if (!WebView.IsDestroyed ()) {
                WebView.OnProgress -= ProgressHandler;

                WebView.Destroy ();
                
				WebView = null;
            }

            if (!Frame.IsDestroyed ()) {

				Frame.Destroy ();
				Frame = null;
			}
			
			if(!Container.IsDestroyed ()){
				Container.Destroy ();
				Container = null;
			}
            
			base.OnDestroyView ();
        }
    }
}
