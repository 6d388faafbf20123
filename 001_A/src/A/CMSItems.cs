/*
 * Builds a tree of CMS items from XML, from either "cms-item" markup or layout markup whose
 * element names become item types. Each item keeps its settings as case-insensitive string fields.
 * Lookups fall back to the parent for "parent." keys and otherwise to an administration item.
 * Writes route background, zoom and parallax keys into typed fields. A "label" setting creates a
 * label that takes one side of the item's padding. A command library supplies functions to the
 * shared ExpressionParser, a listener re-filters list items when list content arrives, and a SOAP
 * extension buffers request and response bodies so they pass through BYY on their way.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Pelvedor;

    /// <summary>
    /// Holds a label's text expression, its position and the padding it takes over from its item;
    /// every setting it reads comes from the owning item's "label-" prefixed fields.
    /// </summary>
    internal sealed class CmsItemLabel : VYY
    {
        /// <summary>
        /// Owning item; the V override below reads settings from it, so it must be set before any
        /// lookup.
        /// </summary>
        private CmsItem item;

        /// <summary>
        /// Null until ApplyPadding runs with a defined position; once set, later ApplyPadding calls
        /// only log and return.
        /// </summary>
        private Pelvedor.DWPadding padding;

        /// <summary>
        /// Stays at LabelPosition.V, the enum's zero value, when "label-position" is missing or
        /// does not parse.
        /// </summary>
        private CmsItemLabel.LabelPosition position;

        private LQY valueExpression;

        /// <summary>
        /// The item must be non-null because the base constructor reads item.Settings; the label
        /// text is parsed with the same shared parser the item uses.
        /// </summary>
        public CmsItemLabel(string text, CmsItem item) : base(item.Settings)
        {
            this.item = item;
            ValueExpression = BFY.V(text, CmsItem.ExpressionParser);

            CmsItemLabel.LabelPosition parsedPosition;
            // Parsing ignores case, so "x" gives X; Enum.TryParse also accepts numeric strings, so
            // "3" gives X and an undefined number such as "7" gives a value that ApplyPadding's
            // default branch ignores.
            if (Enum.TryParse<CmsItemLabel.LabelPosition>(this.V("position"), true, out parsedPosition))
            {
                Position = parsedPosition;
            }

            // Runs after this.item is assigned; V dereferences item, so any lookup made here needs
            // that link already in place.
            H();
        }

        public CmsItemLabel.LabelPosition Position
        {
            get
            {
                return position;
            }

            private set
            {
                position = value;
            }
        }

        public LQY ValueExpression
        {
            get
            {
                return valueExpression;
            }

            private set
            {
                valueExpression = value;
            }
        }

        /// <summary>
        /// True for V and X, whose ApplyPadding cases take the item's top or bottom padding; Y and
        /// H take the left or right side instead.
        /// </summary>
        public bool IsVertical
        {
            get
            {
                return this.Position == LabelPosition.V || this.Position == LabelPosition.X;
            }
        }

        /// <summary>
        /// Example: key "position" becomes item["label-position"].
        /// </summary>
        protected override string V(string key)
        {
            return this.item[string.Format("label-{0}", key)];
        }

        /// <summary>
        /// Moves one side of the item's padding onto the label and zeroes that side on itemPadding
        /// itself, so the caller's object is changed in place. Call it before
        /// CreateLayoutParameters, or the label margin stays at zero.
        /// </summary>
        public void ApplyPadding(Pelvedor.DWPadding itemPadding)
        {
            // A second call leaves both the label padding and itemPadding as they are, so the same
            // side is never taken twice.
            if (this.padding != null)
            {
                MSY.X("Label is already padded", new object[0]);
                return;
            }

            switch (this.Position)
            {
                case LabelPosition.V:
                    // Takes the top side but also copies the item's right and left onto the label;
                    // only the item's Top is zeroed, so the right and left stay on both.
                    this.padding = new Pelvedor.DWPadding(itemPadding.Top, itemPadding.Right, 0, itemPadding.Left);
                    itemPadding.Top = 0;
                    break;
                case CmsItemLabel.LabelPosition.X:
                    // Takes only the bottom side.
                    this.padding = new Pelvedor.DWPadding(0, 0, itemPadding.Bottom, 0);
                    itemPadding.Bottom = 0;
                    break;
                case CmsItemLabel.LabelPosition.Y:
                    // The label's right side is at least 5: an item Right of 2 gives 5 and a Right
                    // of 8 gives 8. Only the item's Left is zeroed.
                    this.padding = new Pelvedor.DWPadding(0, Math.Max(itemPadding.Right, 5), 0, itemPadding.Left);
                    itemPadding.Left = 0;
                    break;
                case CmsItemLabel.LabelPosition.H:
                    // Takes only the right side.
                    this.padding = new Pelvedor.DWPadding(0, itemPadding.Right, 0, 0);
                    itemPadding.Right = 0;
                    break;
                default:
                    // Undefined positions leave padding null, so a later call can still apply
                    // padding.
                    return;
            }
        }

        /// <summary>
        /// The margin starts at zero padding and adds whatever ApplyPadding stored; weight defaults
        /// to 1.0f and is passed through unchanged.
        /// </summary>
        public EAY CreateLayoutParameters(float weight = 1.0f)
        {
            EAY e = new EAY
                      {
                            Margin = new Pelvedor.DWPadding(0),
                            Gravity = DWAlignment.Center,
                            fyg = weight,
                            Border = 0,
                      };

            DWPadding paddingToApply = e.Margin.Add(this.padding);
            e.Margin = paddingToApply;

            return e;
        }

        /// <summary>
        /// Enum.TryParse maps the strings "0" to "3" onto these members; V is the default when no
        /// position is set.
        /// </summary>
        public enum LabelPosition : int
        {
            V = 0, 
            Y = 1, 
            H = 2, 
            X = 3, 
        }
    }

    /// <summary>
    /// Node of the item tree. Settings live in ExtraFields and are read through V, with fallbacks
    /// to the parent and the administration item. They are written through Y, which diverts
    /// background, zoom and parallax keys into typed fields.
    /// </summary>
    internal sealed class CmsItem : VYY
    {
        /// <summary>
        /// Used by Y only when the property name contains "ios"; lookups ignore case, so name
        /// "ios-class" with value "Label" stores "UILabel", and unknown values are kept as given.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, string> IosClassNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                        { "view", "UIView" }, 
                        { "control", "UIView" }, 
                        { "element", "UIView" }, 
                        { "scroll", "UIScrollView" }, 
                        { "text", "UILabel" }, 
                        { "label", "UILabel" }, 
                        { "image", "UIImageView" }, 
                        { "button", "UIButton" }, 
                        { "link", "UIButton" }, 
                        { "text-area", "UITextView" }, 
                        { "radiobutton", "RadioButton" },
                        { "dropdown", "CSDropdown" },
                        { "gallery", "ASLGalleryScrollView" },
                        { "video", "ASLXDPAudioVideoControl" },
                        { "map", "ASLMapView" },
                        { "maps", "ASLMapView" },
                        { "navigationbar", "ASLNavigationBar" },
                        { "tabbar", "ASLTabBar" },
                };

        /// <summary>
        /// Shared by all items and incremented in Initialize, so the first item created gets Id
        /// "1", the second "2", and so on.
        /// </summary>
        private static int nextId = 0;
        /// <summary>
        /// Created on the first read of ExpressionParser and then shared by every item and label.
        /// </summary>
        private static Pelvedor.YWY expressionParser;

        /// <summary>
        /// Built on demand from this item and cached; ResetLayoutParameters drops it so the next
        /// read builds a fresh one.
        /// </summary>
        private EAY layoutParameters;

        private string itemType;
        private CmsItemLabel label;

        private CmsItem parent;

        private List<CmsItem> children;

        private List<Pelvedor.BSY> options;

        private Dictionary<string, string> extraFields;
        private float parallaxScrollSpeed;

        /// <summary>
        /// Compared by FindById; the public setter can replace the generated value.
        /// </summary>
        private string id;

        /// <summary>
        /// Set by Y from "background", "image", "background-image", "background-default" or
        /// "background-effect"; it may be an IFY that wraps an earlier background as its
        /// DefaultValue.
        /// </summary>
        public LQY Background;

        public LQY BackgroundColor;

        public Pelvedor.DF.BF BackgroundScale;

        public Pelvedor.DWAlignment BackgroundAlignment;

        /// <summary>
        /// Changed only when a "zoom" value parses through UPY.V; otherwise it keeps its current
        /// value.
        /// </summary>
        public float Zoom;

        /// <summary>
        /// Chains through the parameterless constructor, so Initialize has created ExtraFields
        /// before the display name is written.
        /// </summary>
        public CmsItem(string displayName) : this()
        {
            this["display-name"] = displayName;
        }

        /// <summary>
        /// Sets BackgroundScale before Initialize; the parameterless constructors leave it at its
        /// default value.
        /// </summary>
        public CmsItem(Pelvedor.OAY settings) : base(settings)
        {
            this.BackgroundScale = Pelvedor.DF.BF.Y;
            this.Initialize();
        }

        public CmsItem() : base(new Pelvedor.OAY())
        {
            this.Initialize();
        }

        /// <summary>
        /// The regex passed in matches a whole value of the form translate(...), with optional
        /// surrounding spaces, in three groups; CmsCommandLibrary is passed to X after
        /// construction.
        /// </summary>
        public static Pelvedor.YWY ExpressionParser
        {
            get
            {
                if (expressionParser == null)
                {
                    expressionParser = new Pelvedor.YWY("^(\\s*translate\\()(.*)(\\)\\s*)$", typeof(DBA));
                    expressionParser.X(typeof(CmsCommandLibrary));
                }

                return expressionParser;
            }
        }

        public CmsItem Parent
        {
            get
            {
                return this.parent;
            }

            set
            {
                this.parent = value;
            }
        }

        /// <summary>
        /// Checks ExtraFields directly instead of going through V, because V itself falls back to
        /// Administration and would recurse. Without a local "administration" field the result is
        /// null; otherwise the field's value is used as a key into DQ.ek.V.
        /// </summary>
        public CmsItem Administration
        {
            get
            {
                if (!this.ExtraFields.ContainsKey("administration"))
                {
                    return null;
                }

                return DQ.ek.V[this["administration"]];
            }
        }

        public List<CmsItem> Children
        {
            get
            {
                return this.children;
            }

            set
            {
                this.children = value;
            }
        }

        public List<BSY> Options
        {
            get
            {
                return this.options;
            }

            set
            {
                this.options = value;
            }
        }

        public Dictionary<string, string> ExtraFields
        {
            get
            {
                return this.extraFields;
            }

            set
            {
                this.extraFields = value;
            }
        }

        /// <summary>
        /// Stored lowercase, with null turned into an empty string, so LoadLayout on a "Button"
        /// element stores "button".
        /// </summary>
        public string ItemType
        {
            get
            {
                return this.itemType;
            }

            set
            {
                this.itemType = (value ?? string.Empty).ToLower();
            }
        }

        /// <summary>
        /// Because the setter lowercases, "XML" in any case counts as xml; an item whose type was
        /// never set is reported as not xml.
        /// </summary>
        public bool IsNotXml
        {
            get
            {
                return !string.Equals(this.itemType, "xml");
            }
        }

        /// <summary>
        /// Builds through EnsureLayoutParameters when nothing is cached, so both return the same
        /// cached object.
        /// </summary>
        public EAY LayoutParameters
        {
            get
            {
                if (this.layoutParameters == null)
                {
                    EAY vr = this.EnsureLayoutParameters();
                }

                return this.layoutParameters;
            }
        }

        public EAY EnsureLayoutParameters()
        {
            if (this.layoutParameters == null)
            {
                this.layoutParameters = new EAY(this);
            }

            return this.layoutParameters;
        }

        public bool HasLabel
        {
            get
            {
                return this.Label != null;
            }
        }

        public CmsItemLabel Label
        {
            get
            {
                return this.label;
            }

            set
            {
                this.label = value;
            }
        }

        /// <summary>
        /// 1 after Initialize; "parallax-scroll" sets it as a percentage divided by 100, so "50"
        /// gives 0.5.
        /// </summary>
        public float ParallaxScrollSpeed
        {
            get
            {
                return this.parallaxScrollSpeed;
            }

            private set
            {
                this.parallaxScrollSpeed = value;
            }
        }

        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Runs from every constructor and must precede any write through Y, since Y stores into
        /// ExtraFields; for example, the third item created gets Id "3".
        /// </summary>
        private void Initialize()
        {
            ParallaxScrollSpeed = 1;
            this.Parent = null;
            this.ExtraFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            this.Children = new List<CmsItem>();
            this.Options = new List<BSY>();
            this.Id = (++nextId).ToString();
        }

        /// <summary>
        /// Applies all attributes, then all child elements, then reads ItemType from the "type"
        /// field and runs H, so the label and type see the final settings. A root with another name
        /// is only logged and still loaded.
        /// </summary>
        public CmsItem LoadCmsItem(System.Xml.Linq.XElement element)
        {
            if (element == null)
            {
                return this;
            }

            if (!element.Name.LocalName.Equals("cms-item", StringComparison.OrdinalIgnoreCase))
            {
                MSY.Y("expected 'cms-item' element but found '{0}' instead", element.Name);
            }

            // The callbacks always return true, so All visits every attribute and element; the
            // results are discarded.
            bool vr = element.Attributes().All(this.ApplyCmsAttribute);
            bool vr2 = element.Elements().All(this.ApplyCmsElement);
            // Read after all fields are applied, because "type" may come from either an attribute
            // or a child element.
            this.ItemType = this["type"];
            this.H();

            return this;
        }

        /// <summary>
        /// Each attribute value is parsed with the shared parser, evaluated with V(null), turned to
        /// text by BAY.jtz and stored under the attribute name. A null element or one not named
        /// "option" (in any case) yields null after a log entry.
        /// </summary>
        public Pelvedor.BSY ParseOption(System.Xml.Linq.XElement element)
        {
            if (element == null)
            {
                MSY.Y("Argument 'element' is null", new object[0]);
                return null;
            }

            if (!string.Equals(element.Name.LocalName, "option", StringComparison.OrdinalIgnoreCase))
            {
                MSY.Y("expected 'option' element but found '{0}' instead", new object[0]);
                return null;
            }

            BSY option = new BSY();
            var attrs = element.Attributes().ToList();
            if (attrs.Count > 0)
            {
                foreach (var attr in attrs)
                {
                    // Appending string.Empty yields the XName's string form, which for a
                    // namespaced attribute is "{namespace}local" rather than just the local name.
                    option[attr.Name + string.Empty] = BAY.jtz(BFY.V(attr.Value, CmsItem.ExpressionParser).V(null));
                }
            }

            return option;
        }

        /// <summary>
        /// The element name becomes ItemType and attributes go through Y. "option" children are
        /// added to Options, and every other child becomes a child item that shares this item's
        /// Settings. A null element returns the item unchanged.
        /// </summary>
        public CmsItem LoadLayout(System.Xml.Linq.XElement element)
        {
            if (element == null)
            {
                return this;
            }

            if (element == null)
            {
                return this;
            }

            this.ItemType = element.Name.LocalName;
            bool vr = element.Attributes().All(this.ApplyLayoutAttribute);
            bool vr2 = element.Elements().All(this.ApplyLayoutElement);
            this.H();

            return this;
        }

        /// <summary>
        /// Depth-first, parent before children, stopping at the first match; the result is null
        /// when no item in this subtree has the Id.
        /// </summary>
        internal CmsItem FindById(string itemId)
        {
            var currentItem = this;
            if (Id == itemId)
            {
                return currentItem;
            }

            CmsItem result = null;
            foreach (var child in this.Children)
            {
                if ((result = child.FindById(itemId)) != null)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// After the base step, a non-empty "label" setting builds a new label that replaces any
        /// earlier one and makes sure layout parameters exist; an empty setting leaves an existing
        /// Label untouched.
        /// </summary>
        protected override void H()
        {
            base.H();

            string text = this.V("label");
            if (!string.IsNullOrEmpty(text))
            {
                Label = new CmsItemLabel(text, this);
                EAY vr = EnsureLayoutParameters();
            }
        }

        /// <summary>
        /// Resolution order: a null or empty key gives null, a "parent." key is read from the
        /// parent, then local fields are checked (ignoring case), then the administration item, and
        /// otherwise the result is null.
        /// </summary>
        protected override string V(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            // Example: "parent.color" reads Parent["color"], and null is returned when there is no
            // parent; the prefix test is case-sensitive, so "Parent.color" is looked up as an
            // ordinary key.
            if (key.StartsWith("parent."))
            {
                if (this.Parent == null)
                {
                    return null;
                }

                return this.Parent[key.Substring("parent.".Length)];
            }

            if (this.ExtraFields.ContainsKey(key))
            {
                return this.ExtraFields[key];
            }

            if (this.Administration != null)
            {
                return this.Administration[key];
            }

            return null;
        }

        /// <summary>
        /// Names containing "ios" get only the class-name substitution and then go to field
        /// storage. Background, zoom and parallax keys set typed fields and return without touching
        /// ExtraFields. Every other name is stored under the administration rules below.
        /// </summary>
        public override void Y(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                MSY.V("Argument null or empty 'propName'", new object[0]);
                return;
            }

            string text;
            // Matches "ios" anywhere in the name, in any case; TryGetValue throws
            // ArgumentNullException when value is null.
            if (name.IndexOf("ios", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Convert iOs class names to Andriod
                bool isIosClassNamesFound = IosClassNames.TryGetValue(value, out text);
                if (isIosClassNamesFound)
                {
                    value = text;
                }
            }
            else
            {
                // Example: name "image" with value "logo.png" becomes name "background" with value
                // "url(logo.png)" and then goes through the background branch below.
                if (name.Equals("image", StringComparison.OrdinalIgnoreCase) || name.Equals("background-image", StringComparison.OrdinalIgnoreCase))
                {
                    name = "background";
                    value = string.Format("url({0})", value);
                }

                if (name.Equals("background", StringComparison.OrdinalIgnoreCase))
                {
                    // After "background-effect" has installed an IFY, a later plain background
                    // only replaces that effect's default and keeps the effect.
                    if (this.Background is Pelvedor.IFY)
                    {
                        (this.Background as Pelvedor.IFY).DefaultValue = BFY.V(value, CmsItem.ExpressionParser);
                        return;
                    }

                    this.Background = BFY.V(value, CmsItem.ExpressionParser);
                    return;
                }

                if (name.Equals("background-effect", StringComparison.OrdinalIgnoreCase))
                {
                    // Wraps the current Background, so the order of keys matters: a background set
                    // before the effect becomes its default, and one set after it updates that
                    // default through the branch above.
                    this.Background = new Pelvedor.IFY(value) { DefaultValue = this.Background };
                    return;
                }

                if (name.Equals("background-default", StringComparison.OrdinalIgnoreCase))
                {
                    // Applies only when no background has been set yet, so it never overrides an
                    // explicit one.
                    if (this.Background == null)
                    {
                        this.Background = BFY.V(value, CmsItem.ExpressionParser);
                    }

                    return;
                }

                if (name.Equals("background-color", StringComparison.OrdinalIgnoreCase))
                {
                    this.BackgroundColor = BFY.V(value, CmsItem.ExpressionParser);
                    return;
                }

                if (name.Equals("background-scale", StringComparison.OrdinalIgnoreCase))
                {
                    // Any value starting with "fill", in any case, selects DF.BF.V; anything else,
                    // including null, selects DF.BF.Y.
                    this.BackgroundScale = (value ?? string.Empty).StartsWith("fill", StringComparison.OrdinalIgnoreCase) 
                        ? DF.BF.V 
                        : DF.BF.Y;
                    return;
                }

                if (name.Equals("background-align", StringComparison.OrdinalIgnoreCase))
                {
                    // "auto" in any case maps to ScaleToFill; every other value is converted by
                    // BTY.V.
                    if (value.Equals("auto", StringComparison.OrdinalIgnoreCase))
                    {
                        this.BackgroundAlignment = DWAlignment.ScaleToFill;
                    }
                    else
                    {
                        this.BackgroundAlignment = BTY.V(value);
                    }

                    return;
                }

                if (name.Equals("zoom", StringComparison.OrdinalIgnoreCase))
                {
                    double vr;
                    // A value that UPY.V cannot parse leaves Zoom unchanged.
                    if (UPY.V(value, out vr))
                    {
                        this.Zoom = (float)vr;
                    }

                    return;
                }

                if (name.Equals("parallax-scroll", StringComparison.OrdinalIgnoreCase))
                {
                    // The number is read as a percentage: 50 gives 0.5 and 100 gives 1, the
                    // Initialize default.
                    this.ParallaxScrollSpeed = (float)UPY.V(value, 100) / 100;
                    return;
                }
            }

            // Without an administration item, and always for "display-name", the value is stored
            // locally and a null value removes the local entry.
            if (name.Equals("display-name", StringComparison.OrdinalIgnoreCase) || this.Administration == null)
            {
                if (value != null)
                {
                    if (this.ExtraFields.ContainsKey(name))
                    {
                        this.ExtraFields[name] = value;
                    }
                    else
                    {
                        this.ExtraFields.Add(name, value);
                    }
                }
                else
                {
                    bool vr = this.ExtraFields.Remove(name);
                }

                return;
            }

            // With an administration item, local fields only hold overrides. If admin "color" is
            // "red", setting "red" or null removes the local entry so V falls back, while setting
            // "blue" stores it.
            string text2 = this.Administration[name];
            if (value == text2 || value == null)
            {
                if (this.ExtraFields.ContainsKey(name))
                {
                    bool vr2 = this.ExtraFields.Remove(name);
                }

                return;
            }

            if (this.ExtraFields.ContainsKey(name))
            {
                this.ExtraFields[name] = value;
                return;
            }

            this.ExtraFields.Add(name, value);
        }

        /// <summary>
        /// The next LayoutParameters read builds a new EAY.
        /// </summary>
        internal void ResetLayoutParameters()
        {
            this.layoutParameters = null;
        }

        /// <summary>
        /// Clears children first, then clears ApplicationItem and DataObject when Background is a
        /// QPY; other background kinds are left as they are.
        /// </summary>
        internal void ClearBindings()
        {
            foreach (var item in this.Children)
            {
                item.ClearBindings();
            }

            var expression = this.Background as QPY;
            if (expression == null)
            {
                return;
            }

            if (expression != null)
            {
                expression.ApplicationItem = null;
                expression.DataObject = null;
            }
        }

        /// <summary>
        /// Renames variable references in text, comparing names without regard to case. Names are
        /// inserted into the patterns as regex text, not escaped, so characters such as '.' act as
        /// regex syntax. Null or empty text is returned as is, before the arrays are checked.
        /// </summary>
        internal static string RenameVariables(string text, string[] fromNames, string[] toNames, bool matchWholeValue = false)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            XUY.V("fromNames", fromNames);
            XUY.V("toNames", toNames);
            // Arrays of different lengths throw before any replacement is made.
            if (fromNames.Length != toNames.Length)
            {
                throw new InvalidOperationException("Arrays 'fromNames' and 'toNames' have different lengths");
            }

            // Pairs are applied in order, so a later pair can match text produced by an earlier
            // one: with a to b and then b to c, "$MACHINE.a" ends as "$MACHINE.c".
            for (int i = 0; i < fromNames.Length; i++)
            {
                // Example with "title" renamed to "name": "$MACHINE.title" becomes "$MACHINE.name"
                // and "$MACHINE(EUR).title" keeps its prefix. Without an end anchor,
                // "$MACHINE.titles" becomes "$MACHINE.names".
                text = System.Text.RegularExpressions.Regex.Replace(
                    text, 
                    string.Format(@"(?<prefix>\$(?:MACHINE|MACHINE\((?<currency>[a-zA-Z]{{3}})\))\.){0}", fromNames[i]), 
                    "${prefix}" + toNames[i], 
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // Example: "url(title)" becomes "url(name)"; "url(title.png)" does not match.
                text = System.Text.RegularExpressions.Regex.Replace(
                    text, 
                    string.Format(@"url\({0}\)", fromNames[i]), 
                    string.Format("url({0})", toNames[i]), 
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // Replaces only when the whole text equals the name, so "title" becomes "name" and
                // "title2" is left alone.
                if (matchWholeValue)
                {
                    text = System.Text.RegularExpressions.Regex.Replace(
                        text,
                        string.Format(@"^{0}$", fromNames[i]),
                        string.Format(@"{0}", toNames[i]),
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
            }

            return text;
        }

        /// <summary>
        /// Always returns true so the All call in LoadCmsItem visits every attribute.
        /// </summary>
        private bool ApplyCmsAttribute(System.Xml.Linq.XAttribute attribute)
        {
            this.Y(attribute.Name.LocalName, attribute.Value);
            return true;
        }

        /// <summary>
        /// A nested "cms-item" becomes a child whose Parent is set before loading, so its "parent."
        /// lookups already work during its H. Any other element's text is stored as a field; for
        /// example, &lt;color&gt;red&lt;/color&gt; sets "color". These children get a new empty OAY
        /// rather than this item's Settings.
        /// </summary>
        private bool ApplyCmsElement(System.Xml.Linq.XElement element)
        {
            if (element.Name.LocalName.Equals("cms-item", StringComparison.OrdinalIgnoreCase))
            {
                this.Children.Add(new CmsItem { Parent = this }.LoadCmsItem(element));
            }
            else
            {
                this.Y(element.Name.LocalName, element.Value);
            }

            return true;
        }

        private bool ApplyLayoutAttribute(System.Xml.Linq.XAttribute attribute)
        {
            this.Y(attribute.Name.LocalName, attribute.Value);
            return true;
        }

        /// <summary>
        /// An option whose "background-effect" yields a non-empty message from IFY.H has that
        /// message written over "background-default" if present, or else over "message". If neither
        /// key exists, the message is dropped. The option is still added.
        /// </summary>
        private bool ApplyLayoutElement(System.Xml.Linq.XElement element)
        {
            if (string.Equals(element.Name.LocalName, "option", StringComparison.OrdinalIgnoreCase))
            {
                var options = this.ParseOption(element);
                if (options != null)
                {
                    if (options.ContainsKey("background-effect"))
                    {
                        var conditionExpression = new IFY(options["background-effect"]);
                        var message = conditionExpression.H();
                        if (!string.IsNullOrEmpty(message))
                        {
                            if (options.ContainsKey("background-default"))
                            {
                                options["background-default"] = message;
                            }
                            else if (options.ContainsKey("message"))
                            {
                                options["message"] = message;
                            }
                        }
                    }

                    Options.Add(options);
                }

                return true;
            }

            // Unlike cms-item children, layout children share this item's Settings object.
            this.Children.Add(new CmsItem(this.Settings) { Parent = this }.LoadLayout(element));
            return true;
        }
    }

    /// <summary>
    /// Functions registered with the shared ExpressionParser; the library reports the name
    /// "machine" and exposes both public and non-public members.
    /// </summary>
    internal sealed class CmsCommandLibrary : ICommandMethodLibrary
    {
        public ExposureLevel LevelOfExposure
        {
            get
            {
                return ExposureLevel.PublicAndNonPublic;
            }
        }

        public string Name
        {
            get
            {
                return "machine";
            }
        }

        public void Initialize()
        {
        }

        [DBA]
        public object ValueWithFallback(object input1, object input2)
        {
            // A non-null first input whose text form from BAY.jtz is not blank wins; otherwise the
            // second is returned, so (null, "x") gives "x".
            return input1 != null && !string.IsNullOrWhiteSpace(BAY.jtz(input1)) ? input1 : input2;
        }

        [DBA]
        public object ValueWithFallback(object input1, object input2, object input3)
        {
            // Nesting from the right yields the first non-blank of the three inputs.
            return ValueWithFallback(input1, ValueWithFallback(input2, input3));
        }

        [DBA]
        public string Upper(string input)
        {
            // Uses the current culture's casing rules; Lower below does the same.
            return input.ToUpper();
        }

        [DBA]
        public string Lower(string input)
        {
            return input.ToLower();
        }

        [DBA]
        public string FormatDate(DateTime date)
        {
            // DateTime.MinValue, the default DateTime, means no date and formats as an empty
            // string; every date formatter below does the same.
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return VCY.G(date);
        }

        [DBA]
        public string FormatDate(DateTime date, string format)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            // The culture comes from the "languageCode" entry in XRY.V, and useUserOverride is
            // false, so the culture's own formats are used, not user settings.
            var culture = new System.Globalization.CultureInfo(XRY.V["languageCode"], false);
            return string.Format(
                Convert.ToDateTime(date).ToString(format, culture));
        }

        [DBA]
        public string FormatDateTime(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return VCY.N(date);
        }

        [DBA]
        public string FormatDateTimeLocal(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            // Converted to local time before formatting; a DateTime whose Kind is Unspecified is
            // treated as UTC by ToLocalTime.
            return VCY.N(date.ToLocalTime());
        }

        [DBA]
        public string FormatDateTimeLocal(DateTime date, string format)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            var culture = new System.Globalization.CultureInfo(XRY.V["languageCode"], false);
            return string.Format(
                date.ToLocalTime().ToString(format, culture));
        }

        [DBA]
        public string FormatDateOrTime(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return VCY.T(date);
        }

        [DBA]
        public string FormatDateOrTimeOffset(DateTimeOffset date)
        {
            // The same empty-string rule, checked against DateTimeOffset.MinValue.
            if (date == DateTimeOffset.MinValue)
            {
                return string.Empty;
            }

            return VCY.V(date);
        }

        [DBA]
        public string FormatTime(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return VCY.C(date);
        }

        [DBA]
        public string FormatSmart(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return VCY.X(date);
        }

        [DBA]
        public string FormatTrackTime(object input)
        {
            // Example: "00:03:25.5" gives "03:25.50"; hours are dropped, so "01:02:03" gives
            // "02:03.00". Text that does not parse gives an empty string.
            string text = BAY.jtz(input);
            TimeSpan timeSpan = TimeSpan.Zero;
            if (TimeSpan.TryParse(text, out timeSpan))
            {
                return timeSpan.ToString("mm\\:ss\\.ff");
            }

            return string.Empty;
        }

        [DBA]
        public string FormatDateAgoShort(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return VCY.H(date);
        }

        [DBA]
        public string Translate(string input)
        {
            return XRY.V[input];
        }

        [DBA]
        public string Translate(string input, string posix)
        {
            // The suffix is appended to the translated text, with null treated as empty.
            return XRY.V[input] + (posix ?? string.Empty);
        }

        [DBA]
        public string FormatCurrency(string value)
        {
            return global::Pelvedor.CurrencyExtensions.FormatCurrency(value);
        }

        [DBA]
        public string FormatAmount(int amount, string ifOne, string ifMore)
        {
            // Example: (1, "item", "items") gives "1 item"; 0 and 2 use the plural form.
            return string.Format("{0} {1}", amount, (amount == 1) ? ifOne : ifMore);
        }
        
        [DBA]
        public bool HasValue(object data)
        {
            // Null is false; a DateTime is judged by BAY.jui(...).HasValue, and any other value by
            // whether its ToString text is non-empty.
            if (data == null)
            {
                return false;
            }

            if (data is DateTime)
            {
                return BAY.jui(data).HasValue;
            }

            return !string.IsNullOrEmpty(data.ToString());
        }

        [DBA]
        public bool Not(bool value)
        {
            return value == false;
        }

        [DBA]
        public bool Or(bool valueOne, bool valueTwo)
        {
            return valueOne || valueTwo;
        }

        [DBA]
        public string HtmlDecode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Decodes entities, so "&amp;" gives "&"; null and empty input are returned unchanged.
            return System.Web.HttpUtility.HtmlDecode(value);
        }

        [DBA]
        public string TruncateWithDots(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // The value goes through VCY.V first, and then VCY.Y applies maxLength to the result.
            value = VCY.V(value);

            return VCY.Y(value, maxLength);
        }

        [DBA]
        public bool Equals(string valueOne, string valueTwo)
        {
            // Ordinal and case-sensitive; two nulls count as equal.
            return string.Equals(valueOne, valueTwo);
        }

        [DBA]
        public bool Contains(string input, string containsValue)
        {
            // An empty search value gives false here, even though string.Contains("") would return
            // true.
            if (string.IsNullOrEmpty(input)) return false;
            if (string.IsNullOrEmpty(containsValue)) return false;
            return input.Contains(containsValue);
        }

        [DBA]
        public string Replace(string value, string old, string newVal)
        {
            // Null or empty input gives an empty string; old must be non-empty, since
            // String.Replace throws on a null or empty old value.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return value.Replace(old, newVal);
        }

        [DBA]
        public string PreviewerResource(string input)
        {
            return ToPreviewerResourceName(input);
        }

        /// <summary>
        /// Example: "icon-large.png" gives "previewer_icon_large", and "a.b.c" keeps only "a",
        /// giving "previewer_a".
        /// </summary>
        public static string ToPreviewerResourceName(string name)
        {
            if (name.Contains('.'))
            {
                name = name.Split('.').First();
            }

            return "previewer_" + name.Replace("-", "_").ToLower();
        }
    }

    /// <summary>
    /// Refreshes a list view from a list item whenever list content arrives; V passes isRefresh
    /// false and Y passes true, and other content types are ignored.
    /// </summary>
    internal sealed class FilteredListListener : PYY
    {
        private JEA listItem;

        private Pelvedor.YP listView;

        public FilteredListListener(JEA listItem, Pelvedor.YP listView) : base(null)
        {
            this.listItem = listItem;
            this.listView = listView;
        }

        /// <summary>
        /// Items come from AFY.V(listItem). When a non-blank "filter" exists, the items are
        /// narrowed with an RCY built over them and materialized into a list; otherwise they are
        /// passed on unfiltered. Nothing happens when the item or the view is null.
        /// </summary>
        private void UpdateList(Pelvedor.CMSListContent content, bool isRefresh)
        {
            if (listItem == null)
            {
                return;
            }

            if (listView != null)
            {
                var items = AFY.V(listItem);
                string filter = listItem["filter"];
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    string resolvedFilter = filter;
                    // Only filters containing "{" are resolved against the arriving content by
                    // QPY; other filters are used as written.
                    if (filter.Contains("{"))
                    {
                        resolvedFilter = new QPY(filter).H(content);
                    }

                    listView.V(items.Where(new RCY(items).V(resolvedFilter).V).ToList(), isRefresh, listItem.Q);
                }
                else
                {
                    listView.V(items, isRefresh, listItem.Q);
                }
            }
        }

        public override void V(object content)
        {
            if (content is Pelvedor.CMSListContent)
            {
                this.UpdateList(content as Pelvedor.CMSListContent, false);
            }
        }

        public override void Y(object content)
        {
            if (content is Pelvedor.CMSListContent)
            {
                this.UpdateList(content as Pelvedor.CMSListContent, true);
            }
        }
    }

    /// <summary>
    /// Buffers SOAP message bodies. The serializer writes into, and the deserializer reads from, a
    /// MemoryStream, while the real transport stream is held aside. After serializing, the buffer
    /// goes through BYY.Y into the transport stream; before deserializing, the transport data goes
    /// through BYY.V into the buffer. The alternate URL "emulator" turns all of this off.
    /// </summary>
    internal sealed class SoapStreamExtension : System.Web.Services.Protocols.SoapExtension
    {
        private System.IO.Stream innerStream;

        private System.IO.MemoryStream bufferStream;

        /// <summary>
        /// Set from an EYY initializer in Initialize; when it is empty, message.Url is used as the
        /// Uri passed to BYY.
        /// </summary>
        private string alternateUrl = string.Empty;

        public SoapStreamExtension()
        {
        }

        public override System.IO.Stream ChainStream(System.IO.Stream stream)
        {
            // In emulator mode the original stream is returned, so innerStream and bufferStream
            // stay unset and ProcessMessage returns before using them.
            if (alternateUrl == "emulator")
            {
                MSY.X("Soap stream processing is skipped on the emulator", new object[0]);
                return stream;
            }

            // Keeps the transport stream and hands the serializer a buffer instead, so the body
            // can be processed before it moves on.
            innerStream = stream;
            bufferStream = new System.IO.MemoryStream();
            return bufferStream;
        }

        public override object GetInitializer(System.Web.Services.Protocols.LogicalMethodInfo methodInfo, System.Web.Services.Protocols.SoapExtensionAttribute attribute)
        {
            // The attribute itself becomes the per-method initializer that Initialize later checks
            // for EYY.
            return attribute;
        }

        public override object GetInitializer(Type serviceType)
        {
            // A Type object is not an EYY, so type-level configuration leaves alternateUrl empty.
            return typeof(SoapStreamExtension);
        }

        public override void Initialize(object initializer)
        {
            var initializerWithData = initializer as EYY;
            if (initializerWithData != null)
            {
                alternateUrl = initializerWithData.AlternateUrl;
            }
        }

        public override void ProcessMessage(System.Web.Services.Protocols.SoapMessage message)
        {
            if (alternateUrl == "emulator")
            {
                return;
            }

            // Only AfterSerialize and BeforeDeserialize do work; any stage not listed throws.
            switch (message.Stage)
            {
                case System.Web.Services.Protocols.SoapMessageStage.AfterSerialize:
                    ProcessOutgoing(message);
                    break;
                case System.Web.Services.Protocols.SoapMessageStage.BeforeDeserialize:
                    ProcessIncoming(message);
                    break;
                case System.Web.Services.Protocols.SoapMessageStage.BeforeSerialize:
                    break;
                case System.Web.Services.Protocols.SoapMessageStage.AfterDeserialize:
                    break;
                default:
                    throw new Exception("invalid stage");
            }
        }

        private void ProcessOutgoing(System.Web.Services.Protocols.SoapMessage message)
        {
            // The serializer leaves the buffer positioned at its end, so it is rewound before
            // being read.
            this.bufferStream.Position = 0L;
            if (alternateUrl == "emulator")
            {
                CopyStream(this.bufferStream, this.innerStream);
            }
            else
            {
                // The request body is rewritten from the buffer into the real transport stream;
                // the URI falls back to the message URL when alternateUrl is null or empty.
                BYY.Y(this.bufferStream, this.innerStream, new Uri(string.IsNullOrEmpty(this.alternateUrl) ? message.Url : this.alternateUrl));
            }

            this.bufferStream.Position = 0L;
        }

        private void ProcessIncoming(System.Web.Services.Protocols.SoapMessage message)
        {
            // Holds the whole incoming body so it can be read again if BYY.V throws.
            using (System.IO.MemoryStream vs = new System.IO.MemoryStream())
            {
                this.bufferStream.Position = 0L;
                CopyStream(this.innerStream, vs);
                vs.Position = 0L;

                if (alternateUrl == "emulator")
                {
                    CopyStream(vs, this.bufferStream);
                }
                else
                {
                    // Any exception from BYY.V is caught and the unprocessed body is copied
                    // instead, so deserialization still receives data.
                    try
                    {
                        BYY.V(vs, this.bufferStream, new Uri(string.IsNullOrEmpty(this.alternateUrl) ? message.Url : this.alternateUrl));
                    }
                    catch
                    {
                        vs.Position = 0L;
                        CopyStream(vs, this.bufferStream);
                    }
                }

                // Rewound so the deserializer reads the buffer from the start.
                this.bufferStream.Position = 0L;
            }
        }

        private static void CopyStream(System.IO.Stream source, System.IO.Stream destination)
        {
            // Copies in 32768-byte chunks until Read returns 0, starting at each stream's current
            // position; neither stream is rewound or closed.
            byte[] vs = new byte[32768];
            int vi = 0;
            while ((vi = source.Read(vs, 0, vs.Length)) > 0)
            {
                destination.Write(vs, 0, vi);
            }
        }
    }
}
