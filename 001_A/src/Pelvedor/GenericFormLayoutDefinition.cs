  /*
   * Builds a tree of layout cells from XML and turns each cell into sizing, margin, alignment and
   * weight settings for a linear layout. LayoutDefinition.From and FromNewStyle pass each
   * attribute, and in From each non-cell child element, through SetValue. SetValue either turns
   * the value into an expression or field on the node or stores it in ExtraFields, where GetValue
   * later finds it along with the parent chain and a named template. Once a node's values and
   * children are read, AfterLoaded resolves alignments and, when a label is set, builds the
   * LayoutDefinitionLabel and the node's DWLayoutParam right away. DWLayoutParam applies the rules
   * of the settings version, and the label takes the margin edge on its side for its own
   * parameters.
   */
  using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using MitaDex;
using System.Diagnostics;
using System.Drawing;

using System.Xml;
using Pelvedor.Expressions;


namespace Pelvedor
{
    /// <summary>
    /// Holds how one cell is sized and placed in its parent: a sizing mode per axis, a fixed client
    /// size, min and max size, margin, gravity, weight and border. It is built from a
    /// LayoutDefinition, copied from another instance, or created empty for a label.
    /// </summary>
    class DWLayoutParam
    {
        /// <summary>
        /// The initializer gives static_size, but every constructor here assigns both axes; the
        /// parameterless one uses fill_parent width and wrap_content height.
        /// </summary>
        public SizingType WidthSizing { get; set; } = SizingType.static_size;

        public SizingType HeightSizing { get; set; } = SizingType.static_size;

        public DWPadding Margin { get; set; }
        
        DWAlignment _Gravity;

        /// <summary>
        /// Fixed size in converted units, which only matters on an axis whose sizing is
        /// static_size; the copy constructor clears the other axes.
        /// </summary>
        private AMSize clientSize;
        /// <summary>
        /// Share of spare space along the parent's axis; it stays 1 unless a flex or weight value
        /// is read.
        /// </summary>
        public float Weight  = 1;
        public DWLayoutParam()
            : this(SizingType.fill_parent, SizingType.wrap_content)
        {
        }

        public DWLayoutParam(SizingType width, SizingType height)
        {
            WidthSizing = width;
            HeightSizing = height;
            // Margin starts as a new zero padding object, so later in-place edits touch only this
            // instance's margin.
            Margin = new DWPadding(0);
            Gravity = DWAlignment.TopLeft;
            ContentAlignment = DWAlignment.Default;
        }

        /// <summary>
        /// Reads a pair of optional fields into a size and truncates each to an int; a missing
        /// field leaves that axis 0. For example, only min-height="40" gives width 0 and height
        /// (int)Calculate("40").
        /// </summary>
        private AMSize ReadSize(LayoutDefinition cell, string w, string h)
        {
            AMSize result = AMSize.Empty;

            string value;

            if (cell.ExtraFields.TryGetValue(w, out value))
            {
                result = new AMSize((int)Calculate(value), 0);
            }
            if (cell.ExtraFields.TryGetValue(h, out value))
            {
                result = new AMSize(result.Width, (int)Calculate(value));
            }

            return result;
        }

        /// <summary>
        /// Copies all settings from other, then zeroes the fixed client size on each axis that is
        /// not static_size, so a copy keeps only fixed sizes. For example, a static width with
        /// client width 100 and a wrap_content height with client height 30 gives client size (100,
        /// 0).
        /// </summary>
        public DWLayoutParam(DWLayoutParam other)
        {
            Margin = other.Margin;
            MinSize = other.MinSize;
            MaxSize = other.MaxSize;
            Gravity = other.Gravity;
            ContentAlignment = other.ContentAlignment;
            clientSize = other.clientSize;
            Weight = other.Weight;
            WidthSizing = other.WidthSizing;
            HeightSizing = other.HeightSizing;
            Border = other.Border;
            BorderColor = other.BorderColor;

            
            if (HeightSizing != SizingType.static_size)
            {
                clientSize.Height = 0;
            }

            if (WidthSizing != SizingType.static_size)
            {
                clientSize.Width = 0;
            }
            
        }

