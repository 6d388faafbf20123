/*
 * Layout settings for a data widget, read from a GPL node and reshaped to fit columns, rows,
 * padding and screen height. Load must come first: it stores the widget, reads its view number,
 * counts the visible children and passes the matching host data source to LoadSettings.
 * LoadSettings fills text, image, alignment and padding values; view 22 then goes through
 * ApplyCompactLayout, while other views halve their paddings by alignment. Later calls such as
 * PageCount, FitToScreen and GetHorizontalAlignment all depend on the child count, rows, columns
 * and item size set by that load. AssignController runs the whole load and picks a controller type
 * from the view number and the responsive flag.
 */
using System;
using System.Linq;
using A;

namespace Pelvedor
{
	internal sealed class ViewWidgetAttributes
	{
		public float ColumnCount;

		public int RowCount;

		public string Caption;

		public string Description;

		public bool ShowShadow;

		public int ItemSize;

		public bool HasMultiplePages;

		/// <summary>
		/// Set in Load to the number of children not of one excluded widget kind; page counts, row
		/// limits and overflow are all computed from it.
		/// </summary>
		private int childCount;

		public string Title;

		public string Text;

		public string ImageUrl;

		public string WidgetStyle;

		/// <summary>
		/// Stored by Load; IsManagerFlagSet reads from it, so it has no value before Load has run.
		/// </summary>
		private GPL widgetManager;

		/// <summary>
		/// 1 by default; LoadSettings sets 2 when a flag is set, or the flag's count when that
		/// count is above 2.
		/// </summary>
		public int Type = 1;

		public DWPadding Padding = new DWPadding(15);

		public DWPadding PaddingTitle = new DWPadding(0, 0, 5, 0);

		public DWPadding PaddingImage = new DWPadding(0);

		public DWPadding PaddingText = new DWPadding(0);

		public DWPadding PaddingPrice = new DWPadding(0);

		public DWAlignment AlignmentTitle = DWAlignment.ScaleAspectFit;

		public DWAlignment VerticalPositionTitle = DWAlignment.Bottom;

		public DWAlignment AlignmentText = DWAlignment.ScaleAspectFit;

		public DWAlignment VerticalPositionText = DWAlignment.Bottom;

		public float FontSize = 14;

		public bool IsResponsive = true;

		public bool AllowMultipleLinesTitle = true;

		/// <summary>
		/// View number read in Load with 0 as default; 17 and 19 mark the special layouts, 22 the
		/// compact path, and 6, 7, 9, 10 and 22 the no-image layouts.
		/// </summary>
		private int _WeergaveNummer;

		/// <summary>
		/// Wat voor weergave moet getoond worden?
		/// </summary>
		public int WeergaveNummer
		{
			get
			{
				return _WeergaveNummer;
			}
			set
			{
				_WeergaveNummer = value;
			}
		}

		public bool IsManagerFlagSet
		{
			get
			{
				return BN.W((object)this.widgetManager[OJK.N(131042)]);
			}
		}

		/// <summary>
		/// 0 when the settings flag is set, otherwise 1; written only by LoadSettings.
		/// </summary>
		private int _MaxLinesTitle;

		/// <summary>
		/// Geeft aan hoeveel regels de titel maximaal mag hebben.
		/// </summary>
		public int MaxLinesTitle
		{
			get
			{
				return this._MaxLinesTitle;
			}
			private set
			{
				this._MaxLinesTitle = value;
			}
		}

		/// <summary>
		/// Aantal kolommen van de widget
		/// </summary>
		public float Columns
		{
			get
			{
				return this.ColumnCount;
			}
			set
			{
				this.ColumnCount = value;
			}
		}

		/// <summary>
		/// Aantal rijen van de widget
		/// </summary>
		public int Rows
		{
			get
			{
				return this.RowCount;
			}
			set
			{
				this.RowCount = value;
			}
		}

		/// <summary>
		/// Geeft het aantal pagina's voor het gegeven aantal items
		/// </summary>
		public int PageCount(int itemCount)
        {
            if (this.Rows <= 0)
            {
                return 1;
            }

            // Rows needed are (itemCount - 1) / columns + 1, then those rows are split into pages
            // of Rows each; 7 items, 3 columns and 2 rows give (2 + 1 - 1) / 2 + 1 = 2 pages. Zero
            // items give 1 page, because -1 / 3 truncates to 0.
            return ((itemCount - 1) / (int)System.Math.Max(1f, this.Columns) + 1 - 1) / this.Rows + 1;
        }

