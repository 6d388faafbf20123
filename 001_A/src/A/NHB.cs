/*
 * Builds a tree of NHB nodes from XML and stores each node's settings. LoadRow reads row-style
 * elements, and LoadElement reads elements whose name becomes the node's tag. Attributes, and row
 * sub-elements that are not rows themselves, are passed to OC. OC turns certain names into value
 * bindings, visibility, scale, label size or scroll speed, and keeps the rest in ExtraFields.
 * Nested elements become child nodes linked through Parent, each with an Id from a shared static
 * counter. MC reads settings back through the parent, ExtraFields and Definition, and FindById and
 * ReleaseBindings walk the resulting tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Pelvedor;

namespace A
{
	internal sealed class NHB : GHB
	{
		#region static

		/// <summary>
		/// Backing field for Registry; stays null until the getter first runs.
		/// </summary>
		private static VUB registry;
		public static VUB Registry
		{
			get
			{
				// The registry is created and given QHB on first access, then the same instance is
				// returned every time after that.
				if (registry == null)
				{
					registry = new VUB(KOZ.Z(245825), typeof(CRC));
					registry.ZC(typeof(QHB));
				}
				return registry;
			}
		}

		/// <summary>
		/// Keys are matched case-insensitively; OC swaps a value found here for its mapped value
		/// when the setting name contains a particular substring.
		/// </summary>
		internal static Dictionary<string, string> LegacyValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ KOZ.Z(246486),	KOZ.Z(82609) },
			{ KOZ.Z(189407),	KOZ.Z(91968) },
			{ KOZ.Z(246495),	KOZ.Z(82827) },
			{ KOZ.Z(246510),	KOZ.Z(82609) },
			{ KOZ.Z(246529),	KOZ.Z(91968) },
			{ KOZ.Z(246550),	KOZ.Z(82827) },
			{ KOZ.Z(246575),	KOZ.Z(83416) },
			{ KOZ.Z(110500),	KOZ.Z(110500) },
			{ KOZ.Z(207570),	KOZ.Z(123163) },
			{ KOZ.Z(91999),		KOZ.Z(91999) },
			{ KOZ.Z(120475),	KOZ.Z(120475) },
			{ KOZ.Z(185855),	KOZ.Z(102017) },
			{ KOZ.Z(246604),	KOZ.Z(111168) },
			{ KOZ.Z(246643),	KOZ.Z(83907) },
			{ KOZ.Z(246674),	KOZ.Z(83835) },
			{ KOZ.Z(246721),	KOZ.Z(123002) },
			{ KOZ.Z(246768),	KOZ.Z(122941) },
		};

		/// <summary>
		/// Shared by all instances; Initialize pre-increments it, so the first node gets Id "1",
		/// the next "2", and so on.
		/// </summary>
		private static int lastId = 0;

		#endregion

		#region Constructor

		/// <summary>
		/// Chains to the parameterless constructor first, so ExtraFields exists before the name is
		/// stored.
		/// </summary>
		public NHB(string name) : this()
		{
			this[KOZ.Z(246284)] = name;
		}

		public NHB(OHB settings)
			: base(settings)
		{
			// Set before Initialize; the parameterless constructor leaves Visibility at its
			// default value instead.
			Visibility = BX.CX.Z;
			Initialize();
		}

		public NHB()
			: base(new OHB())
		{
			Initialize();
		}

		#endregion

		#region Properties

		public NHB Parent { get; set; }
		public NHB Definition
		{
			get
			{
				// Returns null unless this node itself holds the definition key in ExtraFields;
				// otherwise the stored value selects the Definition.
				if (!ExtraFields.ContainsKey(KOZ.Z(245878)))
					return null;
				else
					return UY.H.BC[this[KOZ.Z(245878)]];
			}
		}

		public List<NHB> Children { get; set; }
		public List<KJB> Options { get; set; }
		public Dictionary<string, string> ExtraFields { get; set; }

		public string Tag
		{
			get { return tag; }
			set
			{
				// Null becomes empty, and the value is lower-cased so that ordinal comparisons
				// such as IsNotScript behave case-insensitively.
				tag = (value ?? string.Empty).ToLower();
			}
		}
		private string tag;

		public bool IsNotScript
		{
			get
			{
				return !string.Equals(tag, KOZ.Z(86277));
			}
		}

		private MHB component;
		/// <summary>
		/// Created on first use; ResetComponent clears it so the next access builds a new MHB.
		/// </summary>
		public MHB Component { get { return component ?? EnsureComponent(); } }
		public MHB EnsureComponent()
		{
			return component = component ?? new MHB(this);
		}

		public bool HasLabel
		{
			get
			{
				return Label != null;
			}
		}
		public EHB Label { get; set; }

		public float ParallaxScrollSpeed { get; private set; }

		public DWAlignment Scale;
		public float LabelSizeMin;
		public AMB ValueBinding;
		public AMB AltValueBinding;
		public BX.CX Visibility;
		public string Id { get; set; }

		#endregion

		#region Internal methods

		private void Initialize()
		{
			ParallaxScrollSpeed = 1;
			Parent = null;
			ExtraFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			Children = new List<NHB>();
			Options = new List<KJB>();
			Id = (lastId += 1).ToString();
		}
		public NHB LoadRow(XElement xml)
		{
			if (xml == null)
				return this;
			// A wrong element name only triggers the PJB.R call; loading still goes on.
			if (!xml.Name.LocalName.Equals(KOZ.Z(146996), StringComparison.OrdinalIgnoreCase))
				PJB.R(KOZ.Z(245893), xml.Name);

			// attributes
			var returnA = xml.Attributes().All(ApplyRowAttribute);

			// sub elements
			var returnB = xml.Elements().All(ApplyRowElement);

			// Tag is taken from the stored settings only after all attributes and elements are
			// applied, so a value from any of them counts.
			Tag = this[KOZ.Z(85640)];

			GC();

			return this;
		}

		public KJB ParseOption(XElement xml)
		{
			if (xml == null)
			{
				PJB.R(KOZ.Z(245968));
				return null;
			}

			if (!string.Equals(xml.Name.LocalName, KOZ.Z(246035), StringComparison.OrdinalIgnoreCase))
			{
				PJB.R(KOZ.Z(246048));
				return null;
			}

			// Null or wrongly named elements return null, and callers such as ApplyElementChild
			// then skip the option.
			return ReadAttributes(xml);
		}

		private KJB ReadAttributes(XElement xml)
		{
			var vd = new KJB();
			var attributes = xml.Attributes().ToList();
			if (attributes.Count > 0)
				foreach (XAttribute a in attributes)
					vd[a.Name.ToString()] = PHB.amu(KVB.V(a.Value, Registry, null).MC(null));
			return vd;
		}

		public NHB LoadElement(XElement xml)
		{
			if (xml == null)
				return this;

			// type === tag
			Tag = xml.Name.LocalName;

			// attributes
			var returnA = xml.Attributes().All(ApplyElementAttribute);
			// sub elements
			var returnB = xml.Elements().All(ApplyElementChild);

			GC();
			return this;
		}

		internal NHB FindById(string id)
		{
			// Depth-first pre-order search: this node is checked first, then each child subtree in
			// list order, stopping at the first match.
			if (Id == id)
				return this;

			NHB found = null;
			foreach (NHB child in Children)
			{
				if ((found = child.FindById(id)) != null)
					break;
			}
			return found;
		}

		#endregion

		#region most protected virtual methods

		protected override void GC()
		{
			base.GC();
			// Read through MC rather than the indexer, so a label can come from ExtraFields, the
			// Definition or a parent-prefixed key.
			var label = MC(KOZ.Z(85427));
			if (!string.IsNullOrEmpty(label))
			{
				Label = new EHB(label, this);
				// A node with a label always gets a component.
				EnsureComponent();
			}
		}

		protected override string MC(string key)
		{
			if (string.IsNullOrEmpty(key))
				return null;
			// A key with this prefix is looked up on Parent with the prefix removed, so prefix+k
			// on a child reads k from its parent, and null at the root.
			if (key.StartsWith(KOZ.Z(246125)))
			{
				// locate in parent
				if (Parent == null)
					return null;

				return Parent[key.Substring((KOZ.Z(246125)).Length)];
			}

			// Values set on this node win over the Definition's.
			if (ExtraFields.ContainsKey(key))
				return ExtraFields[key];

			if (Definition != null)
				return Definition[key];

			return null;
		}

		#endregion

		#region Internal virtual methods

		public override void OC(string name, string value)
		{
			if (string.IsNullOrEmpty(name))
			{
				PJB.BC(KOZ.Z(246132));
				return;
			}

			// Legacy-mapped values are not handled by the special names below; they fall through
			// to the ExtraFields storage at the end.
			if (name.IndexOf(KOZ.Z(82701), StringComparison.OrdinalIgnoreCase) >= 0)
			{
				string legacyConverted;
				if (LegacyValues.TryGetValue(value, out legacyConverted))
					value = legacyConverted;
			}
			else
			{
				if (name.Equals(KOZ.Z(246183), StringComparison.OrdinalIgnoreCase) ||
					name.Equals(KOZ.Z(246204), StringComparison.OrdinalIgnoreCase))
				{
					// Two alias names are rewritten to the main value name, with the value wrapped
					// by the format string, and then handled as that name.
					name = KOZ.Z(136694);
					value = string.Format(KOZ.Z(84241), value);
				}
				if (name.Equals(KOZ.Z(136694), StringComparison.OrdinalIgnoreCase))
				{
					// Setting the default into an existing EVB makes the result the same whichever
					// of the two attributes comes first, because the other branch wraps the
					// earlier binding.
					if (ValueBinding is EVB)
						((EVB)ValueBinding).DefaultValue = KVB.V(value, Registry, null);
					else
						ValueBinding = KVB.V(value, Registry, null);
					return;
				}
				else if (name.Equals(KOZ.Z(246215), StringComparison.OrdinalIgnoreCase))
				{
					ValueBinding = new EVB(value) { DefaultValue = ValueBinding };
					return;
				}
				else if (name.Equals(KOZ.Z(83577), StringComparison.OrdinalIgnoreCase))
				{
					// Only fills an empty binding, so it never replaces one set earlier.
					if (ValueBinding == null)
						ValueBinding = KVB.V(value, Registry, null);
					return;
				}
				else if (name.Equals(KOZ.Z(236313), StringComparison.OrdinalIgnoreCase))
				{
					AltValueBinding = KVB.V(value, Registry, null);
					return;
				}
				else if (name.Equals(KOZ.Z(246238), StringComparison.OrdinalIgnoreCase))
				{
					// Values beginning with the given prefix select BX.CX.Z; anything else,
					// including null, selects BX.CX.CC.
					Visibility = (value ?? string.Empty).StartsWith(KOZ.Z(246257), StringComparison.OrdinalIgnoreCase) ? BX.CX.Z : BX.CX.CC;
					return;
				}
				else if (name.Equals(KOZ.Z(186383), StringComparison.OrdinalIgnoreCase))
				{
					if (value.Equals(KOZ.Z(246260), StringComparison.OrdinalIgnoreCase))
						Scale = DWAlignment.ScaleToFill;
					else
						Scale = KAB.C(value);
					return;
				}
				else if (name.Equals(KOZ.Z(246275), StringComparison.OrdinalIgnoreCase))
				{
					double outValue;
					if (PGB.Y(value, out outValue))
						LabelSizeMin = (float)outValue;
					return;
				}
				else if (name.Equals(KOZ.Z(92308), StringComparison.OrdinalIgnoreCase))
				{
					// The parsed number is read as a percentage, so 50 gives 0.5 and 100 gives 1.
					ParallaxScrollSpeed = PGB.Y(value, 100) / 100f;
					return;
				}
			}

			// The name key and nodes without a Definition store every non-null value, and a null
			// value removes the entry.
			if (name.Equals(KOZ.Z(246284), StringComparison.OrdinalIgnoreCase) || Definition == null)
			{
				if (value != null)
				{
					if (ExtraFields.ContainsKey(name))
						ExtraFields[name] = value;
					else
						ExtraFields.Add(name, value);
				}
				else
					ExtraFields.Remove(name);

				return;
			}
			// With a Definition, only values differing from it are kept, so ExtraFields holds just
			// the overrides.
			var def = Definition[name];
			if (value != def && value != null)
			{
				// add it as extra field that differs from the definition
				if (ExtraFields.ContainsKey(name))
					ExtraFields[name] = value;
				else
					ExtraFields.Add(name, value);
			}
			else
			{
				// remove since it is the same as the definition (or the new value is unset = null)
				if (ExtraFields.ContainsKey(name))
					ExtraFields.Remove(name);
			}
		}

		internal void ResetComponent()
		{
			component = null;
		}

		internal void ReleaseBindings()
		{
			// Children are released first, then this node's own bindings; only bindings that are
			// SOB have their references cleared.
			foreach (NHB child in Children)
				child.ReleaseBindings();

			var valueBinding = ValueBinding as SOB;
			if (valueBinding != null)
			{
				valueBinding.ApplicationItem = null;
				valueBinding.DataObject = null;
			}

			var altValueBinding = AltValueBinding as SOB;
			if (altValueBinding != null)
			{
				altValueBinding.ApplicationItem = null;
				altValueBinding.DataObject = null;
			}
		}

		#endregion

		internal static string ReplaceSymbols(string value, string[] from, string[] to, bool replaceNegated = false)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			ILB.C(KOZ.Z(246299), from);
			ILB.C(KOZ.Z(246318), to);
			// The two arrays are paired by index, so their lengths must match.
			if (from.Length != to.Length)
				throw new InvalidOperationException(KOZ.Z(246337));

			// Pairs are applied in array order, so a later pair can match text produced by an
			// earlier replacement.
			for (int i = 0; i < from.Length; i++)
			{
				value = Regex.Replace(
				value,
				string.Format(KOZ.Z(246376), from[i]),
				string.Format(KOZ.Z(246376), to[i]),
				RegexOptions.IgnoreCase);

				value = Regex.Replace(
				value,
				string.Format(KOZ.Z(84241), from[i]),
				string.Format(KOZ.Z(84241), to[i]),
				RegexOptions.IgnoreCase);

				// The third pattern pair is applied only when requested.
				if (replaceNegated)
				{
					value = Regex.Replace(
					value,
					string.Format(KOZ.Z(246399), from[i]),
					string.Format(KOZ.Z(246418), to[i]),
					RegexOptions.IgnoreCase);
				}
			}
			return value;
		}

		#region private methods

		private bool ApplyRowAttribute(XAttribute a)
		{
			OC(a.Name.LocalName, a.Value);

			return true;
		}

		private bool ApplyRowElement(XElement subelement)
		{
			// Row sub-elements become child nodes with a fresh OHB; any other sub-element becomes
			// a setting named after it, holding its text.
			if (subelement.Name.LocalName.Equals(KOZ.Z(146996), StringComparison.OrdinalIgnoreCase))
				Children.Add(new NHB { Parent = this }.LoadRow(subelement));
			else
				OC(subelement.Name.LocalName, subelement.Value);

			return true;
		}

		private bool ApplyElementAttribute(XAttribute a)
		{
			OC(a.Name.LocalName, a.Value);

			return true;
		}

		private bool ApplyElementChild(XElement subelement)
		{
			if (string.Equals(subelement.Name.LocalName, KOZ.Z(246035), StringComparison.OrdinalIgnoreCase))
			{
				var option = ParseOption(subelement);
				if (option != null)
				{
					// When the EVB built from this entry yields a non-empty string, it replaces
					// the first of two entries that is present.
					if (option.ContainsKey(KOZ.Z(246215)))
					{
						var CD = new EVB(option[KOZ.Z(246215)]);

						var substitution = CD.GC();
						if (!string.IsNullOrEmpty(substitution))
						{
							if (option.ContainsKey(KOZ.Z(83577)))
								option[KOZ.Z(83577)] = substitution;
							else if (option.ContainsKey(KOZ.Z(84476)))
								option[KOZ.Z(84476)] = substitution;
						}
					}
					Options.Add(option);
				}
			}
			else
			{
				var optionD = ReadAttributes(subelement);
				if (optionD.ContainsKey(KOZ.Z(246439)))
				{
					var CD = new EVB(optionD[KOZ.Z(246439)]);

					var substitution = CD.GC();
					if (!string.IsNullOrEmpty(substitution))
					{
						// Writes onto the source XML element before the child loads it, so the
						// child sees the substituted attribute.
						subelement.SetAttributeValue(KOZ.Z(83393), substitution);
					}
				}

				// Unlike row children, element children share this node's Settings.
				Children.Add(new NHB(Settings) { Parent = this }.LoadElement(subelement));
			}

			return true;
		}

		#endregion
	}
}
