using System;
using System.Text;
using Pelvedor;

namespace A {
    static class TZL {
        #region TimeSpan AgoString
        /// <summary>
        /// Routes every overload to the tick-based formatter so all elapsed-time strings share one
        /// set of ranges.
        /// </summary>
        public static string Q(TimeSpan span) {
            return TZL.Q(span.Ticks);
        }
        public static string Q(int ticks) {
            return TZL.Q((long)ticks);
        }
        /// <summary>
        /// Order-independent: the later value minus the earlier one, so the span passed on is never
        /// negative.
        /// </summary>
        public static string Q(DateTime first, DateTime second) {
            if (second > first) {
                return TZL.Q(second - first);
            }
            else {
                return TZL.Q(first - second);
            }
        }
        /// <summary>
        /// Picks the unit by size. Ticks are 100 ns, so below 10000 ticks (1 ms) the value is shown
        /// in microseconds: 5000 ticks gives 500.
        /// </summary>
        public static string Q(long ticks) {
            if (ticks < 10000) {
                return string.Format(OJK.N(122486), (int)(ticks / 10)); 
            }

            // From 1 ms on, whole milliseconds are used. Below 5 s they are shown as is, below 1
            // min as seconds with a fraction: 12345 ms gives 12.345.
            long milliseconds = ticks / 10000;
            if (milliseconds < 5000) {
                return string.Format(OJK.N(122497), milliseconds); 
            }
            if (milliseconds < 60000) {
                return string.Format(OJK.N(122508), milliseconds / 1000.0); 
            }
            // At a minute or more, whole minutes plus the remaining seconds: 125500 ms gives 2 and
            // 5.5.
            return string.Format(OJK.N(122523), milliseconds / 60000, milliseconds % 60000 / 1000.0); 
        }

