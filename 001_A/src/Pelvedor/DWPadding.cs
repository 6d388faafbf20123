using System;
using System.Globalization;

namespace Pelvedor
{
	/// <summary>
	/// Padding or margin in the order top, right, bottom, left, as written in configuration:
	/// "10" gives 10 on every side, "10,5" 10 above and below and 5 left and right, "10,5,6" top 10,
	/// sides 5, bottom 6, and "10,4,6,8" top, right, bottom, left. Instances are changed in place by
	/// callers, so the shared names (Zero, Empty, ...) hand out a new instance each time.
	/// </summary>
	internal class DWPadding
	{
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Left { get; set; }

		public DWPadding()
		{
		}

		public DWPadding(int all)
			: this(all, all, all, all)
		{
		}

		public DWPadding(int top, int right, int bottom, int left)
		{
			Top = top;
			Right = right;
			Bottom = bottom;
			Left = left;
		}

		public DWPadding(DWPadding other)
		{
			if (other != null)
			{
				Top = other.Top;
				Right = other.Right;
				Bottom = other.Bottom;
				Left = other.Left;
			}
		}

		/// <summary>
		/// Parts that are missing or not numbers count as 0, so an empty or null value gives no padding.
		/// </summary>
		public DWPadding(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return;

			var parts = value.Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
			var n = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				double d;
				if (double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					n[i] = (int)Math.Round(d);
			}

			switch (n.Length)
			{
				case 1:
					Top = Right = Bottom = Left = n[0];
					break;
				case 2:
					Top = Bottom = n[0];
					Right = Left = n[1];
					break;
				case 3:
					Top = n[0];
					Right = Left = n[1];
					Bottom = n[2];
					break;
				default:
					Top = n[0];
					Right = n[1];
					Bottom = n[2];
					Left = n[3];
					break;
			}
		}

		/// <summary>
		/// Adds the other padding side by side to this one (nothing for null).
		/// </summary>
		public void Add(DWPadding other)
		{
			if (other == null)
				return;
			Top += other.Top;
			Right += other.Right;
			Bottom += other.Bottom;
			Left += other.Left;
		}

		public static DWPadding Zero { get { return new DWPadding(); } }
		public static DWPadding Empty { get { return new DWPadding(); } }
		public static DWPadding Default { get { return new DWPadding(); } }
		// Names the obfuscated copies in A/ use for the zero padding.
		public static DWPadding av_ { get { return new DWPadding(); } }
		public static DWPadding co_ { get { return new DWPadding(); } }
		public static DWPadding cz_ { get { return new DWPadding(); } }
		public static DWPadding da_ { get { return new DWPadding(); } }
	}
}
