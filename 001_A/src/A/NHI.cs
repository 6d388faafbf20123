/*
 * Works out a grid layout for an item's children: column and row counts, paging, cell height, font
 * size, and the paddings and alignments for title, image and icon. Initialize stores the item,
 * reads its display number, counts the children that count, finds the settings data source and
 * passes it to Load. Load reads the settings keys and then takes one of two paths: display number
 * 22 goes through ConfigureTiles, and other numbers halve paddings according to their alignment.
 * FitsHeight and FitToHeight then measure the grid against the available height and drop rows or
 * trim padding. AssignController runs Initialize on a fresh instance and picks a controller type
 * from the paged state. itemCount is set only in Initialize, so page counts computed before it use
 * zero.
 */
using System; 
using System.Linq;
 
using Pelvedor;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Speech;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.StaticResources;
using Java.Lang;
using Java.Text;
using Java.Util;
using Exception = System.Exception;
using Math = System.Math;
using Console = System.Console;

namespace A
{
	internal sealed class NHI
	{
		public float Columns;
		public int Rows;
		public string BackgroundImage;
		public string SecondaryImage;
		public bool Highlight;
		public int CellHeight;
		public bool HasMultiplePages;
		/// <summary>
		/// Display number read in Initialize. It selects the layout variant: 19 makes Load stop
		/// early, 17 and 19 exclude paging, 22 takes the tile path, and 6, 7, 9, 10 and 22 prefer a
		/// left title.
		/// </summary>
		private int weergaveNummer;
		/// <summary>
		/// Number of children, not counting the excluded widget kind; page and row limits are
		/// computed from it.
		/// </summary>
		private int itemCount;
		public string Title;
		public string Subtitle;
		public string Detail;
		public string Style;
		/// <summary>
		/// The item passed to Initialize, read by IsOptionEnabled; it is unset until Initialize
		/// runs.
		/// </summary>
		private DPI source;
		private int maxLinesTitle;
		public int TitleLines = 1;
		public DWPadding ImagePadding = new DWPadding(15);
		public DWPadding TitlePadding = new DWPadding(0, 0, 5, 0);
		public DWPadding IconPadding = new DWPadding(0);
		public DWPadding Margin = new DWPadding(0);
		public DWPadding InnerPadding = new DWPadding(0);
		public DWAlignment ImageAlignment = DWAlignment.ScaleAspectFit;
		public DWAlignment TitleAlignment = DWAlignment.Bottom;
		public DWAlignment IconAlignment = DWAlignment.ScaleAspectFit;
		public DWAlignment MarginAlignment = DWAlignment.Bottom;
		public float FontSize = 14f;
		public bool IsPaged = true;
		public bool UsesDefaults = true;

		public int WeergaveNummer
		{
			get
			{
				return weergaveNummer;
			}
			set
			{
				weergaveNummer = value;
			}
		}

		public bool IsOptionEnabled
		{
			get
			{
				return SK.R(source[MBZ.I(131651)]);
			}
		}

		public int MaxLinesTitle
		{
			get
			{
				return maxLinesTitle;
			}
			private set
			{
				maxLinesTitle = value;
			}
		}

		public float ColumnCount
		{
			get
			{
				return Columns;
			}
			set
			{
				Columns = value;
			}
		}

		public int RowCount
		{
			get
			{
				return Rows;
			}
			set
			{
				Rows = value;
			}
		}

		/// <summary>
		/// Pages are found by first turning items into rows at ColumnCount per row, then rows into
		/// pages at RowCount per page. For example, 10 items in 3 columns make 3 full rows plus
		/// one; integer division gives 9/3 = 3, then 3/2 = 1, plus 1, so 2 pages at 2 rows each.
		/// With 0 items, -1/3 truncates to 0, giving 1 page. A column count below 1 counts as 1.
		/// </summary>
		public int GetPageCount(int count)
		{
			if (RowCount <= 0)
			{
				return 1;
			}

			return ((count - 1) / (int) Math.Max(1f, ColumnCount)
				+ 1 - 1) / RowCount + 1;
		}

		/// <summary>
		/// True only for display numbers 17 and 19.
		/// </summary>
		public bool IsPagingExcluded
		{
			get
			{
				return WeergaveNummer == 17 || 
					WeergaveNummer == 19;
			}
		}

