/*
 * Holds one element's layout parameters: margin, min and max size, gravity, border, and a size
 * mode per axis, with a fixed size that applies where the mode is URX.C. The BJX constructor reads
 * these from the element's fields, using rules chosen by the settings Version. It then hands the
 * margin to the element's label and applies the offset fields. Text dimensions pass through
 * ParseSizeMode, ParseDimension and ParseNumber, and ani can later turn a URX.D height into a
 * fixed one.
 */
using System.Drawing;
using System.Linq;
using System.Text;

using AMSize = Pelvedor.AMSize;

namespace A
{
	internal sealed class HRX
	{
		private Pelvedor.DWPadding margin;

		private AMSize minSize;

		private AMSize maxSize;

		private Pelvedor.DWAlignment gravity;

		private float border;

		private string borderColor;

		private Pelvedor.DWAlignment contentAlignment;

		private AMSize size;

		private URX widthMode = URX.C;

		private URX heightMode = URX.C;

		public float J = 1f;

		public HRX()
			: this(URX.X, URX.D)
		{
		}

		public HRX(URX widthMode, URX heightMode)
		{
			this.widthMode = widthMode;
			this.heightMode = heightMode;
			Margin = new Pelvedor.DWPadding(0);
			Gravity = Pelvedor.DWAlignment.TopLeft;
			ContentAlignment = Pelvedor.DWAlignment.Default;
		}

		/// <summary>
		/// Copies every setting, but keeps a size component only on an axis whose mode is URX.C;
		/// the other axes get 0. Margin refers to the same object as the source's, so changing the
		/// sides of one changes both.
		/// </summary>
		public HRX(HRX other)
		{
			Margin = other.Margin;
			MinSize = other.MinSize;
			MaxSize = other.MaxSize;
			Gravity = other.Gravity;
			ContentAlignment = other.ContentAlignment;
			size = other.size;
			J = other.J;
			widthMode = other.widthMode;
			heightMode = other.heightMode;
			Border = other.Border;
			BorderColor = other.BorderColor;
			if (heightMode != URX.C) {
				size.Height = 0f;
			}
			if (widthMode != URX.C) {
				size.Width = 0f;
			}
		}