        /// <summary>
        /// Derives the parameters from a cell in a fixed order: border, width and height, min and
        /// max size, then the version rules for margin, weight and gravity, then the label margin
        /// split, then the x and y offsets. Values read through the indexer can come from a
        /// template. Width, height, min and max size, gravity and the offsets read ExtraFields
        /// directly, so they come only from the cell itself.
        /// </summary>
        public DWLayoutParam(LayoutDefinition cell)
        {
            WidthSizing = SizingType.fill_parent;
            HeightSizing = SizingType.wrap_content;
            Gravity = DWAlignment.TopLeft;
            ContentAlignment = DWAlignment.Default;

            // Takes the first of border or borderSize that has a value.
            Border = (float)Global.DBDouble(cell["border", "borderSize"]);
            BorderColor = Global.DBString(cell["borderColor"]);

            string value;

            
            // A width that measures 0 falls back to wrap_content with size 0; see GetLayoutSize.
            if (cell.ExtraFields.TryGetValue("width", out value))
            {
                float size;
                WidthSizing = GetLayoutSize(value, out size);
                clientSize = new AMSize(size, 0);
            }

            if (cell.ExtraFields.TryGetValue("height", out value))
            {
                float size;
                HeightSizing = GetLayoutSize(value, out size);
                // Keeps the width found above and replaces only the height.
                clientSize = new AMSize(clientSize.Width, size);
            }

            MinSize = ReadSize(cell, "min-width", "min-height");
            MaxSize = ReadSize(cell, "max-width", "max-height");

            // Children added by From get their own default settings, so they take the default
            // branch as version 1.
            switch (cell.Settings.Version)
            {
                // Version 2 follows a flex model: the parent's align and this cell's flex decide
                // whether the cell stretches along the parent's axis, and any flex child makes the
                // cell stretch along its own axis.
                case 2:
                    if (!string.IsNullOrEmpty(cell["margin"]))
                    {
                        Margin = new DWPadding(cell["margin"]);
                    }
                    else
                    {
                        Margin = DWPadding.Zero;
                    }

                    bool scaleToFill = false;

                    // A parent align of ScaleToFill, which align="stretch" sets, makes the cell
                    // stretch; any other non-default parent align becomes the cell's gravity.
                    if (cell.Parent != null && cell.Parent.Align != DWAlignment.Default)
                    {
                        if (cell.Parent.Align == DWAlignment.ScaleToFill)
                        {
                            scaleToFill = true;
                        }
                        else
                        {
                            Gravity = cell.Parent.Align;
                        }
                    }

                    // A positive flex sets the weight and also forces stretching. For example,
                    // flex="2" gives Weight 2 and fill_parent along the parent's axis unless that
                    // axis has a fixed size.
                    if (cell.Flex > 0)
                    {
                        Weight = cell.Flex;
                        scaleToFill = true;
                    }

                    // Only the axis that matches the parent's direction changes, and a fixed size
                    // on that axis is kept.
                    if (cell.Parent != null)
                    {
                        if (cell.Parent.Orientation == DWLinearLayout.Orientation.horizontal)
                        {
                            if (WidthSizing != SizingType.static_size)
                            {
                                WidthSizing = scaleToFill ? SizingType.fill_parent : SizingType.wrap_content;
                            }
                        }
                        else                //if orientation is vertical
                        {
                            if (HeightSizing != SizingType.static_size)
                            {
                                HeightSizing = scaleToFill ? SizingType.fill_parent : SizingType.wrap_content;
                            }
                        }
                    }

                    // A cell with children sets its own direction's axis again from whether any
                    // child has flex; when that is the parent's axis too, this later rule replaces
                    // the one above.
                    if (cell.Children.Count > 0)
                    {
                        bool containsFlex = cell.Children.Any(i => i.Flex > 0);
                        if (cell.Orientation == DWLinearLayout.Orientation.horizontal)
                        {
                            if (WidthSizing != SizingType.static_size)
                            {
                                WidthSizing = containsFlex ? SizingType.fill_parent : SizingType.wrap_content;
                            }
                        }
                        else                //if orientation is vertical
                        {
                            if (HeightSizing != SizingType.static_size)
                            {
                                HeightSizing = containsFlex ? SizingType.fill_parent : SizingType.wrap_content;
                            }
                        }
                    }
                    break;
                // Version 3 reads margin, flex and gravity directly and has no stretching rules.
                case 3:
                    if (!string.IsNullOrEmpty(cell["margin"]))
                    {
                        Margin = new DWPadding(cell["margin"]);
                    }
                    else
                    {
                        Margin = DWPadding.Zero;
                    }

                    if (cell.Flex > 0)
                    {
                        Weight = cell.Flex;
                    }

                    if (cell.ExtraFields.TryGetValue("gravity", out value))
                    {
                        Gravity = value.AlignmentFromString();
                    }

                    // The last child of a container is pinned to the start of the parent's axis,
                    // left for a horizontal parent and top for a vertical one, and keeps its
                    // gravity on the other axis. The check only matches once the cell is in
                    // Parent.Children, so PinLastChildWithLabel applies the same rule to cells
                    // whose parameters were built earlier.
                    if (cell.Parent != null && string.Equals(cell.Parent.ui, "container") && cell.Parent.Children.LastOrDefault() == cell)        // if it is the last one
                    {
                        if (cell.Parent.Orientation == DWLinearLayout.Orientation.horizontal)
                        {
                            Gravity = SharedUtil.CombineAlignment(DWAlignment.Left, SharedUtil.VerticalAlignment(Gravity));
                        }
                        else
                        {
                            Gravity = SharedUtil.CombineAlignment(SharedUtil.HorizontalAlignment(Gravity), DWAlignment.Top);
                        }
                    }
                    break;
                // Versions 1 and other numbers: margin is used only when padding is null. A
                // padding that is present but empty gives a zero margin.
                default:
                    string padding = cell["padding"] ?? cell["margin"];
                    if (!string.IsNullOrEmpty(padding))
                    {
                        Margin = new DWPadding(padding);
                    }
                    else
                    {
                        Margin = DWPadding.Zero;
                    }

                    double weight;
                    // A weight that can't be parsed leaves the default of 1.
                    if (Validation.TryParseDouble(cell["weight"], out weight))
                    {
                        Weight = (float)weight;
                    }

                    if (cell.ExtraFields.TryGetValue("gravity", out value))
                    {
                        Gravity = value.AlignmentFromString();
                    }

                    // horizontalAlignment and verticalAlignment are combined with the gravity read
                    // so far through SharedUtil.CombineAlignment.
                    if (cell.ExtraFields.TryGetValue("horizontalAlignment", out value))
                    {
                       Gravity =  SharedUtil.CombineAlignment(value.AlignmentFromString(), Gravity);
                    }

                    if (cell.ExtraFields.TryGetValue("verticalAlignment", out value))
                    {
                        Gravity = SharedUtil.CombineAlignment(Gravity, value.AlignmentFromString());
                    }
                    break;
            }

            // The label takes its margin edge before the x and y offsets are added, so the offsets
            // stay entirely on the cell's margin. UpdateControlMargin edits this Margin object in
            // place.
            var label = cell.Label;

            if (label != null)
            {
                label.UpdateControlMargin(Margin);
            }

            // An x or y field is an absolute offset. It is added to the left or top margin,
            // truncated by Pixels, and gravity is forced to TopLeft so the offset counts from that
            // corner; a converted x of 12.7 adds 12.
            if (cell.ExtraFields.TryGetValue("x", out value))
            {
                Margin.Left += Pixels(Calculate(value));
                Gravity = DWAlignment.TopLeft;
            }

            if (cell.ExtraFields.TryGetValue("y", out value))
            {
                Margin.Top += Pixels(Calculate(value));
                Gravity = DWAlignment.TopLeft;
            }

        }