		public bool IsAlternateLayout
		{
			get
			{
				return WeergaveNummer == 17 || 
					WeergaveNummer == 19;
			}
		}

		public bool IsWideLayout
		{
			get
			{
				return WeergaveNummer == 17 || 
					WeergaveNummer == 19;
			}
		}

		public bool HasOverlay
		{
			get
			{
				return false; 
			}
		}

		public bool PrefersLeftTitle
		{
			get
			{
				return WeergaveNummer == 22 || 
					WeergaveNummer == 6 || 
					WeergaveNummer == 7 || 
					WeergaveNummer == 9 || 
					WeergaveNummer == 10;
			}
		}

		/// <summary>
		/// Non-string values reach OUI.I as null. Callers treat a result of 0 as "no alignment set"
		/// and substitute a default.
		/// </summary>
		private DWAlignment ParseAlignment(object value)
		{
			return (DWAlignment) OUI.I(value as string, 0);
		}

		public float PageIndicatorHeight
		{
			get
			{
				if (!IsPaged)
				{
					return 0;
				}

				// Reserves 20 for the page indicator only when paging is on and there is more than
				// one page.
				return GetPageCount(itemCount) > 1 ? 20 : 0;
			}
		}

		public int TitleHeight
		{
			get
			{
				// Scales with font size; at the default 14, (int)11.9 + 2 gives 13.
				return (int) (FontSize * 0.85f) + 2;
			}
		}

		/// <summary>
		/// Takes the smaller value on each of the four sides separately.
		/// </summary>
		private DWPadding MinPadding(DWPadding first, DWPadding second)
		{
			return new DWPadding(0)
			{ 
				Left = Math.Min(first.Left, second.Left),
				Right = Math.Min(first.Right, second.Right),
				Top = Math.Min(first.Top, second.Top),
				Bottom = Math.Min(first.Bottom, second.Bottom)
			};
		}

		/// <summary>
		/// Interne functie
		/// </summary>
		internal bool ConfigureTiles(DPI settings)
		{
			// This tile path is used for display number 22; an unset alignment falls back to
			// Bottom.
			TitleAlignment = ParseAlignment(settings[MBZ.I(131686)]);
			if (TitleAlignment == 0)
			{
				TitleAlignment = DWAlignment.Bottom;
			}

			TitlePadding = new DWPadding();

			CellHeight = FL.H(320);

			DWPadding padding = string.IsNullOrEmpty(BackgroundImage) ? IconPadding : ImagePadding;
			
			// Builds a uniform limit for all four sides. It takes the width left after half of
			// each horizontal padding, splits it per column with rounding, halves it, and
			// subtracts an amount that shrinks as RowCount grows. A row count of 0 is treated as 1
			// here.
			DWPadding limit = new DWPadding((int) ((int) ((CellHeight - (int) (padding.Right * 0.5f) - 
				(int) (padding.Left * 0.5f)) / ColumnCount + 0.5f) / 2f - FL.Y(5f + 25f 
				/ Math.Max(1, RowCount))));
			// The chosen padding and both stored paddings are capped to the limit, so no side can
			// exceed roughly half a cell.
			padding = MinPadding(limit, padding);
			IconPadding = MinPadding(limit, IconPadding);
			ImagePadding = MinPadding(limit, ImagePadding);

			int margin = FL.H(SK.aem(settings[MBZ.I(131715)]));
			
			// The margin value goes to only one of the two vertical slots, chosen by
			// MarginAlignment Top or Bottom. The other two slots get half of the capped right and
			// left padding.
			Margin = new DWPadding(MarginAlignment == DWAlignment.Top ? margin : 0, (int) (padding.Right * 0.5f),
				MarginAlignment == DWAlignment.Bottom ? margin : 0, (int) (padding.Left * 0.5f));
			InnerPadding = new DWPadding(padding.Top, 0, padding.Bottom, 0);
			// Removes the horizontal margins, then splits what remains per column, rounding to the
			// nearest value: 301 across 2 columns gives 150.5 + 0.5, which is 151.
			CellHeight -= (Margin.Left + Margin.Right);
			CellHeight = (int) (CellHeight / ColumnCount + 0.5f);

			float titleOffset = padding.Top * 0.6f;

			int spacing = Math.Max(FL.H(5), FL.H(10) - padding.Top);
			// Room for the title line: its height plus two spacings, less 60% of the top padding.
			// It is added both to the cell and to the image and icon padding on the title's side,
			// so the artwork does not overlap the title.
			float extraHeight = FL.D(TitleHeight) + spacing * 2f - titleOffset;

			if (TitleAlignment == DWAlignment.Top)
			{
				TitlePadding.Top += (int) (spacing * 1.8f);
				CellHeight += (int) extraHeight;
				ImagePadding.Top += (int) extraHeight;
				IconPadding.Top += (int) extraHeight;
			}

			if (TitleAlignment == DWAlignment.Bottom)
			{
				TitlePadding.Bottom += (int) (spacing * 1.8f);
				CellHeight += (int) extraHeight;
				ImagePadding.Bottom += (int) extraHeight;
				IconPadding.Bottom += (int) extraHeight;
			} 

			// On phones, when the items do not fit one page, the row count is capped to the rows
			// that fit the screen height (minus 64 and the vertical margins), and paging is turned
			// on. Otherwise paging is turned off.
			if (!QGI.IsTablet)
			{
				if (itemCount > ColumnCount * RowCount && 
					RowCount != 0)
				{
					var visibleRows = (FRI.LI - FL.H(64) - Margin.Top - Margin.Bottom) / CellHeight;

					Rows = Math.Min(Rows, visibleRows);
					IsPaged = true;
				}
				else
				{
					IsPaged = false;
				}
			}

			return true;
		}