        /// <summary>
        /// LoadSettings returns early for view 19, so only view 17 ever gets further settings while
        /// this is true.
        /// </summary>
        public bool IsSpecialLayout
        {
            get
            {
                return this.WeergaveNummer == 17 || this.WeergaveNummer == 19;
            }
        }

        public bool IsSpecialTitleLayout
        {
            get
            {
                return this.WeergaveNummer == 17 || this.WeergaveNummer == 19;
            }
        }

        public bool IsSpecialImageLayout
        {
            get
            {
                return this.WeergaveNummer == 17 || this.WeergaveNummer == 19;
            }
        }

        public bool IsCompactLayout
        {
            get
            {
                return false;
            }
        }

        public bool IsNoImageLayout
        {
            get
            {
                return this.WeergaveNummer == 22 || this.WeergaveNummer == 6 || this.WeergaveNummer == 7 || this.WeergaveNummer == 9 || this.WeergaveNummer == 10;
            }
        }

        private DWAlignment ParseAlignment(object value)
        {
            // Text that cannot be parsed becomes 0, which the callers treat as "not set" and
            // replace with their own default.
            return (DWAlignment)LSL.N(value as string, 0);
        }

        public float ExtraMargin
        {
            get
            {
                if (!this.IsResponsive)
                {
                    return 0;
                }

                // 20 extra only when the widget is responsive and its children need more than one
                // page; otherwise 0.
                return (this.PageCount(this.childCount) > 1 ? 20 : 0);
            }
        }

        public int TitleHeight
        {
            get
            {
                // A font size of 14 gives (int)11.9 + 2 = 13.
                return (int)(this.FontSize * 0.85f) + 2;
            }
        }

        private DWPadding MinPadding(DWPadding first, DWPadding second)
        {
            // Takes the smaller value on each side separately, so the result never exceeds either
            // input on any side.
            return new DWPadding(0)
            {
                Left = System.Math.Min(first.Left, second.Left)
                    , Right = System.Math.Min(first.Right, second.Right)
                    , Top = System.Math.Min(first.Top, second.Top)
                    , Bottom = System.Math.Min(first.Bottom, second.Bottom)
            };
        }

