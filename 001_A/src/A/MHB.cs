/*
 * Holds the layout parameters for one node: a width and a height mode, a fixed size, min and max
 * sizes, margin, gravity, weight and border. Most values come from the node constructor, which
 * reads the node's attributes and picks its rules by the settings version. That constructor also
 * hands part of the margin to the node's label before applying offsets. Lengths go through
 * ParseLength and ParseNumber, so unit suffixes are stripped and unparsable text counts as 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

using AMSize = Pelvedor.AMSize;

namespace A
{
	internal sealed class MHB
	{
		public MHB()
			: this(YHB.C, YHB.Z)
		{
		}

		public MHB(YHB widthMode, YHB heightMode)
		{
			this.widthMode = widthMode;
			this.heightMode = heightMode;
			Margin = new Pelvedor.DWPadding(0);
			Gravity = Pelvedor.DWAlignment.TopLeft;
			ContentAlignment = Pelvedor.DWAlignment.Default;
		}

		/// <summary>
		/// Copies every setting, then clears the fixed width or height unless that dimension is in
		/// mode H, so a copied size survives only for H dimensions.
		/// </summary>
		public MHB(MHB other)
		{
			Margin = other.Margin;
			MinSize = other.MinSize;
			MaxSize = other.MaxSize;
			Gravity = other.Gravity;
			ContentAlignment = other.ContentAlignment;
			fixedSize = other.fixedSize;
			Weight = other.Weight;
			widthMode = other.widthMode;
			heightMode = other.heightMode;
			Border = other.Border;
			BorderColor = other.BorderColor;
			if (heightMode != YHB.H)
			{
				fixedSize.Height = 0f;
			}
			if (widthMode != YHB.H)
			{
				fixedSize.Width = 0f;
			}
		}

		private YHB widthMode = YHB.H;

		private YHB heightMode = YHB.H;

		private AMSize fixedSize;

		private Pelvedor.DWPadding margin;

		private AMSize minSize;

		private AMSize maxSize;

		public float Weight = 1f;

		private Pelvedor.DWAlignment gravity;

		private float border;

		private string borderColor;

		private Pelvedor.DWAlignment contentAlignment;

		public Pelvedor.DWPadding Margin
		{
			get
			{
				return margin;
			}
			set
			{
				margin = value;
			}
		}

		public AMSize MinSize
		{
			get
			{
				return minSize;
			}
			set
			{
				minSize = value;
			}
		}

		public AMSize MaxSize
		{
			get
			{
				return maxSize;
			}
			set
			{
				maxSize = value;
			}
		}

		public Pelvedor.DWAlignment Gravity
		{
			get
			{
				return gravity;
			}
			set
			{
				gravity = value;
			}
		}

		public float Border
		{
			get
			{
				return border;
			}
			set
			{
				border = value;
			}
		}

		public string BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
			}
		}

		public Pelvedor.DWAlignment ContentAlignment
		{
			get
			{
				return contentAlignment;
			}
			set
			{
				contentAlignment = value;
			}
		}

		public AMSize FixedSize
		{
			get
			{
				return fixedSize;
			}
			set
			{
				fixedSize = value;
			}
		}

		public YHB WidthMode
		{
			get
			{
				return widthMode;
			}
			set
			{
				widthMode = value;
			}
		}

		public YHB HeightMode
		{
			get
			{
				return heightMode;
			}
			set
			{
				heightMode = value;
			}
		}

		/// <summary>
		/// Modes start as C and Z. Explicit width and height fields may replace them through
		/// ParseSizeMode before the version switch adjusts them.
		/// </summary>
		public MHB(NHB node)
		{
			widthMode = YHB.C;
			heightMode = YHB.Z;
			Gravity = Pelvedor.DWAlignment.TopLeft;
			ContentAlignment = Pelvedor.DWAlignment.Default;
			string borderText = node[KOZ.Z(82433), KOZ.Z(82412)];
			Border = (float)PHB.anb((object)borderText);
			BorderColor = PHB.amu((object)node[KOZ.Z(245409)]);
			string value;
			float width;
			if (node.ExtraFields.TryGetValue(KOZ.Z(138022), out value))
			{
				widthMode = ParseSizeMode(value, out width);
				fixedSize = new AMSize(width, 0f);
			}
			float height;
			// This branch keeps the width already parsed, so both fields end up in one fixedSize.
			if (node.ExtraFields.TryGetValue(KOZ.Z(85266), out value))
			{
				heightMode = ParseSizeMode(value, out height);
				fixedSize = new AMSize(fixedSize.Width, height);
			}
			MinSize = ReadSize(node, KOZ.Z(245432), KOZ.Z(245451));
			MaxSize = ReadSize(node, KOZ.Z(245472), KOZ.Z(245491));
			string marginText;
			bool weighted;
			bool childWeighted;
			switch (node.Settings.Version)
			{
			case 2:
				marginText = node[KOZ.Z(245512)];
				if (!string.IsNullOrEmpty(marginText))
				{
					Margin = new Pelvedor.DWPadding(marginText);
				}
				else
				{
					Margin = Pelvedor.DWPadding.cz_;
				}
				// A parent alignment of ScaleToFill or a positive R on the node marks it weighted.
				// Any other nonzero parent alignment becomes this node's gravity.
				weighted = false;
				if (node.Parent != null && node.Parent.W != 0)
				{
					if (node.Parent.W == Pelvedor.DWAlignment.ScaleToFill)
					{
						weighted = true;
					}
					else
					{
						Gravity = node.Parent.W;
					}
				}
				if (node.R > 0f)
				{
					Weight = node.R;
					weighted = true;
				}
				// On the parent's axis (width when parent.I is BX.CX.Z, otherwise height), a mode
				// other than H becomes C if weighted and Z if not. H modes are left alone.
				if (node.Parent != null)
				{
					if (node.Parent.I == BX.CX.Z)
					{
						if (widthMode != YHB.H)
						{
							widthMode = ((!weighted) ? YHB.Z : YHB.C);
						}
					}
					else if (heightMode != YHB.H)
					{
						heightMode = ((!weighted) ? YHB.Z : YHB.C);
					}
				}
				// The same rule runs on the node's own axis, based on whether any child has
				// weight. When both axes match, this check runs second and its result stands.
				if (node.Children.Count > 0)
				{
					childWeighted = node.Children.Any(HasWeight);
					if (node.I == BX.CX.Z)
					{
						if (widthMode != YHB.H)
						{
							widthMode = ((!childWeighted) ? YHB.Z : YHB.C);
						}
					}
					else if (heightMode != YHB.H)
					{
						heightMode = ((!childWeighted) ? YHB.Z : YHB.C);
					}
				}
				break;
			case 3:
			{
				string marginValue = node[KOZ.Z(245512)];
				if (!string.IsNullOrEmpty(marginValue))
				{
					Margin = new Pelvedor.DWPadding(marginValue);
				}
				else
				{
					Margin = Pelvedor.DWPadding.cz_;
				}
				if (node.R > 0f)
				{
					Weight = node.R;
				}
				if (node.ExtraFields.TryGetValue(KOZ.Z(245525), out value))
				{
					Gravity = KAB.C(value);
				}
				// Only the last child of a parent whose DC equals the key gets its gravity
				// rebuilt, with Left or Top depending on the parent's I. Any other node keeps the
				// parsed gravity.
				if (node.Parent == null)
				{
					break;
				}
				if (!string.Equals(node.Parent.DC, KOZ.Z(86037)))
				{
					break;
				}
				if (node.Parent.Children.LastOrDefault() != node)
				{
					break;
				}
				if (node.Parent.I == BX.CX.Z)
				{
					Gravity = KAB.C(Pelvedor.DWAlignment.Left, KAB.Z(Gravity));
				}
				else
				{
					Gravity = KAB.C(KAB.C(Gravity), Pelvedor.DWAlignment.Top);
				}
				break;
			}
			default:
			{
				// ?? falls back only when the first key gives null. An empty value is kept and
				// leads to cz_.
				string marginSetting = node[KOZ.Z(85470)] ?? node[KOZ.Z(245512)];
				if (!string.IsNullOrEmpty(marginSetting))
				{
					Margin = new Pelvedor.DWPadding(marginSetting);
				}
				else
				{
					Margin = Pelvedor.DWPadding.cz_;
				}
				double weight;
				if (PGB.Y(node[KOZ.Z(245540)], out weight))
				{
					Weight = (float)weight;
				}
				// Gravity fields apply in order, so each later one is combined with the gravity
				// already set.
				if (node.ExtraFields.TryGetValue(KOZ.Z(245525), out value))
				{
					Gravity = KAB.C(value);
				}
				if (node.ExtraFields.TryGetValue(KOZ.Z(245553), out value))
				{
					Gravity = KAB.C(KAB.C(value), Gravity);
				}
				if (node.ExtraFields.TryGetValue(KOZ.Z(245592), out value))
				{
					Gravity = KAB.C(Gravity, KAB.C(value));
				}
				break;
			}
			}
			// The label takes its share before the offsets below are added, so those offsets stay
			// on the node's margin. Margin is a reference object, so the zeroed side is visible
			// here.
			EHB label = node.Label;
			if (label != null)
			{
				label.TakeMargin(Margin);
			}
			// Offset fields add to the left or top margin and force TopLeft gravity, replacing any
			// gravity set above.
			if (node.ExtraFields.TryGetValue(KOZ.Z(110158), out value))
			{
				Margin.Left += ToInt(ParseLength(value));
				Gravity = Pelvedor.DWAlignment.TopLeft;
			}
			if (!node.ExtraFields.TryGetValue(KOZ.Z(107270), out value))
			{
				return;
			}
			Margin.Top += ToInt(ParseLength(value));
			Gravity = Pelvedor.DWAlignment.TopLeft;
		}

		/// <summary>
		/// A missing key leaves that side at 0 from Empty. Values are truncated to int, so 12.7
		/// becomes 12.
		/// </summary>
		private AMSize ReadSize(NHB node, string widthKey, string heightKey)
		{
			AMSize size = AMSize.Empty;
			string value;
			if (node.ExtraFields.TryGetValue(widthKey, out value))
			{
				size = new AMSize((int)ParseLength(value), 0f);
			}
			if (node.ExtraFields.TryGetValue(heightKey, out value))
			{
				size = new AMSize(size.Width, (int)ParseLength(value));
			}
			return size;
		}

		private int ToInt(float value)
		{
			return (int)value;
		}

		/// <summary>
		/// Two keywords map to Z and C. Otherwise a nonzero length gives H with that size, and
		/// null, empty or zero gives Z.
		/// </summary>
		private YHB ParseSizeMode(string value, out float size)
		{
			size = 0f;
			string text = value;
			if (value == null)
			{
				text = string.Empty;
			}
			string lower = text.ToLower();
			if (lower == KOZ.Z(245195))
			{
				return YHB.Z;
			}
			if (lower == KOZ.Z(245220))
			{
				return YHB.C;
			}
			size = ParseLength(value);
			if (size != 0f)
			{
				return YHB.H;
			}
			return YHB.Z;
		}

		/// <summary>
		/// Empty text gives 0. Text that PHB.ana can't parse builds a warning and also gives 0.
		/// </summary>
		private float ParseNumber(string text)
		{
			double number = 0.0;
			double? parsed;
			if (!string.IsNullOrEmpty(text))
			{
				parsed = PHB.ana((object)text);
				if (parsed.HasValue)
				{
					number = parsed.GetValueOrDefault();
				}
				else
				{
					PJB warning = PJB.FC(KOZ.Z(245243), text);
				}
			}
			return SM.W((float)number);
		}

		/// <summary>
		/// A one-character suffix scales reference by the number: reference 200 with 50 gives 100,
		/// and the default reference of 0 gives 0. Two- and three-character suffixes are cut off
		/// before parsing.
		/// </summary>
		private float ParseLength(string text, float defaultValue = 0f, float reference = 0f)
		{
			if (string.IsNullOrEmpty(text))
			{
				return defaultValue;
			}
			if (text.EndsWith(KOZ.Z(245280)))
			{
				return reference * (ParseNumber(text.Substring(0, text.Length - 1)) / 100f);
			}
			if (!text.EndsWith(KOZ.Z(245283)) && !text.EndsWith(KOZ.Z(245288)))
			{
				if (!text.EndsWith(KOZ.Z(245293)) && !text.EndsWith(KOZ.Z(245293)))
				{
					return ParseNumber(text);
				}
				return ParseNumber(text.Remove(text.Length - 3, 3));
			}
			return ParseNumber(text.Remove(text.Length - 2, 2));
		}

		/// <summary>
		/// Only a height in mode Z becomes fixed. C and H are left unchanged.
		/// </summary>
		public void SetFixedHeight(float height)
		{
			if (HeightMode != YHB.Z)
			{
				return;
			}
			HeightMode = YHB.H;
			FixedSize = new AMSize(FixedSize.Width, SM.W(height));
		}

		public override string ToString()
		{
			AMSize size = FixedSize;
			return new StringBuilder().C(KOZ.Z(245300), Margin).C(KOZ.Z(245317), widthMode).C(KOZ.Z(245346), size.Width)
				.C(KOZ.Z(245361), heightMode)
				.C(KOZ.Z(245392), FixedSize.Height)
				.ToString();
		}

		/// <summary>
		/// A NaN weight fails the comparison and counts as unweighted.
		/// </summary>
		private static bool HasWeight(NHB node)
		{
			if (!(node.R > 0f))
			{
				return false;
			}
			return true;
		}
	}
}