		/// <summary>
		/// Works on a new DWPadding built from original. Left, Right and Center halve top and
		/// bottom; Top, Bottom and Center halve left and right. So Center halves all four sides,
		/// and any other alignment leaves the padding as it is.
		/// </summary>
		private DWPadding HalvePadding(DWAlignment alignment, DWPadding original)
		{
			var result = new DWPadding(original);
			if (alignment == DWAlignment.Left || 
				alignment == DWAlignment.Right ||
				alignment == DWAlignment.Center)
			{
				result.Top /= 2;
				result.Bottom /= 2;
			}
		
			if (alignment == DWAlignment.Bottom ||
				alignment == DWAlignment.Top ||
				alignment == DWAlignment.Center)
			{
				result.Left /= 2;
				result.Right /= 2;
			}

			return result;
		}

		/// <summary>
		/// Returns 1 for null settings, unparsable values or counts above 10. Parsed values are
		/// truncated, so 2.7 gives 2 and 12 gives 1.
		/// </summary>
		internal static int GetColumnCount(DPI settings)
		{
			if (settings == null)
			{
				return 1;
			}

			var columns = 1;

			double value; 
			if (OUI.I(settings[MBZ.I(17408)], out value))
			{
				columns = Math.Max(1, (int) value);
			}

			if (columns > 10 || columns <= 0)
				return 1;

			return columns;
		}

		/// <summary>
		/// The text is resolved through CCI only when a '{' comes before the last '}'. "a}b{" or
		/// text without braces is returned unchanged.
		/// </summary>
		internal static string ResolveTemplate(string text)
		{
			if (text == null)
				return null;

			int open = text.IndexOf('{');
			if (open < 0)
			{
				return text;
			}
			
			int close = text.LastIndexOf('}');
			if (close > open)
			{
				return new CCI(text).PI(null);
			}
			
			return text;
		}

