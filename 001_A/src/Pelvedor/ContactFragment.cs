/*
 * Builds a contact screen from values read out of ApplicationItem, laid out as a table of grouped
 * rows. JF prepares the lists and views, inserts a back button, then calls BuildSections, which
 * turns address, coordinates, phone, link, email, social, website and location values into rows
 * grouped into up to four HRF sections, keeping only sections that got rows. JF then draws each
 * section: an optional bold title row, then its rows, each with a rounded, bordered background
 * chosen by its position in the section. Click handlers are kept in clickHandlers so OnDestroyView
 * can detach them, and when no section has rows the scroll view gives way to the empty view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content;

using Pelvedor;

using Object = Java.Lang.Object;
using String = System.String;
using A;

namespace Pelvedor
{
	[MQF ("Contact")]
	sealed class ContactFragment : PS, BS
	{
		/// <summary>
		/// Same value as the literal id given to the map container in CreateMapRow and passed to
		/// DisplayAt there; the two must stay equal.
		/// </summary>
		const int MapContainerId = 10227;
		const int RowPadding = 10;
		const int SpareValue = 17;

		/// <summary>
		/// Filled by BuildSections in display order, then read by JF to build the table.
		/// </summary>
		List<HRF> sections;

		ScrollView scrollView;
		TableLayout tableLayout;
		JAF auxiliary;
		TextView emptyView;
		DHL facebookRequest;

		LatLng mapPosition;
		/// <summary>
		/// Each clickable value view mapped to the exact delegate added to its Click event, because
		/// removing a handler needs that same delegate instance.
		/// </summary>
		Dictionary<View, EventHandler> clickHandlers;

		/// <summary>
		/// Both delegates are created once, on first use, and shared by every instance; they wrap
		/// static methods, so they capture no fragment.
		/// </summary>
		static Func<TextView, TextView> emptyTextSetter;
		static Action<TableRow> hideRow;

		public ContactFragment ()
			: base (Resource.Layout.ContactView, Resource.String.Menu_Contact)
		{
		}

		/// <summary>
		/// Constructor used by Xamarin.Android when wrapping an existing Java object.
		/// </summary>
		public ContactFragment (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		public override void OnDestroy ()
		{
			if (facebookRequest != null)
			{
				facebookRequest = null;
			}

			base.OnDestroy ();
		}

		/// <summary>
		/// Rows are only built here, after base.JF and the view lookups, so the table, scroll view
		/// and empty view exist before anything is added.
		/// </summary>
		protected override void JF ()
		{
			base.JF ();

			sections = new List<HRF> ();
			clickHandlers = new Dictionary<View, EventHandler> ();

			scrollView = RS<ScrollView> (Resource.Id.ScrollViewContact);
			tableLayout = RS<TableLayout> (Resource.Id.ContactTableLayout);
			emptyView = RS<TextView> (global::Android.Resource.Id.Empty);

			TextView emptyText = emptyView;
			if (emptyTextSetter == null)
				emptyTextSetter = new Func<TextView, TextView> (SetEmptyText);
			TextView shownEmptyText = emptyText.NotDestroyed (emptyTextSetter);

			AddBackButton ();
			BuildSections ();

			foreach (HRF section in sections)
			{
				if (!string.IsNullOrEmpty (section.Title))
				{
					// A title row puts its text in column 1 and spans 2, covering both the label
					// and value columns that CreateRow uses.
					TableRow titleRow = new TableRow (RS);
					titleRow.LayoutParameters = new TableLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
					titleRow.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);
					TextView titleView = new TextView (RS);
					TableRow.LayoutParams titleParams = new TableRow.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
					titleParams.SetMargins (8, 5, 8, 0);
					titleParams.Column = 1;
					titleParams.Span = 2;
					titleView.LayoutParameters = titleParams;
					titleView.SetTextSize (ComplexUnitType.Dip, 16);
					titleView.D (ApplicationItem.R, "");
					titleView.SetPadding (3, 3, 3, 3);
					TextView titleText = titleView.jkq (section.Title, false);
					titleView.SetTypeface (null, TypefaceStyle.Bold);
					titleView.SetTextColor (ApplicationItem.R.TitleColor);

					titleRow.AddView (titleView);

					tableLayout.NotDestroyed (new Action<TableLayout> (table => table.AddView (titleRow)));
				}

				foreach (TableRow row in section.Rows)
				{
					float[] radii = null;
					int topInset = 1;

					// The corner radii come as four x/y pairs for top-left, top-right,
					// bottom-right and bottom-left. A lone row rounds all four corners, the first
					// row rounds only the top, the last only the bottom, and middle rows get eight
					// zeros. The casts hold because CreateRow, CreateWebRow and CreateMapRow all
					// give rows TableLayout.LayoutParams.
					if (section.Rows.First () == row && section.Rows.Last () == row)
					{
						radii = new float[] { 12, 12, 12, 12, 12, 12, 12, 12 };
						var layoutParam = row.LayoutParameters as TableLayout.LayoutParams;
						layoutParam.TopMargin = 20;
						layoutParam.BottomMargin = 20;
						row.LayoutParameters = layoutParam;
					}
					else if (section.Rows.First () == row)
					{
						radii = new float[] { 12, 12, 12, 12, 0, 0, 0, 0 };
						var layoutParam = row.LayoutParameters as TableLayout.LayoutParams;
						layoutParam.TopMargin = 20;
						row.LayoutParameters = layoutParam;
					}
					else if (section.Rows.Last () == row)
					{
						radii = new float[] { 0, 0, 0, 0, 12, 12, 12, 12 };
						var layoutParam = row.LayoutParameters as TableLayout.LayoutParams;
						layoutParam.BottomMargin = 20;
						row.LayoutParameters = layoutParam;
						topInset = 0;
					}
					else
					{
						radii = new float[8];
						topInset = 0;
					}

					GradientDrawable border = new GradientDrawable ();
					border.SetStroke (1, ApplicationItem.R.BodyColor);
					border.SetColor ((int) Color.Transparent);
					border.SetCornerRadii (radii);

					PaintDrawable fill = new PaintDrawable ();
					fill.Paint.Color = ApplicationItem.R.D[IPC.D (124553)];
					fill.SetCornerRadii (radii);
					// The fill is the second layer, so it draws over the border. Its inset is 1 on
					// the left, right and bottom, and topInset on top: 1 for first or lone rows, 0
					// otherwise, so later rows cover their own top stroke and the previous row's
					// bottom stroke is the only line between them.
					LayerDrawable background = new LayerDrawable (new Drawable[2] { border, fill });
					background.SetLayerInset (1, 1, topInset, 1, 1);

					if (hideRow == null)
						hideRow = new Action<TableRow> (HideRow);
					row.NotDestroyed (hideRow);
					row.NotDestroyed (new Action<TableRow> (r => r.SetBackgroundDrawable (background)));
					tableLayout.NotDestroyed (new Action<TableLayout> (table => table.AddView (row)));
				}
			}

			// BuildSections returns early when ApplicationItem is null, so that case also ends
			// here with an empty list.
			if (sections == null || sections.Count == 0)
			{
				scrollView.Visibility = ViewStates.Gone;
				emptyView.Visibility = ViewStates.Visible;
			}
		}

		/// <summary>
		/// Nothing is added if jkm is true for either the button or the layout. Otherwise the
		/// button goes in at index 0, ahead of the layout's other children, and when MB.R is set it
		/// is handed the scroll view through AttachScrollView.
		/// </summary>
		void AddBackButton ()
		{
			var backButton = jga ();
			var layout = RS<LinearLayout> (Resource.Id.LayoutContact);
			if (backButton.jkm ())
			{
				return;
			}

			if (layout.jkm ())
			{
				return;
			}

			layout.AddView (backButton, 0);

			if (MB.R)
			{
				XQ scrollTarget = backButton as XQ;
				View attached = scrollTarget.NotDestroyed (new Func<XQ, View> (AttachScrollView));
			}
		}

		/// <summary>
		/// Null becomes empty and the value is trimmed, so "  123 " gives "123". Because AddRow
		/// skips empty values, a missing key yields no row.
		/// </summary>
		string GetItemValue (string key)
		{
			string value = ApplicationItem[key];
			if (value == null)
				value = string.Empty;
			return value.Trim ();
		}

		/// <summary>
		/// Sections are made in the order address, contact, social, description, and that order is
		/// kept when they are added to sections at the end.
		/// </summary>
		void BuildSections ()
		{
			if (ApplicationItem == null)
				return;

			HRF addressSection = new HRF (ApplicationItem[IPC.D (171693)]);
			string address = (ApplicationItem[IPC.D (126421)] ?? string.Empty).Trim ();

			double latitude;
			double longitude;
			// The map row is added only when both coordinates parse, and before the address row,
			// so it sits at the top of the address section.
			if (NBL.D (ApplicationItem[IPC.D (127260)], out latitude))
			{
				if (NBL.D (ApplicationItem[IPC.D (127277)], out longitude))
				{
					TableRow mapRow = CreateMapRow (latitude, longitude);
					if (mapRow != null)
					{
						addressSection.Rows.Add (mapRow);
					}
				}
			}

			// Each of the two keyed values falls back to the same default string when empty. The
			// address has two substrings removed before it goes into the format.
			string navigationUri = string.Format (IPC.D (171702), (string.IsNullOrEmpty (ApplicationItem[IPC.D (85094)]) ? IPC.D (85235) : ApplicationItem[IPC.D (85094)].Trim ()), (string.IsNullOrEmpty (ApplicationItem[IPC.D (85118)]) ? IPC.D (85235) : ApplicationItem[IPC.D (85118)].Trim ()), (string.IsNullOrEmpty (address) ? string.Empty : address.Replace (IPC.D (141906), string.Empty).Replace (IPC.D (171737), string.Empty)));
			AddRow (addressSection, address, BEL.D[IPC.D (171742)], () =>
			{
				StartActivity (new Intent (IPC.D (94426), global::Android.Net.Uri.Parse (navigationUri)));
			});

			HRF contactSection = new HRF ();
			string phoneNumber = GetItemValue (IPC.D (84515));
			AddRow (contactSection, phoneNumber, BEL.D[IPC.D (125729)], () =>
			{
				StartActivity (AZF.G (phoneNumber.Replace (IPC.D (141900), string.Empty)));
			});

			string linkAddress = GetItemValue (IPC.D (113157));
			AddRow (contactSection, linkAddress, BEL.D[IPC.D (125714)], () =>
			{
				StartActivity (AZF.D (linkAddress));
			});

			string emailAddress = GetItemValue (IPC.D (84407));
			// The email row is added only when NBL.jxv accepts the value. The other rows depend
			// only on a non-empty value.
			if (NBL.jxv (emailAddress))
			{
				AddRow (contactSection, emailAddress, BEL.D[IPC.D (125740)], () =>
				{
					StartActivity (AZF.R (emailAddress, string.Format (BEL.D[IPC.D (284006)], AVL.MitaDex.D.Name), string.Empty));
				});
			}

			HRF socialSection = new HRF (BEL.D[IPC.D (171757)]);
			string handle = GetItemValue (IPC.D (144291));
			// Trim removes '@' from both ends only. The regex group is used only when the text
			// holds the marker and the pattern matches; otherwise the trimmed handle is kept.
			handle = handle.Trim ('@');
			if (handle.Contains (IPC.D (171782)))
			{
				string handlePattern = IPC.D (171805);
				if (Regex.IsMatch (handle, handlePattern))
				{
					handle = Regex.Match (handle, handlePattern).Groups[IPC.D (86569)].Value;
				}
			}
			AddRow (socialSection, handle, BEL.D[IPC.D (171930)], () => {
				StartActivity (AZF.D (RS, handle));
			});

			string facebookUrl = NBL.C (GetItemValue (IPC.D (171945)));
			AddRow (socialSection, facebookUrl, BEL.D[IPC.D (171962)], () => {
				string url = facebookUrl;
				// The stored URL is used as is when it already contains the marker; otherwise it
				// is put through the format string first.
				if (!url.Contains (IPC.D (583252)))
					url = string.Format (IPC.D (583277), facebookUrl);
				StartActivity (AZF.D (url));
			}, (textFacebookUrl) =>
			{
				facebookRequest = PNL.RS.RS (facebookUrl, (user, error) =>
				{
					OE.C (() =>
					{
						if (user != null)
						{
							textFacebookUrl.NotDestroyed (tv =>
							{
								return tv.jkq (user.name, false);
							});
						}
					});
				});
			});

			string websiteUrl = GetItemValue (IPC.D (159347));
			// The display text is computed from the raw value before the prefix is added, so the
			// prefix check and the regex removal work on different strings.
			string websiteDisplay = Regex.Replace (websiteUrl, IPC.D (171979), string.Empty);
			if (!websiteUrl.Contains (IPC.D (172092)))
				websiteUrl = IPC.D (172092) + websiteUrl;
			AddRow (socialSection, websiteDisplay, BEL.D[IPC.D (172127)], () => {
				StartActivity (AZF.D (websiteUrl));
			});

			HRF descriptionSection = new HRF ();
			string location = GetItemValue (IPC.D (86009));

			if (!string.IsNullOrWhiteSpace (location))
			{
				if (!string.IsNullOrWhiteSpace (location))
				{
					TableRow t1 = CreateWebRow (location);
					if (t1 != null)
						descriptionSection.Rows.Add (t1);
				}
			}

			if (addressSection.Rows.Count > 0)
				sections.Add (addressSection);
			if (contactSection.Rows.Count > 0)
				sections.Add (contactSection);
			if (socialSection.Rows.Count > 0)
				sections.Add (socialSection);
			if (descriptionSection.Rows.Count > 0)
				sections.Add (descriptionSection);
		}

		/// <summary>
		/// Empty or null values add nothing, and a section without rows is dropped later by
		/// BuildSections.
		/// </summary>
		void AddRow (HRF section, string value, string label, Action onClick = null, Action<TextView> onCreated = null)
		{
			if (!string.IsNullOrEmpty (value))
			{
				TableRow row = CreateRow (label, value, onClick, onCreated);
				if (row != null)
				{
					section.Rows.Add (row);
				}
			}
		}

		/// <summary>
		/// The label sits in column 1, right-aligned. The value sits in column 2 with weight 1 and
		/// wraps onto several lines, because it has no single-line, ellipsizing or horizontal
		/// scrolling. onCreated runs only after both views are in the row.
		/// </summary>
		TableRow CreateRow (string label, string value, Action onClick = null, Action<TextView> onCreated = null)
		{
			TableRow row = new TableRow (RS);
			row.LayoutParameters = new TableLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			row.SetBackgroundColor (ApplicationItem.R.D[IPC.D (124553)]);
			row.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);
			TextView labelView = new TextView (RS);
			TableRow.LayoutParams labelParams = new TableRow.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			labelParams.SetMargins (15, 15, 8, 15);
			labelParams.Column = 1;
			labelView.LayoutParameters = labelParams;
			labelView.SetTextSize (ComplexUnitType.Dip, 16);
			labelView.D (ApplicationItem.R, "");
			labelView.SetPadding (3, 3, 3, 3);
			labelView.Gravity = GravityFlags.Right;
			TextView labelText = labelView.jkq (label ?? string.Empty, false);
			labelView.SetTextColor (ApplicationItem.R.TitleColor);

			TextView valueView = new TextView (RS);
			TableRow.LayoutParams valueParams = new TableRow.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			valueParams.Column = 2;
			valueParams.Weight = 1;
			valueParams.SetMargins (0, 15, 15, 15);
			valueView.LayoutParameters = valueParams;
			valueView.D (ApplicationItem.R, "");
			valueView.SetTextSize (ComplexUnitType.Dip, 16);
			valueView.SetSingleLine (false);
			valueView.SetTypeface (null, TypefaceStyle.Bold);
			valueView.Ellipsize = null;
			valueView.SetHorizontallyScrolling (false);
			valueView.SetPadding (3, 3, 3, 3);
			TextView valueText = valueView.jkq (value ?? string.Empty, false);
			valueView.SetTextColor (ApplicationItem.R.BodyColor);
			if (onClick != null)
			{
				this.clickHandlers[valueView] = delegate (object sender, EventArgs args)
				{
					onClick.Invoke ();
				};
				valueView.Click += this.clickHandlers[valueView];
			}

			row.AddView (labelView);
			row.AddView (valueView);

			if (onCreated != null)
			{
				onCreated.Invoke (valueView);
			}

			return row;
		}

		/// <summary>
		/// The web view spans both columns. The fragment's SS and RS events are forwarded to its SS
		/// and JS methods for as long as the fragment keeps those subscriptions.
		/// </summary>
		TableRow CreateWebRow (string content)
		{
			TableRow row = new TableRow (RS);
			row.LayoutParameters = new TableLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			row.SetBackgroundColor (ApplicationItem.R.D[IPC.D (124553)]);
			row.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);
			DWWebView webView = new DWWebView (RS, ApplicationItem.R);
			TableRow.LayoutParams webParams = new TableRow.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			webParams.Span = 2;
			webParams.Column = 1;
			webParams.Weight = 1;
			webParams.SetMargins (15, 15, 15, 15);
			webView.LayoutParameters = webParams;
			webView.RS = IPC.D (83818);
			webView.RS (content, !NBL.C (ApplicationItem[IPC.D (171340)], false));
			row.AddView (webView);
			SS += delegate (object sender, EventArgs args)
			{
				webView.NotDestroyed (view => { view.SS (); });
			};
			RS += delegate (object sender, EventArgs args)
			{
				webView.NotDestroyed (view => { view.JS (); });
			};

			return row;
		}

		/// <summary>
		/// Sets the mapPosition field as a side effect. The row and the map container are both 150
		/// dip high, converted to pixels by DPF.D.
		/// </summary>
		TableRow CreateMapRow (double latitude, double longitude)
		{
			TableRow row = new TableRow (RS);
			row.LayoutParameters = new TableLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, (int) DPF.D (150f, ComplexUnitType.Dip));
			row.SetBackgroundColor (ApplicationItem.R.D[IPC.D (124553)]);

			mapPosition = new LatLng (latitude, longitude);
			TableRow.LayoutParams mapParams = new TableRow.LayoutParams (ViewGroup.LayoutParams.MatchParent, (int) DPF.D (150f, ComplexUnitType.Dip))
			{
				Span = 2,
				Column = 1,
				Weight = 1,
			};

			FrameLayout container = new FrameLayout (RS);
			container.LayoutParameters = mapParams;
			container.Id = 10227;
			container.SetPadding (RowPadding, RowPadding, RowPadding, RowPadding);
			row.AddView (container);

			float zoomLevel = (float) ALL.jvx (ApplicationItem[IPC.D (172144)]);
			// The parsed zoom value is multiplied by 7 in AdjustZoom, so a stored 2 becomes 14.
			zoomLevel = AdjustZoom (zoomLevel);
			WT map = new WT (mapPosition, zoomLevel, true);
			map.RS (ApplicationItem, null, null, null, null);
			WT shownMap = map.DisplayAt (this, 10227, -1, -1, false, IPC.D (87101));
			return row;
		}

		float AdjustZoom (float zoom)
		{
			return zoom * 7;
		}

		public override void OnDestroyView ()
		{
			// Each handler is removed with the same delegate that was added in CreateRow, and the
			// map is cleared afterwards so no views stay referenced.
			foreach (var entry in clickHandlers)
			{
				View view = entry.Key;
				view.NotDisposed (cc =>
				{
					cc.Click -= entry.Value;
				});
			}
			clickHandlers.Clear ();

			base.OnDestroyView ();
		}

		static TextView SetEmptyText (TextView view)
		{
			return view.jkq (BEL.D[IPC.D (123087)], false);
		}

		static void HideRow (TableRow row)
		{
			((View) row).D (false);
		}

		View AttachScrollView (XQ target)
		{
			// The assignment expression returns scrollView itself, after storing it in the
			// target's RS.
			return target.RS = scrollView;
		}
	}
}
