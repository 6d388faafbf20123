/*
 * Static helpers that format elapsed time as short text and that parse, split and merge
 * DWAlignment values. They also read a widget's caption and title image, falling back to
 * AVL.MitaDex.D settings for top-level widgets, and walk a widget's parent chain. Others pull ids
 * out of image URLs with regular expressions and hash a string to lowercase hex SHA-256. Every
 * tick overload ends in D(long); C(long) measures from DateTime.UtcNow back to the given ticks.
 */
namespace A
{
	using System;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Security.Cryptography;

	using Pelvedor;

	internal static class FYL
	{
		public static string D(TimeSpan span)
		{
			return D(span.Ticks);
		}

		public static string D(int ticks)
		{
			return D((long)ticks);
		}

		public static string D(DateTime start, DateTime end)
		{
			if (end > start)
			{
				return D(end - start);
			}
			return D(start - end);
		}
		/// <summary>
		/// Converts the timespace
		/// </summary>
		/// <returns>The elapsed.</returns>
		/// <param name="ticks">Ticks.</param>
		public static string D(long ticks)
		{
			// Below one millisecond (10,000 ticks) the value is printed as a fraction, e.g. 5,000
			// ticks gives "0.5ms".
			if (ticks < 10000)
			{
				return string.Format("{0:0.###}ms", ticks / 10000.0);
			}

			long ms = ticks / 10000;

			// Under five seconds whole milliseconds are shown, e.g. 42,000,000 ticks is 4200 ms
			// and prints "4200ms".
			if (ms < 5000)
			{
				return string.Format("{0}ms", ms );
			}

			// e.g. 12,345 ms is printed with one decimal as "12.3sec".
			if (ms < 60000)
			{
				return string.Format("{0:0.0}sec", (ms) / 1000.0);
			}
			// From a minute up, whole minutes and leftover seconds: 125,000 ms gives 125000/60000
			// = 2 and 5000/1000 = 5.0, so "2min5.0sec".
			return string.Format("{0}min{1:0.0}sec", ms / 60000, (ms % 60000) / 1000.0);
		}
		/// <summary>
		/// Elapsed the specified ticks.
		/// </summary>
		/// <returns>The elapsed.</returns>
		/// <param name="ticks">Ticks.</param>
		public static string D(DateTime ticks)
		{
			return C(ticks.Ticks);
		}

		public static string C(int ticks)
		{
			return C((long)ticks);
		}

		public static string C(long ticks)
		{
			return D(DateTime.UtcNow.Ticks - ticks);
		}

		public static DWAlignment D(string valueInString)
		{
			if (string.IsNullOrEmpty(valueInString))
			{
				return DWAlignment.Default;
			}


			// The spelling "centre" is mapped to Center before the case-insensitive enum name
			// parse is tried.
			if (valueInString.Equals("centre", StringComparison.OrdinalIgnoreCase))
			{
				return DWAlignment.Center;
			}

			DWAlignment retVal;
			if (Enum.TryParse<DWAlignment>(valueInString, true, out retVal))
			{
				return retVal;
			}

			int tryNum;
			// When NBL.D succeeds, its int output is cast straight to DWAlignment with no range
			// check.
			if (NBL.D(valueInString, out tryNum))
			{
				return (DWAlignment)tryNum;
			}

			return DWAlignment.Default;
		}