		internal bool Load(DPI settings, bool reserved, bool full)
		{
			// Display number 19 reads no settings and reports failure.
			if (WeergaveNummer == 19)
				return false;
			
			Style = settings[MBZ.I(131738)];
			ColumnCount = GetColumnCount(settings);
			Title = ResolveTemplate(settings[MBZ.I(16860)]);
			Subtitle = settings[MBZ.I(48089)];
			Detail = settings[MBZ.I(48106)];
		
			// The same key is read twice. A true SK.R sets two title lines, and a SK.aem value
			// above 2 then replaces that count.
			if (SK.R(settings[MBZ.I(131797)]))
			{
				TitleLines =  2;
			}

			int lines = SK.aem(settings[MBZ.I(131797)]);
			
			if (lines > 2)
				TitleLines = lines;
		
			MaxLinesTitle = SK.R(settings[MBZ.I(131822)]) ? 0 : 1;
			// The current RowCount is passed as the second argument to OUI.I.
			RowCount = OUI.I(settings[MBZ.I(131849)], RowCount);
			
			if (full)
			{
				// Caps rows to the number needed for all items. For example, 7 items in 3 columns
				// need 6/3 + 1 = 3 rows; with no items the cap is 1.
				RowCount = Math.Min(RowCount, ((itemCount - 1) / (int) Math.Max(1f, ColumnCount) + 1));
				Margin = new DWPadding(settings[MBZ.I(108738)]);
				MarginAlignment = ParseAlignment(settings[MBZ.I(108753)]);
				TitlePadding = new DWPadding(settings[MBZ.I(131858)]);
				TitleAlignment = ParseAlignment(settings[MBZ.I(131881)]);
				// An unset title alignment defaults to BottomLeft for displays that prefer a left
				// title, and to BottomRight otherwise.
				if (TitleAlignment == 0)
				{
					TitleAlignment = PrefersLeftTitle ? DWAlignment.BottomLeft : 
						DWAlignment.BottomRight; 
				}
			
				// Computed after the row cap above, so it reflects the capped row count.
				HasMultiplePages = GetPageCount(itemCount) > 1;
				BackgroundImage = settings[MBZ.I(131908)];
				SecondaryImage = settings[MBZ.I(131927)];
				ImagePadding = new DWPadding(settings[MBZ.I(131962)]);
				ImageAlignment = ParseAlignment(settings[MBZ.I(131995)]);
				
				if (ImageAlignment == 0)
				{
					ImageAlignment = DWAlignment.ScaleAspectFill;
				}

				IconPadding = new DWPadding(settings[MBZ.I(132032)]);
				IconAlignment = ParseAlignment(settings[MBZ.I(132055)]);
				if (IconAlignment == 0)
				{
					IconAlignment = DWAlignment.ScaleAspectFill;
				}

				UsesDefaults = false;
				var highlightValue = settings[MBZ.I(65276)];
				
				// A missing or empty highlight value means no highlight.
				if (!string.IsNullOrEmpty(highlightValue))
				{
					Highlight = SK.R(highlightValue);
				}
				else
				{
					Highlight = false;
				}
			}

			double size;
			if (OUI.I(settings[MBZ.I(14921)], out size))
			{
				// The font size has a floor of 9 for displays 1 and 3 and 12 for all others; a
				// size of 10 on display 5 becomes 12.
				FontSize = Math.Max(WeergaveNummer != 1 && WeergaveNummer != 3 ? 12 : 9, (float) size);
			}
		
			double height;
			if (OUI.I(settings[MBZ.I(65257)], out height))
			{
				// Heights between 0 and 30 (exclusive) are raised to 44; zero and negative values
				// pass through unchanged.
				if (height < 30 && height > 0)
				{
					height = 44;
				}

				CellHeight = FL.Y((float) height);
			}
		
			// Paging needs a positive row count, a display that is not excluded, and more than one
			// page.
			IsPaged = (RowCount > 0) && !IsPagingExcluded && GetPageCount(itemCount) > 1;
			
			// The tile path returns before the halving below, so tile paddings are never halved.
			if (WeergaveNummer == 22)
			{
				return ConfigureTiles(settings);
			}

			TitlePadding = HalvePadding(TitleAlignment, TitlePadding);
			IconPadding = HalvePadding(IconAlignment, IconPadding);
			ImagePadding = HalvePadding(ImageAlignment, ImagePadding);
			return true;
		}

		public int GetRowCount(int count)
		{
			if (RowCount <= 0)
			{
				// With no row limit, every item gets a row: 7 items in 3 columns gives 3.
				return (count - 1) / (int) ColumnCount + 1;
			}

			return RowCount;
		}
      
