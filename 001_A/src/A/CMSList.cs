/*
 * Resolves paired display texts for a key, normalizes key strings with regular expressions, and
 * builds item predicates for filtering CMSListContent lists. FieldFilter turns a field name, a
 * comparison kind and a value into a Func<CMSListContent,bool>. That predicate does a
 * case-insensitive string match, a comparer-based check through the nested ComparisonContext, or a
 * date-only check. NotFilter wraps any HHE and inverts its predicate. FieldFilter is also its own
 * equality comparer, so a list definition can drop items whose field values match.
 */
using Pelvedor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace A
{
	/// <summary>
	/// Lookups run from most to least specific. The first key uses the component's Id, its Widget
	/// (empty if null) and the suffixed key. Only when Widget is set does a second key use the
	/// Widget and the suffixed key. The last step is the component-free overload. Each lookup tries
	/// the primary and secondary keys together, and the first ZZ.C call that returns true fills
	/// both outputs.
	/// </summary>
	internal static class ComponentTextExtensions{internal static void ResolveTexts(this FQE component,string key,out string primary,out string secondary){if(TryResolveComponentTexts(component,key,out primary,out secondary))return;ComponentTextExtensions.ResolveTexts(key,out primary,out secondary);}internal static bool TryResolveComponentTexts(this FQE component,string key,out string primary,out string secondary){string primaryKey=key+HRV.W(17189),secondaryKey=key+HRV.W(96335);if(ZZ.C(string.Format(HRV.W(113908),component.Id,component.Widget??string.Empty,primaryKey),string.Format(HRV.W(113908),component.Id,component.Widget??string.Empty,secondaryKey),out primary,out secondary))return true;if(!string.IsNullOrEmpty(component.Widget))if(ZZ.C(string.Format(HRV.W(113935),component.Widget,primaryKey),string.Format(HRV.W(113935),component.Widget,secondaryKey),out primary,out secondary))return true;primary=secondary=null;return false;}
		internal static void ResolveTexts(string key,out string primary,out string secondary)
		{
			// The two suffixes match the component lookup, so the fallback keys line up with the
			// component-specific ones.
			string primaryKey=key+HRV.W(17189),secondaryKey=key+HRV.W(96335);
			if(ZZ.C(primaryKey,secondaryKey,out primary,out secondary))
				return;
			// On a miss both outputs are null, which is also what the component overload returns
			// when every lookup fails.
			primary=secondary=null;
		}
	}
	/// <summary>
	/// first must be non-null, because Equals is invoked on it.
	/// </summary>
	internal static class ObjectComparison{internal static bool AreEqual(object first,object second){return first.Equals(second);}}
	/// <summary>
	/// ToCleanKey applies ReplacePattern before RemovePattern, so text inserted by the replacement
	/// can itself be removed. It lowercases last with the invariant culture, so the key does not
	/// depend on the current culture. The patterns are compiled once as static fields and shared by
	/// every call.
	/// </summary>
	internal static class KeyTextExtensions{internal static readonly Regex PrimaryPattern=new Regex(HRV.W(113954),
		RegexOptions.Compiled);internal static readonly Regex RemovePattern=new Regex(HRV.W(113993),
			RegexOptions.Compiled);internal static readonly Regex StripPattern=new Regex(HRV.W(114022),RegexOptions.Compiled);internal static readonly Regex ReplacePattern=new Regex(HRV.W(114049),RegexOptions.Compiled);internal static string ToCleanKey(this string text){return RemovePattern.Replace(ReplacePattern.Replace(text,HRV.W(97638)),string.Empty).ToLowerInvariant();}internal static string ToStrippedKey(this string text){return StripPattern.Replace(text,string.Empty).ToLowerInvariant();}}
	/// <summary>
	/// The enumerator is disposed even when the action throws. The action runs once per element, in
	/// enumeration order.
	/// </summary>
	internal static class SequenceExtensions{public static void ForEach<T>(this IEnumerable<T>source,Action<T>action){using(var enumerator=source.GetEnumerator())while(enumerator.MoveNext())action.Invoke(enumerator.Current);}}
	/// <summary>
	/// Only the predicate is inverted. ListDefinition and X come straight from the wrapped filter,
	/// so a negated filter reports having no value exactly when its inner filter does.
	/// </summary>
	internal sealed class NotFilter:HHE{private HHE inner;public NotFilter(HHE inner){this.inner=inner;}public Func<CMSListContent,bool>U{get{return Evaluate;}}public VRE ListDefinition{get{return inner.ListDefinition;}}public bool X{get{return inner.X;}}public override string ToString(){return string.Format(HRV.W(114605),inner.ToString());}private bool Evaluate(CMSListContent item){return!this.inner.U(item);}}
	/// <summary>
	/// Only the copy constructor assigns DataField and ListDefinition, so a filter built from a
	/// name, comparison and value keeps both null. Such a filter compares field values as strings
	/// and has no comparer unless its name carries the type-hint prefix. Equals and GetHashCode use
	/// the same projection, keeping them consistent for Distinct: DataField.PK output when
	/// DataField is set, otherwise ToString with null treated as empty. GetTypeHint returns the
	/// trimmed name minus its first three characters, but only when the name starts with the
	/// prefix.
	/// </summary>
	internal sealed class FieldFilter:HHE,IEqualityComparer<CMSListContent>{private string fieldName;private WPE.YHE comparison;private object filterValue;private DJW dataField;private VRE listDefinition;public FieldFilter(FieldFilter other){fieldName=other.fieldName;comparison=other.comparison;filterValue=other.filterValue;DataField=other.DataField;ListDefinition=other.ListDefinition;}public FieldFilter(string fieldName,WPE.YHE comparison,object value){this.fieldName=fieldName;this.comparison=comparison;SetValue(value);}public DJW DataField{get{return dataField;}private set{dataField=value;}}public VRE ListDefinition{get{return listDefinition;}private set{listDefinition=value;}}public string FieldName{get{return fieldName;}}public WPE.YHE Comparison{get{return comparison;}set{comparison=value;}}public object Value{get{return filterValue;}set{SetValue(value);}}private void SetValue(object value){filterValue=value;}public IEnumerable<CMSListContent>DistinctItems{get{return ListDefinition.Distinct(this);}}public bool Equals(CMSListContent x,CMSListContent y){if(DataField!=null){SJW key=DataField.PK;return string.Equals(key(x.GetValue(fieldName)),key(y.GetValue(fieldName)));}return string.Equals((x.GetValue(fieldName)??string.Empty).ToString(),(y.GetValue(fieldName)??string.Empty).ToString());
				}public int GetHashCode(CMSListContent obj){if(DataField!=null)return DataField.PK(obj.GetValue(fieldName)).GetHashCode();return(obj.GetValue(fieldName)??string.Empty).ToString().GetHashCode();
				}private Func<object,object,int>GetComparer(){if(DataField!=null)return DataField.ase();string typeHint=GetTypeHint();if(string.IsNullOrEmpty(typeHint))return null;string type=typeHint.ToLower();if(type==HRV.W(114657))return CompareAsIntegers;return null;
				}private object GetComparisonValue(){if(DataField!=null)return DataField.NK(filterValue);string typeHint=GetTypeHint();if(string.IsNullOrEmpty(typeHint))return null;string type=typeHint.ToLower();if(type==HRV.W(114657))return HW.aen(filterValue);return null;
				}private string GetTypeHint(){if(FieldName==null||!FieldName.StartsWith(HRV.W(89675)))return null;string hint=FieldName.Trim().Remove(0,3);if(string.IsNullOrEmpty(hint))return null;return hint;}public Func<CMSListContent,bool>U{get{var context=new ComparisonContext{Filter=this,Value=GetComparisonValue(),Comparer=GetComparer()};
					// Each read of U builds one ComparisonContext, so the comparison value and
					// comparer are computed once and captured by the returned delegate. For date
					// fields the default case compares only the Date part, so an item at 09:00
					// matches a filter value at 14:00 on the same day.
					switch(comparison){default:if(context.Comparer==null)return MatchesValue;if(DataField!=null){if(DJW.NK(DataField.DataTypeId)==typeof(DateTime)){DateTime sameDate=((DateTime)context.Value).Date;Func<CMSListContent,bool>isSameDate=item=>HW.aeq(item.GetValue(fieldName)).Date==sameDate;
					// Contains and does-not-contain replace the context value with the
					// diacritic-stripped filter text. ContainsValue and LacksValue cast it back to
					// string and match it case-insensitively against the stripped field text.
					return isSameDate;}}return context.IsEqual;case WPE.YHE.W:context.Value=DiacriticsExtensions.RemoveDiacritics(HW.aeo(filterValue));return context.ContainsValue;case WPE.YHE.V:context.Value=DiacriticsExtensions.RemoveDiacritics(HW.aeo(filterValue));return context.LacksValue;case WPE.YHE.J:if(context.Comparer!=null)return context.IsNotEqual;return DiffersFromValue;
					// Strictly-after also drops times: an item later on the same day as the filter
					// value does not count as after it.
					case WPE.YHE.Q:if(context.Comparer==null)return MatchesValue;if(DataField!=null){if(DJW.NK(DataField.DataTypeId)==typeof(DateTime)){DateTime afterDate=((DateTime)context.Value).Date;Func<CMSListContent,
					bool>isAfter=item=>HW.aeq(item.GetValue(fieldName)).Date>afterDate;return isAfter;}}return context.IsGreater;case WPE.YHE.R:if(context.Comparer==null)return MatchesValue;if(DataField!=null){if(DJW.NK(DataField.DataTypeId)==typeof(DateTime)){
					// On-or-after accepts every item from the start of the filter value's day.
					DateTime fromDate=((DateTime)context.Value).Date;Func<CMSListContent,bool>isOnOrAfter=item=>HW.aeq(item.GetValue(fieldName)).Date>=fromDate;return isOnOrAfter;}}return context.IsGreaterOrEqual;case WPE.YHE.D:if(context.Comparer==null)return MatchesValue;if(
					DataField!=null){if(DJW.NK(DataField.DataTypeId)==typeof(DateTime)){DateTime beforeDate=((DateTime)context.Value).Date;Func<CMSListContent,bool>isBefore=item=>HW.aeq(item.GetValue(fieldName)).Date<beforeDate;
					// Before and on-or-before mirror the after cases, comparing only the Date
					// part.
					return isBefore;}}return context.IsLess;case WPE.YHE.Z:if(context.Comparer==null)return MatchesValue;if(DataField!=null){if(DJW.NK(DataField.DataTypeId)==typeof(DateTime)){DateTime untilDate=((DateTime)context.Value).Date;
					// A null field value compares as empty text, matched case-insensitively in the
					// current culture.
					Func<CMSListContent,bool>isOnOrBefore=item=>HW.aeq(item.GetValue(fieldName)).Date<=untilDate;return isOnOrBefore;}}return context.IsLessOrEqual;}}}private bool MatchesValue(CMSListContent item){object current=item.GetValue(fieldName);if(current==null){
						current=string.Empty;}return current.ToString().Equals(HW.aeo(filterValue),StringComparison.CurrentCultureIgnoreCase);}private bool DiffersFromValue(CMSListContent item){object current=item.GetValue(fieldName);
						// CompareAsIntegers subtracts the two converted integers, so the sign
						// gives the order: 7 against 3 gives 4, which IsGreater reads as greater.
						// ToString picks a symbol for each comparison, uses its own format for
						// contains and adds a suffix only for does-not-contain.
						if(current==null){current=string.Empty;}return!current.ToString().Equals(HW.aeo(filterValue),StringComparison.CurrentCultureIgnoreCase);}private int CompareAsIntegers(object first,object second){return HW.aen(first)-HW.aen(second);}public bool X{get{return filterValue==null;}}public override string ToString(){string symbol;switch(comparison){case WPE.YHE.W:symbol=HRV.W(97981);break;case WPE.YHE.V:symbol=HRV.W(114674);break;case WPE.YHE.J:symbol=HRV.W(5110);break;case WPE.YHE.Q:symbol=HRV.W(3758);break;case WPE.YHE.R:symbol=HRV.W(114679);break;case WPE.YHE.D:symbol=HRV.W(3755);break;case WPE.YHE.Z:symbol=HRV.W(114684);break;default:symbol=HRV.W(114689);break;}return string.Format(comparison==WPE.YHE.W?HRV.W(114719):HRV.W(114692),fieldName,filterValue,symbol,comparison==WPE.YHE.V?HRV.W(114758):"");}
	/// <summary>
	/// The context holds the value and comparer computed for one read of U. Its predicates read the
	/// item's field through the owning filter's private field name. An empty filter text matches
	/// every item, because IndexOf returns 0 for an empty search string.
	/// </summary>
	private sealed class ComparisonContext{public FieldFilter Filter;public object Value;public Func<object,object,int>Comparer;internal bool ContainsValue(CMSListContent item){object current=item.GetValue(this.Filter.fieldName);if(current==null){current=string.Empty;}return DiacriticsExtensions.RemoveDiacritics(current.ToString()).IndexOf((string)this.Value,StringComparison.CurrentCultureIgnoreCase)>=0;}internal bool LacksValue(CMSListContent item){object current=item.GetValue(this.Filter.fieldName);
		// Every comparer predicate passes the item value first and the filter value second, so a
		// positive result means the item is greater than the filter value.
		if(current==null){current=string.Empty;}return DiacriticsExtensions.RemoveDiacritics(current.ToString()).IndexOf((string)this.Value,StringComparison.CurrentCultureIgnoreCase)<0;}internal bool IsNotEqual(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)!=0;}internal bool IsGreater(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)>0;}internal bool IsGreaterOrEqual(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)>=0;}internal bool IsLess(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)<0;}internal bool IsLessOrEqual(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)<=0;}internal bool IsEqual(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)==0;}}}
	
}