        /// <summary>
        /// Truncates toward zero: 12.7 becomes 12 and -3.5 becomes -3.
        /// </summary>
        private int Pixels(float input)
        {
            return (int)input;
        }

        /// <summary>
        /// The keywords wrap_content and fill_parent match in any case and leave size 0. Anything
        /// else is measured by Calculate, and a non-zero result means static_size. For example,
        /// "100dip" gives static_size with size Theme.ConvertDimension(100), while a value that
        /// measures 0 gives wrap_content.
        /// </summary>
        private  SizingType GetLayoutSize(string value, out float size)
        {
            size = 0;

            // A null value is treated as empty, so ToLower is never called on null.
            string lowerValue = (value ?? string.Empty).ToLower();

            if (lowerValue == "wrap_content")
            {
                return SizingType.wrap_content;
            }
            
            if (lowerValue == "fill_parent")
            {
                return SizingType.fill_parent;
            }

            size = Calculate(value);

            if (size != 0)
            {
                return SizingType.static_size;
            }

            return SizingType.wrap_content;
        }

        /// <summary>
        /// Parses the number with Global.DBDoubleNull. An empty string counts as 0, and an
        /// unreadable one counts as 0 and is logged. Every path ends in Theme.ConvertDimension, so
        /// each size read here is in converted units.
        /// </summary>
        private  float NormalizeNumber(string value)
        {
            double size = 0;

            if (!string.IsNullOrEmpty(value))
            {
                double? d = Global.DBDoubleNull(value);
                if (d.HasValue)
                {
                    size = d.Value;
                }
                else
                {
                    Log.Debug("{0} not normalized", value);
                }
            }

            return Theme.ConvertDimension((float)size);
        }

        /// <summary>
        /// Strips a trailing unit and normalizes the rest, so px, pt, dip and a bare number are
        /// converted the same way. A percentage is taken of parent; every call in this class uses
        /// the default parent of 0, so a percentage gives 0 here. An empty value returns current.
        /// </summary>
        private  float Calculate(string value, float current = 0, float parent = 0)
        {
            if (string.IsNullOrEmpty(value))
            {
                return current;
            }

            if (value.EndsWith("%", StringComparison.OrdinalIgnoreCase))
            {
                return parent * (NormalizeNumber(value.Substring(0, value.Length - 1)) / 100);
            }

            if (value.EndsWith("px", StringComparison.OrdinalIgnoreCase) || value.EndsWith("pt", StringComparison.OrdinalIgnoreCase))
            {
                return NormalizeNumber(value.Remove(value.Length - 2, 2));
            }

            if (value.EndsWith("dip", StringComparison.OrdinalIgnoreCase) || value.EndsWith("dip", StringComparison.OrdinalIgnoreCase))
            {
                return NormalizeNumber(value.Remove(value.Length - 3, 3));
            }

            return NormalizeNumber(value);
        }

        /// <summary>
        /// Gives a wrap_content height a fixed value in converted units and keeps the width;
        /// fill_parent and static heights are left alone.
        /// </summary>
        public  void EnsureDefaultHeight(float height)
        {
            if (HeightSizing == SizingType.wrap_content)
            {
                HeightSizing = SizingType.static_size;
                ClientSize = new AMSize(ClientSize.Width, Theme.ConvertDimension(height));
            }
        }

        public override string ToString()
        {
            return string.Format("Margin: {0} sizing:({1},{2}) clientsize:{3}", Margin, WidthSizing, HeightSizing, ClientSize);
        }

        #region Border support
        public float Border { get; set; }
        public string BorderColor { get; set; }
        #endregion

        #region Content alignment
        /// <summary>
        /// The constructors here set ContentAlignment to Default, and the copy constructor carries
        /// it over.
        /// </summary>
        public DWAlignment ContentAlignment { get; set; }
        #endregion
        /// <summary>
        /// An axis stays 0 when its min or max field is missing.
        /// </summary>
        public AMSize MinSize { get; set; }

        public AMSize MaxSize { get; set; }

        public DWAlignment Gravity {
            get => _Gravity;
            set => _Gravity = value;
        }
        
        public AMSize ClientSize { get => clientSize; set => clientSize = value; }
    }

    /// <summary>
    /// Per-document settings shared by every cell built with them: the format version that picks
    /// DWLayoutParam's rules, and a maximum width.
    /// </summary>
    class LayoutDefinitionSettings
    {
        public int Version { get; private set; }
        public float MaxWidth { get; private set; }