		/// <summary>
		/// The size modes start as URX.X for width and URX.D for height. The size fields and the
		/// version rules below then override them.
		/// </summary>
		public HRX(BJX element)
		{
			J = 1f;
			widthMode = URX.C;
			heightMode = URX.C;
			widthMode = URX.X;
			heightMode = URX.D;
			Gravity = Pelvedor.DWAlignment.TopLeft;
			ContentAlignment = Pelvedor.DWAlignment.Default;
			Border = (float)ED.aeu(element[HNB.D(14827), HNB.D(14806)]);
			BorderColor = ED.aen(element[HNB.D(97713)]);
			// A nonzero number gives URX.C with that width. "fill", "wrap", zero or unparsable
			// text leave the width at 0.
			if (element.ExtraFields.TryGetValue(HNB.D(49965), out var value)) {
				widthMode = ParseSizeMode(value, out var width);
				size = new AMSize(width, 0f);
			}
			if (element.ExtraFields.TryGetValue(HNB.D(17642), out value)) {
				heightMode = ParseSizeMode(value, out var height);
				size = new AMSize(size.Width, height);
			}
			MinSize = ReadSize(element, HNB.D(97736), HNB.D(97755));
			MaxSize = ReadSize(element, HNB.D(97776), HNB.D(97795));
			// Versions 2 and 3 have their own rules; every other Version, including 1, takes the
			// default branch.
			switch (element.Settings.Version) {
			case 2: {
				if (!string.IsNullOrEmpty(element[HNB.D(97816)])) {
					Margin = new Pelvedor.DWPadding(element[HNB.D(97816)]);
				} else {
					Margin = Pelvedor.DWPadding.av_;
				}
				// flag is set when the parent's alignment is ScaleToFill or IX is positive. On the
				// axis chosen by the parent's BX it picks URX.X over URX.D, unless that axis is
				// fixed as URX.C.
				bool flag = false;
				if (element.Parent != null && element.Parent.CX != Pelvedor.DWAlignment.Default) {
					if (element.Parent.CX == Pelvedor.DWAlignment.ScaleToFill) {
						flag = true;
					} else {
						Gravity = element.Parent.CX;
					}
				}
				if (element.IX > 0f) {
					J = element.IX;
					flag = true;
				}
				if (element.Parent != null) {
					if (element.Parent.BX == JA.RA.D) {
						if (widthMode != URX.C) {
							widthMode = (flag ? URX.X : URX.D);
						}
					} else if (heightMode != URX.C) {
						heightMode = (flag ? URX.X : URX.D);
					}
				}
				// This runs after the parent step, so when the element's BX matches its parent's
				// it overrides that choice. Any child with a positive IX gives URX.X; otherwise
				// the result is URX.D.
				if (element.Children.Count > 0) {
					bool flag2 = element.Children.Any((BJX child) => child.IX > 0f);
					if (element.BX == JA.RA.D) {
						if (widthMode != URX.C) {
							widthMode = (flag2 ? URX.X : URX.D);
						}
					} else if (heightMode != URX.C) {
						heightMode = (flag2 ? URX.X : URX.D);
					}
				}
				break;
			}
			case 3:
				if (!string.IsNullOrEmpty(element[HNB.D(97816)])) {
					Margin = new Pelvedor.DWPadding(element[HNB.D(97816)]);
				} else {
					Margin = Pelvedor.DWPadding.av_;
				}
				if (element.IX > 0f) {
					J = element.IX;
				}
				if (element.ExtraFields.TryGetValue(HNB.D(97829), out value)) {
					Gravity = GWX.X(value);
				}
				// Applies only to the last child of a parent whose JX matches the given text. One
				// gravity component becomes Left when the parent's BX is JA.RA.D and Top
				// otherwise; the other component is kept.
				if (element.Parent != null && string.Equals(element.Parent.JX, HNB.D(18370)) && element.Parent.Children.LastOrDefault() == element) {
					if (element.Parent.BX == JA.RA.D) {
						Gravity = GWX.X(Pelvedor.DWAlignment.Left, GWX.D(Gravity));
					} else {
						Gravity = GWX.X(GWX.X(Gravity), Pelvedor.DWAlignment.Top);
					}
				}
				break;
			default: {
				// The second key is used only when the first is null, not when it is empty.
				string bgo = element[HNB.D(17846)];
				if (bgo == null) {
					bgo = element[HNB.D(97816)];
				}
				string text = bgo;
				if (!string.IsNullOrEmpty(text)) {
					Margin = new Pelvedor.DWPadding(text);
				} else {
					Margin = Pelvedor.DWPadding.av_;
				}
				if (CZX.D(element[HNB.D(97844)], out var result)) {
					J = (float)result;
				}
				if (element.ExtraFields.TryGetValue(HNB.D(97829), out value)) {
					Gravity = GWX.X(value);
				}
				// After the full gravity is set above, these two keys each replace one component
				// of it, in this order.
				if (element.ExtraFields.TryGetValue(HNB.D(97857), out value)) {
					Gravity = GWX.X(GWX.X(value), Gravity);
				}
				if (element.ExtraFields.TryGetValue(HNB.D(97896), out value)) {
					Gravity = GWX.X(Gravity, GWX.X(value));
				}
				break;
			}
			}
			// This must run before the offsets below. The label takes some margin sides and they
			// become 0 here, while offsets added later stay with the element.
			DJX label = element.Label;
			if (label != null) {
				label.JX(Margin);
			}
			// Either offset forces TopLeft gravity and discards any gravity chosen above. ToInt
			// truncates toward zero, so a parsed 12.7 adds 12.
			if (element.ExtraFields.TryGetValue(HNB.D(97931), out value)) {
				Margin.Left += ToInt(ParseDimension(value));
				Gravity = Pelvedor.DWAlignment.TopLeft;
			}
			if (element.ExtraFields.TryGetValue(HNB.D(97934), out value)) {
				Margin.Top += ToInt(ParseDimension(value));
				Gravity = Pelvedor.DWAlignment.TopLeft;
			}
		}

		public Pelvedor.DWPadding Margin {
			get {
				return margin;
			}
			set {
				margin = value;
			}
		}

		public AMSize MinSize {
			get {
				return minSize;
			}
			set {
				minSize = value;
			}
		}

		public AMSize MaxSize {
			get {
				return maxSize;
			}
			set {
				maxSize = value;
			}
		}

