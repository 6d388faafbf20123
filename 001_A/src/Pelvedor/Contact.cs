/*
 * Builds a contact screen from the fields of the application item: a name/address card with an
 * optional map, a phone/website/email card, a Twitter/LinkedIn card and an HTML description card.
 * ActivityDidWire creates the collections, finds the views, inserts the header image and calls
 * SetupView to fill `sections`. It then writes each section's optional title row and its rows into
 * the table, giving every row a corner-rounded background. Each click handler is stored in
 * handlersRegister so that OnDestroyView can detach it. The map lives in a fragment placed into a
 * frame layout that has a fixed id.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using System.Text.RegularExpressions;
using Pelvedor.Helpers;
using Pelvedor.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Pelvedor.Core.Interfaces;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

namespace Pelvedor
{
    /// <summary>
    /// A titled group of table rows that is drawn as one rounded card. An empty title means that no
    /// header row is added for it.
    /// </summary>
    internal class ContactSection
    {
        public string Title { get; set; }
        public List<TableRow> Rows { get; set; }

        public ContactSection()
            : this("")
        {
        }

        public ContactSection(string title)
        {
            this.Title = title;
            this.Rows = new List<TableRow>();
        }
    }

    [Widget("Contact")]
    internal class Contact : WidgetBase, ICustomTopImage
    {

        /// <summary>
        /// Id given to the map's FrameLayout so that DisplayAt can place the map fragment into that
        /// container by id.
        /// </summary>
        private const int PARENTMAP_LAYOUT_ID = 10227;

        private const int PADDING = 10;
        private const int ZOOMLEVEL = 17;

        /// <summary>
        /// Filled by SetupView in display order and then read once by ActivityDidWire to build the
        /// table.
        /// </summary>
        List<ContactSection> sections;
        ScrollView scrlContent;
        TableLayout tblContact;
        TextView EmptyView;

        IDataSource facebookDataSource;

        /// <summary>
        /// Maps each clickable value view to the exact delegate attached to it, so the same
        /// instance can be removed later.
        /// </summary>
        Dictionary<View, EventHandler> handlersRegister;
        private Pelvedor.Controls.MapFragment _mapFragment;

        public Contact() : base(Resource.Layout.widget_contact, Resource.Id.RootContainer)
        {
        }

        public Contact(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner)
            : base(ptr, owner)
        {
        }

        public override void OnDestroy()
        {
            if (facebookDataSource != null)
            {
                facebookDataSource = null;
            }

            base.OnDestroy();
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            // Both collections must exist before SetupView runs, because SetupView adds to
            // `sections` and CreateTextValueRow writes into handlersRegister.
            sections = new List<ContactSection>();
            handlersRegister = new Dictionary<View, EventHandler>();

            scrlContent = FindViewById<ScrollView>(Resource.Id.scrlContent);
            tblContact = FindViewById<TableLayout>(Resource.Id.tblContact);
            EmptyView = FindViewById<TextView>(global::Android.Resource.Id.Empty);
            EmptyView.NotDestroyed(v => v.SetNormalText(L.S["No data available"], false));

            // The header image is inserted before any rows are built, at index 0 of its own
            // container.
            HandleTopImage();
            SetupView();

            foreach (var section in sections)
            {
                if (!string.IsNullOrEmpty(section.Title))
                {
                    var titleRow = new TableRow(Context);

                    titleRow.LayoutParameters = new TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    titleRow.SetPadding(PADDING, PADDING, PADDING, PADDING);

                    var titleView = new TextView(Context);

                    TableRow.LayoutParams trp = new TableRow.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                    trp.SetMargins(8, 5, 8, 0);
                    trp.Column = 1;
                    trp.Span = 2;
                    titleView.LayoutParameters = trp;
                    titleView.SetTextSize(ComplexUnitType.Sp, 16);
                    titleView.SetFont(ApplicationItem.Style);
                    titleView.SetPadding(3, 3, 3, 3);
                    titleView.SetNormalText(section.Title, false);
                    titleView.SetTypeface(null, TypefaceStyle.Bold);
                    titleView.SetTextColor(ApplicationItem.Style.TitleColor);
                    titleRow.AddView(titleView);
                    tblContact.NotDestroyed(v => v.AddView(titleRow));
                }

                // prepare rounded background for sections with one or more children
                foreach (var row in section.Rows)
                {
                    var topMargin = 1;
                    float[] margins;

                    // Radii come in x/y pairs for the top-left, top-right, bottom-right and
                    // bottom-left corners. Example: a section with three rows gives the first row
                    // rounded top corners and a top margin of 20, the middle row square corners,
                    // and the last row rounded bottom corners and a bottom margin of 20. A
                    // single-row section gets all four corners and both margins.
                    if (section.Rows.First() == row && section.Rows.Last() == row)
                    {
                        margins = new float[] { 12, 12, 12, 12, 12, 12, 12, 12 };
                        // The cast works because every row builder in this class creates its row
                        // with TableLayout.LayoutParams.
                        TableLayout.LayoutParams lp = row.LayoutParameters as TableLayout.LayoutParams;
                        lp.TopMargin = 20;
                        lp.BottomMargin = 20;
                        row.LayoutParameters = lp;
                    }
                    else if (section.Rows.First() == row)
                    {
                        margins = new float[] { 12, 12, 12, 12, 0, 0, 0, 0 };
                        TableLayout.LayoutParams lp = row.LayoutParameters as TableLayout.LayoutParams;
                        lp.TopMargin = 20;
                        row.LayoutParameters = lp;
                    }
                    else if (section.Rows.Last() == row)
                    {
                        margins = new float[] { 0, 0, 0, 0, 12, 12, 12, 12 };
                        TableLayout.LayoutParams lp = row.LayoutParameters as TableLayout.LayoutParams;
                        lp.BottomMargin = 20;
                        row.LayoutParameters = lp;
                        topMargin = 0;
                    }
                    else
                    {
                        margins = new float[8];
                        topMargin = 0;
                    }

                    //BORDER
                    var border = new GradientDrawable();
                    border.SetStroke(1, ApplicationItem.Style.BodyColor);
                    border.SetColor(Color.Transparent);
                    border.SetCornerRadii(margins);
                    //BACKGROUND
                    var background = new PaintDrawable();
                    background.Paint.Color = ApplicationItem.Style.Colors["CellBackgroundColor"];
                    background.SetCornerRadii(margins);

                    // Layer 1, the fill, is drawn over layer 0, the stroke. It is inset by 1 on
                    // the left, right and bottom so the outline shows there. Later rows use a top
                    // inset of 0, so their fill covers their top stroke, and the rows of a section
                    // read as one outlined card without a doubled line between them.
                    var ld = new LayerDrawable(new Drawable[] { border, background });
                    ld.SetLayerInset(1, 1, topMargin, 1, 1);
                    // Any existing background is released before the layered one is set.
                    row.NotDestroyed(v => v.DestroyBackground(false));
                    row.NotDestroyed(v => v.SetBackgroundDrawable(ld));

                    tblContact.NotDestroyed(v => v.AddView(row));
                }
            }

            // Only sections that have rows are ever added, so a count of 0 means nothing was
            // shown, and the empty-state text takes the place of the scroll view.
            if (sections == null || sections.Count == 0)
            {
                scrlContent.Visibility = ViewStates.Gone;
                EmptyView.Visibility = ViewStates.Visible;
            }
        }

        private void HandleTopImage()
        {
            // wire image if we have one
            var imageView = CaptureHeaderView();

            var imageContainer = FindViewById<LinearLayout>(Resource.Id.topImageContainer);
            if (!imageView.IsDestroyed() && !imageContainer.IsDestroyed())
            {
                // With the parallax theme, the image is given the scroll view so that it can
                // follow the scrolling of the content.
                imageContainer.AddView(imageView, 0);
                if (Theme.HasGlobalParallax)
                {
                    (imageView as ParallaxImageView).NotDestroyed(i => i.ScrollView = scrlContent);
                }
            }
        }

        /// <summary>
        /// Returns a trimmed value, with a missing property read as an empty string, so callers can
        /// call string methods on the result directly.
        /// </summary>
        private string ReadAppItemProperty(string property)
        {
            return (ApplicationItem[property] ?? string.Empty).Trim();
        }

        private void SetupView()
        {
            // With no item, `sections` stays empty and ActivityDidWire shows the empty view.
            if (ApplicationItem == null)
                return;

            // The first card is titled with the item's "Naam" value.
            var sectionContainerInfo = new ContactSection(ApplicationItem["Naam"]);

            var addressText = (ApplicationItem["adres"] ?? string.Empty).Trim();
            double lat;
            double lon;
            // The map row is added only when both coordinates parse, so it can appear even when
            // there is no address row.
            if (Validation.TryParseDouble(ApplicationItem["Latitude"], out lat) && Validation.TryParseDouble(ApplicationItem["Longitude"], out lon))
            {
                var mapRow = CreateMapviewRow(lat, lon);
                if (mapRow != null)
                {
                    sectionContainerInfo.Rows.Add(mapRow);
                }
            }
            // Missing coordinates become "0", and the two-character sequences backslash-n and
            // backslash-r are removed from the address. Example: latitude "52.1", longitude "4.3"
            // and the address Main St\n1 (backslash and n) give "geo:52.1,4.3?q=Main St1".
            var addressURL = string.Format("geo:{0},{1}?q={2}",
                                            string.IsNullOrEmpty(ApplicationItem["latitude"]) ? "0" : ApplicationItem["latitude"].Trim(),
                                            string.IsNullOrEmpty(ApplicationItem["longitude"]) ? "0" : ApplicationItem["longitude"].Trim(),
                                            string.IsNullOrEmpty(addressText) ? string.Empty : addressText.Replace("\\n", string.Empty).Replace("\\r", string.Empty));

            // AddRowToSection drops the row when the address is empty. Tapping the row opens the
            // geo URI in a viewing activity.
            AddRowToSection(sectionContainerInfo, addressText, L.S["Address"], () => StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(addressURL))));

            var sectionContactInfo = new ContactSection();

            var phoneKey = ReadAppItemProperty("phone");
            // Spaces are stripped from the number only for the dial intent; the row still shows
            // the number as written.
            AddRowToSection(sectionContactInfo, phoneKey, L.S["Phone"], () => StartActivity(IntentHelper.CreateDialIntent(phoneKey.Replace(" ", string.Empty))));
            var websiteKey = ReadAppItemProperty("website");
            AddRowToSection(sectionContactInfo, websiteKey, L.S["Website"], () => StartActivity(IntentHelper.CreateURLIntent(websiteKey)));
            var emailKey = ReadAppItemProperty("email");
            // The email row is added only for an address that passes validation. Its mail intent
            // fills in a subject that names the app.
            if (Validation.IsValidEmail(emailKey))
            {
                AddRowToSection(sectionContactInfo, emailKey, L.S["Email"], () => StartActivity(IntentHelper.CreateMailIntent(emailKey, string.Format(L.S["A question from {0}"], AppData.MitaDex.DreamApp.Name), string.Empty)));
            }


            var sectionFollow = new ContactSection(L.S["Follow us on"]);
            //Get Value and Trim Weird Chars
            var twitterKey = ReadAppItemProperty("twitter");
            // Removes leading and trailing @ characters, so "@handle" becomes "handle".
            twitterKey = twitterKey.Trim('@');
            if (twitterKey.Contains("twitter.com"))
            {
                var rg = @"^(https?://)?(www\.)?twitter\.com/(#!/)?(?<name>[^/]+)(/\w+)*$";
                if (Regex.IsMatch(twitterKey, rg))
                {
                    var matches = Regex.Match(twitterKey, rg);
                    twitterKey = matches.Groups["name"].Value;
                }
            }
            AddRowToSection(sectionFollow, twitterKey, L.S["Twitter"], () => StartActivity(IntentHelper.CreateTwitterIntent(Context, twitterKey)));

            var linkedInItem = ReadAppItemProperty("linkedin");
            var linkedInValue = System.Text.RegularExpressions.Regex.Replace(linkedInItem, @"(?<imageUrl>http://www.linkedin.com/(in|pub|company+?)/)", string.Empty);
            if (!linkedInItem.Contains("www.linkedin.com/"))
            {
                linkedInItem = "www.linkedin.com/" + linkedInItem;
            }
            AddRowToSection(sectionFollow, linkedInValue, L.S["LinkedIn"], () => StartActivity(IntentHelper.CreateURLIntent(linkedInItem)));

            var sectionDescrInfo = new ContactSection();

            var description = ReadAppItemProperty("description");
            // A description that is blank or whitespace produces no description card at all.
            if (!string.IsNullOrWhiteSpace(description) && !string.IsNullOrWhiteSpace(description))
            {
                var descriptionRow = CreateDescriptionRow(description);
                if (descriptionRow != null)
                {
                    sectionDescrInfo.Rows.Add(descriptionRow);
                }
            } 


            // Sections are appended in a fixed order, and empty ones are skipped so that no empty
            // card is drawn.
            if (sectionContainerInfo.Rows.Count > 0)
                sections.Add(sectionContainerInfo);

            if (sectionContactInfo.Rows.Count > 0)
                sections.Add(sectionContactInfo);

            if (sectionFollow.Rows.Count > 0)
                sections.Add(sectionFollow);

            if (sectionDescrInfo.Rows.Count > 0)
                sections.Add(sectionDescrInfo);
        }

        /// <summary>
        /// Adds nothing when the property is empty. The optional updateText callback receives the
        /// value view after the row has been built.
        /// </summary>
        void AddRowToSection(ContactSection section, string property, string title, Action action = null, Action<TextView> updateText = null)
        {
            if (!string.IsNullOrEmpty(property))
            {
                var row = CreateTextValueRow(title, property, action, updateText);
                if (row != null)
                {
                    section.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Lays out a right-aligned caption in column 1 and a bold value in column 2. The value has
        /// weight 1, so it takes the remaining width and wraps over several lines instead of being
        /// ellipsized.
        /// </summary>
        TableRow CreateTextValueRow(string text, string value, Action action = null, Action<TextView> updateText = null)
        {
            var tableRow = new TableRow(Context)
            {
                LayoutParameters = new TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
            };
            tableRow.SetBackgroundColor(ApplicationItem.Style.Colors["CellBackgroundColor"]);
            tableRow.SetPadding(PADDING, PADDING, PADDING, PADDING);

            var textRowCaption = new TextView(Context);

            TableRow.LayoutParams trp = new TableRow.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            trp.SetMargins(15, 15, 8, 15);
            trp.Column = 1;
            textRowCaption.LayoutParameters = trp;
            textRowCaption.SetTextSize(ComplexUnitType.Sp, 16);
            textRowCaption.SetFont(ApplicationItem.Style);
            textRowCaption.SetPadding(3, 3, 3, 3);

            textRowCaption.Gravity = GravityFlags.Right;
            textRowCaption.SetNormalText(text ?? string.Empty, false);
            textRowCaption.SetTextColor(ApplicationItem.Style.TitleColor);

            var textRowMessage = new TextView(Context);

            TableRow.LayoutParams trpMessage = new TableRow.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            trpMessage.Column = 2;
            trpMessage.Weight = 1;
            trpMessage.SetMargins(0, 15, 15, 15);
            textRowMessage.LayoutParameters = trpMessage;
            textRowMessage.SetFont(ApplicationItem.Style);
            textRowMessage.SetTextSize(ComplexUnitType.Sp, 16);
            textRowMessage.SetSingleLine(false);
            textRowMessage.SetTypeface(null, TypefaceStyle.Bold);
            textRowMessage.Ellipsize = null;
            textRowMessage.SetHorizontallyScrolling(false);
            textRowMessage.SetPadding(3, 3, 3, 3);
            textRowMessage.SetNormalText(value ?? string.Empty, false);
            textRowMessage.SetTextColor(ApplicationItem.Style.BodyColor);

            if (action != null)
            {
                // A new view is created for each call, so each key in the register is unique.
                // OnDestroyView later removes the handler using this stored delegate.
                handlersRegister[textRowMessage] = (s, e) => action();
                textRowMessage.Click += handlersRegister[textRowMessage];
            }

            tableRow.AddView(textRowCaption);
            tableRow.AddView(textRowMessage);

            if (updateText != null)
            {
                updateText(textRowMessage);
            }
            return tableRow;
        }

        TableRow CreateDescriptionRow(string value)
        {
            var tableRow = new TableRow(Context)
            {
                LayoutParameters = new TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
            };
            tableRow.SetBackgroundColor(ApplicationItem.Style.Colors["CellBackgroundColor"]);
            tableRow.SetPadding(PADDING, PADDING, PADDING, PADDING);
            // The description is rendered as HTML in a web view that spans both columns.
            var wv = new DWWebView(Context, ApplicationItem.Style);

            TableRow.LayoutParams trpMessage = new TableRow.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            trpMessage.Span = 2;
            trpMessage.Column = 1;
            trpMessage.Weight = 1;
            trpMessage.SetMargins(15, 15, 15, 15);
            wv.LayoutParameters = trpMessage;
            wv.HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";

            // Theming is applied unless IgnoreTheming parses as true; a missing or unparseable
            // value falls back to false, which means the page is themed.
            wv.LoadHtml(value, !Validation.TryParseBoolDefault(ApplicationItem["IgnoreTheming"], false));

            tableRow.AddView(wv);

            // Every call adds another pair of handlers that pause the web view and the map when
            // the fragment is hidden and resume them when it is shown again.
            OnFragmentHide += (s, a) =>
            {
                wv.NotDestroyed(webView => webView.Pause());
                _mapFragment?.PauseMap();
            };
            OnFragmentShow += (s, a) =>
            {
                wv.NotDestroyed(webView => webView.Resume());
                _mapFragment?.ResumeMap();
            };
            return tableRow;
        }

        TableRow CreateMapviewRow(double lat, double lng)
        {
            var centerLocation = new LatLng(lat, lng);
            // Both the row and the map container are 150 dp tall once converted to pixels.
            var mapLayoutParams = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                                                            (int)Util.ConvertValueToDimension(150, ComplexUnitType.Dip))
            { Span = 2, Column = 1, Weight = 1 };

            var tableRow = new TableRow(Context)
            {
                LayoutParameters = new TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                                                                                    (int)Util.ConvertValueToDimension(150, ComplexUnitType.Dip)),
            };
            tableRow.SetBackgroundColor(ApplicationItem.Style.Colors["CellBackgroundColor"]);

            var mapLayout = new FrameLayout(Context)
            {
                LayoutParameters = mapLayoutParams,
                Id = PARENTMAP_LAYOUT_ID,
            };
            mapLayout.SetPadding(PADDING, PADDING, PADDING, PADDING);

            tableRow.AddView(mapLayout);

            // Replace the frame layout in the mapfragment
            var viewportLat = (float)MitaDex.Global.DBDouble(ApplicationItem["ViewPortLat"]);
            viewportLat = CalculateZoomlevelByViewportLatitude(viewportLat);

            // **** MAP HEADER
            _mapFragment = new Pelvedor.Controls.MapFragment();
            _mapFragment.InitDetail(ApplicationItem);
            _mapFragment.AddMarkerToCenter = true;
            // Zoom and center are applied in the callback that receives the map view, using the
            // zoom and center captured by this method.
            _mapFragment.OnMapView = (v) =>
            {
                _mapFragment.Zoom = viewportLat;

                _mapFragment.Center = centerLocation;
            };
            // Places the fragment into the frame that has PARENTMAP_LAYOUT_ID, tagged "map".
            _mapFragment.DisplayAt(this, PARENTMAP_LAYOUT_ID, -1, -1, false, "map");

            return tableRow;
        }

        /// <summary>
        /// Turns a viewport latitude span into a zoom level by multiplying it by 7.
        /// </summary>
        float CalculateZoomlevelByViewportLatitude(float viewportLat)
        {
            viewportLat = viewportLat * 7;
            return viewportLat;
        }

        /// <summary>
        /// Starts from a 256-pixel world tile at zoom 1 and halves the meters per pixel until
        /// screenWidth pixels cover at most 2000 m. Example: a width of 1000 needs 17 halvings,
        /// from about 156,543 m per pixel down to about 1.19, so the method returns 18.
        /// </summary>
        int calculateZoomLevel(int screenWidth)
        {
            double equatorLength = 40075004; // in meters            
            double widthInPixels = screenWidth;
            double metersPerPixel = equatorLength / 256;
            var zoomLevel = 1;
            while ((metersPerPixel * widthInPixels) > 2000)
            {
                metersPerPixel /= 2;
                ++zoomLevel;
            }
            return zoomLevel;
        }

        public override void OnDestroyView()
        {
            // Detaches each stored delegate from its view, and then clears the register so it
            // holds no references to those views.
            foreach (var kv in handlersRegister)
            {
                kv.Key.NotDisposed(v => v.Click -= kv.Value);
            }

            handlersRegister.Clear();
            base.OnDestroyView();
        }
    }
}
