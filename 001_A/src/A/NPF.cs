/*
 * Builds a contact screen as a table of rows taken from the application's settings. BuildSections
 * turns each non-empty setting into a row with a title and a value, and groups the rows into
 * address, contact, social and web sections. Setup (WF) finds the views, inserts the header image,
 * runs BuildSections, then adds each section's title row and its rows, giving each row a
 * background based on where it sits in its section. Row click handlers are kept in clickHandlers
 * so OnDestroyView can detach them. If no section ended up with rows, the scroll view is hidden
 * and the empty view is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Pelvedor;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps.Model;
using Android.Content;
using FacebookModel;

namespace A
{
	[QEF ("Contact")]
	internal sealed class NPF : IP, VP
	{
		#region const
		/// <summary>
		/// Fixed view id given to the map's FrameLayout, so DisplayAt can find that container by
		/// id.
		/// </summary>
		const int MapContainerId = 10227;
		/// <summary>
		/// Padding used on every row and every section title row.
		/// </summary>
		const int RowPadding = 10;
		const int ReservedValue = 17;
		#endregion
		#region member
		/// <summary>
		/// Filled by BuildSections with only the sections that have at least one row, in the order
		/// address, contact, social, web.
		/// </summary>
		List<QZF> sections;
		ScrollView scrollView;
		TableLayout contentTable;
		RBF reserved;
		TextView emptyView;
		BTN facebookRequest;
		/// <summary>
		/// Set by CreateMapRow from the parsed coordinates.
		/// </summary>
		LatLng location;
		/// <summary>
		/// Maps each clickable value view to the exact delegate subscribed to its Click event,
		/// because unsubscribing needs that same delegate instance.
		/// </summary>
		Dictionary<View, EventHandler> clickHandlers;
		#endregion

		#region construct
		/// <summary>
		/// Passes the screen's layout resource and title string resource to the base.
		/// </summary>
		public NPF () : base (Resource.Layout.f_contact, Resource.String.contact)
		{
		}
		/// <summary>
		/// The Xamarin.Android constructor the runtime uses when it has to rebuild the managed
		/// object for an existing Java instance.
		/// </summary>
		public NPF (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Drops the reference to the pending profile-name request before the base teardown.
		/// </summary>
		public override void OnDestroy ()
		{
			if (facebookRequest != null) {
				facebookRequest = null;
			}

			base.OnDestroy ();
		}

		protected override void WF ()
		{
			base.WF ();

			// Both collections are recreated on every setup, so rows and handlers from an earlier
			// view are not carried over.
			sections = new List<QZF> ();
			clickHandlers = new Dictionary<View, EventHandler> ();

			scrollView = FindView<ScrollView> (Resource.Id.scroll_view);
			contentTable = FindView<TableLayout> (Resource.Id.content);
			emptyView = FindView<TextView> (Android.Resource.Id.Empty);

			TextView _ = emptyView.NotDestroyed (view => view.jkr (MMN.G [XVA.G (123087)], false));

			// The header is inserted before the sections are built, so it sits at index 0 of the
			// linear layout, above the table.
			AddHeaderImage ();
			BuildSections ();

			foreach (QZF section in sections) {
				if (!string.IsNullOrEmpty (section.Title)) {
					// A section with an empty or null title gets no title row, only its data rows.
					TableRow titleRow = new TableRow (((IP)this).Context);
					titleRow.LayoutParameters = new TableLayout.LayoutParams (
						ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
					titleRow.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);

					TextView titleView = new TextView (((IP)this).Context);
					TableRow.LayoutParams titleParams = new TableRow.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
					titleParams.SetMargins (8, 5, 8, 0);
					titleParams.Column = 1;
					// Column 1 with span 2 lets the title stretch across both the title column and
					// the value column of the data rows.
					titleParams.Span = 2;
					titleView.LayoutParameters = titleParams;
					titleView.SetTextSize (Android.Util.ComplexUnitType.Dip, 16);
					titleView.G (ApplicationItem.V, "");
					titleView.SetPadding (3, 3, 3, 3);
					TextView titleText = titleView.jkr (section.Title, false);
					titleView.SetTypeface (null, Android.Graphics.TypefaceStyle.Bold);
					titleView.SetTextColor (ApplicationItem.V.TitleColor);
					titleRow.AddView (titleView);

					contentTable.NotDestroyed (table => table.AddView (titleRow));
				}

				foreach (TableRow row in section.Rows) {
					// The eight radii are pairs for the top-left, top-right, bottom-right and
					// bottom-left corners. A lone row gets all corners rounded and a margin of 20
					// above and below. A first row gets only its top corners rounded and a top
					// margin, a last row only its bottom corners and a bottom margin, and a middle
					// row square corners.
					float[] radii = null;
					int topInset = 1;
					// First() and Last() compare references, so a row is checked by identity, not
					// by content.
					if (section.Rows.First () == row) {
						if (section.Rows.Last () == row) {
							radii = new float[] { 12, 12, 12, 12, 12, 12, 12, 12 };
							// The cast works for the rows built here, because CreateRow,
							// CreateWebRow and CreateMapRow all assign TableLayout.LayoutParams.
							var singleParams = row.LayoutParameters as TableLayout.LayoutParams;
							singleParams.TopMargin = singleParams.BottomMargin = 20;
							row.LayoutParameters = singleParams;
						} else {
							radii = new float[] { 12, 12, 12, 12, 0, 0, 0, 0 };
							var firstParams = row.LayoutParameters as TableLayout.LayoutParams;
							firstParams.TopMargin = 20;
							row.LayoutParameters = firstParams;
						}
					} else if (section.Rows.Last () == row) {
						radii = new float[] { 0, 0, 0, 0, 12, 12, 12, 12 };
						var lastParams = row.LayoutParameters as TableLayout.LayoutParams;
						lastParams.BottomMargin = 20;
						row.LayoutParameters = lastParams;
						// With a top inset of 0, the fill layer paints over this row's top stroke,
						// so the stroke at the bottom of the row above is the only divider between
						// them.
						topInset = 0;
					} else {
						radii = new float[8];
						topInset = 0;
					}
					Android.Graphics.Drawables.GradientDrawable border = new Android.Graphics.Drawables.GradientDrawable ();
					border.SetStroke (1, ApplicationItem.V.BodyColor);
					border.SetColor (Android.Graphics.Color.Transparent);
					border.SetCornerRadii (radii);
					Android.Graphics.Drawables.PaintDrawable fill = new Android.Graphics.Drawables.PaintDrawable ();
					fill.Paint.Color = ApplicationItem.V.G [XVA.G (124553)];
					fill.SetCornerRadii (radii);
					Android.Graphics.Drawables.LayerDrawable background = new Android.Graphics.Drawables.LayerDrawable
						(new Android.Graphics.Drawables.Drawable[] { border, fill });
					// Layer 1 is the fill. It is inset 1 px from the left, right and bottom (and
					// from the top on first or lone rows), so the border stroke of layer 0 stays
					// visible around it.
					background.SetLayerInset(1, 1, topInset, 1, 1);

					row.NotDestroyed (view => view.G (false));
					row.NotDestroyed (view => view.SetBackgroundDrawable (background));
					contentTable.NotDestroyed (table => table.AddView (row));
				}
			}

			// Also reached when ApplicationItem is null, because BuildSections then adds nothing.
			if ((sections == null) || (sections.Count == 0)) {
				scrollView.Visibility = ViewStates.Gone;
				emptyView.Visibility = ViewStates.Visible;
			}
		}

		void AddHeaderImage ()
		{
			DWImageView headerImage = jgb ();
			LinearLayout linear = FindView<LinearLayout> (Resource.Id.linear);
			// The header is added only when jkn returns false for both the image and the layout.
			if (headerImage.jkn () == false) {
				if (linear.jkn () == false) {
					linear.AddView (headerImage, 0);
					if (KS.V) {
						Android.Views.View scrollTarget = (headerImage as LE).NotDestroyed<LE, View> (image => image.JP = scrollView);
					}
				}
			}

		}

		string GetSetting (string key)
		{
			// A missing setting becomes an empty string, so callers never get null, and
			// surrounding whitespace is removed.
			string value = ApplicationItem [key] ?? string.Empty;
			return value.Trim ();
		}

		void BuildSections ()
		{
			// With no settings there are no sections, and WF then shows the empty view.
			if (ApplicationItem == null) {
				return;
			}

			QZF addressSection = new QZF (ApplicationItem [XVA.G (171693)]);

			string address = (ApplicationItem [XVA.G (126421)] ?? string.Empty).Trim();    //// address
			{
				double latitude, longitude;
				// A map row is added only when both coordinates parse. It is added before the
				// address text row, so the map appears first in the section.
				if (CSN.G (ApplicationItem [XVA.G (127260)], out latitude) &&
					CSN.G (ApplicationItem [XVA.G (127277)], out longitude)) {
					TableRow mapRow = CreateMapRow (latitude, longitude);
					if (mapRow != null) {
						addressSection.Rows.Add (mapRow);
					}
				}
			}
			// The map URI is filled from two settings, each replaced by a fallback value when
			// empty, and from the address with two substrings removed.
			string mapUri = string.Format(XVA.G (171702), 
				string.IsNullOrEmpty (ApplicationItem [XVA.G (85094)]) ? XVA.G (85235) : ApplicationItem [XVA.G (85094)].Trim (),
				string.IsNullOrEmpty (ApplicationItem [XVA.G (85118)]) ? XVA.G (85235) : ApplicationItem [XVA.G (85118)].Trim (),
				string.IsNullOrEmpty(address) ? string.Empty : address.Replace(XVA.G (141906), string.Empty).Replace (XVA.G (171737), string.Empty));
			AddRow (addressSection, address, MMN.G [XVA.G (171742)], delegate {
				StartActivity (new Intent (XVA.G (94426), Android.Net.Uri.Parse (mapUri)));
			});

			QZF contactSection = new QZF ();
			// AddRow skips any row whose value is empty, so each contact entry appears only when
			// its setting is set.
			string phone = GetSetting (XVA.G (84515));    //// telephone 1
			AddRow (contactSection, phone, MMN.G [XVA.G (125729)], delegate {
				StartActivity (FIF.I (phone.Replace (XVA.G (141900), string.Empty)));
			});

			string secondContact = GetSetting (XVA.G (113157));
			AddRow (contactSection, secondContact, MMN.G [XVA.G (125714)], delegate {
				StartActivity (FIF.G (secondContact));
			});

			string email = GetSetting (XVA.G (84407));    //// email
			// Unlike the other contact rows, the email row also needs CSN.jxw to accept the value.
			if (CSN.jxw (email)) {
				AddRow (contactSection, email, MMN.G [XVA.G (125740)], delegate {
					StartActivity (FIF.V (email, 
						string.Format(MMN.G [XVA.G (284161)], YTN.MitaDex.G.Name),
						string.Empty));
				});
			}

			QZF socialSection = new QZF (MMN.G [XVA.G (171757)]);
			string profileName = GetSetting (XVA.G (144291));
			{
				// Leading and trailing '@' characters are stripped first. The value is cut down to
				// a regex group only when it contains the marker substring and matches the
				// pattern.
				profileName = profileName.Trim (new char[] { '@' });
				if (profileName.Contains (XVA.G (171782))) {
					string pattern = XVA.G (171805);
					if (Regex.IsMatch (profileName, pattern)) {
						profileName = Regex.Match (profileName, pattern).Groups [XVA.G (86569)].Value;
					}
				}
			}
			AddRow (socialSection, profileName, MMN.G [XVA.G (171930)], delegate {
				StartActivity (FIF.G (((IP)this).Context, profileName));
			});

			string facebookId = CSN.N (GetSetting (XVA.G (171945)));
			// The click handler uses the stored id as the link if it contains the marker
			// substring, and otherwise formats it into a link template.
			AddRow (socialSection, facebookId, MMN.G [XVA.G (171962)], delegate () {
				string link = facebookId;
				if (!link.Contains (XVA.G (583407))) {
					link = string.Format (XVA.G (583432), facebookId);
				}
				StartActivity (FIF.G (link));
			}, delegate (TextView valueView) {
				facebookRequest = SDN.JP.JP (facebookId, (user, message) => {
					HM.N (delegate {
						if (user != null) {
							TextView _ = valueView.NotDestroyed (view => view.jkr (user.name, false));
						}
					});
				});
			});

			string profileUrl = GetSetting (XVA.G (159347));
			// The label is worked out before the prefix is added, so the row shows the text
			// without the pattern. If the label is empty the row is skipped, even when the URL is
			// not.
			string profileLabel = Regex.Replace (profileUrl, XVA.G (171979), string.Empty);
			if (!profileUrl.Contains (XVA.G (172092))) {
				profileUrl = string.Concat (XVA.G (172092), profileUrl);
			}
			AddRow (socialSection, profileLabel, MMN.G [XVA.G (172127)], delegate () {
				StartActivity (FIF.G (profileUrl));
			});

			QZF webSection = new QZF ();
			string webUrl = GetSetting (XVA.G (86009));
			if (!string.IsNullOrWhiteSpace (webUrl)) {
				if (!string.IsNullOrWhiteSpace (webUrl)) {
					TableRow webRow;
					webRow = CreateWebRow (webUrl);
					if (webRow != null) {
						webSection.Rows.Add (webRow);
					}
				}
			}

			// Sections without rows are left out, so WF never adds an empty block.
			if (addressSection.Rows.Count > 0) {
				sections.Add (addressSection);
			}
			if (contactSection.Rows.Count > 0) {
				sections.Add (contactSection);
			}
			if (socialSection.Rows.Count > 0) {
				sections.Add (socialSection);
			}
			if (webSection.Rows.Count > 0) {
				sections.Add (webSection);
			}
		}

		#region sub routine
		/// <summary>
		/// A null or empty value means no row. A null title is shown as an empty string by
		/// CreateRow.
		/// </summary>
		void AddRow(QZF section, string value, string title, System.Action onClick = null, System.Action<TextView> onCreated = null)
		{
			if (string.IsNullOrEmpty (value) == false) {
				TableRow row = CreateRow (title, value, onClick, onCreated);
				if (row != null) {
					section.Rows.Add (row);
				}
			}
		}
		TableRow CreateRow (string title, string value, System.Action onClick = null, System.Action<TextView> onCreated = null)
		{
			TableRow row = new TableRow (((IP)this).Context);
			row.LayoutParameters = new TableLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			row.SetBackgroundColor (ApplicationItem.V.G [XVA.G (124553)]);
			row.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);

			TextView titleView = new TextView (((IP)this).Context);
			TableRow.LayoutParams titleParams = new TableRow.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			titleParams.SetMargins (15, 15, 8, 15);
			titleParams.Column = 1;
			titleView.LayoutParameters = titleParams;
			titleView.SetTextSize (Android.Util.ComplexUnitType.Dip, 16);
			titleView.G (ApplicationItem.V, "");
			titleView.SetPadding (3, 3, 3, 3);
			// The title sits right-aligned in column 1. The value takes column 2 with weight 1,
			// filling the remaining width, and wraps onto several lines instead of being cut off.
			titleView.Gravity = GravityFlags.Right;
			TextView titleText = titleView.jkr (title ?? string.Empty, false);
			titleView.SetTextColor (ApplicationItem.V.TitleColor);

			TextView valueView = new TextView (((IP)this).Context);
			TableRow.LayoutParams valueParams = new TableRow.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			valueParams.Column = 2;
			valueParams.Weight = 1;
			valueParams.SetMargins (0, 15, 15, 15);
			valueView.LayoutParameters = valueParams;
			valueView.G (ApplicationItem.V, "");
			valueView.SetTextSize (Android.Util.ComplexUnitType.Dip, 16);
			valueView.SetSingleLine (false);
			valueView.SetTypeface (null, Android.Graphics.TypefaceStyle.Bold);
			valueView.Ellipsize = null;
			valueView.SetHorizontallyScrolling (false);
			valueView.SetPadding (3, 3, 3, 3);
			TextView valueText = valueView.jkr (value ?? string.Empty, false);
			valueView.SetTextColor (ApplicationItem.V.BodyColor);
			if (onClick != null) {
				// A new wrapper delegate is stored first and then subscribed, so OnDestroyView
				// removes exactly the delegate that was added.
				clickHandlers [valueView] = delegate {
					onClick ();
				};
				valueView.Click += clickHandlers [valueView];
			}

			row.AddView (titleView);
			row.AddView (valueView);

			// onCreated runs after both views are in the row but before the row joins a section or
			// the table.
			if (onCreated != null) {
				onCreated (valueView);
			}

			return row;
		}
		TableRow CreateWebRow(string url)
		{
			TableRow row = new TableRow (((IP)this).Context);
			row.LayoutParameters = new TableLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			row.SetBackgroundColor (ApplicationItem.V.G [XVA.G (124553)]);
			row.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);

			DWWebView webView = new DWWebView (((IP)this).Context, ApplicationItem.V);
			TableRow.LayoutParams webParams = new TableRow.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			webParams.Span = 2;
			webParams.Column = 1;
			webParams.Weight = 1;
			webParams.SetMargins (15, 15, 15, 15);
			webView.LayoutParameters = webParams;
			// The URL is loaded with a MIME type and a flag that is the negation of a setting,
			// read with false as the default.
			webView.MimeType = XVA.G (83818);
			webView.LoadHtml (url, !CSN.N (ApplicationItem [XVA.G (171340)], false));
			row.AddView (webView);

			((WZ)this).ZP += delegate {
				webView.NotDestroyed (view => view.ZP ());
			};
			((WZ)this).JP += (object sender, EventArgs e) => {
				webView.NotDestroyed (view => view.PP ());
			};

			return row;
		}
		TableRow CreateMapRow(double latitude, double longitude)
		{
			location = new LatLng (latitude, longitude);
			// The map and the row both get a height of 150, converted by NVF.G with the Dip unit,
			// and the map spans both columns.
			TableRow.LayoutParams mapParams = new TableRow.LayoutParams (ViewGroup.LayoutParams.MatchParent,
				(int)NVF.G (150f, Android.Util.ComplexUnitType.Dip));
			mapParams.Span = 2;
			mapParams.Column = 1;
			mapParams.Weight = 1;
			TableRow.LayoutParams frameParams = mapParams;

			TableRow row = new TableRow (((IP)this).Context);
			row.LayoutParameters = new TableLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent,
				(int)NVF.G (150f, Android.Util.ComplexUnitType.Dip));
			row.SetBackgroundColor (ApplicationItem.V.G [XVA.G (124553)]);

			FrameLayout mapContainer = new FrameLayout (((IP)this).Context);
			mapContainer.LayoutParameters = frameParams;
			mapContainer.Id = MapContainerId;
			mapContainer.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);
			row.AddView (mapContainer);

			// The zoom setting is converted by GAN.jvy and then scaled. For example, 2 becomes 14.
			float zoom = (float)GAN.jvy (ApplicationItem [XVA.G (172144)]);
			zoom = this.ScaleZoom (zoom);
			BC map = new BC (location, zoom, true);
			map.JP (ApplicationItem, null, null, null, null);
			// The container must carry MapContainerId before this call, because DisplayAt receives
			// only that id.
			BC displayed = map.DisplayAt (this, MapContainerId, -1, -1, false, XVA.G (87101));

			return row;
		}
		float ScaleZoom(float zoom)
		{
			return zoom * 7;
		}
		/// <summary>
		/// Starts at the equator length divided into 256 pixels and halves the metres per pixel
		/// until size times that is at most 2000. For size 1 this returns 8, and for size 256 it
		/// returns 16. A size of 0 or less returns 1.
		/// </summary>
		int CalculateZoomLevel(int size)
		{
			double earthCircumference = 40075004;
			{
				double width = (double)size;
				double metersPerPixel = earthCircumference / 256;
				int level = 1;
				while (metersPerPixel * width > 2000) {
					metersPerPixel /= 2;
					level++;
				}
				return level;
			}
			
		}
		#endregion

		public override void OnDestroyView ()
		{
			// Each stored handler is removed from its own view, then the map is cleared.
			foreach (KeyValuePair<View, EventHandler> handler in clickHandlers) {
				handler.Key.NotDisposed (view => view.Click -= handler.Value);
			}
			clickHandlers.Clear ();

			base.OnDestroyView ();
		}
		#endregion
	}
}
