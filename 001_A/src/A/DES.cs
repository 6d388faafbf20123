/*
 * Builds a tree of nodes from XML, where each node holds string fields with case-insensitive keys,
 * parsed value expressions, a mode, an alignment, a number, a scroll speed, child nodes and option
 * records. Load handles elements with one fixed tag: it feeds attributes and other children
 * through GH and recurses into children with that tag. LoadElement instead takes the XML element
 * name as the type, turns option children into WMS records and all other children into nested
 * nodes. Field reads go through BH, which can defer to the parent or a template. FH runs last in
 * both loaders and builds a QES label when a label field is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Pelvedor;
using FuncC = A.FGL;
namespace A
{
	internal sealed class DES
		: VES
	{
		/// <summary>
		/// Shared by every instance; created on first use of ExpressionContext and used for every
		/// expression parsed here and in QES.
		/// </summary>
		private static XPS expressionContext;

		private UES layout;

		private string elementType;

		public MBS ValueExpression;

		public MBS SecondaryExpression;

		public NP.OP Mode;

		public Pelvedor.DWAlignment Alignment;

		/// <summary>
		/// Keeps its previous value when GH cannot parse the input.
		/// </summary>
		public float NumericValue;

		private DES parent;

		private System.Collections.Generic.List<DES> children;

		private System.Collections.Generic.List<WMS> options;

		private System.Collections.Generic.Dictionary<string, string> extraFields;

		private QES label;

		private float parallaxScrollSpeed;

		private string id;

		/// <summary>
		/// GH looks up values here for keys containing a fixed substring; unmatched values pass
		/// through unchanged. Lookup ignores case, so an entry mapped to itself replaces a
		/// differently cased input with the table's spelling.
		/// </summary>
		internal static Dictionary<string, string> ValueAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ FuncC.H(246724), FuncC.H(82609) },
			{ FuncC.H(189636), FuncC.H(91968) },
			{ FuncC.H(246733), FuncC.H(82818) },
			{ FuncC.H(246748), FuncC.H(82609) },
			{ FuncC.H(246767), FuncC.H(91968) },
			{ FuncC.H(246788), FuncC.H(82818) },
			{ FuncC.H(246813), FuncC.H(83407) },
			{ FuncC.H(110640), FuncC.H(110640) },
			{ FuncC.H(207718), FuncC.H(122997) },
			{ FuncC.H(91999), FuncC.H(91999) },
			{ FuncC.H(120309), FuncC.H(120309) },
			{ FuncC.H(186084), FuncC.H(102157) },
			{ FuncC.H(246842), FuncC.H(111308) },
			{ FuncC.H(246881), FuncC.H(83898) },
			{ FuncC.H(246912), FuncC.H(83826) },
			{ FuncC.H(246959), FuncC.H(122836) },
			{ FuncC.H(247006), FuncC.H(122775) }
		};

		/// <summary>
		/// Starts at zero and is incremented in Initialize, so the first node built gets Id "1",
		/// the third "3", and so on.
		/// </summary>
		private static int instanceCounter = 0;

		/// <summary>
		/// Chaining to the parameterless constructor runs Initialize first, so ExtraFields exists
		/// before the template value is stored.
		/// </summary>
		public DES(string template)
			: this()
		{
			this[FuncC.H(246522)] = template;
		}

		/// <summary>
		/// Only this path sets Mode; the parameterless constructor builds its own WES and leaves
		/// Mode at its default.
		/// </summary>
		public DES(WES settings)
			: base(settings)
		{
			this.Mode = NP.OP.H;
			this.Initialize();
		}

		public DES()
			: base(new WES())
		{
			this.Initialize();
		}

		public static XPS ExpressionContext
		{
			get
			{
				// Created once; XES is registered right after creation, before the context is
				// returned.
				if (DES.expressionContext == null)
				{
					DES.expressionContext = new XPS(FuncC.H(246063), typeof(LNH));
					DES.expressionContext.LH(typeof(XES));
				}
				return DES.expressionContext;
			}
		}

		public DES Parent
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
		/// Resolved on every read through a global lookup keyed by one stored field; null when that
		/// field is absent.
		/// </summary>
		public DES Template
		{
			get
			{
				if (!this.ExtraFields.ContainsKey(FuncC.H(246116)))
				{
					return null;
				}
				return XY.T.SH[this[FuncC.H(246116)]];
			}
		}

		public List<DES> Children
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

		public List<WMS> Options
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

		public string ElementType
		{
			get
			{
				return this.elementType;
			}
			set
			{
				// Null becomes empty and every value is lowercased, so comparisons on the type see
				// lowercase text.
				this.elementType = (value ?? string.Empty).ToLower();
			}
		}

		public bool HasCustomType
		{
			get
			{
				// True for any type other than one fixed name, including the empty type.
				return !string.Equals(this.elementType, FuncC.H(86277));
			}
		}

		public UES Layout
		{
			get
			{
				if (this.layout == null)
				{
					this.EnsureLayout();
				}
				return this.layout;
			}
		}

		/// <summary>
		/// Idempotent: an existing layout is kept, and ResetLayout is the only way to force a
		/// rebuild.
		/// </summary>
		public UES EnsureLayout()
		{
			if (this.layout == null)
			{
				this.layout = new UES(this);
			}
			return this.layout;
		}

		public bool HasLabel
		{
			get
			{
				return this.Label != null;
			}
		}

		public QES Label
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

		private void Initialize()
		{
			// Scroll speed 1 matches an input of 100 in the percentage rule in GH.
			this.ParallaxScrollSpeed = 1f;
			this.Parent = null;
			this.ExtraFields = new Dictionary<string, string>((System.StringComparer.OrdinalIgnoreCase));
			this.Children = new List<DES>();
			this.Options = new List<WMS>();
			// The counter is updated before it is read, so Ids begin at "1", not "0".
			int num = DES.instanceCounter = DES.instanceCounter + 1;
			this.Id = num.ToString();
		}

		public DES Load(XElement element)
		{
			// A null element leaves the node unchanged.
			if (element == null)
			{
				return this;
			}
			if (!element.Name.LocalName.Equals(FuncC.H(146851), System.StringComparison.OrdinalIgnoreCase))
			{
				// A tag mismatch is only reported; loading continues with the element anyway.
				HMS.N(FuncC.H(246131), new object[]
				{
					element.Name
				});
			}
			// All is used as a loop: the callbacks always return true, so every attribute and
			// child is visited in document order.
			element.Attributes().All(new System.Func<XAttribute, bool>(this.ApplyAttribute));
			element.Elements().All(new System.Func<XElement, bool>(this.ApplyChildElement));
			// Read after attributes and children are applied, so a type from a child element
			// overrides one from an attribute.
			this.ElementType = this[FuncC.H(85631)];
			// Runs last so the label is built from the final field values.
			this.FH();
			return this;
		}

		public WMS ParseOption(XElement element)
		{
			// Null input or a wrong tag is reported and returns null; ApplyChildNode skips null
			// results.
			if (element == null)
			{
				HMS.N(FuncC.H(246206), new object[0]);
				return null;
			}
			if (!string.Equals(element.Name.LocalName, FuncC.H(246273), System.StringComparison.OrdinalIgnoreCase))
			{
				HMS.N(FuncC.H(246286), new object[0]);
				return null;
			}
			return this.ParseAttributes(element);
		}

		/// <summary>
		/// Each attribute value is parsed as an expression in the shared context, evaluated and
		/// passed through GES.amv. Keys use XName.ToString, so a namespaced attribute is keyed as
		/// "{namespace}local".
		/// </summary>
		private WMS ParseAttributes(XElement element)
		{
			WMS result = new WMS();
			List<XAttribute> list = element.Attributes().ToList<XAttribute>();
			if (list.Count > 0)
			{
				using (List<XAttribute>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						XAttribute current = enumerator.Current;
						result[current.Name.ToString()] = GES.amv(UJS.J(current.Value, DES.ExpressionContext, null).BH(null));
					}
				}
			}
			return result;
		}

		public DES LoadElement(XElement element)
		{
			if (element == null)
			{
				return this;
			}
			// Taken from the tag itself, lowercased by the ElementType setter.
			this.ElementType = element.Name.LocalName;
			element.Attributes().All(new System.Func<XAttribute, bool>(this.ApplyElementAttribute));
			element.Elements().All(new System.Func<XElement, bool>(this.ApplyChildNode));
			this.FH();
			return this;
		}

		/// <summary>
		/// Depth-first search in child order; returns the first match, or null when no node in the
		/// subtree has the Id.
		/// </summary>
		internal DES FindById(string elementId)
		{
			if (this.Id == elementId)
			{
				return this;
			}
			DES found = null;
			using (List<DES>.Enumerator enumerator = this.Children.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DES current = enumerator.Current;
					if ((found = current.FindById(elementId)) != null)
					{
						break;
					}
				}
			}
			return found;
		}

		protected override void FH()
		{
			base.FH();
			string labelText = this.BH(FuncC.H(85418));
			// A null or empty label field leaves Label as it was; otherwise the node also gets a
			// layout.
			if (!string.IsNullOrEmpty(labelText))
			{
				this.Label = new QES(labelText, this);
				this.EnsureLayout();
			}
		}

		/// <summary>
		/// Lookup order: a key with the fixed prefix is read from the parent with the prefix
		/// removed (null without a parent); otherwise the node's own field, then the template's,
		/// else null.
		/// </summary>
		protected override string BH(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return null;
			}
			if (key.StartsWith(FuncC.H(246363)))
			{
				if (this.Parent == null)
				{
					return null;
				}
				return this.Parent[key.Substring(FuncC.H(246363).Length)];
			}
			else
			{
				if (this.ExtraFields.ContainsKey(key))
				{
					return this.ExtraFields[key];
				}
				if (this.Template != null)
				{
					return this.Template[key];
				}
				return null;
			}
		}

		/// <summary>
		/// Writes a field: some keys set expression or typed members and return early, others are
		/// normalised first, and everything else is stored in ExtraFields.
		/// </summary>
		public override void GH(string key, string value)
		{
			if (string.IsNullOrEmpty(key))
			{
				// An empty key is reported and ignored.
				HMS.SH(FuncC.H(246370), new object[0]);
				return;
			}
			// Alias mapping changes only the value; the key is then stored through the general
			// path below.
			if (key.IndexOf(FuncC.H(82692), System.StringComparison.OrdinalIgnoreCase) >= 0)
			{
				string text;
				if (DES.ValueAliases.TryGetValue(value, out text))
				{
					value = text;
				}
			}
			else
			{
				// Two alternative keys are renamed to the value key and their value is wrapped by
				// a format string, then handled by the next check.
				if (key.Equals(FuncC.H(246421), System.StringComparison.OrdinalIgnoreCase) || key.Equals(FuncC.H(246442), System.StringComparison.OrdinalIgnoreCase))
				{
					key = FuncC.H(136528);
					value = string.Format(FuncC.H(84232), value);
				}
				// When the current expression is a BJS wrapper, only its default is replaced, so
				// the wrapper survives a later plain value.
				if (key.Equals(FuncC.H(136528), System.StringComparison.OrdinalIgnoreCase))
				{
					if (this.ValueExpression is BJS)
					{
						(this.ValueExpression as BJS).DefaultValue = UJS.J(value, DES.ExpressionContext, null);
						return;
					}
					this.ValueExpression = UJS.J(value, DES.ExpressionContext, null);
					return;
				}
				else if (key.Equals(FuncC.H(246453), System.StringComparison.OrdinalIgnoreCase))
				{
					// Wraps any existing expression as the default. Value then this key gives a
					// BJS with that default; the reverse order reaches the branch above and
					// updates the default.
					this.ValueExpression = new BJS(value)
					{
						DefaultValue = this.ValueExpression
					};
					return;
				}
				else
				{
					if (key.Equals(FuncC.H(83568), System.StringComparison.OrdinalIgnoreCase))
					{
						// Applies only when no expression is set yet, so this key never overrides
						// the value key.
						if (this.ValueExpression == null)
						{
							this.ValueExpression = UJS.J(value, DES.ExpressionContext, null);
						}
						return;
					}
					if (key.Equals(FuncC.H(236378), System.StringComparison.OrdinalIgnoreCase))
					{
						this.SecondaryExpression = UJS.J(value, DES.ExpressionContext, null);
						return;
					}
					if (key.Equals(FuncC.H(246476), System.StringComparison.OrdinalIgnoreCase))
					{
						// Null is treated as empty, which selects I.
						this.Mode = 
							(((value ?? string.Empty).StartsWith(FuncC.H(246495), System.StringComparison.OrdinalIgnoreCase)) ? NP.OP.H : NP.OP.I);


						return;
					}
					if (key.Equals(FuncC.H(186612), System.StringComparison.OrdinalIgnoreCase))
					{
						// One fixed value maps directly to ScaleToFill; any other text is
						// converted by WRS.Z.
						if (value.Equals(FuncC.H(246498), System.StringComparison.OrdinalIgnoreCase))
						{
							this.Alignment = Pelvedor.DWAlignment.ScaleToFill;
							return;
						}
						this.Alignment = WRS.Z(value);
						return;
					}
					else if (key.Equals(FuncC.H(246513), System.StringComparison.OrdinalIgnoreCase))
					{
						double num;
						if (EFS.Y(value, out num))
						{
							this.NumericValue = (float)num;
						}
						return;
					}
					else
					{
						if (key.Equals(FuncC.H(92308), System.StringComparison.OrdinalIgnoreCase))
						{
							// The parsed number is divided by 100, so 50 gives 0.5.
							this.ParallaxScrollSpeed = EFS.Y(value, 100) / 100f;
							return;
						}
					}
				}
			}
			// The template key itself, and every key on a node without a template, is stored as
			// given; a null value removes it.
			if (key.Equals(FuncC.H(246522), System.StringComparison.OrdinalIgnoreCase) || this.Template == null)
			{
				if (value != null)
				{
					if (this.ExtraFields.ContainsKey(key))
					{
						this.ExtraFields[key] = value;
						return;
					}
					this.ExtraFields.Add(key, value);
					return;
				}
				else
				{
					this.ExtraFields.Remove(key);
				}
			}
			else
			{
				// With a template, only values differing from the template's are kept; an equal or
				// null value drops the local entry so the template's shows through.
				string templateValue = this.Template[key];
				if (value != templateValue && value != null)
				{
					if (this.ExtraFields.ContainsKey(key))
					{
						this.ExtraFields[key] = value;
						return;
					}
					this.ExtraFields.Add(key, value);
					return;
				}
				else if (this.ExtraFields.ContainsKey(key))
				{
					this.ExtraFields.Remove(key);
				}
			}
		}

		internal void ResetLayout()
		{
			// The next Layout access builds a new UES.
			this.layout = null;
		}

		internal void ClearBindings()
		{
			// Children are cleared first, then this node's own bindings; only DGS expressions are
			// touched.
			using (List<DES>.Enumerator enumerator = this.Children.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DES current = enumerator.Current;
					current.ClearBindings();
				}
			}
			if (this.ValueExpression is DGS)
			{
				DGS binding = this.ValueExpression as DGS;
				binding.ApplicationItem = null;
				binding.DataObject = null;
			}
			if (this.SecondaryExpression is DGS)
			{
				DGS binding = this.SecondaryExpression as DGS;
				binding.ApplicationItem = null;
				binding.DataObject = null;
			}
		}

		/// <summary>
		/// Renames references in text. Each old/new pair is applied in turn with two
		/// case-insensitive regex replacements, plus a third when includeExtended is set, so later
		/// pairs see earlier results. Null or empty text returns unchanged, and arrays of different
		/// lengths throw.
		/// </summary>
		internal static string ReplaceReferences(string text, string[] oldNames, string[] newNames, bool includeExtended = false)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			JAS.Z(FuncC.H(246537), (object)oldNames);
			JAS.Z(FuncC.H(246556), (object)newNames);
			if (oldNames.Length != newNames.Length)
			{
				throw new System.InvalidOperationException(FuncC.H(246575));
			}
			for (int i = 0; i < oldNames.Length; i++)
			{
				text = Regex.Replace(text, string.Format(FuncC.H(246614), oldNames[i]), 
					string.Format(FuncC.H(246614), newNames[i]), 
					System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = Regex.Replace(text, string.Format(FuncC.H(84232), oldNames[i]), 
					string.Format(FuncC.H(84232), newNames[i]), 
					System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				if (includeExtended)
				{
					text = Regex.Replace(text, string.Format(FuncC.H(246637), oldNames[i]), 
						string.Format(FuncC.H(246656), newNames[i]), 
						System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				}
			}
			return text;
		}

		/// <summary>
		/// Returns true so the All loop in Load keeps going.
		/// </summary>
		private bool ApplyAttribute(XAttribute attribute)
		{
			this.GH(attribute.Name.LocalName, attribute.Value);
			return true;
		}

		/// <summary>
		/// Children with the node tag become nested nodes. Parent is set before Load, so
		/// parent-prefixed reads work while the child loads. These children get fresh settings,
		/// unlike those built in ApplyChildNode.
		/// </summary>
		private bool ApplyChildElement(XElement element)
		{
			if (element.Name.LocalName.Equals(FuncC.H(146851), System.StringComparison.OrdinalIgnoreCase))
			{
				List<DES> children = this.Children;
				DES child = new DES
				{
					Parent = this
				};
				children.Add(child.Load(element));
			}
			else
			{
				// Other children become fields holding the element's text content.
				this.GH(element.Name.LocalName, element.Value);
			}
			return true;
		}

		private bool ApplyElementAttribute(XAttribute attribute)
		{
			this.GH(attribute.Name.LocalName, attribute.Value);
			return true;
		}

		/// <summary>
		/// Option children with a fixed key get its computed BJS text copied into the first of two
		/// keys that exists. Other children with a fixed attribute get that text written to another
		/// attribute before LoadElement reads it.
		/// </summary>
		private bool ApplyChildNode(XElement element)
		{
			if (string.Equals(element.Name.LocalName, FuncC.H(246273), System.StringComparison.OrdinalIgnoreCase))
			{
				WMS option = this.ParseOption(element);
				if (option != null)
				{
					if (option.ContainsKey(FuncC.H(246453)))
					{
						string text = new BJS(option[FuncC.H(246453)]).FH();
						if (!string.IsNullOrEmpty(text))
						{
							if (option.ContainsKey(FuncC.H(83568)))
							{
								option[FuncC.H(83568)] = text;
							}
							else
							{
								if (option.ContainsKey(FuncC.H(84467)))
								{
									option[FuncC.H(84467)] = text;
								}
							}
						}
					}
					this.Options.Add(option);
				}
			}
			else
			{
				WMS attributes = this.ParseAttributes(element);
				if (attributes.ContainsKey(FuncC.H(246677)))
				{
					string text2 = new BJS(attributes[FuncC.H(246677)]).FH();
					if (!string.IsNullOrEmpty(text2))
					{
						element.SetAttributeValue(FuncC.H(83384), text2);
					}
				}
				List<DES> children = this.Children;
				DES child = new DES(this.Settings)
				{
					Parent = this
				};
				children.Add(child.LoadElement(element));
			}
			return true;
		}
	}
}
