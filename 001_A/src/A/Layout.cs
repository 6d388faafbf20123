/*
 * Turns an element's attribute strings into layout rules: a sizing mode per axis, a fixed size
 * where one is given, min and max sizes, margin, gravity, weight and border. The element
 * constructor reads the settings version and applies one rule set for version 2, another for
 * version 3 and a third for every other version. It then lets the element's label take part of the
 * margin before "left" and "top" offsets are added. AttributeStyle resolves attribute names to
 * values and alignments, and LabelStyle reads its owner's "label-" attributes, takes one side of
 * the element margin and builds the label's own layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pelvedor;
using System.Drawing;

namespace A
{
	internal sealed class ElementLayout
	{
		private DWPadding margin;
		private AMSize minSize;
		private AMSize maxSize;
		private DWAlignment gravity;
		private float border;
		private string borderColor;
		private DWAlignment contentAlignment;
		private AMSize size;

		public ElementLayout() : this(ZIL.Q, ZIL.N)
		{
		}

		public float Weight = 1f;
		private ZIL widthMode = ZIL.T;
		private ZIL heightMode = ZIL.T;

		public ElementLayout(ZIL widthMode, ZIL heightMode)
		{
			this.widthMode = widthMode;
			this.heightMode = heightMode;
			Margin = new DWPadding(0);
			Gravity = DWAlignment.TopLeft;
			ContentAlignment = DWAlignment.Default;
		}

		/// <summary>
		/// Copies every layout setting, but keeps a size only on an axis whose mode is ZIL.T, the
		/// mode ParseSizeMode returns for an explicit nonzero length. Other axes get size 0, so a
		/// stale measured value is not carried into the copy.
		/// </summary>
		public ElementLayout(ElementLayout other)
		{
			Margin = other.Margin;
			MinSize = other.MinSize;
			MaxSize = other.MaxSize;
			Gravity = other.Gravity;
			ContentAlignment = other.ContentAlignment;
			size = other.size;
			Weight = other.Weight;
			widthMode = other.widthMode;
			heightMode = other.heightMode;
			Border = other.Border;
			BorderColor = other.BorderColor;
			if (heightMode != ZIL.T)
			{
				size.Height = 0;
			}
			if (widthMode != ZIL.T)
			{
				size.Width = 0;
			}
		}

		/// <summary>
		/// Width starts in mode Q and height in mode N unless "width" or "height" is present.
		/// Version-specific rules below may then change these modes, the margin, the weight and the
		/// gravity.
		/// </summary>
		public ElementLayout(QML element)
		{
			widthMode = ZIL.Q;
			heightMode = ZIL.N;
			Gravity = DWAlignment.TopLeft;
			ContentAlignment = DWAlignment.Default;
			Border = (float)BN.aev(element["border-width", "border"]);
			BorderColor = BN.aeo(element["border-color"]);
			string text;
			bool flag = element.ExtraFields.TryGetValue("width", out text);
			if (flag)
			{
				float width;
				widthMode = ParseSizeMode(text, out width);
				// Height is set to 0 here and replaced by the "height" block below, which keeps
				// this width.
				size = new AMSize(width, 0f);
			}
            flag = element.ExtraFields.TryGetValue("height", out text);
            if (flag)
			{
				float height;
				heightMode = ParseSizeMode(text, out height);
				size = new AMSize(size.Width, height);
			}
			MinSize = ParseSize(element, "min-width", "min-height");
			MaxSize = ParseSize(element, "max-width", "max-height");
			int version = element.Settings.Version;
            switch (version)
            {
                case 2:
                    {
                        string text2 = element["margin"];
                        if (!string.IsNullOrEmpty(text2))
                        {
                            Margin = new DWPadding(text2);
                        }
                        else
                        {
                            Margin = DWPadding.av_;
                        }
                        // Tracks whether this element stretches along its parent's axis: either
                        // the parent's TL is ScaleToFill, or the element has a positive AL weight.
                        bool flag2 = false;
                        if (element.Parent != null)
                        {
                            bool flag3 = element.Parent.TL != 0;
                            if (flag3)
                            {
                                bool flag4 = element.Parent.TL == DWAlignment.ScaleToFill;
                                if (flag4)
                                {
                                    flag2 = true;
                                }
                                else
                                {
                                    // Any other nonzero parent TL becomes this element's gravity.
                                    // A ScaleToFill value only marks stretching and leaves gravity
                                    // unchanged.
                                    Gravity = element.Parent.TL;
                                }
                            }
                        }
                        bool flag5 = element.AL > 0f;
                        if (flag5)
                        {
                            Weight = element.AL;
                            flag2 = true;
                        }
                        if (element.Parent != null)
                        {
                            // The parent's FL picks the axis to adjust: width when it equals
                            // BD.DD.N, height otherwise. An axis with an explicit size (mode T) is
                            // never changed.
                            bool flag6 = element.Parent.FL == BD.DD.N;
                            if (flag6)
                            {
                                bool flag7 = widthMode != ZIL.T;
                                if (flag7)
                                {
                                    widthMode = (flag2 ? ZIL.Q : ZIL.N);
                                }
                            }
                            else
                            {
                                bool flag8 = heightMode != ZIL.T;
                                if (flag8)
                                {
                                    heightMode = (flag2 ? ZIL.Q : ZIL.N);
                                }
                            }
                        }
                        if (element.Children.Count > 0)
                        {
                            // If any child has a positive AL weight, the element must fill along
                            // its own FL axis (mode Q) so the weighted children have room to
                            // share; otherwise it wraps (mode N).
                            bool flag9 = element.Children.Any((QML x) => x.AL > 0f);
                            if (element.FL == BD.DD.N)
                            {
                                bool flag10 = widthMode != ZIL.T;
                                if (flag10)
                                {
                                    widthMode = (flag9 ? ZIL.Q : ZIL.N);
                                }
                            }
                            else
                            {
                                bool flag11 = heightMode != ZIL.T;
                                if (flag11)
                                {
                                    heightMode = (flag9 ? ZIL.Q : ZIL.N);
                                }
                            }
                        }
                        break;
                    }
                case 3:
                    {
                        string text3 = element["margin"];
                        if (!string.IsNullOrEmpty(text3))
                        {
                            Margin = new DWPadding(text3);
                        }
                        else
                        {
                            Margin = DWPadding.av_;
                        }
                        bool flag12 = element.AL > 0f;
                        if (flag12)
                        {
                            Weight = element.AL;
                        }
                        bool flag13 = element.ExtraFields.TryGetValue("layout-gravity", out text);
                        if (flag13)
                        {
                            Gravity = TZL.Q(text);
                        }
                        bool flag14 = element.Parent != null;
                        if (flag14)
                        {
                            bool flag15 = string.Equals(element.Parent.XL, "stack");
                            if (flag15)
                            {
                                // Compares references, so only the exact last child object of a
                                // "stack" parent has its gravity rewritten. The rewrite combines
                                // Left or Top, chosen by the parent's FL, with a value TZL derives
                                // from the current gravity.
                                bool flag16 = element.Parent.Children.LastOrDefault() == element;
                                if (flag16)
                                {
                                    bool flag17 = element.Parent.FL == BD.DD.N;
                                    if (flag17)
                                    {
                                        Gravity = TZL.Q(DWAlignment.Left, TZL.N(Gravity));
                                    }
                                    else
                                    {
                                        Gravity = TZL.Q(TZL.Q(Gravity), DWAlignment.Top);
                                    }
                                }
                            }
                        }
                        break;
                    }
                default:
                    {
                        string text4 = element["margin"];
                        if (text4 == null)
                        {
                            text4 = element["margin"];
                        }
                        string text5 = text4;
                        if (!string.IsNullOrEmpty(text5))
                        {
                            Margin = new DWPadding(text5);
                        }
                        else
                        {
                            Margin = DWPadding.av_;
                        }
                        double aL;
                        // Weight changes only when LSL.N reports success; otherwise the default of
                        // 1 stays.
                        bool flag18 = LSL.N(element["layout-weight"], out aL);
                        if (flag18)
                        {
                            Weight = (float)aL;
                        }
                        bool flag19 = element.ExtraFields.TryGetValue("layout-gravity", out text);
                        if (flag19)
                        {
                            Gravity = TZL.Q(text);
                        }
                        // repeat-position and item-gravity are each merged with the gravity built
                        // so far, in this order, so item-gravity is applied last.
                        bool flag20 = element.ExtraFields.TryGetValue("repeat-position", out text);
                        if (flag20)
                        {
                            Gravity = TZL.Q(TZL.Q(text), Gravity);
                        }
                        bool flag21 = element.ExtraFields.TryGetValue("item-gravity", out text);
                        if (flag21)
                        {
                            Gravity = TZL.Q(Gravity, TZL.Q(text));
                        }
                        break;
                    }
            }

			// The label sees the margin after version rules but before the "left" and "top"
			// offsets, so those offsets always stay on the element's own margin.
			var label = element.Label;
			label?.TakeMargin(Margin);

			bool text6 = element.ExtraFields.TryGetValue("left", out text);
			if (text6)
			{
				// Offsets are truncated to whole units, e.g. "12.7dp" adds 12. Either offset also
				// forces TopLeft gravity, replacing whatever the version rules chose.
				Margin.Left += ToInt(ParseLength(text));
				Gravity = DWAlignment.TopLeft;
			}
			bool flag22 = element.ExtraFields.TryGetValue("top", out text);
			if (flag22)
			{
				Margin.Top += ToInt(ParseLength(text));
				Gravity = DWAlignment.TopLeft;
			}
		}

        public DWPadding Margin
        {
            get => margin;
            set => margin = value;
        }

        public AMSize MinSize
        {
            get => minSize;
            set => minSize = value;
        }

        public AMSize MaxSize
        {
            get => maxSize;
            set => maxSize = value;
        }

        public DWAlignment Gravity
        {
            get => gravity;
            set => gravity = value;
        }

        public float Border
        {
            get => border;
            set => border = value;
        }

        public string BorderColor
        {
            get => borderColor;
            set => borderColor = value;
        }

        public DWAlignment ContentAlignment
        {
            get => contentAlignment;
            set => contentAlignment = value;
        }

        public AMSize Size
        {
            get => size;
            set => size = value;
        }

        public ZIL WidthMode
        {
            get => widthMode;
            set => widthMode = value;
        }

        public ZIL HeightMode
        {
            get => heightMode;
            set => heightMode = value;
        }

        /// <summary>
        /// Missing keys leave that dimension at its AMSize.Empty value. Lengths are truncated to
        /// int, and the height step keeps the width already parsed.
        /// </summary>
        private AMSize ParseSize(QML element, string widthKey, string heightKey)
		{
			AMSize a = AMSize.Empty;
			string text;
			bool flag = element.ExtraFields.TryGetValue(widthKey, out text);
			if (flag)
			{
				a = new AMSize((int)ParseLength(text), 0f);
			}
			flag = element.ExtraFields.TryGetValue(heightKey, out text);
			if (flag)
			{
				a = new AMSize(a.Width, (int)ParseLength(text));
			}
			return a;
		}

		private int ToInt(float value)
		{
			return (int)value;
		}

		/// <summary>
		/// Keywords are matched case-insensitively, so "Fill-Parent" gives Q and "wrap-content"
		/// gives N. Any other text is parsed as a length with a zero reference: "48dp" gives T with
		/// length 48, while "0px", unparsable text or "50%" give length 0 and fall back to N.
		/// </summary>
		private ZIL ParseSizeMode(string value, out float length)
		{
			length = 0f;
			string text = value;
			// A null value is treated as empty so ToLower can be called. It then reaches
			// ParseLength, which returns the zero default.
			if (value == null)
			{
				text = string.Empty;
			}
			string text2 = text.ToLower();
			string text3 = text2;
			if (text3 == "wrap-content")
			{
				return ZIL.N;
			}
			if (text3 == "fill-parent")
			{
				return ZIL.Q;
			}
			length = ParseLength(value, 0f, 0f);
			bool flag = length != 0f;
			if (flag)
			{
				return ZIL.T;
			}
			return ZIL.N;
		}

		/// <summary>
		/// Empty or unparsable text yields 0. The unparsable case also builds a YK message holding
		/// the bad text. Either way the result passes through XM.Z.
		/// </summary>
		private float ParseNumber(string value)
		{
			double num = 0.0;
			bool flag = !string.IsNullOrEmpty(value);
			if (flag)
			{
				double? num2 = BN.aeu(value);
				bool hasValue = num2.HasValue;
				if (hasValue)
				{
					num = num2.Value;
				}
				else
				{
                    YK i = YK.H("<<<Invalid number:{0}>>>", new object[] { value });
				}
			}
			return XM.Z((float)num);
		}

		//parse size to get it in px
		private float ParseLength(string value, float defaultValue = 0f, float reference = 0f)
		{
			if (string.IsNullOrEmpty(value))
			{
				return defaultValue;
			}
			if (value.EndsWith("%", StringComparison.InvariantCultureIgnoreCase))
			{
				return reference * (ParseNumber(value.Substring(0, value.Length - 1)) / 100f);
			}
			if (value.EndsWith("dp", StringComparison.InvariantCultureIgnoreCase) || value.EndsWith("px", StringComparison.InvariantCultureIgnoreCase))
			{
				return ParseNumber(value.Remove(value.Length - 2, 2));
			}
			if (value.EndsWith("dip", StringComparison.InvariantCultureIgnoreCase) || value.EndsWith("dip", StringComparison.InvariantCultureIgnoreCase))
			{
				return ParseNumber(value.Remove(value.Length - 3, 3));
			}

			return ParseNumber(value);
		}

		/// <summary>
		/// Only a height in mode N is pinned. It becomes a fixed height (mode T) of XM.Z(height),
		/// and later calls do nothing because the mode is no longer N.
		/// </summary>
		public void FixHeight(float height)
		{
			if (heightMode == ZIL.N)
			{
				heightMode = ZIL.T;
				Size = new AMSize(Size.Width, (float)XM.Z(height));
			}
		}

		public override string ToString()
		{
			return new StringBuilder().AppendFormat("Margin: {0}", new object[] { Margin }).AppendFormat(", width_type: {0}", new object[] { widthMode }).AppendFormat(", width: {0}", new object[] { Size.Width }).AppendFormat(", height_type: {0}", new object[] { heightMode }).AppendFormat(", height: {0}", new object[] { Size.Height }).ToString();
		}
	}

	/// <summary>
	/// Holds the layout version that selects the rule set in ElementLayout, and a maximum width.
	/// </summary>
	internal sealed class LayoutSettings
    {
        private int version;

        private float maxWidth;

        public LayoutSettings()
        {
            Version = 1;
            MaxWidth = 320f;
        }

        public LayoutSettings(System.Xml.Linq.XElement element)
        {
            // Missing attributes fall back to "0" for version and "320dp" for width before BN.aen
            // converts them. A version read as 0 therefore takes the default branch in
            // ElementLayout, as version 1 does.
            Version = BN.aen(EZL.N(element, "version", "0"));
            MaxWidth = BN.aen(EZL.N(element, "width", "320dp"));
        }

        public int Version
        {
            get => version;
            private set => version = value;
        }

        public float MaxWidth
        {
            get => maxWidth;
            private set => maxWidth = value;
        }

        /// <summary>
        /// Versions 0 to 3 count as known. Versions 2 and 3 have their own branches in
        /// ElementLayout; the rest use its default rules.
        /// </summary>
        public bool IsKnownVersion
        {
            get
            {
                return Version <= 3;
            }
        }
    }

    /// <summary>
    /// Subclasses supply attribute lookup. ChildAlignment and ItemAlignment are filled by
    /// ParseAlignment.
    /// </summary>
    internal abstract class AttributeStyle
	{
		public DWAlignment ChildAlignment;

		public DWAlignment ItemAlignment;

		private LayoutSettings settings;

		protected abstract string GetAttribute(string name);

		public AttributeStyle(LayoutSettings settings)
		{
			Settings = settings;
		}

        public LayoutSettings Settings
        {
            get => settings;
            private set => settings = value;
        }

        public virtual void SetAttribute(string name, string value)
		{
		}

		/// <summary>
		/// A missing attribute becomes an empty string. A value starting with "__" is not returned
		/// as text: it is passed to UNN.I, evaluated with PL(null), and the result is converted by
		/// BN.aeo.
		/// </summary>
		public string GetValue(string name)
		{
			string text = GetAttribute(name);
			bool flag = text == null;
			string result;
			if (flag)
			{
				result = string.Empty;
			}
			else
			{
				bool flag2 = text.StartsWith("__");
                if (flag2)
                {
                    result = BN.aeo(UNN.I(text, QML.XL, null).PL(null));
                }
                else
                {
                    result = text;
                }
			}
			return result;
		}

		public string this[string name]
		{
			get
			{
				return GetAttribute(name);
			}
			set
			{
				SetAttribute(name, value);
			}
		}

		/// <summary>
		/// Returns the first name whose value is not null, so an empty string counts as found. A
		/// call with one string binds to the single-name indexer above, not this one.
		/// </summary>
		public string this[params string[] names]
		{
			get
			{
				foreach (string key in names)
				{
					string text = this[key];
                    if (text != null)
                    {
                        return text;
                    }
				}
				return null;
			}
		}

		/// <summary>
		/// Only versions 1 and below read "texture-mode" and "content-alignment", and
		/// "content-alignment" overrides "texture-mode". "child-alignment" and "item-alignment" are
		/// then read for every version and override the derived values.
		/// </summary>
		protected virtual void ParseAlignment()
		{
			string text;
			bool flag = Settings.Version <= 1;
			if (flag)
			{
				DWAlignment text2 = DWAlignment.Default;
                text = GetAttribute("texture-mode");
                bool flag2 = !string.IsNullOrEmpty(text);
                if (flag2)
                {
                    text2 = TZL.Q(text);
                    bool flag3 = text2 == DWAlignment.ScaleAspectFill || text2 == DWAlignment.ScaleAspectFit;
                    if (flag3)
                    {
                        // Only the two aspect modes are written back as "content-mode". The base
                        // SetAttribute does nothing, so this matters only for a subclass that
                        // overrides it.
                        SetAttribute("content-mode", text2.ToString());
                    }
                }
                text = GetAttribute("content-alignment");
                bool flag4 = !string.IsNullOrEmpty(text);
                if (flag4)
                {
                    text2 = TZL.Q(text);
                }
                bool flag5 = text2 != DWAlignment.Default;
                if (flag5)
                {
                    // A single combined alignment is split in two: TZL.Q's result goes to children
                    // and TZL.N's to items.
                    ChildAlignment = TZL.Q(text2);
                    ItemAlignment = TZL.N(text2);
                }
			}
			text = GetAttribute("child-alignment");
			bool flag6 = !string.IsNullOrEmpty(text);
			if (flag6)
			{
				ChildAlignment = TZL.Q(text);
			}
			text = GetAttribute("item-alignment");
			bool flag7 = !string.IsNullOrEmpty(text);
			if (flag7)
			{
				ItemAlignment = TZL.Q(text);
			}
		}
	}

	internal sealed class LabelStyle : AttributeStyle
	{
        private QML owner;

        private Pelvedor.DWPadding labelMargin;

        private LabelPosition position;

        private DNN valueExpression;

        /// <summary>
        /// Parses the value as an expression and reads the owner's "label-position". An unparsable
        /// or missing position leaves Position at Q, the enum's zero value. Alignments are parsed
        /// last.
        /// </summary>
        public LabelStyle(string value, QML owner) : base(owner.Settings)
		{
			this.owner = owner;
			ValueExpression = UNN.I(value, QML.XL, null);
            LabelPosition result;
            bool flag = Enum.TryParse<LabelPosition>(GetAttribute("position"), true, out result);
            if (flag)
            {
                Position = result;
            }
            ParseAlignment();
		}

        public LabelPosition Position
        {
            get => position;
            private set => position = value;
        }

        public DNN ValueExpression
        {
            get => valueExpression;
            private set => valueExpression = value;
        }

        /// <summary>
        /// Q and J are the positions where TakeMargin takes the top or bottom side of the margin.
        /// </summary>
        public bool IsVertical
        {
            get
            {
                return Position == LabelPosition.Q || Position == LabelPosition.J;
            }
        }

		protected override string GetAttribute(string name)
		{
			// Every lookup goes to the owner with a "label-" prefix, so "position" reads
			// "label-position".
			return owner[string.Format("label-{0}", new object[] { name })];
		}

		/// <summary>
		/// May run once per label. A second call only builds a YK message and leaves both margins
		/// unchanged. Each position moves one side out of the element margin and zeroes that side
		/// on the passed margin; an unknown position leaves labelMargin null.
		/// </summary>
		public void TakeMargin(Pelvedor.DWPadding margin)
		{
			bool flag = labelMargin != null;
			if (flag)
			{
				YK d = YK.V("Invalid behavior!", Array.Empty<object>());
				return;
			}
			switch (Position)
			{
			case LabelPosition.Q:
				labelMargin = new Pelvedor.DWPadding(margin.Top, margin.Right, 0, margin.Left);
				margin.Top = 0;
				return;
			case LabelPosition.J:
				labelMargin = new Pelvedor.DWPadding(0, 0, margin.Bottom, 0);
				margin.Bottom = 0;
				return;
			case LabelPosition.N:
				// Right side spacing is at least 5, so a margin right of 2 gives the label 5,
				// while 9 stays 9.
				labelMargin = new Pelvedor.DWPadding(0, Math.Max(margin.Right, 5), 0, margin.Left);
				margin.Left = 0;
				return;
			case LabelPosition.T:
				labelMargin = new Pelvedor.DWPadding(0, margin.Right, 0, 0);
				margin.Right = 0;
				break;
			default:
				return;
			}
		}

		/// <summary>
		/// Starts from the parameterless layout (width mode Q, height mode N) with zero margin and
		/// centered gravity, then adds whatever TakeMargin assigned to the label.
		/// </summary>
		public ElementLayout CreateLayout(float weight = 1f)
		{
			ElementLayout l = new ElementLayout
			{
				Margin = new Pelvedor.DWPadding(0),
				Gravity = Pelvedor.DWAlignment.Center,
				Weight = weight,
				Border = 0f
			};
			Pelvedor.DWPadding dwpadding = l.Margin.Add(labelMargin);
			l.Margin = dwpadding;
			return l;
		}

		public enum LabelPosition
		{
			Q,
			N,
			T,
			J
		}
	}
}
