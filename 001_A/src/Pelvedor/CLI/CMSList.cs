/*
 * Parses a text filter expression into a tree of XDL filters and evaluates those filters against
 * CMSListContent items, along with small string helpers used during matching. FilterParser drives
 * a Tokenizer, which is a single cursor over the text, through recursive descent. Each term
 * becomes a leaf built by VDL.V, optionally wrapped in NotFilter, and terms are gathered into VDL
 * groups by join word. A filter is applied by reading its Z property, which builds a predicate
 * delegate from the filter's current state. JoinFilter accepts items whose local column value
 * appears among the foreign-column values of rows that an inner filter accepts.
 */
using A;
namespace Pelvedor.CLI
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal static class StringSequenceExtensions
	{
		/// <summary>
		/// Example: for { "a", "B" } and "b", the default case-insensitive ordinal comparison
		/// returns 1; an empty source returns -1 without testing anything.
		/// </summary>
		internal static int IndexOfMatch(this IEnumerable<string>source,string value,System.StringComparison comparison=System.StringComparison.OrdinalIgnoreCase)
		{
			// The result is the zero-based index of the first element equal
			// to value under the given comparison, or -1 when there is none.
			var enumerator=source.GetEnumerator();
			if((enumerator as System.Collections.IEnumerator).MoveNext())
			{
				int index=0;
				do
				{
					if(enumerator.Current.Equals(value,comparison))
					{
						return index;
					}
					index++;
				}
				while((enumerator as System.Collections.IEnumerator).MoveNext());
			}
			return-1;
		}
	}

	internal static class DiacriticsExtensions
	{
		/// <summary>
		/// FormD splits an accented letter into its base letter plus combining marks. The marks are
		/// dropped and the rest is recomposed, so "é" becomes "e". On any exception the input is
		/// returned unchanged; a null input therefore comes back as null.
		/// </summary>
		internal static string RemoveDiacritics(this string text)
		{
			try
			{
				var normalized=text.Normalize(System.Text.NormalizationForm.FormD);
				var builder=new System.Text.StringBuilder();
				foreach(var ch in normalized)
				{
					// Only NonSpacingMark characters are removed; spacing marks and enclosing
					// marks are kept.
					if(System.Globalization.CharUnicodeInfo.GetUnicodeCategory(ch)!=System.Globalization.UnicodeCategory.NonSpacingMark)
					{
						builder.Append(ch);
					}
				}
				return builder.ToString().Normalize(System.Text.NormalizationForm.FormC);
			}
			catch(Exception ex)
			{
				// The exception is passed to YK.G and then swallowed, so the method falls through
				// and returns the original text.
				YK.G(ex);
			}
			return text;
		}
	}

	internal static class TextLookup
	{
		/// <summary>
		/// Looks up a text pair by key, first in item scope and then, if nothing is found, through
		/// the global lookup. Both outputs may end up null.
		/// </summary>
		internal static void Resolve(this GPL item,string key,out string first,out string second)
		{
			if(TryResolveForItem(item,key,out first,out second))
			{
				return;
			}
			TextLookup.ResolveGlobal(key,out first,out second);
		}
		/// <summary>
		/// Builds two suffixed keys from the base key and tries two scopes in turn: first item id
		/// together with widget, then widget alone. The widget-only scope is skipped when Widget is
		/// null or empty.
		/// </summary>
		internal static bool TryResolveForItem(this GPL item,string key,out string first,out string second)
		{
			string firstKey=key+OJK.N(17183);
			string secondKey=key+OJK.N(95205);
			// A null Widget is formatted as an empty string, so an item without a widget is still
			// looked up by its id.
			if(XM.U(string.Format(OJK.N(112766),item.Id,(item.Widget??string.Empty),firstKey),string.Format(OJK.N(112766),item.Id,(item.Widget??string.Empty),secondKey),out first,out second))
			{
				return true;
			}
			if(!string.IsNullOrEmpty(item.Widget))
			{
				if(XM.U(string.Format(OJK.N(112793),item.Widget,firstKey),string.Format(OJK.N(112793),item.Widget,secondKey),out first,out second))
				{
					return true;
				}
			}
			// Both outputs are reset to null on failure, overwriting whatever XM.U left in them.
			first=second=null;
			return false;
		}
		/// <summary>
		/// Uses the same two key suffixes as TryResolveForItem, but with no scope formatting. It
		/// reports failure only by leaving both outputs null.
		/// </summary>
		internal static void ResolveGlobal(string key,out string first,out string second)
		{
			string firstKey=key+OJK.N(17183);
			string secondKey=key+OJK.N(95205);
			if(XM.U(firstKey,secondKey,out first,out second))
			{
				return;
			}
			first=second=null;
		}
	}

	internal static class ObjectEquality
	{
		/// <summary>
		/// left must not be null, because Equals is called on it directly.
		/// </summary>
		internal static bool AreEqual(object left,object right)
		{
			return left.Equals(right);
		}
	}

	internal static class KeyNormalizer
	{
		/// <summary>
		/// Compiled once and shared by all callers, since they are static readonly fields.
		/// </summary>
		internal static readonly System.Text.RegularExpressions.Regex MatchRegex=new System.Text.RegularExpressions.Regex(OJK.N(112812),System.Text.RegularExpressions.RegexOptions.Compiled);
		internal static readonly System.Text.RegularExpressions.Regex RemoveRegex=new System.Text.RegularExpressions.Regex(OJK.N(112851),System.Text.RegularExpressions.RegexOptions.Compiled);
		internal static readonly System.Text.RegularExpressions.Regex StripRegex=new System.Text.RegularExpressions.Regex(OJK.N(112880),System.Text.RegularExpressions.RegexOptions.Compiled);
		internal static readonly System.Text.RegularExpressions.Regex ReplaceRegex=new System.Text.RegularExpressions.Regex(OJK.N(112907),System.Text.RegularExpressions.RegexOptions.Compiled);
		internal static string ToNormalizedKey(this string text)
		{
			// Order matters: ReplaceRegex substitutes its replacement text first, then RemoveRegex
			// deletes its matches from that result, and the whole string is lowercased with
			// invariant culture last.
			return RemoveRegex.Replace(ReplaceRegex.Replace(text,OJK.N(96496)),string.Empty).ToLowerInvariant();
		}
		internal static string ToStrippedKey(this string text)
		{
			return StripRegex.Replace(text,string.Empty).ToLowerInvariant();
		}
	}

	internal static class EnumerableExtensions
	{
		/// <summary>
		/// Runs eagerly, applying action to each element in enumeration order. An exception from
		/// action stops the loop.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T>source,Action<T>action)
		{
			foreach(var item in source)
			{
				action(item);
			}
		}
	}

	/// <summary>
	/// Recursive-descent parser. Every leaf and group it creates is bound to the list definition
	/// passed in, which VDL.V uses to resolve field names.
	/// </summary>
	internal sealed class FilterParser
	{
		LJL listDefinition;
		public FilterParser(LJL listDefinition)
		{
			this.listDefinition=listDefinition;
		}
		public static XDL Parse(LJL listDefinition,string expression)
		{
			return new FilterParser(listDefinition).Parse(expression);
		}
		/// <summary>
		/// Returns false without consuming anything meaningful when no identifier follows, which
		/// happens at end of text or when the next character is not an identifier character. A word
		/// that is neither join keyword makes Fail throw.
		/// </summary>
		public bool TryReadJoin(Tokenizer tokenizer,out VDL.UDL join)
		{
			string word=tokenizer.ReadIdentifier();
			if(!string.IsNullOrEmpty(word))
			{
				if(string.Equals(word,OJK.N(113179),System.StringComparison.OrdinalIgnoreCase))
				{
					join=VDL.UDL.Q;
					return true;
				}
				if(string.Equals(word,OJK.N(113186),System.StringComparison.OrdinalIgnoreCase))
				{
					join=VDL.UDL.N;
					return true;
				}
				tokenizer.Fail(OJK.N(113191),word);
			}
			join=VDL.UDL.Q;
			return false;
		}

		/// <summary>
		/// A term is either a parenthesized expression, or an optional negation word followed by
		/// field, operator and value. After the negation word, a '(' negates a whole
		/// sub-expression.
		/// </summary>
		public XDL ParseTerm(Tokenizer tokenizer)
		{
			if(tokenizer.TryOpenParenthesis())
			{
				return this.ParseExpression(tokenizer);
			}
			bool negate=false;
			string fieldName=tokenizer.ReadIdentifier();
			// The negation word is recognized only in the field position, compared
			// case-insensitively.
			if(string.Equals(fieldName,OJK.N(113264),System.StringComparison.OrdinalIgnoreCase))
			{
				negate=true;
				if(tokenizer.TryOpenParenthesis())
				{
					return new NotFilter(this.ParseExpression(tokenizer));
				}
				fieldName=tokenizer.ReadIdentifier();
			}
			if(string.IsNullOrWhiteSpace(fieldName))
			{
				tokenizer.Fail(OJK.N(113271));
			}
			VDL.EDL operation;
			if(!tokenizer.TryReadOperator(out operation))
			{
				// The error message includes the identifier that follows, read after the failed
				// operator scan has already moved the cursor.
				tokenizer.Fail(OJK.N(113312),tokenizer.ReadIdentifier());
			}
			var value=tokenizer.ReadValue();
			// ReadValue returns null only when the text ends before any value; an empty quoted
			// value is accepted.
			if(value==null)
			{
				tokenizer.Fail(OJK.N(113381));
			}
			XDL filter=VDL.V(this.listDefinition,fieldName,operation,value);
			if(negate)
			{
				filter=new NotFilter(filter);
			}
			return filter;
		}

		/// <summary>
		/// Stops at a ')' (which is consumed, closing the group opened in ParseTerm), at end of
		/// text, or at a non-word. Joins are left-associative and have no precedence. With two
		/// joins j1 and j2, "x j1 y j1 z" gives one j1 group [x, y, z], while "x j1 y j2 z" gives a
		/// j2 group [j1 [x, y], z].
		/// </summary>
		public XDL ParseExpression(Tokenizer tokenizer)
		{
			XDL result=this.ParseTerm(tokenizer);
			while(!tokenizer.TryCloseParenthesis())
			{
				VDL.UDL join;
				if(!this.TryReadJoin(tokenizer,out join))
				{
					break;
				}
				// A result that is already a group with the same join is extended in place; this
				// also flattens a parenthesized group such as "(a j b) j c" into one group of
				// three.
				VDL group=result as VDL;
				if(group==null||group.V!=join)
				{
					group=new VDL(this.listDefinition,join);
					group.Add(result);
					result=group;
				}
				group.Add(this.ParseTerm(tokenizer));
			}
			return result;
		}
		/// <summary>
		/// Any exception during parsing, including Fail's InvalidOperationException, is reported
		/// through YK.QL with the expression and becomes an empty group with join Q.
		/// </summary>
		public XDL Parse(string expression)
		{
			try
			{
				var filter=this.ParseExpression(new Tokenizer(expression));
				return filter??new VDL(this.listDefinition,VDL.UDL.Q);
			}
			catch(Exception)
			{
				YK.QL(OJK.N(113410),expression);
				return new VDL(this.listDefinition,VDL.UDL.Q);
			}
		}

		/// <summary>
		/// Every read method first skips spaces and tabs, then advances Position past what it
		/// consumed. Failed reads may still leave Position moved.
		/// </summary>
		public sealed class Tokenizer
		{
			public string Text;
			public int Position;
			public Tokenizer(string text)
			{
				Text=text;
				Position=0;
			}
			/// <summary>
			/// Only space and tab count as separators; newlines and other whitespace are treated as
			/// ordinary characters.
			/// </summary>
			static char[] Whitespace=new char[]{
				' ','\t'
			};
			/// <summary>
			/// Two different symbols both map to EDL.Q. A symbol must match a key exactly, so an
			/// unknown run of operator characters fails the lookup.
			/// </summary>
			static Dictionary<string,VDL.EDL> Operators=new Dictionary<string,VDL.EDL>()
			{
				{OJK.N(228817),VDL.EDL.Q},
				{OJK.N(5110),VDL.EDL.J},
				{OJK.N(96839),VDL.EDL.N},
				{OJK.N(113532),VDL.EDL.T},
				{OJK.N(113537),VDL.EDL.X},
				{OJK.N(113542),VDL.EDL.D},
				{OJK.N(3758),VDL.EDL.I},
				{OJK.N(3755),VDL.EDL.Y},
				{OJK.N(113547),VDL.EDL.Q}
			};

			/// <summary>
			/// Letters, digits, '_', '.' and '!' are identifier characters. The '!' is allowed so
			/// that a negated name can be read, but ReadIdentifier stops it before "=".
			/// </summary>
			private bool IsIdentifierChar(char ch)
			{
				if(!char.IsLetterOrDigit(ch))
				{
					if(ch!='_'&&ch!='.')
					{
						return ch=='!';
					}
				}
				return true;
			}
			/// <summary>
			/// Returns null at end of text, and an empty string when the next character cannot
			/// start an identifier; in that case Position stays at that character.
			/// </summary>
			public string ReadIdentifier()
			{
				if(SkipWhitespace())
				{
					int start=this.Position;
					// A '!' directly followed by '=' starts the operator "!=", so it ends the identifier.
					while(this.Position<this.Text.Length&&this.IsIdentifierChar(this.Text[this.Position])&&!(this.Text[this.Position]=='!'&&this.Position+1<this.Text.Length&&this.Text[this.Position+1]=='='))
					{
						this.Position++;
					}
					if(this.Position-start<=0)
					{
						return string.Empty;
					}
					return this.Text.Substring(start,this.Position-start);
				}
				return null;
			}
			/// <summary>
			/// A value not starting with a quote is read as a bare identifier, so a bare value
			/// cannot contain spaces or operator characters.
			/// </summary>
			public string ReadValue()
			{
				char quote='\0';
				if(SkipWhitespace())
				{
					if(this.Text[this.Position]=='"')
					{
						quote='"';
					}
					if(this.Text[this.Position]=='\'')
					{
						quote='\'';
					}
					if(quote=='\0')
					{
						return this.ReadIdentifier();
					}
					this.Position++;
					int start=this.Position;
					bool escaped=false;
					// Each backslash toggles escaped. While escaped is set, a quote does not end
					// the scan.
					while(this.Position<this.Text.Length&&(this.Text[this.Position]!=quote||escaped&&this.Text[this.Position]==quote))
					{
						if(this.Text[this.Position]=='\\')
						{
							escaped=!escaped;
						}
						this.Position++;
					}
					// The cursor is clamped to the last character and walked back to the nearest
					// quote. This recovers the closing quote if the scan ran past it. For 'it\'s'
					// the scan reaches the end, steps back onto the final quote, and the value
					// becomes it\'s before unescaping.
					this.Position=Math.Min(this.Text.Length-1,this.Position);
					while(this.Text[this.Position]!=quote)
					{
						this.Position--;
					}
					// If the walk-back reached the opening quote, as with an unterminated value,
					// an empty string is returned and the cursor moves just past that opening
					// quote.
					if(this.Position-start<=0)
					{
						if(this.Text[this.Position]==quote)
						{
							this.Position++;
						}
						return string.Empty;
					}
					string value=this.Text.Substring(start,this.Position-start);
					this.Position++;
					// Both a backslash-quote and a doubled quote become a single quote, but only
					// for the quote character that opened the value.
					if(value.Contains(quote))
					{
						value=value.Replace('\\'+string.Empty+quote,string.Empty+quote);
						value=value.Replace(string.Empty+quote+quote,string.Empty+quote);
					}
					return value;
				}
				return null;
			}
			/// <summary>
			/// Consumes a run of characters that are not whitespace, not quotes, and not identifier
			/// characters other than '!'. For "a&gt;=5", after the field "a" it takes "&gt;=" and
			/// stops at '5'.
			/// </summary>
			public bool TryReadOperator(out VDL.EDL operation)
			{
				operation=VDL.EDL.Q;
				if(SkipWhitespace())
				{
					int start=this.Position;
					while(this.Position<this.Text.Length&&!Whitespace.Contains(this.Text[this.Position])&&(!this.IsIdentifierChar(this.Text[this.Position])||this.Text[this.Position]=='!')&&this.Text[this.Position]!='"'&&this.Text[this.Position]!='\'')
					{
						this.Position++;
					}
					if(this.Position-start<=0)
					{
						return false;
					}
					var symbol=this.Text.Substring(start,this.Position-start);
					return Operators.TryGetValue(symbol,out operation);
				}
				return false;
			}
			/// <summary>
			/// Always throws InvalidOperationException. The message combines the whole text, the
			/// formatted detail and the current Position.
			/// </summary>
			public void Fail(string format,params object[]args)
			{
				throw new InvalidOperationException(string.Format(OJK.N(566008),this.Text,string.Format(format,args),this.Position));
			}
			/// <summary>
			/// Returns whether any character remains after skipping, which the read methods use as
			/// their end-of-text check.
			/// </summary>
			bool SkipWhitespace()
			{
				while(this.Position<this.Text.Length&&Whitespace.Contains(this.Text[this.Position]))
				{
					this.Position++;
				}
				return this.Position<this.Text.Length;
			}
			/// <summary>
			/// On a mismatch only the leading whitespace is consumed; the cursor stays on the
			/// unexpected character.
			/// </summary>
			public bool TryConsume(char expected)
			{
				if(SkipWhitespace())
				{
					if(this.Text[this.Position]==expected)
					{
						this.Position++;
						return true;
					}
				}
				return false;
			}
			public bool TryOpenParenthesis()
			{
				return this.TryConsume('(');
			}
			public bool TryCloseParenthesis()
			{
				return this.TryConsume(')');
			}
		}
	}

	/// <summary>
	/// Inverts the inner filter. ListDefinition and G are taken straight from the inner filter.
	/// </summary>
	internal sealed class NotFilter:XDL
	{
		XDL inner;
		public NotFilter(XDL inner)
		{
			this.inner=inner;
		}
		public Func<CMSListContent,bool> Z
		{
			get
			{
				return new Func<CMSListContent,bool>(this.Matches);
			}
		}
		public LJL ListDefinition
		{
			get
			{
				return this.inner.ListDefinition;
			}
		}
		public bool G
		{
			get
			{
				return this.inner.G;
			}
		}
		public override string ToString()
		{
			return string.Format(OJK.N(113463),this.inner.ToString());
		}
		bool Matches(CMSListContent item)
		{
			// inner.Z is read again for every item, so an inner filter whose Z getter does work,
			// like JoinFilter, repeats it per call.
			return!this.inner.Z(item);
		}
	}

	/// <summary>
	/// Matches an item when its local column value, as a string, equals the foreign column value of
	/// some foreign row the inner filter accepts.
	/// </summary>
	internal sealed class JoinFilter:XDL
	{
		/// <summary>
		/// Cached string forms of the foreign column values accepted by the inner filter, rebuilt
		/// only when the inner filter's text changes.
		/// </summary>
		HashSet<string> matchingKeys;
		DFN relation;
		XDL innerFilter;
		/// <summary>
		/// Cache key for matchingKeys. Because ToString of the inner filter decides when to
		/// rebuild, that ToString must change whenever the inner filter's meaning changes.
		/// </summary>
		string lastFilterText;
		public JoinFilter(DFN relation,XDL innerFilter)
		{
			this.lastFilterText=string.Empty;
			PEL.Q(relation);
			this.relation=relation;
			this.innerFilter=innerFilter;
			// Fills the key set at construction, so the foreign rows are scanned here once before
			// any matching.
			this.Refresh();
		}
		public XFN ForeignList
		{
			get
			{
				return this.relation.W.PL;
			}
		}
		public XDL InnerFilter
		{
			get
			{
				return this.innerFilter;
			}
			set
			{
				this.innerFilter=value;
			}
		}
		public DFN Relation
		{
			get
			{
				return this.relation;
			}
		}
		public LJL ListDefinition
		{
			get
			{
				return this.relation.R;
			}
		}
		void Refresh()
		{
			string filterText=this.innerFilter.ToString();
			if(!string.Equals(filterText,this.lastFilterText))
			{
				this.lastFilterText=filterText;
				this.matchingKeys=new HashSet<string>();
				// When the inner filter reports G, no foreign rows are scanned and the set stays
				// empty, so every item fails to match.
				if(!this.innerFilter.G)
				{
					using(var enumerator=this.relation.W.Where(this.innerFilter.Z).GetEnumerator())
					{
						while(enumerator.MoveNext())
						{
							// A null foreign value is stored as an empty string, so it matches
							// local items whose local value is also null or empty.
							string key=(enumerator.Current.GetValue(this.relation.ForeignColumn.Name)??string.Empty).ToString();
							this.matchingKeys.Add(key);
						}
					}
				}
			}
		}
		bool Matches(CMSListContent item)
		{
			return this.matchingKeys.Contains((item.GetValue(this.relation.LocalColumn.Name)??string.Empty).ToString());
		}
		/// <summary>
		/// Implemented explicitly, so Z is reachable only through XDL. Each read re-checks the
		/// inner filter's text and may rescan the foreign rows.
		/// </summary>
		Func<CMSListContent,bool> XDL.Z
		{
			get
			{
				this.Refresh();
				return new Func<CMSListContent,bool>(this.Matches);
			}
		}
		bool XDL.G
		{
			get
			{
				return this.innerFilter.G;
			}
		}
		public override string ToString()
		{
			return string.Format(OJK.N(113478),new object[]{
				this.relation.LocalColumn.Name,
				this.ForeignList.Name,
				this.innerFilter
			});
		}
	}

	/// <summary>
	/// Single-field comparison filter. It doubles as an equality comparer that treats two items as
	/// equal when their values of this field match.
	/// </summary>
	internal sealed class FieldFilter:XDL,IEqualityComparer<CMSListContent>
	{
		string fieldName;
		VDL.EDL operation;
		object filterValue;
		Pelvedor.DataModel.AMDataField dataField;
		LJL listDefinition;
		/// <summary>
		/// Copies DataField and ListDefinition as well; the other constructor leaves both null,
		/// which selects the untyped comparison paths below.
		/// </summary>
		public FieldFilter(FieldFilter other)
		{
			this.fieldName=other.fieldName;
			this.operation=other.operation;
			this.filterValue=other.filterValue;
			this.DataField=other.DataField;
			this.ListDefinition=other.ListDefinition;
		}
		public FieldFilter(string fieldName,VDL.EDL operation,object value)
		{
			this.fieldName=fieldName;
			this.operation=operation;
			SetValue(value);
		}
		public Pelvedor.DataModel.AMDataField DataField
		{
			get
			{
				return this.dataField;
			}
			private set
			{
				this.dataField=value;
			}
		}
		public LJL ListDefinition
		{
			get
			{
				return this.listDefinition;
			}
			private set
			{
				this.listDefinition=value;
			}
		}
		public string FieldName
		{
			get
			{
				return this.fieldName;
			}
		}
		public VDL.EDL Operator
		{
			get
			{
				return this.operation;
			}
			set
			{
				this.operation=value;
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
				SetValue(value);
			}
		}
		void SetValue(object value)
		{
			this.filterValue=value;
		}
		/// <summary>
		/// Uses LINQ Distinct with this comparer, which yields the first item for each distinct
		/// value of the field.
		/// </summary>
		public IEnumerable<CMSListContent> DistinctItems
		{
			get
			{
				return this.ListDefinition.Distinct<CMSListContent>(this);
			}
		}
		/// <summary>
		/// With a DataField, values are compared after formatting through its RT function.
		/// Otherwise they are compared by string form, with null treated as an empty string.
		/// </summary>
		public bool Equals(CMSListContent x,CMSListContent y)
		{
			if(DataField != null)
			{
				PFN format=this.DataField.RT;
				return string.Equals(format(x.GetValue(this.fieldName)),format(y.GetValue(this.fieldName)));
			}
			return string.Equals((x.GetValue(this.fieldName)??string.Empty).ToString(),(y.GetValue(this.fieldName)??string.Empty).ToString());
		}
		public int GetHashCode(CMSListContent obj)
		{
			if(this.DataField != null)
			{
				return(this.DataField.DisplayFunction(obj.GetValue(this.fieldName))).GetHashCode();
			}
			return(obj.GetValue(this.fieldName)??string.Empty).ToString().GetHashCode();
		}
		/// <summary>
		/// Chooses the ordering comparer: the DataField's own comparer if there is one, integer
		/// comparison when the field-name hint asks for it, otherwise null. A null result makes Z
		/// fall back to string equality.
		/// </summary>
		Func<object,object,int> GetComparer()
		{
			if(this.DataField != null)
			{
				return this.DataField.ase();
			}
			string typeHint=GetTypeHint();
			if(string.IsNullOrEmpty(typeHint))
			{
				return null;
			}
			string lowerHint=typeHint.ToLower();
			if(lowerHint==OJK.N(113515))
			{
				return new Func<object,object,int>(this.CompareAsIntegers);
			}
			return null;
		}
		/// <summary>
		/// Converts the filter value to the same form the comparer expects: through DataField.OT,
		/// or to an integer via BN.aen under the integer hint.
		/// </summary>
		object GetTypedValue()
		{
			if(this.DataField != null)
			{
				return this.DataField.OT(this.filterValue);
			}
			string typeHint=this.GetTypeHint();
			if(string.IsNullOrEmpty(typeHint))
			{
				return null;
			}
			string lowerHint=typeHint.ToLower();
			if(lowerHint==OJK.N(113515))
			{
				return BN.aen(this.filterValue);
			}
			return null;
		}
		/// <summary>
		/// The hint exists only when the field name starts with the OJK.N(88511) prefix. The name
		/// is trimmed and its first three characters are dropped; an empty remainder gives no hint.
		/// </summary>
		string GetTypeHint()
		{
			if(this.FieldName==null||!this.FieldName.StartsWith(OJK.N(88511)))
			{
				return null;
			}
			string typeHint=this.FieldName.Trim().Remove(0,3);
			if(string.IsNullOrEmpty(typeHint))
			{
				return null;
			}
			return typeHint;
		}
		/// <summary>
		/// Builds a new predicate on each read from the current operation, value and comparer.
		/// Later changes to Operator or Value affect only later reads.
		/// </summary>
		public Func<CMSListContent,bool> Z
		{
			get
			{
				FieldFilter.Predicates predicates=new FieldFilter.Predicates();
				predicates.Owner=this;
				predicates.Value=GetTypedValue();
				predicates.Comparer=GetComparer();
				VDL.EDL currentOperation=this.operation;
				switch(currentOperation)
				{
					case VDL.EDL.N:
						// Contains and NotContains ignore the comparer. They match the string form
						// with diacritics removed on both sides, case-insensitively under the
						// current culture.
						predicates.Value=BN.aeo(this.filterValue).RemoveDiacritics();
						return new Func<CMSListContent,bool>(predicates.Contains);
					case VDL.EDL.T:
						predicates.Value=BN.aeo(this.filterValue).RemoveDiacritics();
						return new Func<CMSListContent,bool>(predicates.NotContains);
					// Operation J yields a not-equal predicate: it uses the comparer when one
					// exists, otherwise a case-insensitive string inequality.
					case VDL.EDL.J:
						if(predicates.Comparer!=null)
						{
							// For DateTime fields only the date part is compared, so an item value
							// at 10:30 on the filter's day counts as equal and is rejected here.
							// The typed value must actually be a DateTime, or the cast throws.
							if(this.DataField!=null&&Pelvedor.DataModel.AMDataField.GetDataType(this.DataField.DataTypeId)==typeof(DateTime))
							{
								FieldFilter.DateEquals dateFilter=new FieldFilter.DateEquals();
								dateFilter.Context=predicates;
								dateFilter.Date=((DateTime)dateFilter.Context.Value).Date;
								return item=>!dateFilter.Matches(item);
							}
							return new Func<CMSListContent,bool>(predicates.NotEqual);
						}
						return new Func<CMSListContent,bool>(this.NotEqualsIgnoreCase);
					case VDL.EDL.I:
						// Without a comparer, the ordering operators I, X, Y and D and the default
						// case all produce plain case-insensitive equality.
						if(predicates.Comparer==null)
						{
							return new Func<CMSListContent,bool>(this.EqualsIgnoreCase);
						}
						if(this.DataField!=null)
						{
							if(Pelvedor.DataModel.AMDataField.GetDataType(this.DataField.DataTypeId)==typeof(DateTime))
							{
								FieldFilter.DateAfter dateFilter=new FieldFilter.DateAfter();
								dateFilter.Context=predicates;
								dateFilter.Date=((DateTime)dateFilter.Context.Value).Date;
								return new Func<CMSListContent,bool>(dateFilter.Matches);
							}
						}
						return new Func<CMSListContent,bool>(predicates.Greater);
					case VDL.EDL.X:
						if(predicates.Comparer==null)
						{
							return new Func<CMSListContent,bool>(this.EqualsIgnoreCase);
						}
						if(this.DataField!=null)
						{
							if(Pelvedor.DataModel.AMDataField.GetDataType(this.DataField.DataTypeId)==typeof(DateTime))
							{
								FieldFilter.DateOnOrAfter dateFilter=new FieldFilter.DateOnOrAfter();
								dateFilter.Context=predicates;
								dateFilter.Date=((DateTime)dateFilter.Context.Value).Date;
								return new Func<CMSListContent,bool>(dateFilter.Matches);
							}
						}
						return new Func<CMSListContent,bool>(predicates.GreaterOrEqual);
					case VDL.EDL.Y:
						if(predicates.Comparer==null)
						{
							return new Func<CMSListContent,bool>(this.EqualsIgnoreCase);
						}
						if(this.DataField!=null)
						{
							if(Pelvedor.DataModel.AMDataField.GetDataType(this.DataField.DataTypeId)==typeof(DateTime))
							{
								FieldFilter.DateBefore dateFilter=new FieldFilter.DateBefore();
								dateFilter.Context=predicates;
								dateFilter.Date=((DateTime)dateFilter.Context.Value).Date;
								return new Func<CMSListContent,bool>(dateFilter.Matches);
							}
						}
						return new Func<CMSListContent,bool>(predicates.Less);
					case VDL.EDL.D:
						if(predicates.Comparer==null)
						{
							return new Func<CMSListContent,bool>(this.EqualsIgnoreCase);
						}
						if(this.DataField!=null)
						{
							if(Pelvedor.DataModel.AMDataField.GetDataType(this.DataField.DataTypeId)==typeof(DateTime))
							{
								FieldFilter.DateOnOrBefore dateFilter=new FieldFilter.DateOnOrBefore();
								dateFilter.Context=predicates;
								dateFilter.Date=((DateTime)dateFilter.Context.Value).Date;
								return new Func<CMSListContent,bool>(dateFilter.Matches);
							}
						}
						return new Func<CMSListContent,bool>(predicates.LessOrEqual);
				}
				// Reached by EDL.Q and any operation not listed above, all treated as equality.
				if(predicates.Comparer==null)
				{
					return new Func<CMSListContent,bool>(this.EqualsIgnoreCase);
				}
				if(this.DataField!=null)
				{
					if(Pelvedor.DataModel.AMDataField.GetDataType(this.DataField.DataTypeId)==typeof(DateTime))
					{
						FieldFilter.DateEquals dateFilter=new FieldFilter.DateEquals();
						dateFilter.Context=predicates;
						dateFilter.Date=((DateTime)dateFilter.Context.Value).Date;
						return new Func<CMSListContent,bool>(dateFilter.Matches);
					}
				}
				return new Func<CMSListContent,bool>(predicates.Equal);
			}
		}
		bool EqualsIgnoreCase(CMSListContent item)
		{
			// The item value, with null as empty, is compared to the filter value converted by
			// BN.aeo, ignoring case under the current culture.
			return(item.GetValue(this.fieldName)??string.Empty).ToString().Equals(BN.aeo(this.filterValue),System.StringComparison.CurrentCultureIgnoreCase);
		}
		bool NotEqualsIgnoreCase(CMSListContent item)
		{
			return!(item.GetValue(this.fieldName)??string.Empty).ToString().Equals(BN.aeo(this.filterValue),System.StringComparison.CurrentCultureIgnoreCase);
		}
		/// <summary>
		/// The sign of the difference gives the order; for example, 3 against 10 gives -7, so 3
		/// sorts before 10.
		/// </summary>
		int CompareAsIntegers(object left,object right)
		{
			return BN.aen(left)-BN.aen(right);
		}
		/// <summary>
		/// True when no value is set. JoinFilter relies on this to skip scanning and match nothing.
		/// </summary>
		public bool G
		{
			get
			{
				return this.filterValue==null;
			}
		}
		/// <summary>
		/// Emits the same symbols the Tokenizer's operator table maps from. EDL.Q and any unlisted
		/// operation print as OJK.N(113547). Operation N uses its own format, and T adds a fourth
		/// argument.
		/// </summary>
		public override string ToString()
		{
			string symbol;
			switch(this.operation)
			{
				case VDL.EDL.N:
					symbol=OJK.N(96839);	break;
				case VDL.EDL.T:
					symbol=OJK.N(113532);break;
				case VDL.EDL.J:
					symbol=OJK.N(5110);break;
				case VDL.EDL.I:
					symbol=OJK.N(3758);break;
				case VDL.EDL.X:
					symbol=OJK.N(113537);break;
				case VDL.EDL.Y:
					symbol=OJK.N(3755);break;
				case VDL.EDL.D:
					symbol=OJK.N(113542);break;
				default:
					symbol=OJK.N(113547);break;
			}
			return string.Format((this.operation==VDL.EDL.N)?OJK.N(113577):OJK.N(113550),new object[]{
				this.fieldName,
				this.filterValue,
				symbol,
				(this.operation==VDL.EDL.T)?OJK.N(113616):""
			});
		}
		/// <summary>
		/// Tests a data field's name against Name, ignoring case under the current culture.
		/// </summary>
		sealed class NameMatcher
		{
			public string Name;
			internal bool Matches(Pelvedor.DataModel.AMDataField field)
			{
				return field.Name.Equals(this.Name,System.StringComparison.CurrentCultureIgnoreCase);
			}
		}
		/// <summary>
		/// Holds what a built predicate captures: the owning filter for its field name, the typed
		/// value, and the comparer. Its methods pass the item's raw value first and the stored
		/// value second to the comparer.
		/// </summary>
		sealed class Predicates
		{
			public FieldFilter Owner;
			public object Value;
			public Func<object,object,int> Comparer;
			/// <summary>
			/// Value must already be a string with diacritics removed, as Z sets it for N and T.
			/// </summary>
			internal bool Contains(CMSListContent item)
			{
				return(item.GetValue(this.Owner.fieldName)??string.Empty).ToString().RemoveDiacritics().IndexOf((string)this.Value,System.StringComparison.CurrentCultureIgnoreCase)>=0;
			}
			internal bool NotContains(CMSListContent item)
			{
				return(item.GetValue(this.Owner.fieldName)??string.Empty).ToString().RemoveDiacritics().IndexOf((string)this.Value,System.StringComparison.CurrentCultureIgnoreCase)<0;
			}
			internal bool NotEqual(CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.fieldName),this.Value)!=0;
			}
			internal bool Greater(CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.fieldName),this.Value)>0;
			}
			internal bool GreaterOrEqual(CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.fieldName),this.Value)>=0;
			}
			internal bool Less(CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.fieldName),this.Value)<0;
			}
			internal bool LessOrEqual(CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.fieldName),this.Value)<=0;
			}
			internal bool Equal(CMSListContent item)
			{
				return this.Comparer(item.GetValue(this.Owner.fieldName),this.Value)==0;
			}
		}
		/// <summary>
		/// Each date predicate converts the item value through BN.aeq and compares only its date
		/// part against Date, which Z sets from the typed value's date part.
		/// </summary>
		sealed class DateAfter
		{
			public DateTime Date;
			public Predicates Context;
			internal bool Matches(CMSListContent item)
			{
				return BN.aeq(item.GetValue(this.Context.Owner.fieldName)).Date>this.Date;
			}
		}
		sealed class DateOnOrAfter
		{
			public DateTime Date;
			public Predicates Context;
			internal bool Matches(CMSListContent item)
			{
				return BN.aeq(item.GetValue(this.Context.Owner.fieldName)).Date>=this.Date;
			}
		}
		sealed class DateBefore
		{
			public DateTime Date;
			public Predicates Context;
			internal bool Matches(CMSListContent item)
			{
				return BN.aeq(item.GetValue(this.Context.Owner.fieldName)).Date<this.Date;
			}
		}
		sealed class DateOnOrBefore
		{
			public DateTime Date;
			public Predicates Context;
			internal bool Matches(CMSListContent item)
			{
				return BN.aeq(item.GetValue(this.Context.Owner.fieldName)).Date<=this.Date;
			}
		}
		sealed class DateEquals
		{
			public DateTime Date;
			public Predicates Context;
			internal bool Matches(CMSListContent item)
			{
				return BN.aeq(item.GetValue(this.Context.Owner.fieldName)).Date==this.Date;
			}
		}
	}
}
