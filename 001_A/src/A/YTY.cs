/*
 * Builds string and sequence helpers and two row predicates over Pelvedor.CMSListContent items.
 * AttributeFilter turns an attribute name, an operator and a value into a Func that tests one
 * item. Depending on the operator, the DataField and a "TYP:" prefix on the attribute name, that
 * test is text equality, a diacritic-insensitive substring test, a comparer-based test or a
 * whole-day date test. RelationFilter wraps another MAY filter: it runs that inner predicate over
 * relation.G, collects the foreign-column values of the accepted items into a key set, and then
 * accepts items whose local-column value is in that set. The key set is rebuilt only when the
 * inner filter's ToString text changes, so that text must change whenever the inner criteria do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace A
{
	internal static class StringSequenceExtensions
	{
		/// <summary>
		/// Walks the sequence once and returns the zero-based position of the first element equal
		/// to value under comparison, which ignores case ordinally by default. For {"a","B","b"}
		/// and "b" the result is 1, because "B" already matches. An empty sequence or no match
		/// gives -1.
		/// </summary>
		internal static int IndexOf(this IEnumerable<string> source, string value, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
		{
			IEnumerator<string> enumerator = source.GetEnumerator();
			if (enumerator.MoveNext())
			{
				int num = 0;
				do
				{
					if (enumerator.Current.Equals(value, comparison))
					{
						return num;
					}
					num++;
				}
				while (enumerator.MoveNext());
			}
			return -1;
		}
	}
	internal static class DiacriticsExtensions
	{
		/// <summary>
		/// Decomposes to Form D so accents become separate combining characters, drops every
		/// NonSpacingMark, then recomposes to Form C. For example "é" becomes "e" plus U+0301, the
		/// mark is dropped and "e" remains. If anything throws, such as on a null text, the
		/// exception is passed to BNY.U and the input is returned unchanged.
		/// </summary>
		internal static string RemoveDiacritics(this string text)
		{
			try
			{
				string normalizedString = text.Normalize(NormalizationForm.FormD);
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				string chars = normalizedString;
				for (int i = 0; i < chars.Length; i++)
				{
					char c = chars[i];
					System.Globalization.UnicodeCategory unicodeCategory = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);
					if (unicodeCategory != System.Globalization.UnicodeCategory.NonSpacingMark)
					{
						stringBuilder.Append(c);
					}
				}
				return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
			}
			catch (Exception e)
			{
				BNY.U(e);
			}
			return text;
		}
	}
	internal static class LocalizedAttributeExtensions
	{
		/// <summary>
		/// Tries the item-level and widget-level keys first and falls back to the plain name lookup
		/// only when both miss. This means an item or widget entry always overrides the general
		/// one.
		/// </summary>
		internal static void GetAttributeIdAndLabel(this HPY item, string name, out string id, out string label)
		{
			if (item.TryGetWidgetAttributeIdAndLabel(name, out id, out label))
			{
				return;
			}
			LocalizedAttributeExtensions.GetAttributeIdAndLabel(name, out id, out label);
		}
		/// <summary>
		/// Derives an "_id" key and a "_label" key from name and asks GZ.PO for the pair at two
		/// levels. The first level includes item.Id and Widget, with a null Widget written as
		/// empty. The second level, tried only when Widget is set, omits the Id. For Id 5, Widget
		/// "w" and name "n", the first pair ends in "5.w.n_id" and "5.w.n_label".
		/// </summary>
		internal static bool TryGetWidgetAttributeIdAndLabel(this HPY item, string name, out string id, out string label)
		{
			string attributeName = name + "_id";
			string attributeName2 = name + "_label";
			if (GZ.PO(string.Format("_hrtifrws_all_{0}.{1}.{2}", item.Id, item.Widget ?? string.Empty, attributeName), string.Format("_hrtifrws_all_{0}.{1}.{2}", item.Id, item.Widget ?? string.Empty, attributeName2), out id, out label))
			{
				return true;
			}
			if (!string.IsNullOrEmpty(item.Widget))
			{
				if (GZ.PO(string.Format("_hrtifrws_all_.{0}.{1}", item.Widget, attributeName), string.Format("_hrtifrws_all_.{0}.{1}", item.Widget, attributeName2), out id, out label))
				{
					return true;
				}
			}
			// On a miss both outputs are cleared, so callers never see values left from a partial
			// lookup.
			id = (label = null);
			return false;
		}
		/// <summary>
		/// Last-level lookup using only the suffixed names; both outputs become null when GZ.PO
		/// reports a miss.
		/// </summary>
		internal static void GetAttributeIdAndLabel(string name, out string id, out string label)
		{
			string attributeName = name + "_id";
			string attributeName2 = name + "_label";
			if (GZ.PO(attributeName, attributeName2, out id, out label))
			{
				return;
			}
			id = (label = null);
		}
	}
	internal static class ObjectComparer
	{
		/// <summary>
		/// Relies on the first object's own Equals override, so first must be non-null while second
		/// may be anything.
		/// </summary>
		internal static bool AreEqual(object first, object second)
		{
			return first.Equals(second);
		}
	}
	internal static class TextNormalizer
	{
		/// <summary>
		/// Matches runs made of combining marks, modifier letters or whitespace, treated as one
		/// match.
		/// </summary>
		internal static readonly System.Text.RegularExpressions.Regex CombiningMarks = new System.Text.RegularExpressions.Regex("(\\p{M}|\\p{Lm}|\\s+)+", System.Text.RegularExpressions.RegexOptions.Compiled);
		/// <summary>
		/// Matches any single character that is neither a letter nor a digit in any script.
		/// </summary>
		internal static readonly System.Text.RegularExpressions.Regex NonAlphanumeric = new System.Text.RegularExpressions.Regex("[^\\p{L}\\p{N}]", System.Text.RegularExpressions.RegexOptions.Compiled);
		/// <summary>
		/// The first group may be empty or "!", so this matches "%", "?", "!%" and "!?".
		/// </summary>
		internal static readonly System.Text.RegularExpressions.Regex Wildcards = new System.Text.RegularExpressions.Regex("(|!)(%|\\?)", System.Text.RegularExpressions.RegexOptions.Compiled);
		internal static readonly System.Text.RegularExpressions.Regex Whitespace = new System.Text.RegularExpressions.Regex("[\\s]+", System.Text.RegularExpressions.RegexOptions.Compiled);
		/// <summary>
		/// Collapses whitespace runs to one space, then removes every non-letter, non-digit
		/// character, that space included, and lowercases invariantly. "Ab c-1" gives "abc1".
		/// </summary>
		internal static string ToSearchKey(this string text)
		{
			return TextNormalizer.NonAlphanumeric.Replace(TextNormalizer.Whitespace.Replace(text, " "), string.Empty).ToLowerInvariant();
		}
		/// <summary>
		/// Removes each % or ? together with an optional preceding "!", then lowercases
		/// invariantly. "A!%b?" gives "ab".
		/// </summary>
		internal static string StripWildcards(this string text)
		{
			return TextNormalizer.Wildcards.Replace(text, string.Empty).ToLowerInvariant();
		}
	}
	internal static partial class EnumerableExtensions
	{
		/// <summary>
		/// Runs action on each element in enumeration order and disposes the enumerator even when
		/// action throws.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			using (IEnumerator<T> enumerator = source.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					T current = enumerator.Current;
					action(current);
				}
			}
		}
	}
	internal sealed class RelationFilter : MAY
	{
		/// <summary>
		/// Foreign-column values, as strings with null mapped to empty, of the related items the
		/// inner filter accepts.
		/// </summary>
		private HashSet<string> keys;
		private XLO relation;
		private MAY filter;
		/// <summary>
		/// Inner filter text used for the current key set. It is null before the first Refresh, so
		/// the constructor builds the set.
		/// </summary>
		private string lastFilterText;
		/// <summary>
		/// Builds the key set at once, so filter must already be non-null when this runs.
		/// </summary>
		public RelationFilter(XLO relation, MAY filter)
		{
			this.lastFilterText = null;
			GIY.O(relation);
			this.relation = relation;
			this.filter = filter;
			this.Refresh();
		}
		public HLO ForeignList
		{
			get
			{
				return this.relation.G.ZO;
			}
		}
		public MAY Filter
		{
			get
			{
				return this.filter;
			}
			set
			{
				this.filter = value;
			}
		}
		public XLO Relation
		{
			get
			{
				return this.relation;
			}
		}
		public OOY ListDefinition
		{
			get
			{
				return this.relation.H;
			}
		}
		/// <summary>
		/// The cache is keyed only on the inner filter's ToString text: equal text skips the
		/// rebuild. When the inner YO is true the new set stays empty, and Matches then rejects
		/// every item.
		/// </summary>
		private void Refresh()
		{
			string text = this.filter.ToString();
			if (string.Equals(text, this.lastFilterText))
			{
				return;
			}
			this.lastFilterText = text;
			this.keys = new HashSet<string>();
			if (!this.filter.YO)
			{
				using (IEnumerator<Pelvedor.CMSListContent> enumerator = this.relation.G.Where<Pelvedor.CMSListContent>(this.filter.OO).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						// Null foreign values become empty strings, just as Matches treats local
						// values, so a null local value matches a null foreign value.
						string item = (enumerator.Current.GetValue(this.relation.ForeignColumn.Name) ?? string.Empty).ToString();
						this.keys.Add(item);
					}
				}
			}
		}
		private bool Matches(Pelvedor.CMSListContent item)
		{
			return this.keys.Contains((item.GetValue(this.relation.LocalColumn.Name) ?? string.Empty).ToString());
		}
		/// <summary>
		/// Refreshes before handing out the predicate. The delegate reads this.keys at call time,
		/// so a later refresh also changes what earlier delegates accept.
		/// </summary>
		Func<Pelvedor.CMSListContent, bool> MAY.OO
		{
			get
			{
				this.Refresh();
				return new Func<Pelvedor.CMSListContent, bool>(this.Matches);
			}
		}
		bool MAY.YO
		{
			get
			{
				return this.filter.YO;
			}
		}
		/// <summary>
		/// Gives text such as "col in (ListName where inner)". An enclosing RelationFilter compares
		/// this text in its own Refresh.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} in ({1} where {2})", this.relation.LocalColumn.Name, this.ForeignList.Name, this.filter);
		}
	}
	/// <summary>
	/// Also serves as an equality comparer that treats items as equal when their attribute text
	/// matches, which DistinctItems uses.
	/// </summary>
	internal sealed class AttributeFilter : MAY, IEqualityComparer<Pelvedor.CMSListContent>
	{
		private string attributeName;
		private YTY.LAY filterOperator;
		private object filterValue;
		private TLO dataField;
		private OOY listDefinition;
		/// <summary>
		/// Copies every setting of other, including DataField and ListDefinition, which the other
		/// constructor leaves null.
		/// </summary>
		public AttributeFilter(AttributeFilter other)
		{
			this.attributeName = other.attributeName;
			this.filterOperator = other.filterOperator;
			this.filterValue = other.filterValue;
			this.DataField = other.DataField;
			this.ListDefinition = other.ListDefinition;
		}
		/// <summary>
		/// DataField stays null here, so comparisons can only come from the "TYP:" prefix of
		/// attributeName.
		/// </summary>
		public AttributeFilter(string attributeName, YTY.LAY filterOperator, object value)
		{
			this.attributeName = attributeName;
			this.filterOperator = filterOperator;
			this.SetValue(value);
		}
		public TLO DataField
		{
			get
			{
				return this.dataField;
			}
			private set
			{
				this.dataField = value;
			}
		}
		public OOY ListDefinition
		{
			get
			{
				return this.listDefinition;
			}
			private set
			{
				this.listDefinition = value;
			}
		}
		public string AttributeName
		{
			get
			{
				return this.attributeName;
			}
		}
		public YTY.LAY Operator
		{
			get
			{
				return this.filterOperator;
			}
			set
			{
				this.filterOperator = value;
			}
		}
		public object Value
		{
			get
			{
				return this.filterValue;
			}
			set
			{
				this.SetValue(value);
			}
		}
		private void SetValue(object value)
		{
			this.filterValue = value;
		}
		/// <summary>
		/// Deduplicates ListDefinition's items with this filter as comparer, so items with the same
		/// attribute text count once. ListDefinition must be set.
		/// </summary>
		public IEnumerable<Pelvedor.CMSListContent> DistinctItems
		{
			get
			{
				return this.ListDefinition.Distinct(this);
			}
		}
		/// <summary>
		/// With DataField, both values go through its OZ formatter and the strings are compared
		/// ordinally. Otherwise null becomes empty before ToString, so null and "" are equal.
		/// </summary>
		public bool Equals(Pelvedor.CMSListContent x, Pelvedor.CMSListContent y)
		{
			if (this.DataField != null)
			{
				WLO formatter = this.DataField.OZ;
				return string.Equals(formatter(x.GetValue(this.attributeName)), formatter(y.GetValue(this.attributeName)));
			}
			return string.Equals((x.GetValue(this.attributeName) ?? string.Empty).ToString(), (y.GetValue(this.attributeName) ?? string.Empty).ToString());
		}
		/// <summary>
		/// Mirrors Equals branch for branch, so items that Equals treats as the same get the same
		/// hash.
		/// </summary>
		public int GetHashCode(Pelvedor.CMSListContent obj)
		{
			if (this.DataField != null)
			{
				WLO formatter = this.DataField.OZ;
				return formatter(obj.GetValue(this.attributeName)).GetHashCode();
			}
			return (obj.GetValue(this.attributeName) ?? string.Empty).ToString().GetHashCode();
		}
		/// <summary>
		/// DataField's comparer takes priority. Otherwise only a type name equal to "date" in any
		/// case yields CompareDates. A null result makes OO fall back to text equality.
		/// </summary>
		private Func<object, object, int> GetComparer()
		{
			if (this.DataField != null)
			{
				return this.DataField.ajp();
			}
			string text = this.GetTypeName();
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			if (text.ToLower() == "date")
			{
				return new Func<object, object, int>(this.CompareDates);
			}
			return null;
		}
		/// <summary>
		/// Converts the raw filter value along the same branches GetComparer uses, so the value and
		/// the comparer always agree on type.
		/// </summary>
		private object GetTypedValue()
		{
			if (this.DataField != null)
			{
				return this.DataField.JZ(this.filterValue);
			}
			string text = this.GetTypeName();
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			if (text.ToLower() == "date")
			{
				return OJY.amu(this.filterValue);
			}
			return null;
		}
		/// <summary>
		/// Returns null unless the name starts with "TYP:". Otherwise it returns the trimmed name
		/// without its first three characters, or null if nothing remains.
		/// </summary>
		private string GetTypeName()
		{
			if (this.AttributeName == null)
			{
				return null;
			}
			if (!this.AttributeName.StartsWith("TYP:"))
			{
				return null;
			}
			string text = this.AttributeName.Trim().Remove(0, 3);
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			return text;
		}
		/// <summary>
		/// Builds a new predicate on each read. ValueComparison captures the typed value and
		/// comparer at that moment, so later changes to Value or Operator affect only predicates
		/// built afterwards.
		/// </summary>
		public Func<Pelvedor.CMSListContent, bool> OO
		{
			get
			{
				AttributeFilter.ValueComparison comparison = new AttributeFilter.ValueComparison();
				comparison.Owner = this;
				comparison.Value = this.GetTypedValue();
				comparison.Comparer = this.GetComparer();
				YTY.LAY w = this.filterOperator;
				switch (w)
				{
				case YTY.LAY.Y:
					// For Y and Q the value is replaced by its string form with diacritics
					// stripped, because Contains and NotContains cast Value to string.
					comparison.Value = DiacriticsExtensions.RemoveDiacritics(OJY.amv(this.filterValue));
					return new Func<Pelvedor.CMSListContent, bool>(comparison.Contains);
				case YTY.LAY.Q:
					comparison.Value = DiacriticsExtensions.RemoveDiacritics(OJY.amv(this.filterValue));
					return new Func<Pelvedor.CMSListContent, bool>(comparison.NotContains);
				// Uses the comparer when there is one; otherwise it uses case-insensitive text
				// inequality.
				case YTY.LAY.J:
					if (comparison.Comparer != null)
					{
						return new Func<Pelvedor.CMSListContent, bool>(comparison.NotEqual);
					}
					return new Func<Pelvedor.CMSListContent, bool>(this.NotEqualsValue);
				case YTY.LAY.V:
					// Without a comparer this ordering case, like W, Z and D, falls back to plain
					// text equality.
					if (comparison.Comparer == null)
					{
						return new Func<Pelvedor.CMSListContent, bool>(this.EqualsValue);
					}
					// For DateTime fields the filter value is cut to its day, so times are
					// ignored. Under V, an item at 23:00 on the same day as a filter value at
					// 08:00 does not match; under Z it does.
					if (this.DataField != null && TLO.JZ(this.DataField.DataTypeId) == typeof(DateTime))
					{
						AttributeFilter.GreaterDate dateMatch = new AttributeFilter.GreaterDate();
						dateMatch.Comparison = comparison;
						dateMatch.Date = ((DateTime)comparison.Value).Date;
						return new Func<Pelvedor.CMSListContent, bool>(dateMatch.Matches);
					}
					return new Func<Pelvedor.CMSListContent, bool>(comparison.Greater);
				case YTY.LAY.Z:
					if (comparison.Comparer == null)
					{
						return new Func<Pelvedor.CMSListContent, bool>(this.EqualsValue);
					}
					if (this.DataField != null && TLO.JZ(this.DataField.DataTypeId) == typeof(DateTime))
					{
						AttributeFilter.GreaterOrEqualDate dateMatch = new AttributeFilter.GreaterOrEqualDate();
						dateMatch.Comparison = comparison;
						dateMatch.Date = ((DateTime)comparison.Value).Date;
						return new Func<Pelvedor.CMSListContent, bool>(dateMatch.Matches);
					}
					return new Func<Pelvedor.CMSListContent, bool>(comparison.GreaterOrEqual);
				case YTY.LAY.W:
					if (comparison.Comparer == null)
					{
						return new Func<Pelvedor.CMSListContent, bool>(this.EqualsValue);
					}
					if (this.DataField != null && TLO.JZ(this.DataField.DataTypeId) == typeof(DateTime))
					{
						AttributeFilter.LessDate dateMatch = new AttributeFilter.LessDate();
						dateMatch.Comparison = comparison;
						dateMatch.Date = ((DateTime)comparison.Value).Date;
						return new Func<Pelvedor.CMSListContent, bool>(dateMatch.Matches);
					}
					return new Func<Pelvedor.CMSListContent, bool>(comparison.Less);
				case YTY.LAY.D:
					if (comparison.Comparer == null)
					{
						return new Func<Pelvedor.CMSListContent, bool>(this.EqualsValue);
					}
					if (this.DataField != null && TLO.JZ(this.DataField.DataTypeId) == typeof(DateTime))
					{
						AttributeFilter.LessOrEqualDate dateMatch = new AttributeFilter.LessOrEqualDate();
						dateMatch.Comparison = comparison;
						dateMatch.Date = ((DateTime)comparison.Value).Date;
						return new Func<Pelvedor.CMSListContent, bool>(dateMatch.Matches);
					}
					return new Func<Pelvedor.CMSListContent, bool>(comparison.LessOrEqual);
				}
				// Any other operator value tests equality, by comparer, by calendar day or by
				// text, in the same order of choice as the ordering cases.
				if (comparison.Comparer == null)
				{
					return new Func<Pelvedor.CMSListContent, bool>(this.EqualsValue);
				}
				if (this.DataField != null && TLO.JZ(this.DataField.DataTypeId) == typeof(DateTime))
				{
					AttributeFilter.EqualDate dateMatch = new AttributeFilter.EqualDate();
					dateMatch.Comparison = comparison;
					dateMatch.Date = ((DateTime)comparison.Value).Date;
					return new Func<Pelvedor.CMSListContent, bool>(dateMatch.Matches);
				}
				return new Func<Pelvedor.CMSListContent, bool>(comparison.Equal);
			}
		}
		/// <summary>
		/// Compares the item's text, with null as empty, to the OJY.amv form of the filter value,
		/// ignoring case under the current culture.
		/// </summary>
		private bool EqualsValue(Pelvedor.CMSListContent item)
		{
			return (item.GetValue(this.attributeName) ?? string.Empty).ToString().Equals(OJY.amv(this.filterValue), StringComparison.CurrentCultureIgnoreCase);
		}
		private bool NotEqualsValue(Pelvedor.CMSListContent item)
		{
			return !(item.GetValue(this.attributeName) ?? string.Empty).ToString().Equals(OJY.amv(this.filterValue), StringComparison.CurrentCultureIgnoreCase);
		}
		/// <summary>
		/// The sign of the difference between the two OJY.amu conversions gives the order.
		/// </summary>
		private int CompareDates(object first, object second)
		{
			return OJY.amu(first) - OJY.amu(second);
		}
		/// <summary>
		/// True when no value is set. A RelationFilter wrapping this filter then keeps its key set
		/// empty.
		/// </summary>
		public bool YO
		{
			get
			{
				return this.filterValue == null;
			}
		}
		/// <summary>
		/// Y renders as "attr in (value)". Every other operator renders the attribute, the operator
		/// text and the quoted value, with a trailing "%" only for Q; the default operator gives
		/// name = "x".
		/// </summary>
		public override string ToString()
		{
			string str;
			switch (this.filterOperator)
			{
			case YTY.LAY.Y:
				str = "in";
				break;
			case YTY.LAY.Q:
				str = "_cf";
				break;
			case YTY.LAY.J:
				str = "_gcxiwssb";
				break;
			case YTY.LAY.V:
				str = "_egcittan";
				break;
			case YTY.LAY.Z:
				str = "_filhsthan";
				break;
			case YTY.LAY.W:
				str = "_efhxm";
				break;
			case YTY.LAY.D:
				str = "_hcaix";
				break;
			default:
				str = "=";
				break;
			}
			return string.Format((this.filterOperator == YTY.LAY.Y) ? "{0} in ({1})" : "{0} {2} \"{1}{3}\"", new object[]
			{
				this.attributeName,
				this.filterValue,
				str,
				(this.filterOperator == YTY.LAY.Q) ? "%" : ""
			});
		}
		/// <summary>
		/// Matches a field whose Name equals Name, ignoring case under the current culture.
		/// </summary>
		private sealed class FieldNameMatcher
		{
			public string Name;
			public FieldNameMatcher()
			{
			}
			public bool Matches(TLO field)
			{
				return field.Name.Equals(this.Name, StringComparison.CurrentCultureIgnoreCase);
			}
		}
		/// <summary>
		/// Per-predicate state. The owner's attributeName is read at each call, while Value and
		/// Comparer stay as OO set them.
		/// </summary>
		private sealed class ValueComparison
		{
			public object Value;
			public Func<object, object, int> Comparer;
			public AttributeFilter Owner;
			public ValueComparison()
			{
			}
			public bool Contains(Pelvedor.CMSListContent item)
			{
				return DiacriticsExtensions.RemoveDiacritics((item.GetValue(this.Owner.attributeName) ?? string.Empty).ToString()).IndexOf((string)this.Value, StringComparison.CurrentCultureIgnoreCase) >= 0;
			}
			public bool NotContains(Pelvedor.CMSListContent item)
			{
				return DiacriticsExtensions.RemoveDiacritics((item.GetValue(this.Owner.attributeName) ?? string.Empty).ToString()).IndexOf((string)this.Value, StringComparison.CurrentCultureIgnoreCase) < 0;
			}
			/// <summary>
			/// The item's raw value is passed first and the filter value second, so a positive
			/// result means the item sorts after the filter value.
			/// </summary>
			public bool NotEqual(Pelvedor.CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.attributeName), this.Value) != 0;
			}
			public bool Greater(Pelvedor.CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.attributeName), this.Value) > 0;
			}
			public bool GreaterOrEqual(Pelvedor.CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.attributeName), this.Value) >= 0;
			}
			public bool Less(Pelvedor.CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.attributeName), this.Value) < 0;
			}
			public bool LessOrEqual(Pelvedor.CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.attributeName), this.Value) <= 0;
			}
			public bool Equal(Pelvedor.CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.attributeName), this.Value) == 0;
			}
		}
		/// <summary>
		/// Date holds the filter value's day. Matches converts the item value with OJY.amx and
		/// compares only the date parts.
		/// </summary>
		private sealed class GreaterDate
		{
			public AttributeFilter.ValueComparison Comparison;
			public DateTime Date;
			public GreaterDate()
			{
			}
			public bool Matches(Pelvedor.CMSListContent item)
			{
				return OJY.amx(item.GetValue(this.Comparison.Owner.attributeName)).Date > this.Date;
			}
		}
		/// <summary>
		/// Same as GreaterDate, but an item on the filter day itself also matches.
		/// </summary>
		private sealed class GreaterOrEqualDate
		{
			public AttributeFilter.ValueComparison Comparison;
			public DateTime Date;
			public GreaterOrEqualDate()
			{
			}
			public bool Matches(Pelvedor.CMSListContent item)
			{
				return OJY.amx(item.GetValue(this.Comparison.Owner.attributeName)).Date >= this.Date;
			}
		}
		/// <summary>
		/// Accepts items whose day falls strictly before the filter day.
		/// </summary>
		private sealed class LessDate
		{
			public AttributeFilter.ValueComparison Comparison;
			public DateTime Date;
			public LessDate()
			{
			}
			public bool Matches(Pelvedor.CMSListContent item)
			{
				return OJY.amx(item.GetValue(this.Comparison.Owner.attributeName)).Date < this.Date;
			}
		}
		/// <summary>
		/// Accepts items on or before the filter day.
		/// </summary>
		private sealed class LessOrEqualDate
		{
			public AttributeFilter.ValueComparison Comparison;
			public DateTime Date;
			public LessOrEqualDate()
			{
			}
			public bool Matches(Pelvedor.CMSListContent item)
			{
				return OJY.amx(item.GetValue(this.Comparison.Owner.attributeName)).Date <= this.Date;
			}
		}
		/// <summary>
		/// Accepts items on the filter day, at any time of day.
		/// </summary>
		private sealed class EqualDate
		{
			public AttributeFilter.ValueComparison Comparison;
			public DateTime Date;
			public EqualDate()
			{
			}
			public bool Matches(Pelvedor.CMSListContent item)
			{
				return OJY.amx(item.GetValue(this.Comparison.Owner.attributeName)).Date == this.Date;
			}
		}
	}
}
