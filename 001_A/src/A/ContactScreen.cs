/*
 * Builds a contact screen from the fields of ApplicationItem. BuildSections turns each non-empty
 * value into a TableRow and groups the rows into up to four TKU sections: address, contact, social
 * and description. QBI then adds an optional bold title row for each section, followed by that
 * section's rows, to the table. It gives the first and last rows of a section rounded corners and
 * outer margins so each section draws as one card. Tap actions are kept in clickHandlers until
 * OnDestroyView unsubscribes them, and the web and map rows react to the MU and FU events.
 */
using JQU = Pelvedor.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	[UCU ("Contact")]
	internal sealed class ContactScreen : VK, EK
	{
		/// <summary>
		/// Id given to the map row's FrameLayout, and the same id passed to DisplayAt so the map
		/// object is placed into that container.
		/// </summary>
		const int MapContainerId = 10227;
		const int RowPadding = 10;
		const int ReservedValue = 17;
		/// <summary>
		/// Filled by BuildSections in order address, contact, social, description; a section is
		/// added only when it holds at least one row.
		/// </summary>
		List<TKU> sections;
		ScrollView scrollView;
		TableLayout tableLayout;
		TextView emptyTextView;
		WJI facebookRequest;
		/// <summary>
		/// Keeps each value view's Click delegate so OnDestroyView can remove the exact same
		/// instance; -= with a new lambda would remove nothing.
		/// </summary>
		Dictionary<View, EventHandler> clickHandlers;
		RX mapFragment;

		public ContactScreen () : base (2130903082, 2131427447)
		{
		}

		/// <summary>
		/// Xamarin.Android binding constructor, used by the runtime when it wraps an existing Java
		/// instance.
		/// </summary>
		public ContactScreen (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Drops the reference to the pending facebook request set in BuildSections before the base
		/// teardown.
		/// </summary>
		public override void OnDestroy ()
		{
			if (facebookRequest != null) {
				facebookRequest = null;
			}

			base.OnDestroy ();
		}

		protected override void QBI ()
		{
			// The base setup runs first, because the FindView calls below rely on the view it
			// prepares.
			base.QBI ();

			sections = new List<TKU> ();
			clickHandlers = new Dictionary<View, EventHandler> ();
			scrollView = base.FindView<ScrollView> (2131427449);
			tableLayout = base.FindView<TableLayout> (2131427492);
			emptyTextView = base.FindView<TextView> (16908292);

			emptyTextView.NotDestroyed<TextView, TextView> (textView => textView.abc (HGI.R [WEB.U(121536)], false));

			AddHeaderImage ();
			BuildSections ();

			// Rows are added here rather than in BuildSections, so the table is filled only after
			// every section's rows exist and the first and last rows can be identified.
			foreach (TKU section in sections) {
				if (!string.IsNullOrEmpty (section.Title)) {
					TableRow titleRow = new TableRow (Context);
					titleRow.LayoutParameters = new TableLayout.LayoutParams (-1, -2);
					titleRow.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);

					TextView titleView = new TextView (Context);
					var titleParams = new TableRow.LayoutParams (-2, -2);

					titleParams.SetMargins (8, 5, 8, 0);

					// Column 1 with span 2 lines the title up across the label column (1) and the
					// value column (2) used by CreateRow.
					titleParams.Column = 1;
					titleParams.Span = 2;

					titleView.LayoutParameters = titleParams;
					titleView.SetTextSize (Android.Util.ComplexUnitType.Dip, 16);
					titleView.Z (ApplicationItem.Style, "");
					titleView.SetPadding (3, 3, 3, 3);
					titleView.abc (section.Title, false);
					titleView.SetTypeface (null, TypefaceStyle.Bold);
					titleView.SetTextColor (ApplicationItem.Style.TitleColor);
					titleRow.AddView (titleView);

					tableLayout.NotDestroyed (table => {
						table.AddView (titleRow);
					});
				}

				// Rows are compared by reference. Section.Rows is never empty here, because
				// BuildSections keeps only non-empty sections, so First and Last cannot throw.
				foreach (TableRow row in section.Rows) {
					float[] radii = null;
					TableLayout.LayoutParams layoutParams;
					int topInset = 1;

					// Radii come in x/y pairs for top-left, top-right, bottom-right and
					// bottom-left. A lone row is rounded on all four corners, a first row only on
					// top, a last row only on the bottom, and middle rows get eight zeros for
					// square corners.
					if (section.Rows.First () == row) {
						if (section.Rows.Last () == row) {
							radii = new[] { 12f, 12f, 12f, 12f, 12f, 12f, 12f, 12f };

							// The cast succeeds because CreateRow, CreateWebRow and CreateMapRow
							// all assign TableLayout.LayoutParams.
							layoutParams = row.LayoutParameters as TableLayout.LayoutParams;
							layoutParams.TopMargin = 20;
							layoutParams.BottomMargin = 20;
							row.LayoutParameters = layoutParams;
						} else {
							radii = new[] { 12f, 12f, 12f, 12f, 0f, 0f, 0f, 0f };

							layoutParams = row.LayoutParameters as TableLayout.LayoutParams;
							layoutParams.TopMargin = 20;
							row.LayoutParameters = layoutParams;
						}
					}
					else if (section.Rows.Last () == row) {
						radii = new[] { 0f, 0f, 0f, 0f, 12f, 12f, 12f, 12f };

						layoutParams = row.LayoutParameters as TableLayout.LayoutParams;
						layoutParams.BottomMargin = 20;
						row.LayoutParameters = layoutParams;

						// With a zero top inset, the fill covers the border's top stroke. Each
						// following row therefore shows only its bottom line, and adjacent rows
						// share one separator instead of two.
						topInset = 0;
					}
					else {
						radii = new float[8]; 
						topInset = 0;
					}

					var border = new GradientDrawable ();
					border.SetStroke (1, ApplicationItem.Style.BodyColor);
					border.SetColor ((int)Android.Graphics.Color.Transparent);
					border.SetCornerRadii (radii);

					var fill = new PaintDrawable ();
					fill.Paint.Color = ApplicationItem.Style.Z [WEB.U(123002)];
					fill.SetCornerRadii (radii);

					var background = new LayerDrawable (new Drawable[] { border, fill });
					// Layer 1 is the fill, inset 1 px on each side (top as chosen above) so the 1
					// px border of layer 0 stays visible around it.
					background.SetLayerInset (1, 1, topInset, 1, 1);

					row.NotDestroyed (view => {
						view.Z (false);
					});

					row.NotDestroyed (view => {
						view.SetBackgroundDrawable (background);
					});

					tableLayout.NotDestroyed (table => {
						table.AddView (row);
					});
				}
			}

			// True when BuildSections added nothing, for example when ApplicationItem is null; the
			// empty-state text is shown instead of the table.
			if ((sections == null) || (sections.Count == 0)) {
				scrollView.Visibility = ViewStates.Gone;
				emptyTextView.Visibility = ViewStates.Visible;
			}
		}

		void AddHeaderImage ()
		{
			DWImageView image = wn ();
			LinearLayout header = base.FindView<LinearLayout> (2131427450);

			if (!image.aay ()) {
				if (!header.aay ()) {
					// Index 0 puts the image before any existing children of the header.
					header.AddView (image, 0);

					if (JV.IU) {
						var parallaxImage = image as PX;

						// When JV.IU holds, the image's TZI is set to the scroll view that holds
						// the table.
						var attachedView = parallaxImage.NotDestroyed<PX, View> (view => view.TZI = scrollView);
					}
				}
			}
		}

		string GetItemValue (string key)
		{
			// A missing value becomes an empty string, so callers can test and Replace without
			// null checks; surrounding whitespace is removed.
			return (ApplicationItem [key] ?? string.Empty).Trim ();
		}

		void BuildSections ()
		{
			// Without an item, sections stays empty and QBI shows the empty-state text.
			if (ApplicationItem == null) {
				return;
			}

			var addressSection = new TKU (ApplicationItem [WEB.U(174800)]);

			string address = (ApplicationItem [WEB.U(124870)] ?? string.Empty).Trim ();

			double latitude;
			double longitude;

			// The map row is built only when both coordinates parse; if either fails, the address
			// section may still get its text row.
			if (ZGI.R (ApplicationItem [WEB.U(125709)], out latitude)) {
				if (ZGI.R (ApplicationItem [WEB.U(125726)], out longitude)) {
					TableRow mapRow = CreateMapRow (latitude, longitude);
					if (mapRow != null) {
						addressSection.Rows.Add (mapRow);
					}
				}
			}

			// Each of the first two fields falls back to WEB.U(331) when empty. The address has
			// two substrings stripped before it is formatted into the tap URL.
			var addressUrl = string.Format (WEB.U(174809), string.IsNullOrEmpty (ApplicationItem [WEB.U(84132)]) ? WEB.U(331) : ApplicationItem [WEB.U(84132)].Trim(),
				string.IsNullOrEmpty (ApplicationItem [WEB.U(84156)]) ? WEB.U(331) : ApplicationItem [WEB.U(84156)].Trim(),
				string.IsNullOrEmpty (address) ? string.Empty : address.Replace (WEB.U(140565), string.Empty).Replace (WEB.U(174844), string.Empty));

			AddRow (addressSection, address, HGI.R [WEB.U(174849)], () => StartActivity (new Android.Content.Intent (WEB.U(93199), Android.Net.Uri.Parse (addressUrl))));

			var contactSection = new TKU ();
			string phone = GetItemValue (WEB.U(83553));
			AddRow (contactSection, phone, HGI.R [WEB.U(124178)], () => StartActivity (QLU.R (phone.Replace (WEB.U(140559), string.Empty))));

			string link = GetItemValue (WEB.U(111606));
			AddRow (contactSection, link, HGI.R [WEB.U(124163)], () => StartActivity (QLU.N (link)));

			string email = GetItemValue (WEB.U(83445));
			if (ZGI.ape (email)) {
				AddRow (contactSection, email, HGI.R [WEB.U(124189)], () => StartActivity (QLU.Q (email, string.Format (HGI.R [WEB.U(288914)], AJI.MitaDex.BI.Name), string.Empty)), null);
			}

			var socialSection = new TKU (HGI.R [WEB.U(174864)]);
			string twitter = GetItemValue (WEB.U(145388));
			// Removes leading and trailing '@' characters. When the marker substring is present
			// and the pattern matches, the value is replaced by the named group, otherwise it is
			// kept as is.
			twitter = twitter.Trim (new[] { '@' });
			if (twitter.Contains (WEB.U(174889))) {
				string pattern = WEB.U(174912);
				if (Regex.IsMatch (twitter, pattern)) {
					twitter = Regex.Match (twitter, pattern).Groups [WEB.U(85645)].Value;
				}
			}
			AddRow (socialSection, twitter, HGI.R [WEB.U(175037)], () => StartActivity (QLU.N (Context, twitter)), null);

			string facebook = ZGI.Q (GetItemValue (WEB.U(175052)));
			// The tap action formats the value into a URL template unless it already contains the
			// marker substring.
			AddRow (socialSection, facebook, HGI.R [WEB.U(175069)], () => {
				string url = facebook;
				if (!url.Contains (WEB.U(589222))) {
					url = string.Format (WEB.U(589247), facebook);
				}
				StartActivity (QLU.N (url));
			}, textView => {
				facebookRequest = NXI.TZI.TZI (facebook, (user, error) => WE.HU (() => {
					if (user != null) {
						textView.NotDestroyed<TextView, TextView> (view => view.abc (user.name, false));
					}
				}));
			});

			string website = GetItemValue (WEB.U(162454));
			// The displayed text has the pattern removed, while the tap target gets the prefix
			// added when it is missing. An empty website gives empty text, so AddRow skips the
			// row.
			string websiteText = Regex.Replace (website, WEB.U(175086), string.Empty);
			if (!website.Contains (WEB.U(175199))) {
				website = WEB.U(175199) + website;
			}
			AddRow (socialSection, websiteText, HGI.R [WEB.U(175234)], () => StartActivity (QLU.N (website)), null);
			
			var descriptionSection = new TKU ();
			string description = GetItemValue (WEB.U(85085));
			if (!string.IsNullOrWhiteSpace (description)) {
				if (!string.IsNullOrWhiteSpace (description)) {
					TableRow webRow = CreateWebRow (description);
					if (webRow != null) {
						descriptionSection.Rows.Add (webRow);
					}
				}
			}

			if (addressSection.Rows.Count > 0) {
				sections.Add (addressSection);
			}

			if (contactSection.Rows.Count > 0) {
				sections.Add (contactSection);
			}

			if (socialSection.Rows.Count > 0) {
				sections.Add (socialSection);
			}

			if (descriptionSection.Rows.Count > 0) {
				sections.Add (descriptionSection);
			}
		}

		void AddRow (TKU section, string value, string label, Action onClick = null, Action<TextView> onCreated = null)
		{
			// Empty or null values produce no row, so optional fields simply drop out of their
			// section.
			if (!string.IsNullOrEmpty (value)) {
				TableRow row = CreateRow (label, value, onClick, onCreated);
				if (row != null) {
					section.Rows.Add (row);
				}
			}
		}

		TableRow CreateRow (string label, string value, Action onClick = null, Action<TextView> onCreated = null)
		{
			TableRow row = new TableRow (Context);
			row.LayoutParameters = new TableLayout.LayoutParams (-1, -2);
			row.SetBackgroundColor (ApplicationItem.Style.Z [WEB.U(123002)]);
			row.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);

			TextView labelView = new TextView (Context);
			var labelParams = new TableRow.LayoutParams (-2, -2);
			labelParams.SetMargins (15, 15, 8, 15);
			labelParams.Column = 1;
			labelView.LayoutParameters = labelParams;
			labelView.SetTextSize (Android.Util.ComplexUnitType.Dip, 16);
			labelView.Z (ApplicationItem.Style, "");
			labelView.SetPadding (3, 3, 3, 3);
			labelView.Gravity = GravityFlags.Right;
			labelView.abc (label ?? string.Empty, false);
			labelView.SetTextColor (ApplicationItem.Style.TitleColor);

			TextView valueView = new TextView (Context);
			var valueParams = new TableRow.LayoutParams (-1, -2);
			valueParams.Column = 2;
			valueParams.Weight = 1f;
			valueParams.SetMargins (0, 15, 15, 15);

			valueView.LayoutParameters = valueParams;
			valueView.Z (ApplicationItem.Style, "");
			valueView.SetTextSize (Android.Util.ComplexUnitType.Dip, 16);
			valueView.SetSingleLine (false);
			valueView.SetTypeface (null, TypefaceStyle.Bold);
			// Multi-line text, no ellipsis and no horizontal scrolling let long values wrap onto
			// further lines instead of being cut off.
			valueView.Ellipsize = null;
			valueView.SetHorizontallyScrolling (false);
			valueView.SetPadding (3, 3, 3, 3);
			valueView.abc (value ?? string.Empty, false);
			valueView.SetTextColor (ApplicationItem.Style.BodyColor);
			
			if (onClick != null) {
				clickHandlers [valueView] = (sender, args) => onClick ();
				valueView.Click += clickHandlers [valueView];
			}

			row.AddView (labelView);
			row.AddView (valueView);

			if (onCreated != null) {
				// Called after both views are in the row, so the callback gets the live value view
				// and can change its text later.
				onCreated (valueView);
			}

			return row;
		}

		TableRow CreateWebRow (string html)
		{
			TableRow row = new TableRow (Context);
			row.LayoutParameters = new TableLayout.LayoutParams (-1, -2);
			row.SetBackgroundColor (ApplicationItem.Style.Z [WEB.U(123002)]);
			row.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);

			DWWebView webView = new DWWebView (Context, ApplicationItem.Style);
			var webParams = new TableRow.LayoutParams (-1, -2);
			webParams.Span = 2;
			webParams.Column = 1;
			webParams.Weight = 1f;
			webParams.SetMargins (15, 15, 15, 15);
			webView.LayoutParameters = webParams;
			webView.MimeType = WEB.U(82856);
			// The second argument is the negation of ZGI.Q applied to the item's flag, with false
			// as the fallback.
			webView.LoadHtml (html, !ZGI.Q (ApplicationItem [WEB.U(174447)], false));

			row.AddView (webView);

			// The MU and FU handlers forward to the web view, and to mapFragment when CreateMapRow
			// has set it; the field is read when the event fires, not when the handler is
			// attached.
			MU += (sender, args) => {
				webView.NotDestroyed (view => {
					view.OZI ();
				});
				if (mapFragment != null) {
					mapFragment.MZI ();
				}
			};
			FU += (sender, args) => {
				webView.NotDestroyed (view => {
					view.JZI ();
				});
				if (mapFragment != null) {
					mapFragment.FZI ();
				}
			};

			return row;
		}

		TableRow CreateMapRow (double latitude, double longitude)
		{
			var position = new LatLng (latitude, longitude);
			// The row and its container share a fixed height of 150 dip converted by JQU.V. Since
			// frameParams is the same object as containerParams, span, column and weight apply to
			// the container.
			var containerParams = new TableRow.LayoutParams (-1, (int)JQU.V(150f, Android.Util.ComplexUnitType.Dip));
			containerParams.Span = 2;
			containerParams.Column = 1;
			containerParams.Weight = 1f;
			var frameParams = containerParams;

			TableRow row = new TableRow (Context);
			row.LayoutParameters = new TableLayout.LayoutParams (-1, (int)JQU.V(150f, Android.Util.ComplexUnitType.Dip));
			row.SetBackgroundColor (ApplicationItem.Style.Z [WEB.U(123002)]);

			FrameLayout container = new FrameLayout (Context);
			container.LayoutParameters = frameParams;
			container.Id = MapContainerId;
			container.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);

			row.AddView (container);

			var zoom = (float)ZRI.anc (ApplicationItem [WEB.U(175251)]);
			zoom = ScaleZoom (zoom);

			mapFragment = new RX ();
			mapFragment.TZI (ApplicationItem, (LatLng)null, (string)null, (string)null, (string)null);
			mapFragment.AddMarkerToCenter = true;
			// The zoom and position are captured now and applied only when the ZM callback is
			// invoked.
			mapFragment.ZM = map => {
				mapFragment.TZI = zoom;
				mapFragment.TZI = position;
			};
			mapFragment.DisplayAt (this, MapContainerId, -1, -1, false, WEB.U(86168));

			return row;
		}

		float ScaleZoom (float zoom)
		{
			// Multiplies by 7; a stored zoom of 2 gives 14.
			return zoom * 7f;
		}

		int CalculateZoomLevel (int distance)
		{
			var earthCircumference = 4.0075004e+7;
			var value = (double)distance;
			// 4.0075004e7 / 256 ≈ 156543 per pixel at level 1. Each halving raises the level. For
			// a distance of 1 the value falls through 78271, 39136, 19568, 9784, 4892 and 2446 to
			// 1223, which is at most 2000, so the result is 8. A distance of 0 or less returns 1.
			var metersPerPixel = earthCircumference / 256;
			var level = 1;
			
			while (metersPerPixel * value > 2000d) {
				metersPerPixel = metersPerPixel / 2;
				level++;
			}
			return level;
		}

		public override void OnDestroyView ()
		{
			foreach (var entry in clickHandlers) {
				var view = entry.Key;
				EventHandler handler = entry.Value;

				view.NotDisposed (target => target.Click -= handler);
			}

			// Clearing drops the references to views from the destroyed hierarchy; QBI builds a
			// fresh dictionary on the next setup.
			clickHandlers.Clear ();

			base.OnDestroyView ();
		}
	}
}