		internal DWAlignment GetContentAlignment(float width)
		{
			// Checks run in order and the first match wins. Several columns always center the
			// content.
			if (ColumnCount > 1)
			{
				return DWAlignment.Center;
			}
			
			// A scaled background image with no horizontal padding fills the width, so the content
			// is centered.
			if (!string.IsNullOrEmpty(BackgroundImage) &&
				(ImageAlignment == DWAlignment.ScaleAspectFill ||
				ImageAlignment == DWAlignment.ScaleAspectFit) &&
				ImagePadding.Left == 0 && ImagePadding.Right == 0)
			{
				return DWAlignment.Center;
			}

			if (NTI.Q(TitleAlignment) == DWAlignment.Right)
			{
				return DWAlignment.Right;
			}
			
			if (NTI.Q(IconAlignment) == DWAlignment.Right)
			{
				return DWAlignment.Right;
			}
			
			if (!string.IsNullOrEmpty(BackgroundImage) && 
				ImagePadding.Left < 10 &&
				ImagePadding.Right < 10 &&
				NTI.Q(ImageAlignment) == DWAlignment.Center)
			{
				return DWAlignment.Center;
			}

			// A left title counts only when its left padding is under 20% of the width; at width
			// 300 that means below 60.
			if (NTI.Q(TitleAlignment) == DWAlignment.Left)
			{
				if (TitlePadding.Left < width * 0.2f)
				{
					return DWAlignment.Left;
				}
			}

			if (NTI.Q(IconAlignment) == DWAlignment.Left)
			{
				if (IconPadding.Left == 0)
				{
					return DWAlignment.Left;
				}
			}

			// For a scaled background image, the content moves to the side with less padding;
			// equal padding gives Left.
			if (!string.IsNullOrEmpty(BackgroundImage))
			{
				if (ImageAlignment == DWAlignment.ScaleAspectFill || 
					ImageAlignment == DWAlignment.ScaleAspectFit)
				{
					if (ImagePadding.Left > ImagePadding.Right)
					{
						return DWAlignment.Right;
					}
					else
					{
						return DWAlignment.Left;
					}
				}
			}
			
			if (IconAlignment == DWAlignment.ScaleAspectFill ||
				IconAlignment == DWAlignment.ScaleAspectFit)
			{
				// For a scaled icon, left and right paddings within 50 of each other count as
				// centered.
				if (Math.Abs(IconPadding.Left - IconPadding.Right) < 50)
				{
					return DWAlignment.Center;
				}

				if (IconPadding.Left > IconPadding.Right)
				{
					return DWAlignment.Right;
				}
				else
				{
					return DWAlignment.Left;
				}
			}

			// The last fallback uses the margins: near-equal margins center the content, otherwise
			// it moves away from the larger margin.
			if (Math.Abs(Margin.Left - Margin.Right) < 50)
			{
				return DWAlignment.Center;
			}
		
			if (Margin.Left > 0)
			{
				return DWAlignment.Right;
			}

			if (Margin.Right > 0)
			{
				return DWAlignment.Left;
			}

			return DWAlignment.Center;
		}

		public bool FitsHeight(float offset)
		{
			float totalHeight;
			
			// Measures with the row count clamped: 0 becomes 3 and anything above 5 becomes 5.
			return GetOverflow(offset, true, out totalHeight) <= 0;
		}

		/// <summary>
		/// Overflow is the total height minus the available height, or 0 when the grid fits. The
		/// available height is reduced by offset and a 44-unit bar. For example, 4 rows of 100
		/// against 350 available overflow by 50.
		/// </summary>
		private float GetOverflow(float offset, bool limitRows, out float totalHeight)
		{
			var available = (FRI.LI ? FRI.AI : FRI.LI) - offset - AndroidExtensions.Ios(44);
			
			var padding = new DWPadding(0) ;
			var withMargin = padding.Add(Margin);
			var withInner = padding.Add(InnerPadding);

			int rows = GetRowCount(itemCount);
			if (limitRows)
			{
				if (rows == 0)
				{
					rows = 3;
				}

				if (rows > 5)
				{
					rows = 5;
				}
			}

			totalHeight = (float) (rows * CellHeight + padding.Top + padding.Bottom);
			if (totalHeight > available)
			{
				return totalHeight - available;
			}

			return 0;
		}