        internal bool ApplyCompactLayout(GPL settings)
        {
            this.VerticalPositionTitle = this.ParseAlignment(settings[OJK.N(131077)]);

			// A missing or unparsed alignment (0) falls back to Bottom.
			if (this.VerticalPositionTitle == 0)
			{
                this.VerticalPositionTitle = DWAlignment.Bottom;
            }

			this.PaddingTitle = new DWPadding();

			this.ItemSize = global::Pelvedor.Theme.ConvertDimension(320);
			// Uses the image padding when there is no caption, and the general padding when there
			// is one.
			DWPadding padding = string.IsNullOrEmpty(this.Caption)
                    ? this.PaddingImage : this.Padding;
			// A per-side cap: the item width minus half the left and right padding, divided by
			// Columns and rounded, then halved, minus a term that shrinks as Rows grows. With side
			// padding 20, 2 columns and 5 rows this is ((ItemSize - 20) / 2 rounded) / 2 minus
			// ConvertDimension(5 + 5).
			DWPadding paddingTotal = new DWPadding(
               (int)((int)((this.ItemSize - (int)(padding.Right * 0.5f) - (int)(padding.Left * 0.5f)) / this.Columns + 0.5f) / 2f
                    - global::Pelvedor.Theme.ConvertDimension(5f + 25f / (float)System.Math.Max(1, this.Rows)))
                    );
			// Clamping the chosen padding, the image padding and the general padding to the same
			// cap keeps every side within the share left for each column.
			padding = this.MinPadding(paddingTotal, padding);
			this.PaddingImage = this.MinPadding(paddingTotal, this.PaddingImage);
			this.Padding = this.MinPadding(paddingTotal, this.Padding);
			int offset = global::Pelvedor.Theme.ConvertDimension(BN.aen((object)settings[OJK.N(131106)]));
			// The converted offset goes above the text when it is top-aligned, below it when
			// bottom-aligned, and nowhere otherwise; the text's sides get half the chosen padding.
			this.PaddingText = new DWPadding(this.VerticalPositionText == DWAlignment.Top ? offset : 0
                , (int)(padding.Right * 0.5f)
                , this.VerticalPositionText == DWAlignment.Bottom ? offset : 0
                , (int)(padding.Left * 0.5f));
			this.PaddingPrice = new DWPadding(padding.Top
                , 0
                , padding.Bottom
                , 0);
			// The text's side padding comes out of the total width before it is shared out by
			// Columns with rounding.
			this.ItemSize -= this.PaddingText.Left + this.PaddingText.Right;
			this.ItemSize = (int)(this.ItemSize / this.Columns + 0.5f);
			float titleMargin = padding.Top * 0.6f;
			int titlePadding = System.Math.Max(global::Pelvedor.Theme.ConvertDimension(5), global::Pelvedor.Theme.ConvertDimension(10) - padding.Top);
			// Title space is the text height plus the title padding on both sides, less 60% of the
			// top padding, so a larger top padding needs less extra room.
			float titleOffset = global::Pelvedor.Theme.TextHeight(this.TitleHeight) + titlePadding * 2f - titleMargin;
            // The title's room is added to the item size and to the padding on the side where the
            // title sits; any other alignment adds nothing.
            if (this.VerticalPositionTitle == DWAlignment.Top)
            {
				this.PaddingTitle.Top += (int)(titlePadding * 1.8f);
				this.ItemSize += (int)titleOffset;
                this.Padding.Top += (int)titleOffset;
                this.PaddingImage.Top += (int)titleOffset;
            }

			if (this.VerticalPositionTitle == DWAlignment.Bottom)
			{
                this.PaddingTitle.Bottom += (int)(titlePadding * 1.8f);
                this.ItemSize += (int)titleOffset;
                this.Padding.Bottom += (int)titleOffset;
                this.PaddingImage.Bottom += (int)titleOffset;
            }

			// On a non-tablet device, rows are capped only when the children overflow one page and
			// Rows is set.
			if (!UBL.IsTablet)
			{
				if (this.childCount > this.Columns * this.Rows && this.Rows != 0)
				{
					// Usable screen height, less a fixed bar and the text padding, divided by the
					// item height gives the most rows that fit.
					int maxRows = (MOL.XL - global::Pelvedor.Theme.ConvertDimension(64) - this.PaddingText.Top - this.PaddingText.Bottom) / this.ItemSize;
					this.RowCount = System.Math.Min(this.RowCount, maxRows);
					this.IsResponsive = true;
				}
				else
				{
					this.IsResponsive = false;
				}
			}

			return true;
		}

		/// <summary>
		/// Center halves all four sides, Left or Right halves only top and bottom, and Top or
		/// Bottom halves only left and right; padding 10 with Left alignment becomes 5 at top and
		/// bottom and stays 10 at the sides.
		/// </summary>
		private DWPadding HalvePadding(DWAlignment alignment, DWPadding padding)
		{
			DWPadding result = new DWPadding(padding);

			if (alignment == DWAlignment.Left || alignment == DWAlignment.Right || alignment == DWAlignment.Center)
			{
				result.Top /= 2;
				result.Bottom /= 2;
			}

			if (alignment == DWAlignment.Bottom || alignment == DWAlignment.Top || alignment == DWAlignment.Center)
			{
				result.Left /= 2;
				result.Right /= 2;
			}

			return result;
		}

		internal static int ParseColumns(GPL settings)
		{
			if (settings == null)
			{
				return 1;
			}

			int columns = 1;
			double value;
			// The parsed value is floored at 1; anything above 10, or text that cannot be parsed,
			// gives 1 column.
			if (LSL.N(settings[OJK.N(17402)], out value))
			{
				columns = System.Math.Max(1, (int)value);
			}

			if (columns > 10 || columns <= 0)
			{
				return 1;
			}

			return columns;
		}

		internal static string ResolveTemplate(string value)
		{
			if (value == null)
			{
				return null;
			}

			// Only text with a '{' followed later by a '}' goes through IYL; "}{" is returned
			// unchanged, because its last '}' comes before the '{'.
			int start = value.IndexOf('{');
			if (start >= 0)
			{
				if (value.LastIndexOf('}') > start)
				{
					return new IYL(value).JL((object)null);
				}
			}

			return value;
		}

