/*
 * Builds a partial Track from a CMSListContent entry, and lays out a grid of items for a block
 * widget through WidgetInfo. ProcessItemWidget creates a WidgetInfo and calls ParseListBlock,
 * which stores the configuration and reads the view number and item count before ParseWidget reads
 * the first block-widget datasource. ParseWidget sets items per grid, rows per page, paddings and
 * alignments; for view 22 it hands off to ParseSellpointWidget, which rescales paddings and column
 * width. ReduceHeightOnScreen can later lower the rows per page or trim vertical padding until the
 * grid fits the available height.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Pelvedor;
using MitaDex;

namespace A
{
	#region Nested

	[DebuggerDisplay ("{" + nameof (TrackNr) + "}: {" + nameof (Title) + "}")]
	partial class Track {
		internal enum MediaType {
			Audio,
			Video,
			Both,
			Radio,
			Tv,
		}


		/// <summary>
		/// Created on first read and stored in _jcu, so later reads return the same instance for
		/// the life of this Track.
		/// </summary>
		internal JCU JContentInfo {
			get {
				return _jcu ?? (_jcu = new JCU (this));
			}
		}

		JCU _jcu;








		public Track()
		{

		}

		public Track(CMSListContent listContent, IST album = null)
		{
			Album = album;

			Title = listContent.Name;
			StreamUrl = listContent.Url;
			ArtworkUrl = listContent.ImageId;
			TrackNr = listContent.Order;
			// The "as string" cast yields null, not the empty default, when the stored value is
			// present but is not a string.
			Artists = DataExtensions.TryGetWithDefault<string, object> (listContent.ExtraFields, CMSListContent.ACTOR_NAME, string.Empty) as string;
			iTunesUrl = DataExtensions.TryGetWithDefault<string, object> (listContent.ExtraFields, CMSListContent.LINK_TO_ITUNES, string.Empty) as string;
			PurchaseUrl = DataExtensions.TryGetWithDefault<string, object> (listContent.ExtraFields, CMSListContent.PURCHASE_URL, string.Empty) as string;
			Offset = Convert.ToDouble (DataExtensions.TryGetWithDefault<string, object> (listContent.ExtraFields, CMSListContent.OFFSET, 0.0));
			Duration = Convert.ToInt32 (DataExtensions.TryGetWithDefault<string, object> (listContent.ExtraFields, CMSListContent.DURATION, 0));
			DiscNumber = Convert.ToInt32 (DataExtensions.TryGetWithDefault<string, object> (listContent.ExtraFields, CMSListContent.ALBUM_DISC_NUMBER, 0));
			TrackNumber = Convert.ToInt32 (DataExtensions.TryGetWithDefault<string, object> (listContent.ExtraFields, CMSListContent.ALBUM_TRACK_NUMBER, 0));

			// ExternalId is assigned only for a non-empty source ID; otherwise it keeps whatever
			// value it already had.
			if (!string.IsNullOrEmpty (listContent.ExternalDataSourceID)) {
				ExternalId = listContent.ExternalDataSourceID;
			}

			CMSListContent = listContent;
			SourceId = listContent.ApplicationItemId;
		}

	}

	/// <summary>
	/// Holds the layout state for one grid widget; its fields start with style defaults and are
	/// overwritten by ParseListBlock, ParseWidget and ParseSellpointWidget, in that order.
	/// </summary>
	sealed class WidgetInfo {
		public float ItemsPerGridValue;
		/// <summary>
		/// Backing field of HorizontalItems, the rows of grids per page; ParseWidget,
		/// ParseSellpointWidget and ReduceHeightOnScreen all lower it.
		/// </summary>
		public int AantalPerPagina;

		public string ItemImage;
		public string ItemLabel;
		public bool HasOverlay;
		public int ColumnWidth;
		public bool HasMultiplePages;
		/// <summary>
		/// Number of non-component children, set by ParseListBlock; every page-count calculation
		/// reads it, so it must be set before ParseWidget runs.
		/// </summary>
		int AantalItems;

		public string LabelText;
		public string Subtitle;
		public string ImageUrl;
		public string Title;

		/// <summary>
		/// Set by ParseListBlock; IsUniform indexes it, so it must be assigned before IsUniform is
		/// read.
		/// </summary>
		XGT configuration;
		int weergaveNummer;

		public int Rows = 1;

		public DWPadding ImagePadding = new DWPadding (15);
		public DWPadding TextPadding = new DWPadding (0, 0, 5, 0);
		public DWPadding HighlightPadding = new DWPadding (0);
		public DWPadding MarginsPadding = new DWPadding (0);
		public DWPadding ImagesPadding = new DWPadding (0);

		public DWAlignment ImageAlignment = DWAlignment.ScaleAspectFit;
		public DWAlignment TextAlignment = DWAlignment.Bottom;
		public DWAlignment HighlightImageAlignment = DWAlignment.ScaleAspectFit;
		public DWAlignment ImagePosition = DWAlignment.Bottom;

		/// <summary>
		/// ParseWidget raises this to at least 12, or at least 9 for views 1 and 3, when a sticker
		/// size is configured.
		/// </summary>
		public float StickerSize = 14f;

		public bool HasHighlightImage = true;
		public bool UsesDefaultStyle = true;

		public int WeergaveNummer {
			get { return weergaveNummer; }
			set { weergaveNummer = value; }
		}

		public bool IsUniform {
			get { return Global.DBBool (configuration [DW.UNIFORMLY_DIVIDE]); }
		}

		public int MaxLinesTitle { get; private set; }

		public float ItemsPerGrid {
			get { return ItemsPerGridValue; }
			set { ItemsPerGridValue = value; }
		}

		public int HorizontalItems {
			get { return AantalPerPagina; }
			set { AantalPerPagina = value; }
		}

		/// <summary>
		/// Counts grids by ceiling division and then pages by ceiling division. Example: 10 items,
		/// 3 per grid, 2 per page gives (9/3)/2+1 = 2 pages. With 0 items, (-1)/3 truncates to 0,
		/// so the result is 1 page. ItemsPerGrid is clamped to at least 1 before dividing.
		/// </summary>
		public int AantalPages (int value)
		{
			if (HorizontalItems <= 0) {
				return 1;
			}
			return ((value - 1) / (int)Math.Max (1f, ItemsPerGrid) + 1 - 1) / HorizontalItems + 1;
		}

		public bool HasSubtitle {
			get {
				return WeergaveNummer == 17 || WeergaveNummer == 19;
			}
		}

		public bool HasDetailTextItem {
			get {
				return WeergaveNummer == 17 || WeergaveNummer == 19;
			}
		}

		public bool HasImageItem {
			get {
				return WeergaveNummer == 17 || WeergaveNummer == 19;
			}
		}

		public bool HasDatasource {
			get {
				return false;
			}
		}

		/// <summary>
		/// ParseWidget reads this to choose the default text alignment when none is configured.
		/// </summary>
		public bool IsInverted {
			get {
				switch (WeergaveNummer) {
				case 22:
				case 6:
				case 7:
				case 9:
				case 10:
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Passes the value, or null when it is not a string, to AZT.U with 0 and casts the result;
		/// callers treat 0 as "not set" and substitute their own default.
		/// </summary>
		DWAlignment Alignment (object value)
		{
			return (DWAlignment)AZT.U (value as string, 0);
		}

		/// <summary>
		/// Returns 20 only when the highlight image is enabled and the items span more than one
		/// page; ParseSellpointWidget adds this to the banner height.
		/// </summary>
		public float CalculatedImageHeight {
			get {
				if (!HasHighlightImage) {
					return 0;
				}
				return AantalPages (AantalItems) > 1 ? 20 : 0;
			}
		}

		/// <summary>
		/// Example: the default StickerSize 14 gives (int)11.9 + 2 = 13.
		/// </summary>
		public int MinCellHeight {
			get {
				return (int)(StickerSize * 0.85f) + 2;
			}
		}

		DWPadding MinimalPadding (DWPadding padding1, DWPadding padding2)
		{
			DWPadding result = new DWPadding (0);
			result.Left = Math.Min (padding1.Left, padding2.Left);
			result.Right = Math.Min (padding1.Right, padding2.Right);
			result.Top = Math.Min (padding1.Top, padding2.Top);
			result.Bottom = Math.Min (padding1.Bottom, padding2.Bottom);

			return result;
		}

		/// <summary>
		/// The HasHighlightImage value set in ParseWidget must already be in place, because
		/// CalculatedImageHeight feeds the banner height here. This method caps the paddings
		/// against half a column, builds side margins from half the image padding, and divides the
		/// remaining width among the items per grid.
		/// </summary>
		internal bool ParseSellpointWidget (XGT child)
		{
			TextAlignment = Alignment (child [DW.SELLPOINT_TEXT_ALIGNMENT]);
			if ((int)TextAlignment == 0) {
				TextAlignment = DWAlignment.Bottom;
			}

			TextPadding = new DWPadding ();
			ColumnWidth = BP.O (320);

			var actualImagePadding = String.IsNullOrEmpty (ItemImage) ? HighlightPadding : ImagePadding;

			// Adding 0.5 before the int cast rounds positive results to the nearest whole number
			// instead of truncating them.
			var tmpColumnWidth = (int)((ColumnWidth - ((int)(actualImagePadding.Right * 0.5f)) - ((int)(actualImagePadding.Left * 0.5f))) / ItemsPerGrid + 0.5f);

			var newPadding = new DWPadding ((int)((float)tmpColumnWidth / 2 - BP.V (5 + 25f / (float)ItemsPerGrid)));
			actualImagePadding = MinimalPadding (newPadding, actualImagePadding);
			HighlightPadding = MinimalPadding (newPadding, HighlightPadding);
			ImagePadding = MinimalPadding (newPadding, ImagePadding);

			var textHeight = BP.O (Global.DBInt (child [DW.SELLPOINT_HEIGHT_TEXT]));

			// The text height goes on the top margin when the image sits at the top, and on the
			// bottom margin when it sits at the bottom.
			MarginsPadding = new DWPadding (
				(ImagePosition == DWAlignment.Top) ? textHeight : 0, (int)(actualImagePadding.Right * 0.5f),
				(ImagePosition == DWAlignment.Bottom) ? textHeight : 0, (int)(actualImagePadding.Left * 0.5f)
			);

			ImagesPadding = new DWPadding (actualImagePadding.Top, 0, actualImagePadding.Bottom, 0);

			ColumnWidth -= (MarginsPadding.Left + MarginsPadding.Right);
			// Example: a width of 300 with 10 + 10 margins leaves 280, and with 3 per grid the
			// result is (int)(93.3 + 0.5) = 93.
			ColumnWidth = (int)(ColumnWidth / ItemsPerGrid + 0.5f);

			var marginTopWidget = actualImagePadding.Top * 0.6f;
			var targetMargin = Math.Max (BP.O (5), BP.O (10) - actualImagePadding.Top);
			var highlightBannerHeight = BP.JJ (CalculatedImageHeight) + targetMargin * 2f - marginTopWidget;

			// Only Top and Bottom text alignments add the banner height to the column width and to
			// the image paddings; any other alignment leaves them unchanged.
			if (TextAlignment == DWAlignment.Top) {
				TextPadding.Top += (int)(targetMargin * 1.8f);

				ColumnWidth += (int)highlightBannerHeight;

				ImagePadding.Top += (int)highlightBannerHeight;
				HighlightPadding.Top += (int)highlightBannerHeight;
			}

			if (TextAlignment == DWAlignment.Bottom) {
				TextPadding.Bottom += (int)(targetMargin * 1.8f);

				ColumnWidth += (int)highlightBannerHeight;

				ImagePadding.Bottom += (int)highlightBannerHeight;
				HighlightPadding.Bottom += (int)highlightBannerHeight;
			}

			// On non-tablets the rows per page are capped to how many ColumnWidth units fit, and
			// the highlight image is kept only when the items overflow one page.
			if (!MRT.IsTablet) {
				if (AantalItems > ItemsPerGrid * HorizontalItems && HorizontalItems != 0) {
					int screenHeight = VET.KJ;
					var maxGridsOnScreen = (screenHeight - BP.O (64) - MarginsPadding.Top - MarginsPadding.Bottom) / ColumnWidth;
					AantalPerPagina = Math.Min (AantalPerPagina, maxGridsOnScreen);
					HasHighlightImage = true;
				} else {
					HasHighlightImage = false;
				}
			}
			return true;
		}

		/// <summary>
		/// Works on a new DWPadding built from input. Left and Right halve the vertical sides, Top
		/// and Bottom halve the horizontal sides, and Center halves all four. Integer division
		/// rounds down, so 5 becomes 2.
		/// </summary>
		DWPadding RestrictMarginPadding (DWAlignment aligmentValue, DWPadding input)
		{
			DWPadding marginsPadding = new DWPadding (input);

			if (aligmentValue == DWAlignment.Left
				|| aligmentValue == DWAlignment.Right
				|| aligmentValue == DWAlignment.Center) {
				marginsPadding.Top /= 2;
				marginsPadding.Bottom /= 2;
			}
			if (aligmentValue == DWAlignment.Bottom
				|| aligmentValue == DWAlignment.Top
				|| aligmentValue == DWAlignment.Center) {
				marginsPadding.Left /= 2;
				marginsPadding.Right /= 2;
			}

			return marginsPadding;
		}

		/// <summary>
		/// Returns 1 for a null configuration, for an unparsable value, or for a result above 10;
		/// 12 therefore gives 1, not 10. A value of 2.7 is truncated to 2.
		/// </summary>
		internal static int GetItemsPerGrid (XGT widgetConfiguration)
		{

			if (widgetConfiguration == null) {
				return 1;
			}

			int result = 1;

			double value;
			if (AZT.U (widgetConfiguration [DW.ITEMS_PER_GRID], out value)) {
				result = Math.Max (1, (int)value);
			}

			if (result > 10 || result <= 0) {
				return 1;
			}

			return result;
		}

		/// <summary>
		/// The value goes to BWT only when a '{' comes before a later '}'; for "}{" or text without
		/// braces it is returned unchanged.
		/// </summary>
		internal static string ExtractAndParseValue (string value)
		{
			if (value == null) {
				return null;
			}

			int firstIndex = value.IndexOf ('{');

			if (firstIndex >= 0) {
				int lastIndex = value.LastIndexOf ('}');
				if (lastIndex > firstIndex) {
					return new BWT (value).ZJ (null);
				}
			}

			return value;
		}

		internal bool ParseWidget (XGT widget, bool usesWidthConstraints, bool reAssignAlignment)
		{
			// View 19 returns false before any field is read, so ProcessItemWidget never assigns a
			// controller for it.
			if (WeergaveNummer == 19) {
				return false;
			}

			Title = widget [DW.WIDGET_TITLE];

			ItemsPerGrid = GetItemsPerGrid (widget);
			LabelText = ExtractAndParseValue (widget [DW.LABEL_TEXT]);
			Subtitle = widget [DW.WIDGET_SUBTITLE];
			ImageUrl = widget [DW.WIDGET_IMAGE];

			if (Global.DBBool (widget [DW.WIDGET_DOUBLE])) {
				Rows = 2;
			}

			// The boolean flag sets 2 rows, and an integer value above 2 from the same key
			// replaces that.
			int rows = (Global.DBInt (widget [DW.WIDGET_DOUBLE]));
			if (rows > 2) {
				Rows = rows;
			}

			MaxLinesTitle = Global.DBBool (widget [DW.WIDGET_ONELINECELL]) ? 0 : 1;
			HorizontalItems = AZT.U (widget [BWU.J (503033)], HorizontalItems);

			if (reAssignAlignment) {
				// Caps the rows per page at the number of grids actually needed. Example: 5 items
				// at 2 per grid gives 4/2+1 = 3, so a configured 4 becomes 3.
				HorizontalItems = Math.Min (HorizontalItems, (AantalItems - 1) / (int)Math.Max (1f, ItemsPerGrid) + 1);

				MarginsPadding = new DWPadding (widget [DW.BOTTOM_PADDING_OR_INNER_DATASOURCE_PADDING]);

				ImagePosition = Alignment (widget [DW.IMAGE_POSITION]);

				TextPadding = new DWPadding (widget [DW.TEXTFIELD_PADDING]);

				TextAlignment = Alignment (widget [DW.TEXT_ALIGNMENT]);

				if ((int)TextAlignment == 0) {
					// Falls back to enum value 6 for inverted views and 7 for the rest.
					TextAlignment = (DWAlignment)(IsInverted ? 6 : 7);
				}

				// Computed after HorizontalItems is capped, so the page count reflects the reduced
				// rows.
				HasMultiplePages = AantalPages (AantalItems) > 1;

				ItemImage = widget [BWU.J (503092)];
				ItemLabel = widget [BWU.J (503111)];

				ImagePadding = new DWPadding (widget [DW.IMAGE_PADDING]);

				ImageAlignment = Alignment (widget [DW.IMAGE_ALIGNMENT]);

				if ((int)ImageAlignment == 0) {
					ImageAlignment = DWAlignment.ScaleAspectFill;
				}

				HighlightPadding = new DWPadding (widget [DW.LABELFIELD_PADDING]);

				HighlightImageAlignment = Alignment (widget [DW.HIGHLIGHT_IMAGE_ALIGNMENT]);
				if ((int)HighlightImageAlignment == 0) {
					HighlightImageAlignment = DWAlignment.ScaleAspectFill;
				}

				UsesDefaultStyle = false;

				string overlayValue = widget [BWU.J (199109)];
				if (!string.IsNullOrEmpty (overlayValue)) {
					HasOverlay = Global.DBBool (overlayValue);
				} else {
					HasOverlay = false;
				}
			}

			double stickerSize;

			if (AZT.U (widget [DW.STICKER_SIZE], out stickerSize)) {
				int minimalSize = (WeergaveNummer != 1 && WeergaveNummer != 3) ? 12 : 9;
				StickerSize = Math.Max ((float)minimalSize, (float)stickerSize);
			}

			double size;

			if (AZT.U (widget [DW.COLUMN_WIDTH], out size)) {
				// Sizes strictly between 0 and 30 are replaced with 44 before going to BP.V; zero,
				// negative values and values of 30 or more pass through unchanged.
				if (size < 30 && size > 0) {
					size = 44;
				}
				ColumnWidth = BP.V ((float)size);
			}

			// Recomputed on every call, whatever the reAssignAlignment branch did. It must precede
			// ParseSellpointWidget, which reads it through CalculatedImageHeight.
			HasHighlightImage = HorizontalItems > 0 && !HasSubtitle && AantalPages (AantalItems) > 1;

			if (WeergaveNummer == 22) {
				// View 22 returns here and skips the RestrictMarginPadding halving below.
				return ParseSellpointWidget (widget);
			}

			TextPadding = RestrictMarginPadding (TextAlignment, TextPadding);
			HighlightPadding = RestrictMarginPadding (HighlightImageAlignment, HighlightPadding);
			ImagePadding = RestrictMarginPadding (ImageAlignment, ImagePadding);

			return true;
		}

		/// <summary>
		/// With no rows per page set, returns the number of grids by ceiling division; for example
		/// 7 items at 3 per grid gives 6/3+1 = 3.
		/// </summary>
		public int AantalRowsPerGrid (int IntItemCount)
		{
			if (HorizontalItems <= 0) {
				return ((IntItemCount - 1) / (int)ItemsPerGrid + 1);
			}
			return 	HorizontalItems;
		}

		/// <summary>
		/// Checks run in a fixed order and the first match wins: multi-item grids, then full-width
		/// scaled images, then explicit right alignments, then centred images, then left
		/// alignments, then padding balance. Reordering them changes the result.
		/// </summary>
		internal DWAlignment TitleDirection (float textSize)
		{
			if (ItemsPerGrid > 1) {
				return DWAlignment.Center;
			}

			if (!String.IsNullOrEmpty (ItemImage)) {
				if (ImageAlignment == DWAlignment.ScaleAspectFill ||
				    ImageAlignment == DWAlignment.ScaleAspectFit) {
					if (ImagePadding.Left == 0 && ImagePadding.Right == 0) {
						return DWAlignment.Center;
					} 
				} 
			}

			if (RYT.G (TextAlignment) == DWAlignment.Right) {
				return DWAlignment.Right;
			}

			if (RYT.G (HighlightImageAlignment) == DWAlignment.Right) {
				return DWAlignment.Right;
			}

			if (!String.IsNullOrEmpty (ItemImage)) {
				if (ImagePadding.Left < 10 && ImagePadding.Right < 10) {
					if (RYT.G(ImageAlignment) == DWAlignment.Center) {
						return DWAlignment.Center;
					}
				}
			}

			if (RYT.G (TextAlignment) == DWAlignment.Left) {
				if (TextPadding.Left < textSize * 0.2f) {
					return DWAlignment.Left;
				}
			}

			if (RYT.G (HighlightImageAlignment) == DWAlignment.Left) {
				if (HighlightPadding.Left == 0) {
					return DWAlignment.Left;
				}
			}

			if (!String.IsNullOrEmpty (ItemImage)) {
				if (ImageAlignment == DWAlignment.ScaleAspectFill ||
				    ImageAlignment == DWAlignment.ScaleAspectFit) {

					if (ImagePadding.Left > ImagePadding.Right) {
						return DWAlignment.Right;
					}

					return DWAlignment.Left;
				}
			}

			if (HighlightImageAlignment == DWAlignment.ScaleAspectFill ||
			    HighlightImageAlignment == DWAlignment.ScaleAspectFit) {
				// Sides within 50 of each other count as balanced. For example, left 60 and right
				// 20 give Center, while left 100 and right 20 give Right.
				if (System.Math.Abs (HighlightPadding.Left - HighlightPadding.Right) < 50) {
					return DWAlignment.Center;
				} else if (HighlightPadding.Left > HighlightPadding.Right) {
					return DWAlignment.Right;
				} else {
					return DWAlignment.Left;
				}
			}

			if (System.Math.Abs (MarginsPadding.Left - MarginsPadding.Right) < 50) {
				return DWAlignment.Center;
			}

			if (MarginsPadding.Left > 0) {
				return DWAlignment.Right;		
			} else if (MarginsPadding.Right > 0) {
				return DWAlignment.Left;
			}

			return DWAlignment.Center;
		}

		/// <summary>
		/// Runs the height check with rows set to 3 when none are computed and capped at 5; it
		/// returns true only when nothing overflows.
		/// </summary>
		public bool HasHeightForMinimumColumnWidth (float screenHeight)
		{
			float overflowHeight;
			return ComputedHeightOfWidget (screenHeight, true, out overflowHeight) <= 0;
		}

		/// <summary>
		/// Returns how far the grid height exceeds the space left, or 0 when it fits, and outputs
		/// the full height. The space left is the larger of VET.KJ and VET.NJ, minus the
		/// screenHeight argument, minus Ios(44). Example: 800 left with 6 rows of 150 and 40 of
		/// padding gives 940, so the overflow is 140.
		/// </summary>
		float ComputedHeightOfWidget (float screenHeight, bool reduceItemsPerGird, out float calculatedHeight)
		{
			float tmpSH = VET.KJ < VET.NJ ? VET.NJ : VET.KJ;

			tmpSH -= screenHeight;
			tmpSH -= Pelvedor.AndroidExtensions.Ios(44);

			DWPadding zeroPadding = new DWPadding (0);
			DWPadding marginsPadding = zeroPadding.Add (MarginsPadding);
			DWPadding imagesPadding = zeroPadding.Add (ImagesPadding);

			int idealRows = AantalRowsPerGrid (AantalItems);
			if (reduceItemsPerGird) {
				if (idealRows == 0) {
					idealRows = 3;
				}

				if (idealRows > 5) {
					idealRows = 5;
				}
			}

			// The height is idealRows * ColumnWidth plus the vertical margin and image padding.
			calculatedHeight = ((float)(idealRows) * ColumnWidth + (float)marginsPadding.Top + (float)marginsPadding.Bottom + (float)imagesPadding.Top + (float)imagesPadding.Bottom);

			if (calculatedHeight > tmpSH) {
				return calculatedHeight - tmpSH;
			}

			return 0;
		}

		/// <summary>
		/// Takes pixels from the bottom margin, then the top margin, then the image bottom, then
		/// the image top, never more than each side holds. Example: 30 against a bottom of 10, a
		/// top of 8 and an image bottom of 20 leaves 0, 0 and 8. Any amount beyond the total stays
		/// unremoved.
		/// </summary>
		internal void SafeReduceMarginPadding (int initialValue)
		{
			int actualMargin = Math.Min (MarginsPadding.Bottom, initialValue);

			initialValue -= actualMargin;
			MarginsPadding.Bottom -= actualMargin;


			actualMargin = Math.Min (MarginsPadding.Top, initialValue);

			initialValue -= actualMargin;
			MarginsPadding.Top -= actualMargin;


			actualMargin = Math.Min (ImagesPadding.Bottom, initialValue);
			initialValue -= actualMargin;
			ImagesPadding.Bottom -= actualMargin;


			actualMargin = Math.Min (ImagesPadding.Top, initialValue);
			initialValue -= actualMargin;
			ImagesPadding.Top -= actualMargin;

		}

		public void ReduceHeightOnScreen (float screenHeight)
		{
			// The padding test below compares against the vertical margin and image padding that
			// SafeReduceMarginPadding can remove.
			DWPadding marginsPadding = new DWPadding (0);
			DWPadding widgetMarginPadding = marginsPadding.Add (MarginsPadding);
			DWPadding imagePadding = marginsPadding.Add (ImagesPadding);

			float calculatedYTA;
			// Passing false uses the real row count, unlike HasHeightForMinimumColumnWidth.
			float overflowHeight = ComputedHeightOfWidget (screenHeight, false, out calculatedYTA);

			if (overflowHeight > 0) {
				// so the height is too great

				// firstly, reduce the rows per page while there is more than one page
				float pageCount = this.AantalPages (AantalItems);

				// Each recursive call lowers HorizontalItems by one, so the recursion depth is
				// bounded by the starting row count.
				if (pageCount > 1) {
					if (HorizontalItems > 1) {
						HorizontalItems = HorizontalItems - 1;
						this.ReduceHeightOnScreen (screenHeight);
						return;
					}
				}

				// secondly, see whether the padding can be reduced
				if (calculatedYTA - screenHeight < BP.O (416)) {
					int pixelsToReduce = (int)overflowHeight;
					// Example: an overflow of 35 requests 55 pixels, and trimming happens only if
					// that is less than the total vertical margin and image padding.
					pixelsToReduce += 20;

					if (pixelsToReduce < widgetMarginPadding.Top + widgetMarginPadding.Bottom + imagePadding.Top + imagePadding.Bottom) {
						SafeReduceMarginPadding (pixelsToReduce);

					} else {
						// next option, reduce the rows per page: that will mean we will generate the widget twice.
						if (HorizontalItems > 1) {
							HorizontalItems = HorizontalItems - 1;
							this.ReduceHeightOnScreen (screenHeight);
						} else {
							// When no row can be removed, PET.JJ is called with the message and
							// the layout is left as it is.
							PET.JJ ("Can't fit collection on screen, padding becomes negative", new object [0]);
						}
					}
				}

				HasMultiplePages = AantalPages (AantalItems) > 1;
			}
		}

		internal static XGT FirstCollectionConfiguration (XGT widgetConfiguration)
		{
			if (widgetConfiguration.DataSources != null) {
				if (widgetConfiguration.DataSources.Count > 0) {
					// Returns the first datasource whose Widget matches the block widget, or null
					// when none matches.
					return widgetConfiguration.DataSources.FirstOrDefault (IsBlockWidget);
				}
			}
			return null;
		}

		/// <summary>
		/// The configuration, view number and item count must be set before ParseWidget, which
		/// reads all three. The method returns false for null input or when no block-widget
		/// datasource exists.
		/// </summary>
		internal bool ParseListBlock (XGT cmArtikelLijst, bool usesWidthConnstraints)
		{
			if (cmArtikelLijst == null) {
				return false;
			}

			configuration = cmArtikelLijst;

			WeergaveNummer = AZT.U (cmArtikelLijst [DW.BLOCK_WIDGET_TYPE], 0);

			// Children whose Widget equals the component marker are not counted; null Children
			// gives 0.
			AantalItems = (cmArtikelLijst.Children != null ? cmArtikelLijst.Children.Count (IsNotComponent) : 0);

			XGT itemWidgetConfiguration = FirstCollectionConfiguration (cmArtikelLijst); // check whether it has a datasource

			if (itemWidgetConfiguration != null) {
				return ParseWidget (itemWidgetConfiguration, usesWidthConnstraints, true);
			}

			return false;
		}

		public static bool IsLeft (DWAlignment aligment)
		{
			if (aligment == DWAlignment.Left || aligment == DWAlignment.TopLeft || aligment == DWAlignment.BottomLeft) {
				return true;
			}
			return false;
		}

		public static bool IsRight (DWAlignment aligment)
		{
			if (aligment == DWAlignment.Right || aligment == DWAlignment.TopRight || aligment == DWAlignment.BottomRight) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Assigns a controller only when parsing succeeds and the view is not one of the listed
		/// single-item views: OBJ without a highlight image, JIJ with one.
		/// </summary>
		internal static void ProcessItemWidget (XGT widget_config)
		{
			var widget = new WidgetInfo ();
			if (widget.ParseListBlock (widget_config, false)) {
				switch (widget.WeergaveNummer) {
				//single items support this.
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 13:
				case 15:
					return;
				}

				if (!widget.HasHighlightImage) {
					widget_config.ControllerType = typeof (OBJ);
				} else {
					widget_config.ControllerType = typeof (JIJ);
				}
			}
		}

		static bool IsBlockWidget (XGT child)
		{
			// The culture-sensitive, case-insensitive comparison contrasts with IsNotComponent,
			// where != compares ordinally and is case-sensitive.
			return String.Equals (child.Widget, DW.BLOCK_WIDGET, StringComparison.CurrentCultureIgnoreCase);
		}

		static bool IsNotComponent (XGT child)
		{
			return child.Widget != DW.WIDGET_COMPONENT;
		}
	}

	sealed class TrackResult : Track
	{
	}

	#endregion
}
