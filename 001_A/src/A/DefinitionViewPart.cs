using System.Linq;

namespace A
{
    /// <summary>
    /// The interface used for all objects and definitions
    /// </summary>
    internal sealed class DefinitionViewPart : UIL
    {
        private static VCL logger;
        private DefinitionViewPart parent;
        private System.Collections.Generic.List<DefinitionViewPart> children;
        private System.Collections.Generic.List<FOL> options;
        private System.Collections.Generic.Dictionary<string, string> extraFields;
        private GIL lookup;
        private string type;
        private VIL label;
        private float parallaxScrollSpeed;
        public DNN Value;
        public DNN SecondaryValue;
        public BD.DD PositionUnit;
        public Pelvedor.DWAlignment Alignment;
        public float NumericValue;
        private string id;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionViewPart"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        public DefinitionViewPart(string type) : this()
        {
            // this() runs Initialize first, so ExtraFields exists before the indexer stores the
            // type through IL.
            this[OJK.N(97860)] = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionViewPart"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public DefinitionViewPart(EIL settings) : base(settings)
        {
            // This default applies only when settings are passed directly. The parameterless
            // constructor leaves PositionUnit at its default value.
            this.PositionUnit = BD.DD.N;
            this.Initialize ();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionViewPart"/> class.
        /// </summary>
        public DefinitionViewPart() : base(new EIL())
        {
            this.Initialize ();
        }

        /// <summary>
        /// Mapping from protocol colors to XamarinColors
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, string> ColorMapping = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
        {
            { OJK.N(98062), OJK.N(15005) },
            { OJK.N(98071), OJK.N(19553) },
            { OJK.N(98082), OJK.N(15223) },
            { OJK.N(98097), OJK.N(15005) },
            { OJK.N(98116), OJK.N(19553) },
            { OJK.N(98137), OJK.N(15223) },
            { OJK.N(98162), OJK.N(15812) },
            { OJK.N(25110), OJK.N(25110) },
            { OJK.N(71545), OJK.N(38432) },
            { OJK.N(19584), OJK.N(19584) },
            { OJK.N(65377), OJK.N(65377) },
            { OJK.N(98191), OJK.N(25337) },
            { OJK.N(98214), OJK.N(25382) },
            { OJK.N(98253), OJK.N(16303) },
            { OJK.N(98284), OJK.N(16231) },
            { OJK.N(98331), OJK.N(38271) },
            { OJK.N(98378), OJK.N(33942) }
        };

        /// <summary>
        /// Used for counting
        /// </summary>
        private static int counter = 0;

        /// <summary>
        /// Gets the document object model logger.
        /// </summary>
        /// <value>The document object model logger.</value>
        public static VCL Logger
        {
            get
            {
                // The logger is created lazily on first use and then reused by all instances.
                if (DefinitionViewPart.logger == null)
                {
                    DefinitionViewPart.logger = new VCL(OJK.N(97390), typeof(UN));
                    DefinitionViewPart.logger.H(typeof(LML));
                }

                return DefinitionViewPart.logger;
            }
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public DefinitionViewPart Parent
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
        /// Gets the fields wrapper.
        /// </summary>
        /// <value>The fields wrapper.</value>
        public DefinitionViewPart FieldsWrapper
        {
            get
            {
                // Without the wrapper key there is no wrapper. With it, the stored value is used
                // as a key into HI.T.D.
                if (!this.ExtraFields.ContainsKey (OJK.N (97443)))
                {
                    return null;
                }

                return HI.T.D[this[OJK.N (97443)]];
            }
        }

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>The children.</value>
        public System.Collections.Generic.List<DefinitionViewPart> Children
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

        /// <summary>
        /// Gets or sets the options.
        /// </summary>
        /// <value>The options.</value>
        public System.Collections.Generic.List<FOL> Options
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

        /// <summary>
        /// Gets or sets the extra fields.
        /// </summary>
        /// <value>The extra fields.</value>
        public System.Collections.Generic.Dictionary<string, string> ExtraFields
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
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = (value ?? string.Empty).ToLower ();
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is ancestor].
        /// </summary>
        /// <value><c>true</c> if [is ancestor]; otherwise, <c>false</c>.</value>
        public bool IsAncestor
        {
            get
            {
                // The comparison is ordinal against the lowercased type, so it depends on the
                // setter's lowercasing.
                return !string.Equals (this.type, OJK.N(18612));
            }
        }

        /// <summary>
        /// Gets the template variable lookup mapping.
        /// </summary>
        /// <value>The lookup.</value>
        public GIL Lookup
        {
            get
            {
                // GetLookup creates and caches the lookup in the field. The local result is not
                // needed.
                if (this.lookup == null)
                {
                    GIL g = this.GetLookup ();
                }

                return this.lookup;
            }
        }

        /// <summary>
        /// Gets the lookup.
        /// </summary>
        /// <returns>The lookup.</returns>
        public GIL GetLookup()
        {
            if (this.lookup == null)
            {
                this.lookup = new GIL(this);
            }

            return this.lookup;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has label.
        /// </summary>
        /// <value><c>true</c> if this instance has label; otherwise, <c>false</c>.</value>
        public bool HasLabel
        {
            get
            {
                return this.Label != null;
            }
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public VIL Label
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
        /// Gets the speed of the parallax scroll.
        /// </summary>
        /// <value>The speed of the parallax scroll.</value>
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

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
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
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            ParallaxScrollSpeed = 1.0f;
            this.Parent = null;
            this.ExtraFields = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
            this.Children = new System.Collections.Generic.List<DefinitionViewPart>();
            this.Options = new System.Collections.Generic.List<FOL>();

            // Ids are sequential across all instances in the process, starting at "1". FindChild
            // depends on them being distinct.
            this.Id = (++DefinitionViewPart.counter).ToString ();
        }

        /// <summary>
        /// Loads the document object model from the specified XML element.
        /// </summary>
        /// <param name="element">The XML element.</param>
        /// <returns>This instance of DefinitionViewPart.</returns>
        public DefinitionViewPart Load(System.Xml.Linq.XElement element)
        {
            if (element == null)
            {
                return this;
            }

            if (!element.Name.LocalName.Equals(OJK.N(56048), System.StringComparison.OrdinalIgnoreCase))
            {
                YK.U(OJK.N(97458), new object[] { element.Name });
            }

            bool attributesApplied = element.Attributes().All(this.ApplyAttribute);
            bool childrenApplied = element.Elements().All(this.ApplyChild);

            // Type is read back from the field store after all attributes and children have been
            // applied, so the final value wins. The Type setter lowercases it and turns null into
            // an empty string.
            this.Type = this[OJK.N(18018)];
            // Post-load processing runs last, so the label is built from the fully populated
            // fields.
            this.ML ();

            return this;
        }

        /// <summary>
        /// Loads a button options node.
        /// </summary>
        /// <param name="element">The XML element.</param>
        /// <returns>The button options.</returns>
        public FOL LoadButtonOptions(System.Xml.Linq.XElement element)
        {
            if (element == null)
            {
                YK.U (OJK.N(97533));
                return null;
            }

            // Only button option elements are accepted. Any other element is reported and yields
            // null.
            if (!string.Equals(element.Name.LocalName, OJK.N(97600), System.StringComparison.OrdinalIgnoreCase))
            {
                YK.U (OJK.N(97613));
                return null;
            }

            return this.LoadOptionsData(element);
        }

        /// <summary>
        /// Loads the options from the attributes of the specified element.
        /// </summary>
        /// <param name="element">The XML element.</param>
        /// <returns>The options.</returns>
        private FOL LoadOptionsData(System.Xml.Linq.XElement element)
        {
            FOL options = new FOL();
            var attributes = element.Attributes ().ToList ();
            if (attributes.Count > 0)
            {
                foreach (var attribute in attributes)
                {
                    // Every attribute value is resolved against this part's lookup before it is
                    // stored.
                    options[attribute.Name.ToString()] = UNN.I(attribute.Value, this.Lookup).PL(null).aeo();
                }
            }
            return options;
        }

        /// <summary>
        /// Applies an options type XML element.
        /// </summary>
        /// <param name="element">The XML element.</param>
        /// <returns>This instance of DefinitionViewPart.</returns>
        public DefinitionViewPart ApplyOptions(System.Xml.Linq.XElement element)
        {
            if (element == null)
            {
                return this;
            }

            // For option nodes the element name itself is the type, not an attribute.
            this.Type = element.Name.LocalName;
            bool attributesApplied = element.Attributes().All(this.ApplyOptionsAttribute);
            bool childrenApplied = element.Elements().All(this.ApplyOptionsChild);

            this.ML ();
            return this;
        }

        /// <summary>
        /// Checks for children within the hierarchy
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <returns>A child object, or null</returns>
        internal DefinitionViewPart FindChild(string objectId)
        {
            // This is a depth-first, pre-order search. The node itself is checked first, and the
            // first match found in child order is returned.
            if (this.Id == objectId)
            {
                return this;
            }

            DefinitionViewPart found = null;

            foreach (var child in this.Children)
            {
                if ((found = child.FindChild(objectId)) != null)
                {
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Processes the after load.
        /// </summary>
        protected override void ML()
        {
            base.ML();

            string labelText = this.JL(OJK.N(17805));

            if (!string.IsNullOrEmpty(labelText))
            {
                this.Label = new VIL(labelText, this);
                var l = this.GetLookup ();
            }
        }

        /// <summary>
        /// Handles a call into the lookup field.
        /// </summary>
        /// <param name="fieldName">The field name.</param>
        /// <returns>Returns the mapped value from the lookup.</returns>
        protected override string JL(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                return null;
            }

            // A field with this prefix is resolved on the parent with the prefix removed. Without
            // a parent the result is null rather than falling back to local fields.
            if (fieldName.StartsWith(OJK.N(97690)))
            {
                if (this.Parent == null)
                {
                    return null;
                }
                return this.Parent[fieldName.Substring(OJK.N(97690).Length)];
            }

            // Local fields take precedence over the fields wrapper, which only supplies defaults.
            if (this.ExtraFields.ContainsKey(fieldName))
            {
                return this.ExtraFields[fieldName];
            }

            if (this.FieldsWrapper != null)
            {
                return this.FieldsWrapper[fieldName];
            }

            return null;
        }

        /// <summary>
        /// Puts an item by field name
        /// </summary>
        /// <param name="fieldName">The field name.</param>
        /// <param name="value">The value.</param>
        public override void IL(string fieldName, string value)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                YK.QL(OJK.N(97697));
                return;
            }

            // Any field whose name contains this text is treated as a colour. A known protocol
            // colour is replaced by its mapped name, and unknown values are stored unchanged.
            if (fieldName.IndexOf(OJK.N(15097), System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                string o;
                if (ColorMapping.TryGetValue(value, out o))
                {
                    value = o;
                }
            }
            else
            {
                // These two aliases are rewritten into the main value field, with the value
                // wrapped by the format string. Execution then falls through to the value handling
                // below.
                if (fieldName.Equals(OJK.N(97748), System.StringComparison.OrdinalIgnoreCase) || fieldName.Equals(OJK.N(97769), System.StringComparison.OrdinalIgnoreCase))
                {
                    fieldName = OJK.N(48580);
                    value = string.Format(OJK.N(16637), value);
                }

                if (fieldName.Equals(OJK.N(48580), System.StringComparison.OrdinalIgnoreCase))
                {
                    // When Value is already a WNN wrapper, only its default is replaced, so the
                    // wrapper is kept whatever order the fields arrive in.
                    if (this.Value is WNN)
                    {
                        (this.Value as WNN).DefaultValue = UNN.I(value, this.Lookup);
                    }
                    else
                    {
                        this.Value = UNN.I(value, this.Lookup);
                    }
                    return;
                }

                if (fieldName.Equals(OJK.N(97780), System.StringComparison.OrdinalIgnoreCase))
                {
                    // The current Value becomes the default of the new wrapper. A plain value
                    // loaded earlier is therefore kept, not lost.
                    this.Value = new WNN(value)
                    {
                        DefaultValue = this.Value
                    };
                    return;
                }

                if (fieldName.Equals(OJK.N(15973), System.StringComparison.OrdinalIgnoreCase))
                {
                    // This field only fills Value when nothing has set it yet, so it has lower
                    // priority than the other value fields regardless of order.
                    if (this.Value == null)
                    {
                        this.Value = UNN.I(value, this.Lookup);
                    }
                    return;
                }

                if (fieldName.Equals(OJK.N(11103), System.StringComparison.OrdinalIgnoreCase))
                {
                    this.SecondaryValue = UNN.I(value, this.Lookup);
                    return;
                }

                if (fieldName.Equals(OJK.N(97803), System.StringComparison.OrdinalIgnoreCase))
                {
                    // A null value is treated as empty. Only a value with the matching prefix
                    // gives AbsolutePixels; anything else gives RelativePixels.
                    this.PositionUnit = (value ?? string.Empty).StartsWith(OJK.N(97822), System.StringComparison.OrdinalIgnoreCase) ? BD.DD.AbsolutePixels : BD.DD.RelativePixels;
                    return;
                }

                if (fieldName.Equals(OJK.N(97825), System.StringComparison.OrdinalIgnoreCase))
                {
                    if (value.Equals(OJK.N(97836), System.StringComparison.OrdinalIgnoreCase))
                    {
                        this.Alignment = Pelvedor.DWAlignment.ScaleToFill;
                    }
                    else
                    {
                        this.Alignment = value.Q();
                    }
                    
                    return;
                }

                if (fieldName.Equals(OJK.N(97851), System.StringComparison.OrdinalIgnoreCase))
                {
                    double n;
                    // Text that cannot be parsed leaves NumericValue unchanged.
                    if (value.N(out n))
                    {
                        this.NumericValue = (float)n;
                    }
                    return;
                }

                if (fieldName.Equals(OJK.N(19798), System.StringComparison.OrdinalIgnoreCase))
                {
                    // The value is a percentage turned into a factor. For example, "150" gives 1.5
                    // and "50" gives 0.5.
                    this.ParallaxScrollSpeed = value.N(100) / 100f;
                    return;
                }
            }

            // The type field, or any field on a part without a wrapper, is stored directly. A null
            // value removes the entry.
            if (fieldName.Equals(OJK.N(97860), System.StringComparison.OrdinalIgnoreCase) || this.FieldsWrapper == null)
            {
                if (value != null)
                {
                    if (this.ExtraFields.ContainsKey(fieldName))
                    {
                        this.ExtraFields[fieldName] = value;
                    }
                    else
                    {
                        this.ExtraFields.Add(fieldName, value);
                    }
                    return;
                }
                else
                {
                    bool u = this.ExtraFields.Remove(fieldName);
                    return ;
                }
            }

            // With a wrapper present, ExtraFields holds only overrides. A value equal to the
            // wrapper's, or null, removes the override so the wrapper value shows through.
            string wrapperValue = this.FieldsWrapper[fieldName];
            if (value == wrapperValue || value == null)
            {
                if (this.ExtraFields.ContainsKey(fieldName))
                {
                    bool u = this.ExtraFields.Remove(fieldName);
                    return ;
                }
            }
            else
            {
                if (this.ExtraFields.ContainsKey(fieldName))
                {
                    this.ExtraFields[fieldName] = value;
                    return ;
                }
                else
                {
                    this.ExtraFields.Add(fieldName, value);
                    return ;
                }
            }
        }

        /// <summary>
        /// Clears the lookup field
        /// </summary>
        internal void ClearLookup()
        {
            // The next access to Lookup or GetLookup builds a fresh lookup for this part.
            this.lookup = null;
        }

        /// <summary>
        /// Remove all references to the application item and data objects.
        /// </summary>
        internal void ClearReferences()
        {
            // Children are cleared first, then this part's own mappings. Only values that
            // implement IYL hold references to clear.
            foreach (DefinitionViewPart child in this.Children)
            {
                child.ClearReferences ();
            }
            //if it is a mapping 
            if (this.Value is IYL)
            {
                var valueMapping = this.Value as IYL;
                valueMapping.ApplicationItem = null;
                valueMapping.DataObject = null;
            }
            if (this.SecondaryValue is IYL)
            {
                var secondaryMapping = this.SecondaryValue as IYL;
                secondaryMapping.ApplicationItem = null;
                secondaryMapping.DataObject = null;
            }

        }

        /// <summary>
        /// Handles token substitution for the specified token arrays
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="names">The token names.</param>
        /// <param name="values">The token values.</param>
        /// <param name="includeCommands">Whether command tokens are substituted too.</param>
        /// <returns>The substituted string.</returns>
        /// <exception cref="System.InvalidOperationException">Function requires name and value arrays to have same length</exception>
        internal static string SubstituteTokens(string text, string[] names, string[] values, bool includeCommands = false)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // Both arrays are checked before use. They must be the same length, because values are
            // paired with names by index.
            PEL.Q (OJK.N(97875), names);
            PEL.Q (OJK.N(97894), values);
            if (names.Length != values.Length)
            {
                throw new System.InvalidOperationException(OJK.N(97913));
            }

            // Pairs are applied in order, so text produced by an earlier replacement can be
            // matched by a later name. Each name is inserted into a regular expression pattern, so
            // regex characters in names are interpreted, and matching ignores case.
            for (int a = 0; a < names.Length; a++)
            {
                text = System.Text.RegularExpressions.Regex.Replace(text, string.Format(OJK.N(97952), names[a]), string.Format(OJK.N(97952), values[a]), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                text = System.Text.RegularExpressions.Regex.Replace(text, string.Format(OJK.N(16637), names[a]), string.Format(OJK.N(16637), values[a]), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (includeCommands)
                {
                    // Command tokens use a different replacement format from their search pattern,
                    // and they are only replaced when requested.
                    text = System.Text.RegularExpressions.Regex.Replace(text, string.Format(OJK.N(97975), names[a]), string.Format(OJK.N(97994), values[a]), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
            }
            return text;
        }

        /// <summary>
        /// Activates the attribute by key.
        /// </summary>
        /// <param name="attribute">The XML attribute.</param>
        /// <returns>Always true.</returns>
        private bool ApplyAttribute(System.Xml.Linq.XAttribute attribute)
        {
            this.IL(attribute.Name.LocalName, attribute.Value);
            return true;
        }

        /// <summary>
        /// Activates the child element by key
        /// </summary>
        /// <param name="element">The XML element.</param>
        /// <returns>Always true.</returns>
        private bool ApplyChild(System.Xml.Linq.XElement element)
        {
            if (element.Name.LocalName.Equals(OJK.N(56048), System.StringComparison.OrdinalIgnoreCase))
            {
                this.Children.Add(new DefinitionViewPart
                                   {
                                       Parent = this
                                   }.Load(element));
            }
            else
            {
                this.IL(element.Name.LocalName, element.Value);
            }
            return true;
        }

        /// <summary>
        /// Activates the attribute by key.
        /// </summary>
        /// <param name="attribute">The XML attribute.</param>
        /// <returns>Always true.</returns>
        private bool ApplyOptionsAttribute(System.Xml.Linq.XAttribute attribute)
        {
            this.IL(attribute.Name.LocalName, attribute.Value);
            return true;
        }

        /// <summary>
        /// Activates the child element by key
        /// </summary>
        /// <param name="element">The XML element.</param>
        /// <returns>Always true.</returns>
        private bool ApplyOptionsChild(System.Xml.Linq.XElement element)
        {
            if (string.Equals(element.Name.LocalName, OJK.N(97600), System.StringComparison.OrdinalIgnoreCase))
            {
                FOL buttonOptions = this.LoadButtonOptions(element);
                if (buttonOptions != null)
                {
                    if (buttonOptions.ContainsKey(OJK.N(97780)))
                    {
                        // The resolved name is written into only the first existing key of the
                        // two. If neither key exists, or resolution gives an empty result, the
                        // options are added unchanged.
                        string resolved = new WNN(buttonOptions[OJK.N(97780)]).JL();
                        if (!string.IsNullOrEmpty(resolved))
                        {
                            if (buttonOptions.ContainsKey(OJK.N(15973)))
                            {
                                buttonOptions[OJK.N(15973)] = resolved;
                            }
                            else if (buttonOptions.ContainsKey(OJK.N(16854)))
                            {
                                buttonOptions[OJK.N(16854)] = resolved;
                            }
                        }
                    }
                    this.Options.Add(buttonOptions);
                }
                return true;
            }

            FOL attributes = this.LoadOptionsData(element);
            if (attributes.ContainsKey(OJK.N(98015)))
            {
                string resolvedValue = new WNN(attributes[OJK.N(98015)]).JL();
                if (!string.IsNullOrEmpty(resolvedValue))
                {
                    // This modifies the caller's XML element. It runs before ApplyOptions so the
                    // child reads the resolved value as an ordinary attribute.
                    element.SetAttributeValue(OJK.N(15789), resolvedValue);
                }
            }
            // Option children share this part's settings, whereas children built by ApplyChild get
            // fresh settings from the parameterless constructor.
            this.Children.Add(new DefinitionViewPart(this.Settings)
            {
                Parent = this
            }.ApplyOptions(element));
            return true;
        }
    }
}