		/// <summary>
		/// Schakel instellingen in voor de gegeven datawidget
		/// </summary>
		internal bool LoadSettings(GPL settings, bool isImage, bool setNew)
        {
            // View 19 leaves every setting untouched and reports failure.
            if (this.WeergaveNummer == 19)
            {
                return false;
            }

            this.WidgetStyle = settings[OJK.N(131129)];
            this.Columns = (float)ParseColumns(settings);
            this.Title = ResolveTemplate(settings[OJK.N(16854)]);
            this.Text = settings[OJK.N(48044)];
            this.ImageUrl = settings[OJK.N(48061)];
            if (BN.W((object)settings[OJK.N(131188)]))
            {
                this.Type = 2;
            }

            int count = BN.aen((object)settings[OJK.N(131188)]);
            if (count > 2)
            {
                this.Type = count;
            }

            this.MaxLinesTitle = BN.W((object)settings[OJK.N(131213)]) ? 0 : 1;
            // The current Rows value is the default when the setting is missing.
            this.Rows = LSL.N(settings[OJK.N(131240)], this.Rows);
            double fontSize;
            double height;
            if (setNew)
            {
                // Rows is capped at the number needed for all children; 5 children in 2 columns
                // give 4 / 2 + 1 = 3.
                this.Rows = System.Math.Min(this.Rows, (this.childCount - 1) / (int)System.Math.Max(1f, this.Columns) + 1);
                this.PaddingText = new DWPadding(settings[OJK.N(108022)]);
                this.VerticalPositionText = this.ParseAlignment(settings[OJK.N(108037)]);
                this.PaddingTitle = new DWPadding(settings[OJK.N(131249)]);
                this.VerticalPositionTitle = this.ParseAlignment(settings[OJK.N(131272)]);
                if (this.VerticalPositionTitle == 0)
                {
                    this.VerticalPositionTitle = this.IsNoImageLayout ? DWAlignment.Top : DWAlignment.Bottom;
                }

                // Uses childCount from Load, so that count must already be set.
                this.HasMultiplePages = this.PageCount(this.childCount) > 1;
                this.Caption = settings[OJK.N(131299)];
                this.Description = settings[OJK.N(131318)];
                this.Padding = new DWPadding(settings[OJK.N(131353)]);
                this.AlignmentTitle = this.ParseAlignment(settings[OJK.N(131386)]);
                if (this.AlignmentTitle == 0)
                {
                    this.AlignmentTitle = DWAlignment.ScaleAspectFill;
                }

                this.PaddingImage = new DWPadding(settings[OJK.N(131423)]);
                this.AlignmentText = this.ParseAlignment(settings[OJK.N(131446)]);
                if (this.AlignmentText == 0)
                {
                    this.AlignmentText = DWAlignment.ScaleAspectFill;
                }

                this.AllowMultipleLinesTitle = false;
                // A missing or empty shadow setting means no shadow rather than a parse of empty
                // text.
                string showShadowString = settings[OJK.N(65526)];
                if (!string.IsNullOrEmpty(showShadowString))
                {
                    this.ShowShadow = BN.W((object)showShadowString);
                }
                else
                {
                    this.ShowShadow = false;
                }
            }

            if (LSL.N(settings[OJK.N(14915)], out fontSize))
            {
                // The font size is floored at 9 for views 1 and 3 and at 12 for every other view.
                this.FontSize = System.Math.Max(WeergaveNummer == 1 || WeergaveNummer == 3 ? 9 : 12, (float)fontSize);
            }

            if (LSL.N(settings[OJK.N(65507)], out height))
            {
                // Heights between 0 and 30, exclusive, are raised to 44 before conversion; 0 and
                // negative heights pass through unchanged.
                if (height < 30 && height > 0)
                {
                    height = 44;
                }

                this.ItemSize = global::Pelvedor.Theme.ConvertDimension((float)height);
            }

            this.IsResponsive = this.Rows > 0 && !this.IsSpecialLayout && this.PageCount(this.childCount) > 1;
            // The compact path replaces the halving below, so view 22 never has its paddings
            // halved.
            if (this.WeergaveNummer == 22)
            {
                return this.ApplyCompactLayout(settings);
            }

            this.PaddingTitle = this.HalvePadding(this.VerticalPositionTitle, this.PaddingTitle);
            this.PaddingImage = this.HalvePadding(this.AlignmentText, this.PaddingImage);
            this.Padding = this.HalvePadding(this.AlignmentTitle, this.Padding);
			return true;
		}

		/// <summary>
		/// Hoeveel rijen heeft de widget?
		/// </summary>
		public int VisibleRows(int itemCount)
		{
			// Without a row limit, every child is laid out; 5 items in 2 columns give 3 rows.
			if (this.Rows <= 0)
			{
				return (itemCount - 1) / (int)this.Columns + 1;
			}

			return this.Rows;
		}

