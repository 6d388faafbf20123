using Pelvedor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace A
{
	/// <summary>
	/// Returns the zero-based position of the first string equal to value under the comparison, or
	/// -1 when none is found. Enumerator.Reset can throw for iterator-based sequences.
	/// </summary>
	internal static class StringSequenceExtensions{internal static int IndexOf(this IEnumerable<string>source,string value,StringComparison comparison=StringComparison.OrdinalIgnoreCase){IEnumerator<string>enumerator=source.GetEnumerator();enumerator.Reset();if(enumerator.MoveNext()){int index=0;do{if(enumerator.Current.Equals(value,comparison))return index;index++;}while(enumerator.MoveNext());}return-1;}}
	/// <summary>
	/// FormD decomposition splits accents into separate non-spacing marks, which are dropped before
	/// recomposing with FormC, so "é" becomes "e". On any exception the input is returned unchanged
	/// after logging.
	/// </summary>
	internal static class DiacriticsExtensions{internal static string RemoveDiacritics(this string text){try{string decomposed=text.Normalize(NormalizationForm.FormD),result;var builder=new System.Text.StringBuilder();foreach(var character in decomposed){if(System.Globalization.CharUnicodeInfo.GetUnicodeCategory(character)!=System.Globalization.UnicodeCategory.NonSpacingMark)builder.Append(character);}result=builder.ToString().Normalize(NormalizationForm.FormC);return result;}catch(Exception ex){MV.X(ex);}return text;}}
	/// <summary>
	/// The lookup tries component-specific keys first, then widget-level keys when Widget is set,
	/// then the plain keys. Both out values are null when no level resolves.
	/// </summary>
	internal static class ComponentTextExtensions{internal static void ResolveTexts(this FQE component,string key,out string primary,out string secondary){if(TryResolveComponentTexts(component,key,out primary,out secondary))return;ComponentTextExtensions.ResolveTexts(key,out primary,out secondary);}internal static bool TryResolveComponentTexts(this FQE component,string key,out string primary,out string secondary){string primaryKey=key+HRV.W(17189),secondaryKey=key+HRV.W(96335);if(ZZ.C(string.Format(HRV.W(113908),component.Id,component.Widget??string.Empty,primaryKey),string.Format(HRV.W(113908),component.Id,component.Widget??string.Empty,secondaryKey),out primary,out secondary))return true;if(!string.IsNullOrEmpty(component.Widget))if(ZZ.C(string.Format(HRV.W(113935),component.Widget,primaryKey),string.Format(HRV.W(113935),component.Widget,secondaryKey),out primary,out secondary))return true;primary=secondary=null;return false;}
		internal static void ResolveTexts(string key,out string primary,out string secondary)
		{
			// The same two suffixes as the component lookup, so all three levels look for matching
			// key pairs.
			string primaryKey=key+HRV.W(17189),secondaryKey=key+HRV.W(96335);
			if(ZZ.C(primaryKey,secondaryKey,out primary,out secondary))
				return;
			primary=secondary=null;
		}
	}
	internal static class ObjectComparison{internal static bool AreEqual(object first,object second){return first.Equals(second);}}
	/// <summary>
	/// ToCleanKey applies ReplacePattern first and RemovePattern second, so the replacement text
	/// can itself be removed. Both helpers lowercase with the invariant culture, which keeps keys
	/// stable across device locales.
	/// </summary>
	internal static class KeyTextExtensions{internal static readonly Regex PrimaryPattern=new Regex(HRV.W(113954),
		RegexOptions.Compiled);internal static readonly Regex RemovePattern=new Regex(HRV.W(113993),
			RegexOptions.Compiled);internal static readonly Regex StripPattern=new Regex(HRV.W(114022),RegexOptions.Compiled);internal static readonly Regex ReplacePattern=new Regex(HRV.W(114049),RegexOptions.Compiled);internal static string ToCleanKey(this string text){return RemovePattern.Replace(ReplacePattern.Replace(text,HRV.W(97638)),string.Empty).ToLowerInvariant();}internal static string ToStrippedKey(this string text){return StripPattern.Replace(text,string.Empty).ToLowerInvariant();}}
	internal static class SequenceExtensions{public static void ForEach<T>(this IEnumerable<T>source,Action<T>action){using(var enumerator=source.GetEnumerator())while(enumerator.MoveNext())action.Invoke(enumerator.Current);}}
	/// <summary>
	/// In ParseGroup, operators of the same kind are merged into one WPE node. A change of operator
	/// wraps the result so far in a new node, so "a and b or c" becomes or(and(a,b),c), evaluated
	/// left to right with no precedence. When the operator word is absent, the group ends without
	/// an error.
	/// </summary>
	internal sealed class FilterParser{private VRE listDefinition;public FilterParser(VRE listDefinition){this.listDefinition=listDefinition;}public static HHE Parse(VRE listDefinition,string expression){return new FilterParser(listDefinition).Parse(expression);}public bool TryReadGroupOperator(Tokenizer tokenizer,out WPE.IPE groupOperator){string word=tokenizer.ReadIdentifier();if(!string.IsNullOrEmpty(word)){if(string.Equals(word,HRV.W(114321),StringComparison.OrdinalIgnoreCase)){groupOperator=WPE.IPE.I;return true;}
					// In ParseCondition, '(' starts a nested group and ')' ends it through
					// ParseGroup. A leading keyword sets negation: before '(' it wraps the whole
					// group in NotFilter, otherwise it applies to the single condition that
					// follows. A missing field, an unknown operator or a missing value throws
					// through Fail, and Parse catches the exception.
					if(string.Equals(word,HRV.W(114328),StringComparison.OrdinalIgnoreCase)){groupOperator=WPE.IPE.W;return true;}tokenizer.Fail(HRV.W(114333),word);}groupOperator=WPE.IPE.I;return false;}public HHE ParseCondition(Tokenizer tokenizer){if(tokenizer.TryReadOpen())return ParseGroup(tokenizer);bool negate=false;string field=tokenizer.ReadIdentifier();if(string.Equals(field,HRV.W(114406),StringComparison.OrdinalIgnoreCase)){negate=true;if(tokenizer.TryReadOpen())return new NotFilter(ParseGroup(tokenizer));field=tokenizer.ReadIdentifier();}if(string.IsNullOrWhiteSpace(field))tokenizer.Fail(HRV.W(114413));WPE.YHE comparison;if(!tokenizer.TryReadComparison(out comparison))tokenizer.Fail(HRV.W(114454),tokenizer.ReadIdentifier());string value=tokenizer.ReadValue();if(value==null)tokenizer.Fail(HRV.W(114523));HHE filter=WPE.Y(this.listDefinition,field,comparison,value);if(negate)filter=new NotFilter(filter);return filter;}public HHE ParseGroup(Tokenizer tokenizer){HHE result=ParseCondition(tokenizer);while(true){if(tokenizer.TryReadClose())return result;WPE.IPE groupOperator;if(!this.TryReadGroupOperator(tokenizer,out groupOperator))return result;WPE group=result as WPE;if(group==null||group.Y!=groupOperator){group=new WPE(this.listDefinition,groupOperator);group.Add(result);result=group;}group.Add(this.ParseCondition(tokenizer));}}public HHE Parse(string expression){try{HHE result=ParseGroup(new Tokenizer(expression));if(result==null)return new WPE(this.listDefinition,WPE.IPE.I);return result;}catch(Exception){MV.IE(HRV.W(114552),expression);return new WPE(this.listDefinition,WPE.IPE.I);}}public sealed class Tokenizer{public string Text;public int Position;public Tokenizer(string text){this.Text=text;this.Position=0;}private static char[]Whitespace=new[]{' ','\t'};private static Dictionary<string,WPE.YHE>Comparisons=new Dictionary<string,WPE.YHE>{{HRV.W(230663),WPE.YHE.I},{HRV.W(5110),WPE.YHE.J},{HRV.W(97981),WPE.YHE.W},{HRV.W(114674),WPE.YHE.V},{HRV.W(114679),WPE.YHE.R},{HRV.W(114684),WPE.YHE.Z},{HRV.W(3758),WPE.YHE.Q
				},{HRV.W(3755),WPE.YHE.D},{HRV.W(114689),WPE.YHE.I}};private bool IsIdentifierChar(char c){if(!char.IsLetterOrDigit(c))
					if(c!='_'&&c!='.')return c=='!';return true;}public string ReadIdentifier(){if(SkipWhitespace()){int start=this.Position;while(this.Position<this.Text.Length&&IsIdentifierChar(this.Text[this.Position]))this.Position++;
					if(this.Position-start<=0)return string.Empty;return this.Text.Substring(start,this.Position-start);}return null;}public string ReadValue(){char quote='\0';if(SkipWhitespace()){if(this.Text[this.Position]=='"')quote='"';if(this.Text[this.Position]=='\'')quote='\'';
					// Quoted values run until a quote that does not follow a backslash. Each
					// backslash toggles the escape flag, so "\\" followed by a quote still ends
					// the value. Unquoted values are read as identifiers instead.
					if(quote==0){string identifier=this.ReadIdentifier();return identifier;}this.Position++;int start=this.Position;bool escaped=false;while(this.Position<this.Text.Length&&(this.Text[this.Position]!=quote||(escaped&&this.Text[this.Position]==quote))){if(this.Text[this.Position]=='\\')escaped=!escaped;this.Position++;}
					// After the scan, Position is pulled back to the last closing quote, so an
					// unterminated value keeps only the text up to the final quote. An empty value
					// like "" returns string.Empty and steps past the closing quote.
					this.Position=Math.Min(this.Text.Length-1,this.Position);while(this.Text[this.Position]!=quote)this.Position--;if(this.Position-start<=0){if(this.Text[this.Position]==quote)this.Position++;return string.Empty;}string raw=this.Text.Substring(start,this.Position-start),value=raw;this.Position++;
					// Both \" and doubled "" collapse to a single quote, but only when the quote
					// character appears in the raw text. Other backslashes are kept as they are.
					if(value.Contains(quote)){value=value.Replace(new string(new[]{'\\',quote}),new string(new[]{quote}));value=value.Replace(new string(new[]{quote,quote}),new string(new[]{quote}));}return value;}return null;}public bool TryReadComparison(out WPE.YHE comparison){comparison=WPE.YHE.I;
					// An operator is the run of characters that are not whitespace, not identifier
					// characters and not quotes, with '!' counted as an operator character here
					// even though identifiers accept it. For "a!=b" this reads "!=", and the whole
					// run must match a key in Comparisons exactly.
					if(SkipWhitespace()){int start=this.Position;while(this.Position<this.Text.Length&&(!Whitespace.Contains(this.Text[this.Position])&&(!this.IsIdentifierChar(this.Text[this.Position])||this.Text[this.Position]=='!')&&(this.Text[this.Position]!='"'&&this.Text[this.Position]!='\'')))this.Position++;
					if(this.Position-start<=0)return false;string symbol=this.Text.Substring(start,this.Position-start);return Comparisons.TryGetValue(symbol,out comparison);}return false;}public void Fail(string format,params object[]args)
					{throw new System.InvalidOperationException(string.Format(HRV.W(568157),this.Text,string.Format(format,args),this.Position));}private bool SkipWhitespace(){while(this.Position<this.Text.Length&&Whitespace.Contains(this.Text[this.Position]))this.Position++;return this.Position<this.Text.Length;}public bool TryRead(char expected){if(SkipWhitespace())
					{if(this.Text[this.Position]==expected){this.Position++;return true;}}return false;}public bool TryReadOpen(){return TryRead('(');}public bool TryReadClose(){return TryRead(')');}} }
	/// <summary>
	/// NotFilter delegates ListDefinition and X to the inner filter and negates only the evaluation
	/// result.
	/// </summary>
	internal sealed class NotFilter:HHE{private HHE inner;public NotFilter(HHE inner){this.inner=inner;}public Func<CMSListContent,bool>U{get{return Evaluate;}}public VRE ListDefinition{get{return inner.ListDefinition;}}public bool X{get{return inner.X;}}public override string ToString(){return string.Format(HRV.W(114605),inner.ToString());}private bool Evaluate(CMSListContent item){return!this.inner.U(item);}}
	/// <summary>
	/// Keys of related items that match the inner filter are cached and rebuilt only when the
	/// filter's text changes. When X holds, the set stays empty and nothing matches. Null keys
	/// compare as empty strings on both sides.
	/// </summary>
	internal sealed class RelationFilter:HHE{private HashSet<string>matchingKeys;private TJW relation;private HHE filter;private string lastFilterText=string.Empty;public RelationFilter(TJW relation,HHE filter){RCE.I(relation);this.relation=relation;this.filter=filter;Refresh();}public ZJW RelatedList{get{return((KRE<CMSListContent>)relation.H).SE;}}public HHE Filter{get{return filter;}set{filter=value;}}public TJW Relation{get{return relation;}}public VRE ListDefinition{get{return relation.T;}}private void Refresh(){string text=filter.ToString();if(!string.Equals(text,lastFilterText)){lastFilterText=text;matchingKeys=new HashSet<string>();if(!filter.X)foreach(var item in((IEnumerable<CMSListContent>)relation.H).Where(filter.U))matchingKeys.Add((item.GetValue(relation.ForeignColumn.Name)??string.Empty).ToString());}}private bool Matches(CMSListContent item){return matchingKeys.Contains((item.GetValue(relation.LocalColumn.Name)??string.Empty).ToString());}Func<CMSListContent, bool>HHE.U{get{Refresh();return Matches;}}bool HHE.X{get{return filter.X;}}public override string ToString(){return string.Format(HRV.W(114620),relation.LocalColumn.Name,RelatedList.Name,filter);}}
	/// <summary>
	/// Equality and hashing use DataField.PK when a data field is present, otherwise the field
	/// value as a string with null treated as empty, so that Distinct groups items consistently.
	/// Fields whose name starts with the type prefix take the type from the text after its first
	/// three characters. Only the integer type gets a comparer.
	/// </summary>
	internal sealed class FieldFilter:HHE,IEqualityComparer<CMSListContent>{private string fieldName;private WPE.YHE comparison;private object filterValue;private DJW dataField;private VRE listDefinition;public FieldFilter(FieldFilter other){fieldName=other.fieldName;comparison=other.comparison;filterValue=other.filterValue;DataField=other.DataField;ListDefinition=other.ListDefinition;}public FieldFilter(string fieldName,WPE.YHE comparison,object value){this.fieldName=fieldName;this.comparison=comparison;SetValue(value);}public DJW DataField{get{return dataField;}private set{dataField=value;}}public VRE ListDefinition{get{return listDefinition;}private set{listDefinition=value;}}public string FieldName{get{return fieldName;}}public WPE.YHE Comparison{get{return comparison;}set{comparison=value;}}public object Value{get{return filterValue;}set{SetValue(value);}}private void SetValue(object value){filterValue=value;}public IEnumerable<CMSListContent>DistinctItems{get{return ListDefinition.Distinct(this);}}public bool Equals(CMSListContent x,CMSListContent y){if(DataField!=null){SJW key=DataField.PK;return string.Equals(key(x.GetValue(fieldName)),key(y.GetValue(fieldName)));}return string.Equals((x.GetValue(fieldName)??string.Empty).ToString(),(y.GetValue(fieldName)??string.Empty).ToString());
				}public int GetHashCode(CMSListContent obj){if(DataField!=null)return DataField.PK(obj.GetValue(fieldName)).GetHashCode();return(obj.GetValue(fieldName)??string.Empty).ToString().GetHashCode();
				}private Func<object,object,int>GetComparer(){if(DataField!=null)return DataField.ase();string typeHint=GetTypeHint();if(string.IsNullOrEmpty(typeHint))return null;string type=typeHint.ToLower();if(type==HRV.W(114657))return CompareAsIntegers;return null;
				}private object GetComparisonValue(){if(DataField!=null)return DataField.NK(filterValue);string typeHint=GetTypeHint();if(string.IsNullOrEmpty(typeHint))return null;string type=typeHint.ToLower();if(type==HRV.W(114657))return HW.aen(filterValue);return null;
				}private string GetTypeHint(){if(FieldName==null||!FieldName.StartsWith(HRV.W(89675)))return null;string hint=FieldName.Trim().Remove(0,3);if(string.IsNullOrEmpty(hint))return null;return hint;}public Func<CMSListContent,bool>U{get{var context=new ComparisonContext{Filter=this,Value=GetComparisonValue(),Comparer=GetComparer()};
					// Default and equality fall back to a case-insensitive string match when there
					// is no comparer. DateTime fields compare only the date part, so times within
					// the same day are equal.
					switch(comparison){default:if(context.Comparer==null)return MatchesValue;if(DataField!=null){if(DJW.NK(DataField.DataTypeId)==typeof(DateTime)){DateTime sameDate=((DateTime)context.Value).Date;Func<CMSListContent,bool>isSameDate=item=>HW.aeq(item.GetValue(fieldName)).Date==sameDate;
					// Contains and not-contains strip diacritics from both sides and ignore case
					// under the current culture. Not-equal without a comparer negates the string
					// match.
					return isSameDate;}}return context.IsEqual;case WPE.YHE.W:context.Value=DiacriticsExtensions.RemoveDiacritics(HW.aeo(filterValue));return context.ContainsValue;case WPE.YHE.V:context.Value=DiacriticsExtensions.RemoveDiacritics(HW.aeo(filterValue));return context.LacksValue;case WPE.YHE.J:if(context.Comparer!=null)return context.IsNotEqual;return DiffersFromValue;
					// Ordering operators without a comparer quietly degrade to string equality
					// instead of ordering.
					case WPE.YHE.Q:if(context.Comparer==null)return MatchesValue;if(DataField!=null){if(DJW.NK(DataField.DataTypeId)==typeof(DateTime)){DateTime afterDate=((DateTime)context.Value).Date;Func<CMSListContent,
					bool>isAfter=item=>HW.aeq(item.GetValue(fieldName)).Date>afterDate;return isAfter;}}return context.IsGreater;case WPE.YHE.R:if(context.Comparer==null)return MatchesValue;if(DataField!=null){if(DJW.NK(DataField.DataTypeId)==typeof(DateTime)){
					DateTime fromDate=((DateTime)context.Value).Date;Func<CMSListContent,bool>isOnOrAfter=item=>HW.aeq(item.GetValue(fieldName)).Date>=fromDate;return isOnOrAfter;}}return context.IsGreaterOrEqual;case WPE.YHE.D:if(context.Comparer==null)return MatchesValue;if(
					DataField!=null){if(DJW.NK(DataField.DataTypeId)==typeof(DateTime)){DateTime beforeDate=((DateTime)context.Value).Date;Func<CMSListContent,bool>isBefore=item=>HW.aeq(item.GetValue(fieldName)).Date<beforeDate;
					return isBefore;}}return context.IsLess;case WPE.YHE.Z:if(context.Comparer==null)return MatchesValue;if(DataField!=null){if(DJW.NK(DataField.DataTypeId)==typeof(DateTime)){DateTime untilDate=((DateTime)context.Value).Date;
					Func<CMSListContent,bool>isOnOrBefore=item=>HW.aeq(item.GetValue(fieldName)).Date<=untilDate;return isOnOrBefore;}}return context.IsLessOrEqual;}}}private bool MatchesValue(CMSListContent item){object current=item.GetValue(fieldName);if(current==null){
						current=string.Empty;}return current.ToString().Equals(HW.aeo(filterValue),StringComparison.CurrentCultureIgnoreCase);}private bool DiffersFromValue(CMSListContent item){object current=item.GetValue(fieldName);
						// Integer comparison subtracts, which can overflow for operands of
						// opposite sign near the int range and flip the sign. X treats a null
						// filter value as "no filter".
						if(current==null){current=string.Empty;}return!current.ToString().Equals(HW.aeo(filterValue),StringComparison.CurrentCultureIgnoreCase);}private int CompareAsIntegers(object first,object second){return HW.aen(first)-HW.aen(second);}public bool X{get{return filterValue==null;}}public override string ToString(){string symbol;switch(comparison){case WPE.YHE.W:symbol=HRV.W(97981);break;case WPE.YHE.V:symbol=HRV.W(114674);break;case WPE.YHE.J:symbol=HRV.W(5110);break;case WPE.YHE.Q:symbol=HRV.W(3758);break;case WPE.YHE.R:symbol=HRV.W(114679);break;case WPE.YHE.D:symbol=HRV.W(3755);break;case WPE.YHE.Z:symbol=HRV.W(114684);break;default:symbol=HRV.W(114689);break;}return string.Format(comparison==WPE.YHE.W?HRV.W(114719):HRV.W(114692),fieldName,filterValue,symbol,comparison==WPE.YHE.V?HRV.W(114758):"");}
	/// <summary>
	/// ComparisonContext captures the converted filter value and comparer once per U access, and
	/// each returned delegate reuses them for every item.
	/// </summary>
	private sealed class ComparisonContext{public FieldFilter Filter;public object Value;public Func<object,object,int>Comparer;internal bool ContainsValue(CMSListContent item){object current=item.GetValue(this.Filter.fieldName);if(current==null){current=string.Empty;}return DiacriticsExtensions.RemoveDiacritics(current.ToString()).IndexOf((string)this.Value,StringComparison.CurrentCultureIgnoreCase)>=0;}internal bool LacksValue(CMSListContent item){object current=item.GetValue(this.Filter.fieldName);
		if(current==null){current=string.Empty;}return DiacriticsExtensions.RemoveDiacritics(current.ToString()).IndexOf((string)this.Value,StringComparison.CurrentCultureIgnoreCase)<0;}internal bool IsNotEqual(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)!=0;}internal bool IsGreater(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)>0;}internal bool IsGreaterOrEqual(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)>=0;}internal bool IsLess(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)<0;}internal bool IsLessOrEqual(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)<=0;}internal bool IsEqual(CMSListContent item){return this.Comparer(item.GetValue(this.Filter.fieldName),this.Value)==0;}}}
	
}
