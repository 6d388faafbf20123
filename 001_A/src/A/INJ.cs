/*
 * Builds a contact screen from the values of the current item. When the activity is wired,
 * BuildSections groups rows into address, phone, social and description sections. A section is
 * kept only if it has rows. The values feed a map row, label/value rows with tap actions and an
 * HTML row. ActivityDidWire then adds each section's title and rows to the table, giving every row
 * a rounded background chosen by its place in the section. If no section is kept, the scroll view
 * is replaced by the empty view. Tap handlers are recorded as rows are made and detached in
 * OnDestroyView, so the two calls must pair up.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Android.Graphics;
using System;
using Android.Graphics.Drawables;
using System.Linq;
using FacebookModel;
using Android.Content;
using Android.Net;
using Android.App;
using Newtonsoft.Json;
using Android.Gms.Maps.Model;
using Android.Text;
using System.Text.RegularExpressions;
using MitaDex;

namespace A
{
    [FLJ("Contact")]
    internal sealed class INJ : PN,WN
    {
        /// <summary>
        /// Fixed view id for the map frame, so the map fragment can be placed into it by id.
        /// </summary>
        const int MapContainerId = 10227;
        const int RowPadding = 10;

        /// <summary>
        /// Sections in display order, filled by BuildSections. ActivityDidWire must create this
        /// list before BuildSections adds to it.
        /// </summary>
        private System.Collections.Generic.List<ANJ> sections;
        private Android.Widget.ScrollView scrollView;
        private Android.Widget.TableLayout tableLayout;
        private Android.Widget.TextView emptyView;
        
        private QRT facebookRequest;
        /// <summary>
        /// Every tap handler attached in CreateRow, keyed by its value view, so OnDestroyView can
        /// remove the same delegate instances.
        /// </summary>
        private System.Collections.Generic.Dictionary<Android.Views.View,System.EventHandler> clickHandlers;
        /// <summary>
        /// Set only when an address section has a map row; the pause and resume style handlers in
        /// CreateHtmlRow use null-conditional calls because it may be absent.
        /// </summary>
        private GS mapFragment;

        public INJ():base(Resource.Layout.FragmentContacts, 2131427447)
        {
        }

        /// <summary>
        /// Standard Xamarin.Android constructor used when the runtime wraps an existing Java
        /// instance.
        /// </summary>
        public INJ(IntPtr handle, Android.Runtime.JniHandleOwnership ownership):base(handle, ownership)
        {
        }
        /// <summary>
        /// Drops the reference to the profile request started for the Facebook row before the base
        /// teardown runs.
        /// </summary>
        public override void OnDestroy()
        {
            if (facebookRequest != null)
            {
                facebookRequest = null;
            }
            base.OnDestroy();
        }
        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            // Both collections are recreated on every wiring, so rows and handlers from an earlier
            // view never carry over.
            sections = new System.Collections.Generic.List<ANJ>();
            clickHandlers = new System.Collections.Generic.Dictionary<Android.Views.View, System.EventHandler>();
            scrollView = YKT<Android.Widget.ScrollView>(Resource.Id.ContactScroll);
            tableLayout = YKT<Android.Widget.TableLayout>(Resource.Id.ContactTableLayout);
            emptyView = YKT<Android.Widget.TextView>(Android.Resource.Id.Empty);
            emptyView.NotDestroyed(view => view.abh(IZT.U[BWU.J(121815)], false));
            AddHeaderImage();
            BuildSections();
            // Each kept section has at least one row, but only some sections have a title.
            // Untitled sections start directly with their rounded first row.
            foreach(ANJ section in sections)
            {
                if(!string.IsNullOrEmpty(section.Title))
                {
                    Android.Widget.TableRow titleRow = new Android.Widget.TableRow(base.Context);
                    titleRow.LayoutParameters = new Android.Widget.TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    titleRow.SetPadding(RowPadding, RowPadding, RowPadding, RowPadding);
                    Android.Widget.TextView titleView = new Android.Widget.TextView(base.Context);
                    Android.Widget.TableRow.LayoutParams titleParams = new Android.Widget.TableRow.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    titleParams.SetMargins(8, 5, 8, 0);
                    // Column 1 with a span of 2 makes the title cover both the label and value
                    // columns of the rows below.
                    titleParams.Column = 1;
                    titleParams.Span = 2;
                    titleView.LayoutParameters = titleParams;
                    titleView.SetTextSize(Android.Util.ComplexUnitType.Dip, 16f);
                    titleView.H(ApplicationItem.DP, "");
                    titleView.SetPadding(3, 3, 3, 3);
                    titleView.abh(section.Title, false);
                    titleView.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                    titleView.SetTextColor(ApplicationItem.DP.TitleColor);
                    titleRow.AddView(titleView);
                    tableLayout.NotDestroyed(table=> table.AddView(titleRow));
                }
                foreach(Android.Widget.TableRow row in section.Rows)
                {
                    float[] radii;
                    int insetTop = 1;
                    // Rows are compared by reference to find their place. A lone row is rounded on
                    // all four corners and gets margins of 20 above and below. A first row is
                    // rounded on top only, a last row on the bottom only, and a middle row not at
                    // all.
                    if(section.Rows.First()==row)
                    {
                        if(section.Rows.Last()==row)
                        {
                            // Corner radii come in x,y pairs for top-left, top-right, bottom-right
                            // and bottom-left, so {12,12,12,12,0,0,0,0} rounds only the top two
                            // corners.
                            radii = new float[] { 12, 12, 12, 12, 12, 12, 12, 12 };
                            // This cast succeeds because every row builder sets
                            // TableLayout.LayoutParams on its row.
                            Android.Widget.TableLayout.LayoutParams rowParams = row.LayoutParameters as Android.Widget.TableLayout.LayoutParams;
                            rowParams.TopMargin = 20;
                            rowParams.BottomMargin = 20;
                            row.LayoutParameters = rowParams;
                        }
                        else
                        {
                            radii = new float[] { 12, 12, 12, 12, 0, 0, 0, 0 };
                            Android.Widget.TableLayout.LayoutParams rowParams = row.LayoutParameters as Android.Widget.TableLayout.LayoutParams;
                            rowParams.TopMargin = 20;
                            row.LayoutParameters = rowParams;
                        }
                    }
                    else if(section.Rows.Last()==row)
                    {
                        radii = new float[] { 0, 0, 0, 0, 12, 12, 12, 12 };
                        Android.Widget.TableLayout.LayoutParams rowParams = row.LayoutParameters as Android.Widget.TableLayout.LayoutParams;
                        rowParams.BottomMargin = 20;
                        row.LayoutParameters = rowParams;
                        // Middle and last rows set insetTop to 0, so their fill covers the
                        // border's top stroke. Only the previous row's bottom line then shows
                        // between rows, rather than a doubled line.
                        insetTop = 0;
                    }
                    else
                    {
                        radii = new float[] { 0, 0, 0, 0, 0, 0, 0, 0 };
                        insetTop = 0;
                    }
                    GradientDrawable border = new GradientDrawable();
                    border.SetStroke(1, ApplicationItem.DP.BodyColor);
                    border.SetColor(Color.Transparent);
                    border.SetCornerRadii(radii);
                    PaintDrawable fill = new PaintDrawable();
                    fill.Paint.Color = ApplicationItem.DP.H[BWU.J(123281)];
                    fill.SetCornerRadii(radii);
                    // The border is layer 0 and the fill is layer 1. Insetting layer 1 by one
                    // pixel on each side, and on top only when insetTop is 1, leaves the 1-pixel
                    // stroke visible around the fill.
                    LayerDrawable background = new LayerDrawable(new Android.Graphics.Drawables.Drawable[] { border, fill });
                    background.SetLayerInset(1, 1, insetTop, 1, 1);
                    row.NotDestroyed(view=> view.H(false));
                    row.NotDestroyed(view=> view.SetBackgroundDrawable(background));
                    tableLayout.NotDestroyed(table=> table.AddView(row));
                }
            }
            // An empty list means BuildSections kept nothing, either because no values were
            // present or because there is no item.
            if(sections == null || sections.Count == 0)
            {
                scrollView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The header image is inserted at index 0, above the table. This happens only when abd()
        /// is false for both the image and the layout. When BP.TJ is set, it is also linked to this
        /// screen's scroll view.
        /// </summary>
        private void AddHeaderImage()
        {
            Pelvedor.DWImageView headerImage = ws();
            Android.Widget.LinearLayout contactLayout = YKT<Android.Widget.LinearLayout>(Resource.Id.ContactLayout);
            if (!headerImage.abd())
            {
                if (!contactLayout.abd())
                {
                    contactLayout.AddView(headerImage, 0);
                    if (BP.TJ)
                    {
                        (headerImage as FS).NotDestroyed<FS, Android.Views.View>(LinkScrollView);
                    }
                }
            }
        }

        private Android.Views.View LinkScrollView(FS view)
        {
            // The assignment expression returns the scroll view just stored, which is what the
            // NotDestroyed delegate needs as its result.
            return view.ScrollView = scrollView;
        }

        /// <summary>
        /// A missing value becomes an empty string, and surrounding whitespace is removed. For
        /// example, " 555 " becomes "555". AddRow then skips rows whose value ends up empty.
        /// </summary>
        private string GetValue(string key)
        {
            return (ApplicationItem[key] ?? string.Empty).Trim();
        }

        private void BuildSections()
        {
            // Without an item, no section is built, and ActivityDidWire shows the empty view.
            if (ApplicationItem == null)
            {
                return;
            }
            ANJ addressSection = new ANJ(ApplicationItem[BWU.J(174705)]);
            string address = (ApplicationItem[BWU.J(125149)] ?? string.Empty).Trim();
            double latitude, longitude;
            // A map row is added only when both coordinates parse. If either fails, the address
            // section can still hold the text row.
            if (AZT.U(ApplicationItem[BWU.J(125988)], out latitude))
            {
                if (AZT.U(ApplicationItem[BWU.J(126005)], out longitude))
                {
                    Android.Widget.TableRow mapRow = CreateMapRow(latitude, longitude);
                    if (mapRow != null)
                    {
                        addressSection.Rows.Add(mapRow);
                    }
                }
            }
            // The map link is built from two item values and the address. An empty value falls
            // back to a fixed string, and two substrings are stripped from the address.
            string mapUrl = string.Format(BWU.J(174714),
                string.IsNullOrEmpty(ApplicationItem[BWU.J(84570)]) ? BWU.J(331) : ApplicationItem[BWU.J(84570)].Trim(),
                string.IsNullOrEmpty(ApplicationItem[BWU.J(84594)]) ? BWU.J(331) : ApplicationItem[BWU.J(84594)].Trim(),
                string.IsNullOrEmpty(address) ? string.Empty : address.Replace(BWU.J(140844), string.Empty).Replace(BWU.J(174749), string.Empty));
            // AddRow ignores an empty address, so this tap action exists only when the address row
            // is shown.
            AddRow(addressSection, address, IZT.U[BWU.J(174754)], ()=> {
                this.StartActivity(new Android.Content.Intent(BWU.J(93478), Android.Net.Uri.Parse(mapUrl)));
            });
            ANJ phoneSection = new ANJ();
            string phone = GetValue(BWU.J(83991));
            AddRow(phoneSection, phone, IZT.U[BWU.J(124457)], ()=> {
                // One substring is removed from the phone value before the intent is built; the
                // row itself still shows the original text.
                this.StartActivity(CDJ.U(phone.Replace(BWU.J(140838), string.Empty)));
            });
            string contactLink = GetValue(BWU.J(111885));
            AddRow(phoneSection, contactLink, IZT.U[BWU.J(124442)], ()=> {
                this.StartActivity(CDJ.G(contactLink));
            });
            string email = GetValue(BWU.J(83883));
            // The email row is added only when AZT.apk accepts the value.
            if (AZT.apk(email))
            {
                AddRow(phoneSection, email, IZT.U[BWU.J(124468)], () => {
                    this.StartActivity(CDJ.C(email, string.Format(IZT.U[BWU.J(289360)], MRT.MitaDex.UT.Name), string.Empty));
                });
            }
            ANJ socialSection = new ANJ(IZT.U[BWU.J(174769)]);
            string accountName = GetValue(BWU.J(145667));
            // Leading and trailing '@' characters are removed, so "@@name@" becomes "name".
            accountName = accountName.Trim('@');
            // The named group is taken from the pattern only when the value contains the marker
            // substring and the whole pattern matches. Otherwise the trimmed name is used as it
            // is.
            if (accountName.Contains(BWU.J(174794)))
            {
                string accountPattern = BWU.J(174817);
                if (Regex.IsMatch(accountName, accountPattern))
                {
                    accountName = Regex.Match(accountName, accountPattern).Groups[BWU.J(86083)].Value;
                }
            }
            AddRow(socialSection, accountName, IZT.U[BWU.J(174942)], () => {
                this.StartActivity(CDJ.G(base.Context, accountName));
            });
            string facebook = AZT.C(GetValue(BWU.J(174957)));
            // The last lambda runs once the value view exists. It starts a profile request and,
            // after the callback is handed to YW.LJ, replaces the shown text with the user's name
            // when a user was returned.
            AddRow(socialSection, facebook, IZT.U[BWU.J(174974)], () => {
                string facebookUrl = facebook;
                // A value without the marker substring is treated as a bare name and formatted
                // into a full link. Values that contain it are opened as they are.
                if (facebookUrl.Contains(BWU.J(589518)) == false)
                {
                    facebookUrl = string.Format(BWU.J(589543), facebook);
                }
                this.StartActivity(CDJ.G(facebookUrl));
            }, (view) => {
                facebookRequest = YVT.YKT.YKT(facebook, (user, response) =>
                {
                    YW.LJ(() => {
                        if (user != null)
                        {
                            view.NotDestroyed(label => label.abh(user.name, false));
                        }
                    });
                });
            });
            string website = GetValue(BWU.J(162359));
            // The displayed text is the raw value with the regex matches removed. The link gets
            // the prefix added when missing, and since the lambda reads the variable, it opens the
            // prefixed value.
            string websiteText = Regex.Replace(website, BWU.J(174991), string.Empty);
            if (website.Contains(BWU.J(175104)) == false)
            {
                website = BWU.J(175104) + website;
            }
            AddRow(socialSection, websiteText, IZT.U[BWU.J(175139)], () => {
                 this.StartActivity(CDJ.G(website));
            });

            ANJ descriptionSection = new ANJ();
            string description = GetValue(BWU.J(85523));
            // Blank or whitespace-only descriptions produce no HTML row, so the description
            // section is dropped.
            if (!string.IsNullOrWhiteSpace(description))
            {                
                if (!string.IsNullOrWhiteSpace(description))
                {
                    Android.Widget.TableRow descriptionRow = CreateHtmlRow(description);
                    if (descriptionRow != null)
                    {
                        descriptionSection.Rows.Add(descriptionRow);
                    }
                }
            }
            // Sections are appended in a fixed order: address, phone, social, then description.
            // Any section without rows is left out.
            if(addressSection.Rows.Count > 0)
            {
                sections.Add(addressSection);
            }
            if (phoneSection.Rows.Count > 0)
            {
                sections.Add(phoneSection);
            }
            if (socialSection.Rows.Count > 0)
            {
                sections.Add(socialSection);
            }
            if (descriptionSection.Rows.Count > 0)
            {
                sections.Add(descriptionSection);
            }
	    }

        /// <summary>
        /// Rows are created only for non-empty values. With a null or empty value, neither the
        /// click action nor the onCreated callback is ever used.
        /// </summary>
        private void AddRow(ANJ section, string value, string label, System.Action onClick = null, System.Action<Android.Widget.TextView> onCreated = null)
        {
            if (!string.IsNullOrEmpty(value))
            {
                Android.Widget.TableRow row = CreateRow(label, value, onClick, onCreated);
                if (row != null)
                {
                    section.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// The label sits in column 1 and is right-aligned. The value sits in column 2 with weight
        /// 1, so it takes the remaining width and wraps over several lines instead of being cut
        /// off.
        /// </summary>
        private Android.Widget.TableRow CreateRow(string label, string value, System.Action onClick = null, System.Action<Android.Widget.TextView> onCreated = null)
        {
            Android.Widget.TableRow row = new Android.Widget.TableRow(base.Context);
            row.LayoutParameters = new Android.Widget.TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            row.SetBackgroundColor(ApplicationItem.DP.H[BWU.J(123281)]);
            row.SetPadding(RowPadding, RowPadding, RowPadding, RowPadding);
            Android.Widget.TextView labelView = new Android.Widget.TextView(base.Context);
            Android.Widget.TableRow.LayoutParams labelParams = new Android.Widget.TableRow.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            labelParams.SetMargins(15, 15, 8, 15);
            labelParams.Column = 1;
            labelView.LayoutParameters = labelParams;
            labelView.SetTextSize(Android.Util.ComplexUnitType.Dip, 16f);
            labelView.H(ApplicationItem.DP, "");
            labelView.SetPadding(3, 3, 3, 3);
            labelView.Gravity = GravityFlags.Right;
            labelView.abh(label ?? string.Empty, false);
            labelView.SetTextColor(ApplicationItem.DP.TitleColor);
            Android.Widget.TextView valueView = new Android.Widget.TextView(base.Context);
            Android.Widget.TableRow.LayoutParams valueParams = new Android.Widget.TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            valueParams.Column = 2;
            valueParams.Weight = 1;
            valueParams.SetMargins(0, 15, 15, 15);
            valueView.LayoutParameters = valueParams;
            valueView.H(ApplicationItem.DP, "");
            valueView.SetTextSize(Android.Util.ComplexUnitType.Dip, 16f);
            valueView.SetSingleLine(false);
            valueView.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
            valueView.Ellipsize = null;
            valueView.SetHorizontallyScrolling(false);
            valueView.SetPadding(3, 3, 3, 3);
            valueView.abh(value ?? string.Empty, false);
            valueView.SetTextColor(ApplicationItem.DP.BodyColor);
            if(onClick!=null)
            {
                // The delegate is stored before it is attached, so OnDestroyView can unsubscribe
                // this exact instance later.
                clickHandlers[valueView] = (sender,e)=> { onClick.Invoke(); };
                valueView.Click += clickHandlers[valueView];
            }
            row.AddView(labelView);
            row.AddView(valueView);
            // Called after both views are in the row, so the callback receives a value view that
            // is already placed.
            onCreated?.Invoke(valueView);
            return row;
	    }
        private Android.Widget.TableRow CreateHtmlRow(string html)
        {
            Android.Widget.TableRow row = new Android.Widget.TableRow(base.Context);
            row.LayoutParameters = new Android.Widget.TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            row.SetBackgroundColor(ApplicationItem.DP.H[BWU.J(123281)]);
            row.SetPadding(RowPadding, RowPadding, RowPadding, RowPadding);
            Pelvedor.DWWebView webView = new Pelvedor.DWWebView(base.Context, ApplicationItem.DP);
            Android.Widget.TableRow.LayoutParams webViewParams = new Android.Widget.TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // Spanning two columns from column 1 lets the web view cover the full width used by
            // the label and value pair.
            webViewParams.Span = 2;
            webViewParams.Column = 1;
            webViewParams.Weight = 1;
            webViewParams.SetMargins(15, 15, 15, 15);
            webView.LayoutParameters = webViewParams;
            webView.YKT =  BWU.J(83294);
            // The second argument is the negation of AZT.C applied to an item value with a default
            // of false.
            webView.LoadHtml(html, !AZT.C(ApplicationItem[BWU.J(174352)], false));
            row.AddView(webView);
            // Each call adds one handler to IJ and one to BJ. These forward to the web view and,
            // when a map was built, to the map fragment. BuildSections creates the map row first,
            // so mapFragment is already set here when there is a map.
            IJ += (sender,e)=> 
            {
                webView.NotDestroyed(view=> view.VKT());
                mapFragment?.OKT();
            };
            BJ += (sender,e)=>
            {
                webView.NotDestroyed(view=> view.SKT());
                mapFragment?.LKT();
            };

            return row;
	    }

        private Android.Widget.TableRow CreateMapRow(double latitude, double longitude)
        {
            // The frame and the row are both fixed at 150 dip, converted to pixels by QAJ.D, so
            // the map has a set height inside the table.
            Android.Widget.TableRow.LayoutParams frameParams = new Android.Widget.TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)QAJ.D(150,Android.Util.ComplexUnitType.Dip));
            frameParams.Span = 2;
            frameParams.Column = 1;
            frameParams.Weight = 1;
            Android.Widget.TableRow row = new Android.Widget.TableRow(base.Context);
            row.LayoutParameters = new Android.Widget.TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)QAJ.D(150,Android.Util.ComplexUnitType.Dip));
            row.SetBackgroundColor(ApplicationItem.DP.H[BWU.J(123281)]);
            Android.Widget.FrameLayout frame = new Android.Widget.FrameLayout(base.Context);
            frame.LayoutParameters = frameParams;
            frame.Id = MapContainerId;
            frame.SetPadding(RowPadding, RowPadding, RowPadding, RowPadding);
            row.AddView(frame);
            LatLng position = new LatLng(latitude, longitude);
            float zoom = (float)Global.DBDouble(ApplicationItem[BWU.J(175156)]);
            // For example, a stored value of 2 becomes a zoom of 14.
            zoom = ScaleZoom(zoom);
            mapFragment = new GS();
            mapFragment.YKT(ApplicationItem,null);
            mapFragment.AddMarkerToCenter = true;
            // The position and scaled zoom are captured here and passed to HKT when the fragment
            // invokes MI with its map view.
            mapFragment.MI = (mapView)=>
            {
                mapFragment.HKT(position, zoom);
            };
            // The fragment is placed by id into the frame created above, which is why the frame's
            // id must equal MapContainerId.
            mapFragment.DisplayAt(this, MapContainerId, -1, -1, false, BWU.J(86606));
            return row;
        }
        private float ScaleZoom(float zoomLevel)
        {
            // Multiplies the stored level by 7, so 1.5 becomes 10.5.
            return zoomLevel * 7;
        }
        public override void OnDestroyView()
        {
            // Each value view's Click loses the exact handler that CreateRow stored. The call goes
            // through NotDisposed, so a disposed view is skipped.
            foreach(var pair in clickHandlers)
            { 
                var handler = pair;

                pair.Key.NotDisposed(view =>
                {
                    view.Click -= handler.Value;
                });
            }
            // Clearing lets a rebuilt view register fresh handlers without old keys remaining.
            clickHandlers.Clear();
            base.OnDestroyView();
        }
    }
}