		internal DWAlignment GetHorizontalAlignment(float width)
		{
			// Checks run in a fixed order and the first match wins, so more than one column always
			// gives Center.
			if (this.Columns > 1f)
			{
				return DWAlignment.Center;
			}

			if (!string.IsNullOrEmpty(this.Caption))
			{
				if (this.AlignmentTitle == DWAlignment.ScaleAspectFill
					|| this.AlignmentTitle == DWAlignment.ScaleAspectFit)
				{
					if (this.Padding.Left == 0)
					{
						if (this.Padding.Right == 0)
						{
							return DWAlignment.Center;
						}
					}
				}
			}

			if (TZL.Q(this.VerticalPositionTitle) == DWAlignment.Right)
			{
				return DWAlignment.Right;
			}

			if (TZL.Q(this.AlignmentText) == DWAlignment.Right)
			{
				return DWAlignment.Right;
			}

			if (!string.IsNullOrEmpty(this.Caption))
			{
				if (this.Padding.Left < 10)
				{
					if (this.Padding.Right < 10)
					{
						if (TZL.Q(this.AlignmentTitle) == DWAlignment.Center)
						{
							return DWAlignment.Center;
						}
					}
				}
			}

			// Left title positioning wins only while the title's left padding stays under a fifth
			// of the given width.
			if (TZL.Q(this.VerticalPositionTitle) == DWAlignment.Left)
			{
				if (this.PaddingTitle.Left < width * 0.2f)
				{
					return DWAlignment.Left;
				}
			}

			if (TZL.Q(this.AlignmentText) == DWAlignment.Left)
			{
				if (this.PaddingImage.Left == 0)
				{
					return DWAlignment.Left;
				}
			}

			if (!string.IsNullOrEmpty(this.Caption))
			{
				if (this.AlignmentTitle == DWAlignment.ScaleAspectFill
					|| this.AlignmentTitle == DWAlignment.ScaleAspectFit)
				{
					if (this.Padding.Left > this.Padding.Right)
					{
						return DWAlignment.Right;
					}

					return DWAlignment.Left;
				}
			}

			if (this.AlignmentText == DWAlignment.ScaleAspectFill
				|| this.AlignmentText == DWAlignment.ScaleAspectFit)
			{
				// Image padding sides within 50 of each other count as centred; otherwise the
				// larger side pushes content the other way.
				if (System.Math.Abs(this.PaddingImage.Left - this.PaddingImage.Right) < 50)
				{
					return DWAlignment.Center;
				}

				if (this.PaddingImage.Left > this.PaddingImage.Right)
				{
					return DWAlignment.Right;
				}

				return DWAlignment.Left;
			}

			if (System.Math.Abs(this.PaddingText.Left - this.PaddingText.Right) < 50)
			{
				return DWAlignment.Center;
			}

			if (this.PaddingText.Left > 0)
			{
				return DWAlignment.Right;
			}

			if (this.PaddingText.Right > 0)
			{
				return DWAlignment.Left;
			}

			return DWAlignment.Center;
		}

		/// <summary>
		/// Past de weergave op het scherm?
		/// </summary>
		public bool FitsOnScreen(float offset)
		{
			float totalHeight;
			// Rows are clamped here to between 3 and 5 when the layout gives 0 or more than 5,
			// unlike FitToScreen.
			return this.GetOverflow(offset, true, out totalHeight) <= 0f;
		}

		private float GetOverflow(float offset, bool clampRows, out float totalHeight)
		{
			float available = MOL.XL ? MOL.ML : MOL.XL;
			available -= offset;
			// A fixed bar height is taken from the space left after the caller's offset.
			available -= AndroidExtensions.Ios(44);

			DWPadding padding = new DWPadding(0);
			padding.Add(this.PaddingText);
			padding.Add(this.PaddingPrice);

			int rows = this.VisibleRows(this.childCount);
			if (clampRows)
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

			// Four rows of 100 plus 20 of vertical text and price padding give 420; with 400
			// available the overflow is 20.
			totalHeight = rows * this.ItemSize + padding.Top + padding.Bottom;
			if (totalHeight > available)
			{
				return totalHeight - available;
			}

			return 0f;
		}