        /// <summary>
        /// Any version up to 3 counts as known, including 0 and negative values.
        /// </summary>
        public bool IsKnownVersion => Version <= 3;

        /// <summary>
        /// Version 1 and width 320, the same values used when the XML attributes are missing.
        /// </summary>
        public LayoutDefinitionSettings()
        {
            Version = 1;
            MaxWidth = 320;
        }

        /// <summary>
        /// Reads the version and width attributes of the root element, with "1" and "320" as the
        /// fallbacks given to GetAttributeValues.
        /// </summary>
        public LayoutDefinitionSettings(XElement xml)
        {
            Version = Global.DBInt(xml.GetAttributeValues("version", "1"));
            MaxWidth = Global.DBInt(xml.GetAttributeValues("width", "320"));
        }
    }

    /// <summary>
    /// Base for anything that reads named values: subclasses supply GetValue, and this class adds
    /// expression evaluation, multi-key lookup and the alignment parsing that runs once loading
    /// ends.
    /// </summary>
    abstract class LayoutDefinitionCell
    {
        /// <summary>
        /// Content alignment per axis, filled in by AfterLoaded.
        /// </summary>
        public DWAlignment HAlign, VAlign;

        public LayoutDefinitionSettings Settings { get; private set; }

        public LayoutDefinitionCell(LayoutDefinitionSettings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Ignores writes by default; LayoutDefinition overrides it to store values.
        /// </summary>
        public virtual void SetValue(string name, string value) { }

        protected abstract string GetValue(string value);

        /// <summary>
        /// Unlike the indexer, this never returns null: a missing value becomes an empty string. A
        /// value that starts with AM: in any case is parsed with the shared command handler,
        /// evaluated with no context, and its result converted by Global.DBString.
        /// </summary>
        public string ReadValue(string name)
        {
            string value = GetValue(name);
            if (value == null)
            {
                return string.Empty;
            }

            if (value.StartsWith("AM:", StringComparison.OrdinalIgnoreCase))
            {
                var expr = Expressions.Parser.Parse(value, LayoutDefinition.CommandHandler);
                string answer = Global.DBString(expr.Evaluate(null));
                return answer;
            }

            return value;
        }

        public string this[string name]
        {
            get { return GetValue(name); }
            set { SetValue(name, value); }
        }

        /// <summary>
        /// Returns the value of the first key that isn't null, so an empty string still wins over
        /// later keys. For example, cell["border", "borderSize"] reads borderSize only when border
        /// is missing.
        /// </summary>
        public string this[params string[] keys]
        {
            get
            {
                foreach (var key in keys)
                {
                    string value = this[key];
                    if (value != null)
                    {
                        return value;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Runs after a node's values are set. For version 1 or lower, the legacy contentalignment
        /// and textalignment fields set both axes, with textalignment taking precedence. After
        /// that, halign and valign override one axis each in every version.
        /// </summary>
        protected virtual void AfterLoaded()
        {
            //support for contentalignment, textalignment and alignment
            string temp;
            if (Settings.Version <= 1)
            {
                //old version loaded
                DWAlignment contentAlignment = DWAlignment.Default;
                temp = GetValue("contentalignment");
                if (!string.IsNullOrEmpty(temp))
                {
                    contentAlignment = SharedUtil.AlignmentFromString(temp);
                    // Aspect-fill and aspect-fit values are also stored under scaleType.
                    if (contentAlignment == DWAlignment.ScaleAspectFill || contentAlignment == DWAlignment.ScaleAspectFit)
                    {
                        SetValue("scaleType", contentAlignment.ToString());
                    }

                }

                temp = GetValue("textalignment");
                if (!string.IsNullOrEmpty(temp))
                {
                    contentAlignment = SharedUtil.AlignmentFromString(temp);

                }

                if (contentAlignment != DWAlignment.Default)
                {
                    HAlign = SharedUtil.HorizontalAlignment(contentAlignment);
                    VAlign = SharedUtil.VerticalAlignment(contentAlignment);
                }

            }

            temp = GetValue("halign");
            if (!string.IsNullOrEmpty(temp))
            {
                HAlign = temp.AlignmentFromString();
            }

            temp = GetValue("valign");
            if (!string.IsNullOrEmpty(temp))
            {
                VAlign = temp.AlignmentFromString();
            }
        }
    }

    /// <summary>
    /// Describes the label attached to a cell: its text expression, its position, and the margin it
    /// takes from the cell. Its own fields live on the owning definition under a label- prefix.
    /// </summary>
    class LayoutDefinitionLabel : LayoutDefinitionCell
    {
        public enum LabelPosition { Top = 0, Left = 1, Right = 2, Bottom = 3 }
        LayoutDefinition definition;
        private DWPadding controlMargin;
        public Expressions.IExpression ValueExpression { get; private set; }
        public LayoutDefinitionLabel.LabelPosition Position { get; private set; }
        public bool OrientationIsVertical => Position == LabelPosition.Top || Position == LabelPosition.Bottom;

        /// <summary>
        /// Reads position as label-position from the owning definition, so template and ../ lookups
        /// apply as well.
        /// </summary>
        protected override string GetValue(string value)
        {
            return definition[string.Format("label-{0}", value)];
        }

        public LayoutDefinitionLabel(string value, LayoutDefinition definition)
            : base(definition.Settings)
        {
            this.definition = definition;
            // The text is the cell's label field, parsed with the shared command handler.
            ValueExpression = Expressions.Parser.Parse(value, LayoutDefinition.CommandHandler);
            LayoutDefinitionLabel.LabelPosition p;
            // Position stays Top (0) when label-position is missing or not a valid name.
            // Enum.TryParse ignores case here and also accepts numbers, so "left" and "1" both
            // give Left.
            if (Enum.TryParse(GetValue("position"), true, out p))
            {
                Position = p;
            }
            // Runs the base alignment parsing against the label- fields, such as label-halign.
            AfterLoaded();
        }

        /// <summary>
        /// Moves the edge of the cell's margin next to the label into controlMargin and sets that
        /// edge to 0 in the object passed in. Only the first call has an effect; later calls leave
        /// both margins unchanged.
        /// </summary>
        public void UpdateControlMargin(DWPadding margin)
        {
            if (controlMargin != null)
                return;

            switch (Position)
            {
                // Top: the control gets the cell's top, right and left values and no bottom, and
                // the cell's top becomes 0.
                case LabelPosition.Top:
                    controlMargin = new DWPadding(margin.Top, margin.Right, 0, margin.Left);
                    margin.Top = 0;
                    break;
                // Bottom and Right move only that one edge.
                case LabelPosition.Bottom:
                    controlMargin = new DWPadding(0, 0, margin.Bottom, 0);
                    margin.Bottom = 0;
                    break;
                // Left: the control gets the cell's left and a right of at least 5, so right 2 and
                // left 7 give 5 and 7; the cell's left becomes 0.
                case LabelPosition.Left:
                    controlMargin = new DWPadding(0, Math.Max(margin.Right, 5), 0, margin.Left);
                    margin.Left = 0;
                    break;
                case LabelPosition.Right:
                    controlMargin = new DWPadding(0, margin.Right, 0, 0);
                    margin.Right = 0;
                    break;
            }
        }

        /// <summary>
        /// Builds new parameters for the label view. The parameterless constructor gives
        /// fill_parent width and wrap_content height; the label is centered, has the given weight
        /// and no border, and adds the margin taken by UpdateControlMargin to a zero margin.
        /// </summary>
        public DWLayoutParam CreateLayoutParam(float flex = 1.0f)
        {
            var param = new DWLayoutParam { Margin = new DWPadding(0), Gravity = DWAlignment.Center, Weight = flex, Border = 0 };
            param.Margin.Add(controlMargin);
            return param;
        }
    }

    /// <summary>
    /// One node of the layout tree: fields in ExtraFields with template and parent fallback, parsed
    /// value and visibility expressions, a label, direction, align and flex, and child nodes and
    /// option bags.
    /// </summary>
    class LayoutDefinition : LayoutDefinitionCell
    {
        #region Commandhandler
        static CommandHandler commandHandler;
        /// <summary>
        /// Created on first access and shared by all definitions; it registers the item template
        /// commands that the expressions here can call.
        /// </summary>
        public static CommandHandler CommandHandler
        {
            get
            {
                if (commandHandler == null)
                {
                    commandHandler = new CommandHandler("ItemTemplateCommandHandler", typeof(PelvedorMethodAttribute));
                    commandHandler.RegisterCommandLibrary(typeof(ItemTemplateCommands));
                }

                return commandHandler;
            }
        }

        #endregion

        public LayoutDefinition Parent { get; set; }
        /// <summary>
        /// Looked up on each access through LayoutManager.Current.Templates by the basedon field;
        /// null when the node has no basedon field of its own.
        /// </summary>
        public LayoutDefinition Template { get { return ExtraFields.ContainsKey("basedon") ? LayoutManager.Current.Templates[this["basedon"]] : null; } }
        public List<LayoutDefinition> Children { get; set; }
        public List<PropertyBag> Options { get; set; }
        /// <summary>
        /// Case-insensitive store for every value that SetValue does not consume itself.
        /// </summary>
        public Dictionary<string, string> ExtraFields { get; set; }

        DWLayoutParam cachedLayoutParam;

        private string _ui;
        /// <summary>
        /// Stored lowercased, with null turned into an empty string, so the checks for "container"
        /// and "list" are exact comparisons.
        /// </summary>
        public string ui { get { return _ui; } set { _ui = (value ?? string.Empty).ToLower(); } }

        
        public bool AddChildViewsRecursive => !string.Equals(_ui, "list");     //do not add child view (recursive) in a list)

        /// <summary>
        /// Built once and then reused; values changed later take effect only after
        /// ClearLayoutParamCache.
        /// </summary>
        public DWLayoutParam LayoutParam
        {
            get 
            {
                if (cachedLayoutParam == null)
                {
                    CreateLayoutParam();    
                }

                return cachedLayoutParam;
            }
        }

        /// <summary>
        /// AfterLoaded calls this early for labelled cells, before the node has been added to its
        /// parent's Children.
        /// </summary>
        public DWLayoutParam CreateLayoutParam()
        {
            if (cachedLayoutParam == null)
            {
                cachedLayoutParam = new DWLayoutParam(this);
            }

            return cachedLayoutParam;
        }

        public bool HasLabel { get { return Label != null; } }
        public LayoutDefinitionLabel Label { get; set; }
        public IExpression ValueExpression;
        public IExpression VisibleExpression;

        /// <summary>
        /// Factor from the parallax field as percent/100; it is 1 when the field is unset.
        /// </summary>
        public float ParallaxScrollSpeed { get; private set; }

        /// <summary>
        /// Set from the align field, with ScaleToFill for stretch; children read it under version
        /// 2.
        /// </summary>
        public DWAlignment Align;

        /// <summary>
        /// Stays 0 unless a parseable flex field is set; DWLayoutParam treats only values above 0
        /// as flex.
        /// </summary>
        public float Flex;

        public string Id { get; set; }

        public DWLinearLayout.Orientation Orientation = DWLinearLayout.Orientation.horizontal;
        /// <summary>
        /// Shared by all instances; each new definition takes the next number as its Id, so ids are
        /// "1", "2" and so on in creation order.
        /// </summary>
        static int counter = 0;

        public LayoutDefinition(string basedOn)
            : this()
        {
            // ExtraFields ignores case, so the Template property finds this value under basedon.
            this["basedOn"] = basedOn;
        }

        public LayoutDefinition(LayoutDefinitionSettings settings)
            : base(settings)
        {
            Initialize();
        }

        public LayoutDefinition()
            : base(new LayoutDefinitionSettings())
        {
            Initialize();
        }

        private void Initialize()
        {
            ParallaxScrollSpeed = 1.0f;

            Parent = null;

            ExtraFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Children = new List<LayoutDefinition>();
            Options = new List<PropertyBag>();

            Id = (++counter).ToString();
        }

        /// <summary>
        /// Loads an old-style cell element. A null element returns this unchanged, and any other
        /// element name is logged but still loaded. Attributes are set before children are built,
        /// so a parent's direction and align are already known when a labelled child builds its
        /// parameters.
        /// </summary>
        public LayoutDefinition From(XElement xml)
        {
            if (xml == null)
            {
                return this;
            }

            if (!xml.Name.LocalName.Equals("cell", StringComparison.OrdinalIgnoreCase))
            {
                Log.Warning("Xelement is type {0}, should be cell!", xml.Name);
            }

            // All with a lambda that returns true visits every item.
            xml.Attributes().All(attrib =>
            {
                SetValue(attrib.Name.LocalName, attrib.Value);
                return true;
            });

            xml.Elements().All(node =>
            {
                if (node.Name.LocalName.Equals("cell", StringComparison.OrdinalIgnoreCase))
                {
                    // Each child gets its own default settings object, not this node's Settings.
                    // Parent is set before From, so the child's AfterLoaded can already reach it.
                    Children.Add(new LayoutDefinition { Parent = this }.From(node));
                }
                else
                {
                    SetValue(node.Name.LocalName, node.Value);
                }
                return true;
            });

            // ui is read once all values are in, so it can come from an attribute or from an
            // element.
            ui = this["ui"];

            AfterLoaded();

            return this;
        }

        /// <summary>
        /// Returns null with a warning for a null element or one not named option.
        /// </summary>
        public PropertyBag FromOptionElement(System.Xml.Linq.XElement optionElement)
        {
            if (optionElement == null)
            {
                Log.Warning("Option element should not be null");
                return null;
            }
            if (!String.Equals(optionElement.Name.LocalName, "option", StringComparison.OrdinalIgnoreCase))
            {
                Log.Warning("Element is not a valid option element.");
                return null;
            }

            return FromElement(optionElement);
        }

        private PropertyBag FromElement(XElement element)
        {
            var result = new PropertyBag();

            var attributeList = element.Attributes().ToList();
            if (attributeList.Count > 0)
            {
                foreach (var attribute in attributeList)
                {
                    // Each attribute is parsed and evaluated at load time with no context, so an
                    // option holds plain strings keyed by the attribute's full name.
                    result[attribute.Name.ToString()] = Global.DBString(Pelvedor.Expressions.Parser.Parse(attribute.Value, CommandHandler).Evaluate(null));
                }
            }

            return result;
        }

        /// <summary>
        /// Loads a new-style element whose own name becomes the ui type. Attributes are set first.
        /// Option children become property bags in Options, and every other child element becomes a
        /// child definition that shares this node's Settings, whatever its name.
        /// </summary>
        public LayoutDefinition FromNewStyle(XElement xml)          //new style layout definitions from css and xaml
        {
            if (xml == null)
            {
                return this;
            }            

            ui = xml.Name.LocalName;

            xml.Attributes().All(attrib =>
            {
                SetValue(attrib.Name.LocalName, attrib.Value);
                return true;
            });

            xml.Elements().All(node =>
            {
                if (String.Equals(node.Name.LocalName, "option", StringComparison.OrdinalIgnoreCase))
                {
                    PropertyBag option = FromOptionElement(node);
                    if (option != null)
                    {
                        if (option.ContainsKey("translation"))
                        {
                            TranslateValue t = new TranslateValue(option["translation"]);
                            string translatedValue = t.GetTranslatedValue();
                            if (!string.IsNullOrEmpty(translatedValue))
                            {
                                // Only an existing text or Text key is replaced; an option with
                                // neither key ignores the translation.
                                if (option.ContainsKey("text"))
                                {
                                    option["text"] = translatedValue;
                                }
                                else if (option.ContainsKey("Text"))
                                {
                                    option["Text"] = translatedValue;
                                }
                            }
                        }
                        Options.Add(option);
                    }
                    return true;
                }

                // The child's attributes are evaluated here only to look for
                // translation-placeholder. A non-empty translation is written back as the
                // placeholder attribute before the child is parsed, so the child stores the
                // translated text.
                PropertyBag pb = FromElement(node);
                if (pb.ContainsKey("translation-placeholder"))
                {
                    TranslateValue t = new TranslateValue(pb["translation-placeholder"]);
                    string translatedValue = t.GetTranslatedValue();
                    if (!string.IsNullOrEmpty(translatedValue))
                    {
                        node.SetAttributeValue("placeholder", translatedValue);
                    }
                }

                Children.Add(new LayoutDefinition(Settings) { Parent = this }.FromNewStyle(node));

                return true;
            });

            // Runs after all children are in place and before this node's own AfterLoaded.
            PinLastChildWithLabel();

            AfterLoaded();

            return this;
        }

        // A child with a label builds its layout parameters before it is added to Children, so the
        // version 3 last-child rule is applied here once all children are known.
        private void PinLastChildWithLabel()
        {
            var last = Children.LastOrDefault();
            if (last == null || !last.HasLabel || last.cachedLayoutParam == null || last.Settings.Version != 3 || !string.Equals(ui, "container"))
            {
                return;
            }

            var param = last.cachedLayoutParam;
            // Same adjustment as the version 3 branch of DWLayoutParam, applied in place to the
            // cached object.
            if (Orientation == DWLinearLayout.Orientation.horizontal)
            {
                param.Gravity = SharedUtil.CombineAlignment(DWAlignment.Left, SharedUtil.VerticalAlignment(param.Gravity));
            }
            else
            {
                param.Gravity = SharedUtil.CombineAlignment(SharedUtil.HorizontalAlignment(param.Gravity), DWAlignment.Top);
            }
        }

        /// <summary>
        /// Depth-first search in document order that checks this node first; returns the first
        /// match or null.
        /// </summary>
        internal LayoutDefinition Find(string id)
        {
            if (Id == id)
            {
                return this;
            }

            LayoutDefinition result = null;

            foreach (LayoutDefinition item in Children)
            {
                if ((result = item.Find(id)) != null)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Base alignment parsing runs first; a label is then built only when the label field is
        /// non-empty.
        /// </summary>
        protected override void AfterLoaded()
        {
            base.AfterLoaded();

            string value = GetValue("label");
            if (!string.IsNullOrEmpty(value))
            {
                Label = new LayoutDefinitionLabel(value, this);
                CreateLayoutParam();            //we do it sooner than normally, because layoutparam initialisation removes some properties we needed for label.
            }
        }

        /// <summary>
        /// Resolves a name in this order. A ../ prefix asks the parent with the rest of the name,
        /// so ../../x climbs two levels and a missing parent gives null. Next come this node's
        /// ExtraFields, then the template's value, which can follow the template's own template.
        /// </summary>
        protected override string GetValue(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (name.StartsWith("../", StringComparison.OrdinalIgnoreCase))
            {
                if (Parent == null)
                {
                    return null;
                }

                return Parent[name.Substring("../".Length)];
            }

            if (ExtraFields.ContainsKey(name))
            {
                return ExtraFields[name];
            }

            if (Template != null)
            {
                return Template[name];
            }

            return null;
        }

        /// <summary>
        /// Maps palette names used as values of color fields to theme color keys. For example,
        /// textColor="Title" is stored as HeaderTextColor; the lookup ignores case, and other
        /// values pass through unchanged.
        /// </summary>
        internal static Dictionary<string, string> ColorMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{ 
			{ "Body", "TextColor" },
			{ "Title", "HeaderTextColor" },
			{ "Support", "ThirdTextColor" },
			{ "BodyColor", "TextColor" },           
			{ "TitleColor", "HeaderTextColor" },   
			{ "SupportColor", "ThirdTextColor" },   
			{ "InputTextColor", "TextEntryColor" },
			{ "BackgroundColor", "BackgroundColor" },
			{ "SeperatorColor", "CellSeperatorColor" },
			{ "IconColor", "IconColor" },
			{ "IconSelectedColor", "IconSelectedColor" },
			{ "ButtonColor", "ControlBackgroundColor" },
			{ "ButtonSelectedColor", "SelectionColor" },
			{ "ButtonTextColor", "ControlTextColor" },
			{ "ButtonTextSelectedColor", "SelectionTextColor" },
			{ "ListBackgroundEvenColor", "CellBackgroundColor" },
			{ "ListBackgroundOddColor", "CellAlternatingBackgroundColor" },
		};

        /// <summary>
        /// For names that contain color, only the value is remapped before it is stored. Other
        /// recognised names become fields or expressions and are not kept in ExtraFields, so the
        /// indexer does not see them. Everything else is stored.
        /// </summary>
        public override void SetValue(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                Log.Info("Empty name in layoutcell.");
                return;
            }
            string mappedValue;

            if (name.IndexOf("color", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                if (ColorMap.TryGetValue(value, out mappedValue))
                {
                    value = mappedValue;
                }
            }
            else
            {
                // field and data-field become a value bound to that data field; field="name"
                // becomes value {data:name}.
                if (name.Equals("data-field", StringComparison.OrdinalIgnoreCase) || name.Equals("field", StringComparison.OrdinalIgnoreCase))
                {
                    name = "value";
                    value = string.Format("{{data:{0}}}", value);
                }
                if (name.Equals("value", StringComparison.OrdinalIgnoreCase))
                {
                    // If a translation came first, a later value becomes its default instead of
                    // replacing it; a translation that comes after a value wraps that value as its
                    // default. Either order gives a TranslateValue with the value as fallback.
                    if (ValueExpression is TranslateValue)
                    {
                        (ValueExpression as TranslateValue).DefaultValue =  Expressions.Parser.Parse(value, CommandHandler);
                    }
                    else
                    {
                        ValueExpression = Expressions.Parser.Parse(value, CommandHandler);
                    }
                    return;
                }
                if (name.Equals("translation", StringComparison.OrdinalIgnoreCase))
                {
                    ValueExpression = new TranslateValue(value) {DefaultValue = ValueExpression} ;
                    return;
                }
                if (name.Equals("text", StringComparison.OrdinalIgnoreCase))
                {
                    // text applies only when no value, field or translation came before it; a
                    // later value or field replaces it.
                    if (ValueExpression == null)
                    {
                        ValueExpression = Expressions.Parser.Parse(value, CommandHandler);
                    }
                    return;
                }

                if (name.Equals("visible", StringComparison.OrdinalIgnoreCase))
                {
                    VisibleExpression = Expressions.Parser.Parse(value, CommandHandler);
                    return;
                }

                if (name.Equals("direction", StringComparison.OrdinalIgnoreCase))
                {
                    // Any value starting with V, in any case, means vertical; anything else,
                    // including null, means horizontal.
                    Orientation = (value ?? string.Empty).StartsWith("V", StringComparison.OrdinalIgnoreCase) ?
                        DWLinearLayout.Orientation.vertical : DWLinearLayout.Orientation.horizontal;
                    return;
                }

                if (name.Equals("align", StringComparison.OrdinalIgnoreCase))
                {
                    Align = string.Equals(value, "stretch", StringComparison.OrdinalIgnoreCase) ? DWAlignment.ScaleToFill : SharedUtil.AlignmentFromString(value);
                    return;
                }
                if (name.Equals("flex", StringComparison.OrdinalIgnoreCase))
                {
                    double flex;
                    if (Validation.TryParseDouble(value, out flex))
                    {
                        Flex = (float)flex;
                    }
                    return;
                }                
                if (name.Equals("parallax", StringComparison.OrdinalIgnoreCase))
                {
                    // Parsed as an integer percentage with 100 passed as the default, so "50"
                    // gives 0.5.
                    ParallaxScrollSpeed = Validation.TryParsIntDefault(value, 100) / 100.0f;
                    return;
                }

            }

            // Without a template, or for basedOn itself, values are stored as given and null
            // removes the field. With a template, a value equal to the template's or null removes
            // any override so the template's value shows through, and any other value overrides
            // it.
            if (name.Equals("basedOn", StringComparison.OrdinalIgnoreCase) || Template == null)
            {
                if (value != null)
                {
                    if (ExtraFields.ContainsKey(name))
                    {
                        ExtraFields[name] = value;
                    }
                    else
                    {
                        ExtraFields.Add(name, value);
                    }
                }
                else
                {
                    ExtraFields.Remove(name);
                }
            }
            else
            {
                string templateValue = Template[name];

                if (value == templateValue || value == null)
                {
                    if (ExtraFields.ContainsKey(name))
                    {
                        ExtraFields.Remove(name);
                    }
                }
                else
                {
                    if (ExtraFields.ContainsKey(name))
                    {
                        ExtraFields[name] = value;
                    }
                    else
                    {
                        ExtraFields.Add(name, value);
                    }
                }
            }
        }

        internal void ClearLayoutParamCache()
        {
            cachedLayoutParam = null;
        }

        /// <summary>
        /// Walks the whole subtree, children first, and detaches the application item and data
        /// object from each value or visibility expression that is a TextTemplate, so no expression
        /// keeps the last item's data.
        /// </summary>
        internal void ResetAppItemContext()
        {
            foreach (var childDef in Children)
            {
                childDef.ResetAppItemContext();
            }
            if (ValueExpression is TextTemplate)
            {
                (ValueExpression as TextTemplate).ApplicationItem = null;
                (ValueExpression as TextTemplate).DataObject = null;
            }
            if (VisibleExpression is TextTemplate)
            {
                (VisibleExpression as TextTemplate).ApplicationItem = null;
                (VisibleExpression as TextTemplate).DataObject = null;
            }
        }

        /// <summary>
        /// Renames data fields in template text pair by pair, ignoring case: field="old" becomes
        /// field="new" and {data:old} becomes {data:new}. Empty or null input is returned as it is.
        /// </summary>
        internal static string ReplaceFieldsInTemplate(string input, string[] oldFields, string[] newFields, bool replaceNames = false)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            Arg.NotNull("oldFields", oldFields);
            Arg.NotNull("newFields", newFields);

            // The two arrays are matched by index, so their lengths must be equal.
            if (oldFields.Length != newFields.Length)
            {
                throw new InvalidOperationException("lengths don't match");
            }

            for (int i = 0; i < oldFields.Length; i++)
            {
                input = Regex.Replace(input, string.Format("field=\"{0}\"", oldFields[i]), string.Format("field=\"{0}\"", newFields[i]), RegexOptions.IgnoreCase);
                input = Regex.Replace(input, string.Format("{{data:{0}}}", oldFields[i]), string.Format("{{data:{0}}}", newFields[i]), RegexOptions.IgnoreCase);
                // With replaceNames, name="old at the start of a name value becomes field="new.
                // The match has no closing quote, so the rest of the value stays; name="city" with
                // old city and new town gives field="town".
                if (replaceNames)
                {
                    input = Regex.Replace(input, string.Format("name=\"{0}", oldFields[i]), string.Format("field=\"{0}", newFields[i]), RegexOptions.IgnoreCase);     //only in templates!
                }
            }

            return input;
        }
    }
}