		/// <summary>
		/// Extracts the left alignment.
		/// </summary>
		public static DWAlignment D(DWAlignment alignment)
		{
			// Only the horizontal part is kept, so Top and Bottom count as Center here.
			switch (alignment)
			{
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
		/// <summary>
		/// Extracts the vertical alignment.
		/// </summary>
		public static DWAlignment C(DWAlignment alignment)
		{
			switch (alignment)
			{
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

		/// <summary>
		/// Merges the alignment.
		/// </summary>
		/// <returns>The alignment.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public static DWAlignment D(DWAlignment x, DWAlignment y)
		{
			// Each side is first reduced to one axis. For D(TopLeft, Bottom), x becomes Left and y
			// becomes Bottom, giving BottomLeft. For D(Right, Center), y is Center, so Right is
			// returned. For D(Center, Top), x is Center, so Top is returned.
			x = D(x);
			y = C(y);

			if (y == DWAlignment.Default || y == DWAlignment.Center)
			{
				return x;
			}

			if (x == DWAlignment.Default || x == DWAlignment.Center)
			{
				return y;
			}

			if (y == DWAlignment.Top)
			{
				if (x == DWAlignment.Left)
					return DWAlignment.TopLeft;
				if (x == DWAlignment.Right)
					return DWAlignment.TopRight;
			}

			if (y == DWAlignment.Bottom)
			{
				if (x == DWAlignment.Left)
					return DWAlignment.BottomLeft;
				if (x == DWAlignment.Right)
					return DWAlignment.BottomRight;
			}

			return DWAlignment.Default;
		}

		internal static string D(JAF widget)
		{
			if (widget == null)
			{
				return string.Empty;
			}

			// A widget with no parent or no grandparent is treated as top-level, and its title is
			// hidden when AVL.MitaDex.D is set with ShowTitle false.
			var isConfigOption = (widget.Parent == null) || (widget.Parent.Parent == null);

			if (isConfigOption)
			{
				if (AVL.MitaDex.D != null)
				{
					if (!AVL.MitaDex.D.ShowTitle)
					{
						return string.Empty;
					}
				}
			}

			// A caption is returned unless hideCaption parses as true; an absent value shows it.
			if (!NBL.C(MB.jeu("hideCaption", widget), false))
				return CKL.D(CKL.C(widget.Caption)) ?? string.Empty;
			
			return string.Empty;
		}

		internal static bool D(JAF item, Guid widgetId, bool allowAccessToClientOnly)
		{
			// The search begins at the parent, so the item itself is never tested. A parent whose
			// WidgetId equals the guid's string, ignoring case, matches unless it is client-only
			// and allowAccessToClientOnly is false. Otherwise the search recurses upward and
			// returns false at the first missing parent or blank WidgetId.
			Requires.NotNull("item", item);
			Requires.NotEmpty("guid", widgetId);

			var parent = item.Parent;

			if (parent == null || string.IsNullOrWhiteSpace(parent.WidgetId))
			{
				return false;
			}

			//Check if this is the guid we're looking for
			if (parent.WidgetId.Equals(widgetId.ToString(), StringComparison.OrdinalIgnoreCase))
			{
				if (allowAccessToClientOnly || (!allowAccessToClientOnly && !parent.IsClientOnly))
				{
					return true;
				}
			}

			return D(parent, widgetId, allowAccessToClientOnly);
		}

		/// <summary>
		/// Finds the first parent that matches the specified target.
		/// </summary>
		/// <returns>The parent.</returns>
		/// <param name="item">Item.</param>
		/// <param name="target">Target.</param>
		internal static JAF D(JAF item, Func<JAF , bool> target)
		{
			if (item == null || target == null)
				return null;

			JAF parent = item;

			// Unlike the guid search, this walk tests the item itself first. It stops at the first
			// node whose Widget string is null or empty.
			while (parent != null && !string.IsNullOrEmpty(parent.Widget))
			{
				if (target(parent))
					return parent;

				parent = parent.Parent;
			}

			return null;
		}


		internal static string C(JAF item)
		{
			if (item == null)
			{
				return string.Empty;
			}

			var isConfigOption = (item.Parent == null) || (item.Parent.Parent == null);

			var title = item.R.jej("titleImage");

			// Only top-level items with an empty titleImage fall back to the TitleImage of
			// AVL.MitaDex.D.
			if (isConfigOption)
			{
				if (string.IsNullOrEmpty(title))
				{
					if (AVL.MitaDex.D != null)
					{
						title = AVL.MitaDex.D.TitleImage;
					}
				}
			}

			return title;
		}

		internal static bool D(string value, out string result)
		{
			var id = string.Empty;

			try
			{
				// The leading slash belongs to the pattern, so the URL must contain it literally. The
				// dots match any character.
				var pattern = @"/des-(.*).jpg";
				// e.g. "/img/des-123.jpg" yields "123". Any exception, such as a null value
				// reaching Regex, is logged and leaves an empty result and false.
				if (Regex.IsMatch(value, pattern))
					id = Regex.Match(value, pattern).Groups[1].Value;
			}
			catch (Exception ex)
			{
				Logger.Error("TargetedRef.TryParse: Input is {0}, Output is {1}, Exception is {2}", 
					new object[]{ value, id, ex.ToString() });
				id = string.Empty;
			}
			result = id;
			return !string.IsNullOrEmpty(result);
		}

		internal static bool C(string value, out string id)
		{
			var return_value = string.Empty;

			try
			{
				// Only the first group, the path between "/images/" and "/re-", is returned; e.g.
				// "/images/42/re-x.jpg" gives "42". The greedy group returns "a/b" for
				// "/images/a/b/re-x.jpg".
				var pattern = @"/images/(.*)/re-(.*).jpg";
				if (Regex.IsMatch(value, pattern))
					return_value = Regex.Match(value, pattern).Groups[1].Value;
			}
			catch (Exception ex)
			{
				Logger.Error("Image.TryParse: Input is {0}, Output is {1}, Exception is {2}",
					new object[]{ value, return_value, ex.ToString() });
				return_value = string.Empty;
			}
			id = return_value;
			return !string.IsNullOrEmpty(id);
		}

		internal static string Z(string encryptMe)
		{
			// Each byte of the SHA-256 hash of the UTF-8 bytes is appended as two lowercase hex
			// digits, giving 64 characters.
			var hasher = new SHA256Managed();
			var bytes = Encoding.UTF8.GetBytes(encryptMe);

			var hash = hasher.ComputeHash (bytes);
			var retValue = string.Empty;
				
			foreach (var item in hash) 
			{
				retValue += item.ToString("x2");
			}

			return retValue;
		}
	}
}