		internal void ReducePadding(int amount)
		{
			// Padding is taken in a fixed order: text bottom, text top, price bottom, price top.
			// Each is reduced by no more than it holds, and any amount left after the four is
			// dropped.
			int step = System.Math.Min(this.PaddingText.Bottom, amount);
			amount -= step;
			this.PaddingText.Bottom -= step;
			step = System.Math.Min(this.PaddingText.Top, amount);
			amount -= step;
			this.PaddingText.Top -= step;
			step = System.Math.Min(this.PaddingPrice.Bottom, amount);
			amount -= step;
			this.PaddingPrice.Bottom -= step;
			step = System.Math.Min(this.PaddingPrice.Top, amount);
			amount -= step;
			this.PaddingPrice.Top -= step;
		}

		public void FitToScreen(float offset)
		{
			DWPadding padding = new DWPadding(0);
			padding.Add(this.PaddingText);
			padding.Add(this.PaddingPrice);
			float totalHeight;
			float overflow = this.GetOverflow(offset, false, out totalHeight);
			if (overflow > 0f)
			{
				// While there are several pages, dropping a row and trying again comes before any
				// padding cut.
				if (this.PageCount(this.childCount) > 1f)
				{
					if (this.Rows > 1)
					{
						this.Rows = this.Rows - 1;
						FitToScreen(offset);
						return;
					}
				}

				if (totalHeight - offset < global::Pelvedor.Theme.ConvertDimension(416))
				{
					// The overflow plus a margin of 20 is cut from padding when the padding can
					// absorb it; otherwise a row is dropped and the fit is retried.
					int reduction = (int)overflow;
					reduction += 20;
					if (reduction < padding.Top + padding.Bottom)
					{
						ReducePadding(reduction);
					}
					else if (this.Rows >= 1)
					{
						this.Rows = this.Rows - 1;
						FitToScreen(offset);
					}
					else
					{
						YK.V(OJK.N(131473));
					}
				}

				// The page flag is refreshed because Rows may have changed above.
				this.HasMultiplePages = this.PageCount(this.childCount) > 1;
			}
		}

		internal static GPL GetHostData(GPL widget)
		{
			if (widget.DataSources != null)
			{
				if (widget.DataSources.Count > 0)
				{
					// Picks the first data source whose Widget matches a fixed name, ignoring case
					// under the current culture; null when none matches.
					return System.Linq.Enumerable.FirstOrDefault<GPL>(widget.DataSources, delegate (GPL source)
					{
						return string.Equals(source.Widget, OJK.N(562488), StringComparison.CurrentCultureIgnoreCase);
					});
				}
			}

			return null;
		}

		internal bool Load(GPL widget, bool isImage)
        {
			if (widget == null)
			{
				return false;
			}

			this.widgetManager = widget;
			this.WeergaveNummer = LSL.N(widget[OJK.N(66277)], 0);
			// A null Children list counts as zero children.
			this.childCount = widget.Children == null ? 0 : System.Linq.Enumerable.Count<GPL>(widget.Children, delegate (GPL child)
												{
													return child.Widget != OJK.N(110328);
												});
			GPL hostData = GetHostData(widget);
			if (hostData != null)
			{
				// A widget without a matching host data source returns false with only its view
				// number and child count loaded.
				return this.LoadSettings(hostData, isImage, true);
			}

			return false;
		}

		public static bool IsLeft(DWAlignment alignment)
		{
			if (alignment != DWAlignment.Left)
			{
				if (alignment != DWAlignment.TopLeft)
				{
					return alignment == DWAlignment.BottomLeft;
				}
			}

			return true;
		}

		public static bool IsRight(DWAlignment alignment)
		{
			if (alignment != DWAlignment.Right)
			{
				if (alignment != DWAlignment.TopRight)
				{
					return alignment == DWAlignment.BottomRight;
				}
			}

			return true;
		}

		internal static void AssignController(GPL widget)
		{
			ViewWidgetAttributes attributes = new ViewWidgetAttributes();
			if (attributes.Load(widget, false))
			{
				int weergave = attributes.WeergaveNummer;
				// Views 0 to 4, 13 and 15 keep their current controller; every other view gets LLL
				// when it is not responsive and KLL when it is.
				if ((weergave < 0 || weergave > 4) && weergave != 13 && weergave != 15)
				{
					if (!attributes.IsResponsive)
					{
						widget.ControllerType = typeof(LLL);
						return;
					}

					widget.ControllerType = typeof(KLL);
				}
			}
		}
	}
}
