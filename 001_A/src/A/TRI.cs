/*
 * Describes how an element is sized and placed: width and height modes, explicit, minimum and
 * maximum sizes, margin, gravity, content alignment, scale and border. The ARI constructor fills
 * these from the element's attributes. The settings version chooses how margin, scale and gravity
 * are derived. After that, the element's label takes its share of the margin, and offset
 * attributes shift the margin. Size strings pass through ParseFloatWithUnits, which removes a
 * suffix and parses the number. ChangeHeightWrapContentWith can later turn a YRI.U height into a
 * fixed one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Android.OS;
using System.Resources;
using Android.Graphics;

using AMSize = Pelvedor.AMSize;

namespace A
{
	internal sealed class TRI
	{
		private AMSize size;
		private Pelvedor.DWPadding _Margin;
		private AMSize _MinSize;
		private AMSize _MaxSize;
		private Pelvedor.DWAlignment _Gravity;
		private float _Border;
		private string _BorderColor;
		private Pelvedor.DWAlignment _ContentAlignment;

		#region Initializers

		/// <summary>
		/// Width YRI.N, height YRI.U, zero margin, top-left gravity; Size stays empty and Scale
		/// stays 1.
		/// </summary>
		public TRI()
			: this(YRI.N, YRI.U)
		{
		}

		public TRI(YRI widthType, YRI heightType)
		{
			WidthType = widthType;
			HeightType = heightType;
			Margin = new Pelvedor.DWPadding(0);
			Gravity = Pelvedor.DWAlignment.TopLeft;
			ContentAlignment = Pelvedor.DWAlignment.Default;
		}

		/// <summary>
		/// Takes every value from the other layout, then clears each size dimension whose mode is
		/// not YRI.I, so only YRI.I dimensions keep their size.
		/// </summary>
		public TRI(TRI other)
		{
			Margin = other.Margin;
			MinSize = other.MinSize;
			MaxSize = other.MaxSize;
			Gravity = other.Gravity;
			ContentAlignment = other.ContentAlignment;

			size = other.size;
			Scale = other.Scale;
			WidthType = other.WidthType;
			HeightType = other.HeightType;
			Border = other.Border;
			BorderColor = other.BorderColor;

			if (HeightType != YRI.I)
				size.Height = 0;

			if (WidthType != YRI.I)
				size.Width = 0;
		}

		public TRI(ARI element)
		{
			Scale = 1;
			WidthType = YRI.I;
			HeightType = YRI.I;

			WidthType = YRI.N;
			HeightType = YRI.U;

			Gravity = Pelvedor.DWAlignment.TopLeft;
			ContentAlignment = Pelvedor.DWAlignment.Default;

			string value;
			// Border is read with two candidate keys and converted by ZRI.anc.
			Border = (float)ZRI.anc(element[WEB.U(82433), WEB.U(82412)]);
			BorderColor = ZRI.amv(element[WEB.U(245783)]);

			float extraSize;
			// Width is read first, then height. Height keeps the width already stored, and a width
			// entry alone leaves the height at 0.
			if (element.ExtraFields.TryGetValue(WEB.U(138022), out value)) {
				WidthType = this.GetSize(value, out extraSize);
				this.size = new AMSize(extraSize, 0);
			}

			if (element.ExtraFields.TryGetValue(WEB.U(85266), out value)) {
				HeightType = this.GetSize(value, out extraSize);
				this.size = new AMSize(this.size.Width, extraSize);
			}

			// Minimum and maximum sizes stay AMSize.Empty when neither attribute is present.
			MinSize = this.GetSizeFromElement(element, WEB.U(245806), WEB.U(245825));
			MaxSize = this.GetSizeFromElement(element, WEB.U(245846), WEB.U(245865));

			#region Version

			// Version 2: a parent H of ScaleToFill, or a positive C on the element, marks it
			// full-scale, and C also becomes Scale. Any other non-Default parent H becomes the
			// gravity.
			switch (element.Settings.Version) {
				case 2:
					String padding = element[WEB.U(245886)];
					Margin = !string.IsNullOrEmpty(padding) ?
						(new Pelvedor.DWPadding(padding)) :
						Pelvedor.DWPadding.da_;
					// Calc gravity & scale
					bool isFullscale = false;
					if (element.Parent != null) {
						if (element.Parent.H != Pelvedor.DWAlignment.Default) {
							if (element.Parent.H == Pelvedor.DWAlignment.ScaleToFill) {
								isFullscale = true;
							}
							else {
								Gravity = element.Parent.H;
							}
						}
					}
					if (element.C > 0) {
						Scale = element.C;
						isFullscale = true;
					}
					// Along the parent's axis (width when the parent's X is NM.CF.U, otherwise
					// height), a mode other than YRI.I becomes YRI.N when full-scale and YRI.U
					// otherwise.
					if (element.Parent != null) {
						if (element.Parent.X == NM.CF.U) {
							if (WidthType != YRI.I) {
								WidthType = isFullscale ? YRI.N : YRI.U;
							}
						}
						else {
							if (HeightType != YRI.I) {
								HeightType = isFullscale ? YRI.N : YRI.U;
							}
						}
					}
					// Calc fullscale
					if (element.Children.Count > 0) {
						// A container then resets its own main-axis mode: YRI.N if any child has a
						// positive C, else YRI.U. This runs after the parent check, so it wins for
						// the same dimension.
						bool isFullScaleInChildren = element.Children.Where(te => te.C > 0).Any();
						if (element.X == NM.CF.U) {
							if (WidthType != YRI.I) {
								WidthType = isFullScaleInChildren ? YRI.N : YRI.U;
							}
						}
						else {
							if (HeightType != YRI.I) {
								HeightType = isFullScaleInChildren ? YRI.N : YRI.U;
							}
						}
					}
					break;
				// Version 3 reads margin, a positive C as scale and gravity directly. For the last
				// child of a parent whose DU equals a fixed value, gravity is rebuilt through
				// SSI.N with Left (NM.CF.U parent) or Top.
				case 3:
					var pad3 = element[WEB.U(245886)];
					Margin = !string.IsNullOrEmpty(pad3) ?
						(new Pelvedor.DWPadding(pad3)) :
						Pelvedor.DWPadding.da_;
					if (element.C > 0)
						Scale = element.C;

					if (element.ExtraFields.TryGetValue(WEB.U(245899), out value)) {
						Gravity = SSI.N(value);

					}

					if (element.Parent != null && string.Equals(element.Parent.DU, WEB.U(86037))) {
						var lastOne = element.Parent.Children.LastOrDefault();
						if (lastOne == element) {
							if (element.Parent.X == NM.CF.U) {
								Gravity = SSI.N(Pelvedor.DWAlignment.Left, SSI.U(Gravity));
							}
							else {
								Gravity = SSI.N(SSI.N(Gravity), Pelvedor.DWAlignment.Top);
							}
						}
					}
					break;
				// All other versions, including the default 1. Margin prefers the first key over
				// the second, and Scale changes only if ZGI.R succeeds. Gravity comes from a
				// combined value, then each per-axis value is merged with the current gravity.
				default:
					String pad = element[WEB.U(85470)] ?? element[WEB.U(245886)];
					Margin = !string.IsNullOrEmpty(pad) ?
						(new Pelvedor.DWPadding(pad)) :
						Pelvedor.DWPadding.da_;
					double s;
					if (ZGI.R(element[WEB.U(245914)], out s))
						Scale = (float)s;

					if (element.ExtraFields.TryGetValue(WEB.U(245899), out value)) {
						Gravity = SSI.N(value);
					}
					if (element.ExtraFields.TryGetValue(WEB.U(245927), out value)) {
						Gravity = SSI.N(SSI.N(value), Gravity);
					}
					if (element.ExtraFields.TryGetValue(WEB.U(245966), out value)) {
						Gravity = SSI.N(Gravity, SSI.N(value));
					}
					break;
			}
			#endregion

			// Must follow the version branch, so the label takes its side from the final Margin;
			// see MRI.AdjustPadding.
			var label = element.Label;
			if (label != null) {
				label.AdjustPadding(Margin);
			}

			// Offsets add to the left and top margins, truncated toward zero by Int, and force
			// top-left gravity over whatever the version branch chose.
			if (element.ExtraFields.TryGetValue(WEB.U(110158), out value)) {
				Margin.Left += Int(ParseFloatWithUnits(value));
				Gravity = Pelvedor.DWAlignment.TopLeft;
			}
			if (element.ExtraFields.TryGetValue(WEB.U(107270), out value)) {
				Margin.Top += Int(ParseFloatWithUnits(value));
				Gravity = Pelvedor.DWAlignment.TopLeft;
			}
		}

		#endregion

		#region Properties

		public Pelvedor.DWPadding Margin {
			get { return _Margin; }
			set { _Margin = value; }
		}

		public AMSize MinSize {
			get { return _MinSize; }
			set { _MinSize = value; }
		}

		public AMSize MaxSize {
			get { return _MaxSize; }
			set { _MaxSize = value; }
		}

		public Pelvedor.DWAlignment Gravity {
			get { return _Gravity; }
			set { _Gravity = value; }
		}

		public float Border {
			get { return _Border; }
			set { _Border = value; }
		}

		public string BorderColor {
			get { return _BorderColor; }
			set { _BorderColor = value; }
		}

		public Pelvedor.DWAlignment ContentAlignment {
			get { return _ContentAlignment; }
			set { _ContentAlignment = value; }
		}
		#endregion

		#region Non-properties

		public AMSize Size {
			get { return size; }
			set { size = value; }
		}

		public float Scale = 1;

		/// <summary>
		/// Both modes default to YRI.I, but every constructor assigns them.
		/// </summary>
		YRI _WidthType = YRI.I;
		public YRI WidthType {
			get { return _WidthType; }
			set { _WidthType = value; }
		}

		YRI _HeightType = YRI.I;
		public YRI HeightType {
			get { return _HeightType; }
			set { _HeightType = value; }
		}

		#endregion
		#region Helpers

		/// <summary>
		/// Parsed values are cast to int, dropping fractions; a missing width leaves 0 and a
		/// missing height keeps the width.
		/// </summary>
		private AMSize GetSizeFromElement(ARI element, string widthAttr, string heightAttr)
		{
			var result = AMSize.Empty;
			string attr;
			if (element.ExtraFields.TryGetValue(widthAttr, out attr))
				result = new AMSize((int)ParseFloatWithUnits(attr), 0);

			if (element.ExtraFields.TryGetValue(heightAttr, out attr)) {
				result = new AMSize(result.Width, (int)ParseFloatWithUnits(attr));
			}

			return result;
		}

		private int Int(float value)
		{
			return (int)value;
		}

		/// <summary>
		/// Two keywords, compared after lowercasing the input, map straight to YRI.U and YRI.N.
		/// Otherwise a non-zero parsed size gives YRI.I with that size. Zero, empty or unparseable
		/// input gives YRI.U with size 0.
		/// </summary>
		private YRI GetSize(string value, out float sizeValue)
		{
			sizeValue = 0;

			var lower = (value ?? string.Empty).ToLower();
			if (lower == WEB.U(245569))
				return YRI.U;
			if (lower == WEB.U(245594))
				return YRI.N;

			sizeValue = ParseFloatWithUnits(value);
			if (sizeValue != 0)
				return YRI.I;

			return YRI.U;
		}

		/// <summary>
		/// Failed parses are logged through ZWI.NU and count as 0; the result, fallback included,
		/// always passes through JV.H.
		/// </summary>
		private float GetSizeFromElement(string element)
		{
			double result = 0;
			if (!string.IsNullOrEmpty(element)) {
				var r = ZRI.anb(element);
				if (r.HasValue)
					result = r.Value;
				else
					ZWI.NU(WEB.U(245617), new object[] { element });
			}

			return JV.H((float)result);
		}

		/// <summary>
		/// Null or empty input returns defaultValue. A one-character suffix multiplies percentValue
		/// by the parsed number divided by 100, and callers in this class leave percentValue at 0.
		/// Two- and three-character suffixes are removed before parsing.
		/// </summary>
		private float ParseFloatWithUnits(string value, float defaultValue = 0, float percentValue = 0)
		{
			if (string.IsNullOrEmpty(value))
				return defaultValue;
			else if (value.EndsWith(WEB.U(245654)))
				return percentValue * (GetSizeFromElement(value.Substring(0, value.Length - 1)) / 100);
			else if (value.EndsWith(WEB.U(245657)) || value.EndsWith(WEB.U(245662)))
				return GetSizeFromElement(value.Remove(value.Length - 2, 2));
			else if (value.EndsWith(WEB.U(245667)) || value.EndsWith(WEB.U(245667)))
				return GetSizeFromElement(value.Remove(value.Length - 3, 3));
			else
				return GetSizeFromElement(value);
		}
		#endregion

		#region API

		/// <summary>
		/// Only a YRI.U height changes: it becomes YRI.I with h passed through JV.H, keeping the
		/// width; other modes ignore the call.
		/// </summary>
		public void ChangeHeightWrapContentWith(float h)
		{
			if (HeightType == YRI.U) {
				HeightType = YRI.I;
				Size = new AMSize(Size.Width, JV.H(h));
			}
		}

		#endregion

		/// <summary>
		/// Builds text from the margin, both modes and both size dimensions, each appended through
		/// DDI.N.
		/// </summary>
		public override string ToString()
		{
			var text = DDI.N(new System.Text.StringBuilder(), WEB.U(245674), new object[] { Margin });
			text = DDI.N(text, WEB.U(245691), new object[] { WidthType });
			text = DDI.N(text, WEB.U(245720), new object[] { Size.Width });
			text = DDI.N(text, WEB.U(245735), new object[] { HeightType });
			text = DDI.N(text, WEB.U(245766), new object[] { Size.Height });
			return text.ToString();
		}
	}
}