		/// <summary>
		/// Takes the amount first from the bottom margin, then the top margin, then the inner
		/// bottom and inner top, never pushing a side below zero. Any amount left after that is
		/// dropped. For example, 30 against margins of 10 and 5 and an inner bottom of 20 leaves
		/// the inner bottom at 5.
		/// </summary>
		internal void ReducePadding(int amount)
		{
			var step = Math.Min(Margin.Bottom, amount);
			
			amount -= step;
			Margin.Bottom -= step;
			
			step = Math.Min(Margin.Top, amount);
			amount -= step;
			Margin.Top -= step;
			
			step = Math.Min(InnerPadding.Bottom, amount);
			amount -= step;
			InnerPadding.Bottom -= step;
			
			step = Math.Min(InnerPadding.Top, amount);
			InnerPadding.Top -= step;
		}

		public void FitToHeight(float offset)
		{
			var padding = new DWPadding(0);
			var withMargin = padding.Add(Margin);
			var withInner = padding.Add(InnerPadding);

			float totalHeight;
			// Row limits are not clamped here, so the real row count is measured.
			var overflow = GetOverflow(offset, false, out totalHeight);
			if (overflow > 0)
			{
				// While there are several pages, a row is dropped and the height is measured
				// again.
				if (GetPageCount(itemCount) > 1 && RowCount > 1)
				{
					RowCount = RowCount - 1;
					FitToHeight(offset);
					return;
				}

				// Within the size threshold, the overflow plus 20 is removed from padding when the
				// padding can absorb it. Otherwise a row is dropped and the fit retried; with no
				// rows left, CZ.V is called.
				if ((totalHeight - offset) < FL.H(416))
				{
					int excess = (int) overflow;
					excess += 20;
					if (excess < padding.Top + padding.Bottom)
					{
						ReducePadding(excess);
					}
					else if (RowCount >= 1)
					{
						RowCount = RowCount - 1;
						FitToHeight(offset);
					}
					else
					{
						CZ.V(MBZ.I(132082));
					}
				} 

				// Refreshed because the row count may have changed.
				HasMultiplePages = GetPageCount(itemCount) > 1;
			}
		}

		/// <summary>
		/// Returns the first data source whose Widget matches, ignoring case under the current
		/// culture; it returns null when there is no match or no sources.
		/// </summary>
		internal static DPI FindSettingsSource(DPI item)
		{
			if (item.DataSources != null)
			{
				if (item.DataSources.Count > 0)
				{
					return item.DataSources.FirstOrDefault(dataSource => 
						string.Equals(dataSource.Widget, 
							MBZ.I(563849), 
							StringComparison.CurrentCultureIgnoreCase));
				}
			}
			
			return null;
		}

		internal bool Initialize(DPI item, bool reserved)
		{
			// Returns false for a null item, or when no settings source is found. In the second
			// case the display number and item count have already been stored.
			if (item == null)
			{
				return false;
			}
			
			source = item;
			WeergaveNummer = OUI.I(item[MBZ.I(66027)], 0);
			// A missing child list counts as zero children.
			itemCount = item.Children == null ? 0 : item.Children.Count(child => child.Widget != MBZ.I(111044));
			var settings = FindSettingsSource(item);

				
			if (settings != null)
			{
				return Load(settings, reserved, true);
			}

			return false;
		}

		public static bool IsLeft(DWAlignment alignment)
		{
      return alignment == DWAlignment.Left || 
        alignment == DWAlignment.TopLeft || 
        alignment == DWAlignment.BottomLeft;
		}

		public static bool IsRight(DWAlignment alignment)
		{
      return alignment == DWAlignment.Right || 
        alignment == DWAlignment.TopRight || 
        alignment == DWAlignment.BottomRight;
		}

		/// <summary>
		/// Sets a controller only when initialization succeeds and the display number lies outside
		/// 0–4 and is not 13 or 15. A non-paged layout gets III and a paged one gets ZII; in every
		/// other case ControllerType is left untouched.
		/// </summary>
		internal static void AssignController(DPI item)
		{
			var layout = new NHI();
			if (layout.Initialize(item, false))
			{
				if ((layout.WeergaveNummer < 0 || layout.WeergaveNummer > 4) &&
					layout.WeergaveNummer != 13 &&
					layout.WeergaveNummer != 15)
				{
					if (!layout.IsPaged)
						item.ControllerType = typeof (III);
					else
					{
						item.ControllerType = typeof (ZII);
					}
				} 
			}
		}
	}
}