        /// <summary>
        /// Treats the argument as a past point in time and formats how long ago it was, measured
        /// against UtcNow.
        /// </summary>
        public static string Q(DateTime dateTime) {
            return TZL.N(dateTime.Ticks);
        }
        public static string N(int ticks) {
            return TZL.N((long)ticks);
        }
        /// <summary>
        /// UtcNow is used here, so a local-time value is off by the UTC offset. A value in the
        /// future gives a negative span, which lands in the first branch.
        /// </summary>
        public static string N(long ticks) {
            return TZL.Q(DateTime.UtcNow.Ticks - ticks);
        }
        #endregion
        #region Alignment
        ///<summary>
        ///The method parses the given string to a DWAlignment value.
        ///<para>
        ///If the string is null or empty then DWAlignment.Default is set. If the string matches 
        ///the center keyword the DWAlignment.Center is set. Otherwise the given string is checked 
        ///successively for valid Enum strings and integer numbers. If no match is found then 
        ///DWAlignment.Default is set.
        ///</para>
        ///</summary>
        public static DWAlignment Q(string value) {
            if (string.IsNullOrEmpty(value))
                return DWAlignment.Default;

            if (value.Equals(OJK.N(122548), StringComparison.OrdinalIgnoreCase))
                return DWAlignment.Center;

            //Falls es ein String ist, der zB "Left" oder "TopRight" lautet. Wird in einen spezifischen DWAlignmentWert übersetzt.
            DWAlignment parsed;
            // Enum.TryParse also accepts numeric strings and flag lists, so some inputs return
            // here before the integer check below.
            if (Enum.TryParse(value, true, out parsed))
                return parsed;

            //Wird ein String gefunden, der ein int enthält (zB. "4"), wird diesergleich mit dem Wert in DWAlignment verglichen und ggf. übernommen.
            int number;
            // The cast does not check that the number is a defined DWAlignment member, so any
            // integer passes through.
            if (Validation.TryParseInt(value, out number))
                return (DWAlignment)number;

            return DWAlignment.Default;
        }
        ///<summary>
        ///The method returns the horizontal component of DWAlignment value.
        ///<para>
        ///If the DWAlignment value is seen as horizontal Left TopLeft or BottomLeft are equal. If the DWAlignment value ist 
        ///seen as horizontal Right, TopRight or BottomRight are equal. Left and Right conserve their value. Center, Top and 
        ///Bottom return DWAlignment.Center. In all other cases the DWAlignment.Default is returned.
        ///</para>
        ///</summary>
        public static DWAlignment Q(DWAlignment alignment) {
            switch (alignment) {
                case DWAlignment.Left:
                case DWAlignment.TopLeft:
                case DWAlignment.BottomLeft:
                    return DWAlignment.Left;
                case DWAlignment.Right:
                case DWAlignment.TopRight:
                case DWAlignment.BottomRight:
                    return DWAlignment.Right;
                case DWAlignment.Center:
                case DWAlignment.Top:
                case DWAlignment.Bottom:
                    return DWAlignment.Center;
                default:
                    return DWAlignment.Default;
            }
        }
        ///<summary>
        ///The method returns the vertical component of DWAlignment value.
        ///<para>
        ///If the DWAlignment value is seen as vertical Top TopLeft or TopRight are equal. If the DWAlignment value ist 
        ///seen as vertical Bottom, BottomLeft or BottomRight are equal. Top and Bottom conserve their value. Center returns 
        ///DWAlignment.Center. In all other cases the DWAlignment.Default is returned.
        ///</para>
        ///</summary>
        public static DWAlignment N(DWAlignment alignment) {
            switch (alignment) {
                case DWAlignment.Top:
                case DWAlignment.TopLeft:
                case DWAlignment.TopRight:
                    return DWAlignment.Top;
                case DWAlignment.Bottom:
                case DWAlignment.BottomLeft:
                case DWAlignment.BottomRight:
                    return DWAlignment.Bottom;
                case DWAlignment.Center:
                    return DWAlignment.Center;
                default:
                    return DWAlignment.Default;
            }
        }
        ///<summary>
        ///Combines two DWAlignment values to one new Value taking both into account.
        ///
        ///The horizontal component of the first value and the vertical component of the
        ///second value get combined. If one of the components is empty or centered the
        ///other component is returned.
        ///
        ///</summary>
        public static DWAlignment Q(DWAlignment horizontal, DWAlignment vertical) {
            horizontal = TZL.Q(horizontal);
            vertical = TZL.N(vertical);

            // Both components were reduced to their axis first. A default (0) or centred vertical
            // keeps the horizontal part alone, and a centred horizontal keeps the vertical part.
            if (vertical == 0 || vertical == DWAlignment.Center) {
                return horizontal;
            }
            if (horizontal == 0 || horizontal == DWAlignment.Center) {
                return vertical;
            }
            if (vertical == DWAlignment.Top && horizontal == DWAlignment.Left) {
                return DWAlignment.TopLeft;
            }
            if (vertical == DWAlignment.Top && horizontal == DWAlignment.Right) {
                return DWAlignment.TopRight;
            }
            if (vertical == DWAlignment.Bottom && horizontal == DWAlignment.Left) {
                return DWAlignment.BottomLeft;
            }
            if (vertical == DWAlignment.Bottom && horizontal == DWAlignment.Right) {
                return DWAlignment.BottomRight;
            }
            // Reached only for combinations not listed above.
            return DWAlignment.Default;
        }
        #endregion
		#region Title
		internal static string Q(Pelvedor.ApplicationItem widget)
		{
			if (widget == null)
			{
				return string.Empty;
			}
			// Only widgets at the top two levels (no parent or no grandparent) are subject to the
			// ShowTitle setting.
			if (widget.Parent == null || widget.Parent.Parent == null)
			{
				if (UBL.MitaDex.QN != null)
				{
					// Don't show title of children of books when property isn't set
					if (!UBL.MitaDex.QN.ShowTitle)
					{
						return string.Empty;
					}
				}
			}
			// The title is only returned when the widget's flag reads true. The second argument is
			// passed as the default, presumably for when the flag is absent.
			if (Validation.TryParseBoolDefault(Theme.GetValueAsString(OJK.N(122561), widget), true))
			{
				return DataExtensions.RemoveHtmlTags(DataExtensions.HtmlDecode(widget.Caption)) ?? string.Empty;
			}
			return string.Empty;
		} 
		/// <summary>
		/// Returns true if widgetId is of a parent widget list.
		/// </summary>
		internal static bool Q(Pelvedor.ApplicationItem widget, Guid widgetId, bool includeClientOnly)
		{
			Guard.NotNull(OJK.N(38217), widget);
			Guard.NotNull(OJK.N(20834), widgetId);
			Pelvedor.ApplicationItem parent = widget.Parent;
			// exclude start widget list
			if (parent == null || string.IsNullOrWhiteSpace(parent.WidgetId))
			{
				return false;
			}
			// Compared as text, ignoring case, against the Guid's default "D" format.
			if (parent.WidgetId.Equals(widgetId.ToString(), StringComparison.OrdinalIgnoreCase))
			{
				// When includeClientOnly is false, a client-only parent that matches is skipped
				// and the search goes on further up.
				if (includeClientOnly || (!includeClientOnly && !parent.IsClientOnly))
				{
					return true;
				}
			}
			return TZL.Q(parent, widgetId, includeClientOnly);
		}
		#endregion
		#region Widget navigation
		/// <summary>
		/// Returns the parent widget list matching the predicate or null.
		/// </summary>
		internal static Pelvedor.ApplicationItem Q(Pelvedor.ApplicationItem widget, Func<Pelvedor.ApplicationItem,bool> predicate)
		{
			Pelvedor.ApplicationItem current = null;
			if (widget != null && predicate != null)
			{
				current = widget;
				for (; current != null && !string.IsNullOrEmpty(current.Widget); current = current.Parent)
				{
					if (predicate(current))
					{
						return current;
					}
				}
			}
			return null;
		}
		#endregion
		#region Image
		/// <summary>
		/// Returns the image of the widget. Only the first-level widget list returns
		/// the app's title image.
		/// </summary>
		internal static string N(Pelvedor.ApplicationItem widget)
		{
			if (widget == null)
			{
				return string.Empty;
			}
			// Top level means the widget has no parent or no grandparent. Only these fall back to
			// the app title image.
			bool isTopLevel = true;
			if (widget.Parent != null)
			{
				isTopLevel = (widget.Parent.Parent == null);
			}
			string image = widget.Style.GetValueAsString(OJK.N(122580));
			// Only set title image for children of the top widget list
			if (isTopLevel)
			{
				// No image => set title image
				if (string.IsNullOrEmpty(image))
				{
					if (UBL.MitaDex.QN != null)
					{
						image = UBL.MitaDex.QN.TitleImage;
					}
				}
			}
			return image;
		}
		#region URL
		/// <summary>
		/// Returns true only when the pattern matched and its first capture group is non-empty.
		/// Regex errors, including a null input, are logged and give false.
		/// </summary>
		internal static bool Q(string input, out string value)
		{
			string result = string.Empty;
			try
			{
				string pattern = OJK.N(122615);
				if (System.Text.RegularExpressions.Regex.IsMatch(input, pattern))
				{
					result = System.Text.RegularExpressions.Regex.Match(input, pattern).Groups[1].Value;
				}
			}
			catch (Exception error)
			{
				YK log = YK.U(OJK.N(122795), new object[]{
					input, result, error.ToString()
				});
				result = string.Empty;
			}
			value = result;
			return !string.IsNullOrEmpty(value);
		}
		/// <summary>
		/// Same contract as the overload above, with a different pattern.
		/// </summary>
		internal static bool N(string input, out string value)
		{
			string result = string.Empty;
			try
			{
				string pattern = OJK.N(122935);
				if (System.Text.RegularExpressions.Regex.IsMatch(input, pattern))
				{
					result = System.Text.RegularExpressions.Regex.Match(input, pattern).Groups[1].Value;
				}
			}
			catch (Exception error)
			{
				YK log = YK.U(OJK.N(122998), new object[]{
					input, result, error.ToString()
				});
				result = string.Empty;
			}
			value = result;
			return !string.IsNullOrEmpty(value);
		}
		#endregion
		#endregion
        #region TitelID
        /// <summary>
        /// Hashes the UTF-8 bytes of the text with SHA-256 and appends each byte formatted with the
        /// shared format string. A null text throws.
        /// </summary>
        internal static string T(string text) {
            System.Security.Cryptography.SHA256Managed sha = new System.Security.Cryptography.SHA256Managed();
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            byte[] hash = sha.ComputeHash(bytes);

            string result = string.Empty;
            byte[] array = hash;
            for (int i = 0; i < array.Length; i++) {
                byte value = array[i];
                result += value.ToString(OJK.N(123134));
            }
            return result;
        }
        #endregion
    }
}