		public Pelvedor.DWAlignment Gravity {
			get {
				return gravity;
			}
			set {
				gravity = value;
			}
		}

		public float Border {
			get {
				return border;
			}
			set {
				border = value;
			}
		}

		public string BorderColor {
			get {
				return borderColor;
			}
			set {
				borderColor = value;
			}
		}

		public Pelvedor.DWAlignment ContentAlignment {
			get {
				return contentAlignment;
			}
			set {
				contentAlignment = value;
			}
		}

		public AMSize Size {
			get {
				return size;
			}
			set {
				size = value;
			}
		}

		public URX WidthMode {
			get {
				return widthMode;
			}
			set {
				widthMode = value;
			}
		}

		public URX HeightMode {
			get {
				return heightMode;
			}
			set {
				heightMode = value;
			}
		}

		/// <summary>
		/// A missing key leaves its component at 0; values present are parsed as dimensions and
		/// truncated to whole numbers.
		/// </summary>
		private AMSize ReadSize(BJX element, string widthKey, string heightKey)
		{
			AMSize empty = AMSize.Empty;
			if (element.ExtraFields.TryGetValue(widthKey, out var value)) {
				empty = new AMSize(ToInt(ParseDimension(value)), 0f);
			}
			if (element.ExtraFields.TryGetValue(heightKey, out value)) {
				empty = new AMSize(empty.Width, ToInt(ParseDimension(value)));
			}
			return empty;
		}

		private int ToInt(float value)
		{
			return (int)value;
		}

		/// <summary>
		/// "fill" gives URX.D and "wrap" gives URX.X, in any case, with a dimension of 0. Other
		/// text, null included, is parsed: a nonzero result gives URX.C with that dimension, and
		/// zero or unparsable text gives URX.D.
		/// </summary>
		private URX ParseSizeMode(string value, out float dimension)
		{
			dimension = 0f;
			string text = (value ?? string.Empty).ToLower();
			if (text == "fill") {
				return URX.D;
			}
			if (text == "wrap") {
				return URX.X;
			}
			dimension = ParseDimension(value);
			if (dimension != 0f) {
				return URX.C;
			}
			return URX.D;
		}

		/// <summary>
		/// Null or empty text gives 0. Unparsable text is passed to ZB.U and also counts as 0.
		/// Either way the result goes through NJ.Y.
		/// </summary>
		private float ParseNumber(string value)
		{
			double result = 0.0;
			if (!string.IsNullOrEmpty(value)) {
				string text = value;
				double? num = ED.aet(text);
				if (num.HasValue) {
					result = num.Value;
				} else {
					ZB.U(HNB.D(97547), new object[] { text });
				}
			}
			return NJ.Y((float)result);
		}

		/// <summary>
		/// Suffixes are checked in order. "%" scales against reference, which no caller here sets.
		/// "dp" or "pt" strip two characters, so "16pt" parses "16", and "dip" strips three.
		/// </summary>
		private float ParseDimension(string value, float defaultValue = 0f, float reference = 0f)
		{
			if (string.IsNullOrEmpty(value)) {
				return defaultValue;
			}
			if (value.EndsWith("%")) {
				return reference * (ParseNumber(value.Substring(0, value.Length - 1)) / 100f);
			}
			if (value.EndsWith("dp") || value.EndsWith("pt")) {
				return ParseNumber(value.Remove(value.Length - 2, 2));
			}
			if (value.EndsWith("dip") || value.EndsWith("dip")) {
				return ParseNumber(value.Remove(value.Length - 3, 3));
			}
			return ParseNumber(value);
		}

		/// <summary>
		/// Only a URX.D height becomes fixed; a URX.X or URX.C height is left unchanged.
		/// </summary>
		public void ani(float height)
		{
			if (HeightMode == URX.D) {
				HeightMode = URX.C;
				Size = new AMSize(Size.Width, NJ.Y(height));
			}
		}

		public override string ToString()
		{
			return new StringBuilder().AppendFormat(HNB.D(97604), Margin).AppendFormat(HNB.D(97621), widthMode).AppendFormat(HNB.D(97650), Size.Width).AppendFormat(HNB.D(97665), heightMode).AppendFormat(HNB.D(97696), Size.Height).ToString();
		}
	}
}
