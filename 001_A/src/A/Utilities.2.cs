/*
 * Parses a text filter expression into a tree of ATR filters for one list definition. A Reader
 * walks the text with a single Position cursor, while ParseExpression and ParseTerm call each
 * other to handle parenthesized groups. Terms joined by conjunction words are gathered into PTR
 * groups, and negation wraps a filter in NegatedFilter, which inverts its match delegate. Parse
 * turns any failure into a logged message and an empty And group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
	internal sealed class FilterParser
	{
		private HHR listDefinition;

		public FilterParser(HHR listDefinition)
		{
			this.listDefinition = listDefinition;
		}

		public static ATR Parse(HHR listDefinition, string text)
		{
			return new FilterParser(listDefinition).Parse(text);
		}

		/// <summary>
		/// Both keywords are matched case-insensitively. At the end of the input, or before a
		/// non-name character, the word is null or empty, so false ends the expression; any other
		/// word throws through Fail.
		/// </summary>
		public  bool TryReadConjunction(Reader reader, out PTR.GTR conjunction)
		{
			string word = reader.ReadName();
			if (!string.IsNullOrEmpty(word))
			{
				if (string.Equals(word, GFI.H(467722), StringComparison.OrdinalIgnoreCase))
				{
					conjunction = PTR.GTR.And;
					return true;
				}
				if (string.Equals(word, GFI.H(467729), StringComparison.OrdinalIgnoreCase))
				{
					conjunction = PTR.GTR.Or;
					return true;
				}
				reader.Fail(GFI.H(467734), new object[] {word});
			}
			conjunction = PTR.GTR.And;
			return false;
		}

		/// <summary>
		/// A term is either a parenthesized expression, or an optional negation keyword followed by
		/// a name, an operator and a value. The keyword may also come directly before a
		/// parenthesized group, and each missing piece throws.
		/// </summary>
		public ATR ParseTerm(Reader reader)
		{
			if (reader.TryReadOpen())
			{
				return ParseExpression(reader);
			}
			bool negated = false;
			string name = reader.ReadName();
			if (String.Equals(name, GFI.H(467807), StringComparison.OrdinalIgnoreCase))
			{
				negated = true;
				if (reader.TryReadOpen())
				{
					return new NegatedFilter(ParseExpression(reader));
				}
				name = reader.ReadName();
			}
			if (String.IsNullOrWhiteSpace(name))
			{
				reader.Fail(GFI.H(467814));
			}
			PTR.JTR operatorKind;
			if (!reader.TryReadOperator(out operatorKind))
			{
				reader.Fail(GFI.H(467855), new object[] {reader.ReadName()});
			}
			object value=reader.ReadValue();
			if (value==null)
			{
				reader.Fail(GFI.H(467924));
			}
			ATR filter=PTR.BH(this.listDefinition, name, operatorKind, (object)value);
			if (negated)
			{
				filter=new NegatedFilter(filter);
			}
			return filter;
		}

		/// <summary>
		/// A new group starts only when the current filter is not a PTR or its BH differs from the
		/// conjunction just read. Otherwise the next term is appended to that same group, so chains
		/// are left-associative with no precedence and grow one group instead of nesting.
		/// </summary>
		public ATR ParseExpression(Reader reader)
		{
			ATR filter = this.ParseTerm(reader);
			while (true)
			{
				// The closing parenthesis is consumed here, which ends the group opened in
				// ParseTerm; at top level a stray one stops parsing and the rest is ignored.
				if (reader.TryReadClose())
				{
					break;
				}
				PTR.GTR conjunction;
				if (!this.TryReadConjunction(reader, out conjunction))
				{
					break;
				}
				PTR group = filter as PTR;
				if (group == null || group.BH != conjunction)
				{
					group = new PTR(this.listDefinition, conjunction);
					group.Add(filter);
					filter = group;
				}
				group.Add(this.ParseTerm(reader));
			}
			return filter;
		}

		public ATR Parse(string text)
		{
			try
			{
				ATR filter = this.ParseExpression(new Reader(text));
				if (filter == null) {
					return new PTR(this.listDefinition, PTR.GTR.And);
				}
				return filter;
			}
			catch (Exception)
			{
				// Any exception, including those thrown by Fail, is logged with the text and
				// swallowed, so callers never see a parse error.
				ZYR.RH(GFI.H(467953), new object[] {text});
				return new PTR(this.listDefinition, PTR.GTR.And);
			}
		}

		/// <summary>
		/// Every read first skips spaces and tabs and then advances Position past what it consumed,
		/// so reads must follow grammar order.
		/// </summary>
		public sealed class Reader
			{
				public string Text;
				public int Position;

				public Reader(string text)
				{
					this.Text = text;
					this.Position = 0;
				}

				private static char[] Separators = new[] {' ', '\t'};
				/// <summary>
				/// Maps each operator symbol to a kind; two different symbols both map to U.
				/// </summary>
				private static System.Collections.Generic.Dictionary<string, PTR.JTR> Operators = new  System.Collections.Generic.Dictionary<string, PTR.JTR>()
				{
					{GFI.H(468095), PTR.JTR.U},
					{GFI.H(468100), PTR.JTR.I},
					{GFI.H(246342), PTR.JTR.H},
					{GFI.H(468105), PTR.JTR.R},
					{GFI.H(468110), PTR.JTR.D},
					{GFI.H(468115), PTR.JTR.T},
					{GFI.H(468120), PTR.JTR.O},
					{GFI.H(468123), PTR.JTR.X},
					{GFI.H(135366), PTR.JTR.U}
				};
				private bool IsNameChar(char character)
				{
					return (Char.IsLetterOrDigit(character) || character == '_' || character == '.' || character == '!');
				}

				/// <summary>
				/// Returns null when only separators remain, an empty string when the next
				/// character is not a name character, and otherwise the run of letters, digits,
				/// '_', '.' and '!'.
				/// </summary>
				public string ReadName()
				{
					if (this.SkipSeparators())
					{
						var start = this.Position;
						// A '!' directly followed by '=' starts the operator "!=", so it ends the name.
						while (this.Position < this.Text.Length && this.IsNameChar(this.Text[this.Position])
							&& !(this.Text[this.Position] == '!' && this.Position + 1 < this.Text.Length && this.Text[this.Position + 1] == '='))
						{
							this.Position++;
						}
						if (this.Position - start <= 0)
						{
							return string.Empty;
						}
						return this.Text.Substring(start, this.Position - start);
					}
					return null;
				}

				/// <summary>
				/// Unquoted values are read as names. A quoted value runs to the first matching
				/// quote that is not escaped by an odd run of backslashes; for 'it\'s' the raw
				/// it\'s becomes it's, and doubled quotes collapse to one.
				/// </summary>
				public string ReadValue()
				{
					char quote = '\0';
					if (this.SkipSeparators())
					{
						if (this.Text[this.Position] == '"')
						{
							quote = '"';
						}
						if (this.Text[this.Position] == '\'')
						{
							quote = '\'';
						}
						if (quote == 0)
						{
							return this.ReadName();
						}
						this.Position++;
						var start = this.Position;
						var escaped = false;
						while (! (this.Position >= this.Text.Length || (this.Text[this.Position] == quote && (!escaped || this.Text[this.Position] != quote))))
						{
							if (this.Text[this.Position] == '\\')
							{
								escaped = !escaped;
							}
							else
							{
								escaped = false;
							}
							this.Position++;
						}
						// Without a closing quote, Position is clamped to the last character and
						// walked back to the nearest quote, which may be the opening one and then
						// yields an empty value.
						this.Position = Math.Min(this.Text.Length - 1, this.Position);
						while (this.Text[this.Position] != quote)
						{
							this.Position--;
						}
						if (this.Position - start <= 0)
						{
							if (this.Text[this.Position] == quote)
							{
								this.Position++;
							}
							return string.Empty;
						}
						var value = this.Text.Substring(start, this.Position - start);
						this.Position++;
						if (value.Contains(quote))
						{
							value = value.Replace("\\" + quote, quote.ToString());
							value = value.Replace(quote.ToString() + quote, quote.ToString());
						}
						return value;
					}
					return null;
				}

				/// <summary>
				/// Reads a run of characters that are neither separators, quotes nor name
				/// characters other than '!', and succeeds only if that exact run is a known
				/// symbol; for "x!=y" the run is "!=".
				/// </summary>
				public bool TryReadOperator(out PTR.JTR operatorKind)
				{
					operatorKind = PTR.JTR.U;
					if (this.SkipSeparators())
					{
						var start = this.Position;
						while (this.Position < this.Text.Length && !Reader.Separators.Contains(this.Text[this.Position]) && (!this.IsNameChar(this.Text[this.Position]) || this.Text[this.Position] == '!') && this.Text[this.Position] != '"' && this.Text[this.Position] != '\'')
						{
							this.Position++;
						}
						if (this.Position - start <= 0)
						{
							return false;
						}
						var symbol = this.Text.Substring(start, this.Position - start);
						return Reader.Operators.TryGetValue(symbol, out operatorKind);
					}
					return false;
				}

				public void Fail(string format, params object[] args)
				{
					throw new System.InvalidOperationException(string.Format(GFI.H(468006), this.Text, string.Format(format, args), this.Position));
				}

				private bool SkipSeparators()
				{
					while ((this.Position < this.Text.Length) && Reader.Separators.Contains(this.Text[this.Position]))
					{
						this.Position++;
					}
					return (this.Position < this.Text.Length);
				}

				public bool TryRead(char expected)
				{
					if (this.SkipSeparators())
					{
						if (this.Text[this.Position] == expected)
						{
							this.Position++;
							return true;
						}
					}
					return false;
				}

				public bool TryReadOpen()
				{
					return this.TryRead('(');
				}

				public bool TryReadClose()
				{
					return this.TryRead(')');
				}
			}
	}

	/// <summary>
	/// Forwards ListDefinition and RH to the wrapped filter and negates only the match result.
	/// </summary>
	internal sealed class NegatedFilter:ATR
	{
		private ATR inner;

		public NegatedFilter(ATR inner)
		{
			this.inner=inner;
		}
		
		public Func<Pelvedor.CMSListContent, bool> HH
		{
			get
			{
				return this.Matches;
			}
		}

		public HHR ListDefinition
		{
			get
			{
				return this.inner.ListDefinition;
			}
		}

		public bool RH
		{
			get
			{
				return this.inner.RH;
			}
		}

		public override string ToString()
		{
			return string.Format(GFI.H(468126), this.inner.ToString());
		}

		private bool Matches(Pelvedor.CMSListContent item)
		{
			return !this.inner.HH(item);
		}
	}

}
