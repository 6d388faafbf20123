using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Parserclass for parsing the filterstring into AMFilter
    /// </summary>
    class AMFilterParser
    {
        private CMSList definition;

        /// <summary>
        /// convert a filterstring into a AMFilter according to a Datatabledefinition.
        /// </summary>
        /// <param name="definition">the given Datatabledefinition</param>
        /// <param name="filter">the filter as string</param>
        /// <returns>AMFilter</returns>
        public static IAMFilter Parse(CMSList definition, string filter)
        {
            AMFilterParser parser = new AMFilterParser(definition);
            return parser.FromString(filter);
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="definition">the Datatabledefinition</param>
        public AMFilterParser(CMSList definition)
        {
            this.definition = definition;
        }

        /// <summary>
        /// Read the logical operator in a given Token of ttype TokenReader.
        /// </summary>
        /// <param name="reader">given token of type TokenReader</param>
        /// <param name="opp">the output logical operator</param>
        /// <returns>if everything goes fine true else false</returns>
        public bool ReadLogicOperator(TokenReader reader, out AMFilter.LogicOperator opp)
        {
            string str = reader.ReadWord();

            if (!string.IsNullOrEmpty(str))
            {
                if (string.Equals(str, "and", StringComparison.OrdinalIgnoreCase))
                {
                    opp = AMFilter.LogicOperator.And;
                    return true;
                }
                else if (string.Equals(str, "or", StringComparison.OrdinalIgnoreCase))
                {
                    opp = AMFilter.LogicOperator.Or;
                    return true;
                }
                else
                {
                    reader.RaiseError("Expected 'and' or 'or' but found {0}", str);
                }
            }

            opp = AMFilter.LogicOperator.And;
            return false;
        }

        /// <summary>
        /// Reads a single filter, a string without &&, or ||. It could be a not, an operator, within a bracket or
        /// even a list.
        /// </summary>
        /// <param name="reader">given token of type TokenReader</param>
        /// <returns>retured AMFilter</returns>
        public IAMFilter ReadSingleFilter(TokenReader reader)
        {
            // either starting with a new bracket with a complete filter statement
            // or an object/list not status!=3
            if (reader.ReadOpenBracket())
            {
                return ReadFilterSequence(reader);
            }

            bool isNot = false;
            string fieldName = reader.ReadWord();

            if (string.Equals(fieldName, "not", StringComparison.OrdinalIgnoreCase))
            {
                isNot = true;
                if (reader.ReadOpenBracket())
                {
                    // "not (...)" negates the whole group. A plain "not" negates only the single
                    // comparison that follows it.
                    return new AMNotFilter(ReadFilterSequence(reader));
                }
                fieldName = reader.ReadWord();
            }

            if (string.IsNullOrWhiteSpace(fieldName))
            {
                reader.RaiseError("Expected (field)name");
            }

            AMFilter.Operator oper;
            // The field name is read first, so the operator must directly follow it, as in
            // "status!=3" or "status != 3".
            if (!reader.ReadOpperator(out oper))
            {
                reader.RaiseError("Expected operator but found: '{0}'", reader.ReadWord());
            }

            // Returns null only at end of input. An empty quoted value such as '' returns an empty
            // string and is accepted.
            string fieldValue = reader.ReadWords();
            if (fieldValue == null)
            {
                reader.RaiseError("Expected value");
            }

            IAMFilter filter = AMFilter.MakeFilterFunc(definition, fieldName, oper, fieldValue);

            if (isNot)
            {
                filter = new AMNotFilter(filter);
            }

            return filter;
        }

        /// <summary>
        /// Reads a a string, splits the string into singlefilter from readSingleFilter
        /// </summary>
        /// <param name="reader">given token of type TokenReader</param>
        /// <returns>special AMFilter</returns>
        public IAMFilter ReadFilterSequence(TokenReader reader)
        {
            IAMFilter filter = ReadSingleFilter(reader);

            while (true)
            {
                // A ")" ends only the current nesting level. At top level it ends the whole parse,
                // and any text after it is ignored.
                if (reader.ReadCloseBracket())
                {
                    return filter;
                }

                AMFilter.LogicOperator andOr;
                if (!ReadLogicOperator(reader, out andOr))
                {
                    return filter;
                }

                AMFilter andFilter = filter as AMFilter;

                // When the operator repeats, the next filter is added to the same group, so "a and
                // b and c" becomes one And with three children. This also merges into a bracketed
                // group that used the same operator.
                if (andFilter != null)
                {
                    if (andFilter.BoolOperator != andOr)
                    {
                        andFilter = new AMFilter(definition, andOr);
                        andFilter.Add(filter);
                        filter = andFilter;
                    }
                }
                else
                {
                    andFilter = new AMFilter(definition, andOr);
                    andFilter.Add(filter);
                    filter = andFilter;
                }

                andFilter.Add(ReadSingleFilter(reader));
            }
        }

        /// <summary>
        /// Creates the AMFilter based on a given string.
        /// </summary>
        /// <param name="filter">filter string</param>
        /// <returns>special AMFilter</returns>
        public IAMFilter FromString(string filter)
        {
            try
            {
                // RaiseError throws InvalidOperationException, which is caught below. Any
                // malformed filter therefore falls back to an empty And filter.
                IAMFilter list = ReadFilterSequence(new TokenReader(filter));
                if (list != null)
                {
                    return list;
                }
                return new AMFilter(definition, AMFilter.LogicOperator.And); // empty filter to cancel out everything.
            }
            catch (Exception)
            {
                Log.Info("parsing filter failed:\n{0}", filter);
                return new AMFilter(definition, AMFilter.LogicOperator.And); // empty filter to cancel out everything.
            }
        }

        /// <summary>
        /// Token reader class, it can be used for intial divide a filter string
        /// in the several tokens.
        /// </summary>
        public class TokenReader
        {
            public TokenReader(string data)
            {
                this.data = data;
                index = 0;
            }
            /// <summary>
            /// Only space and tab count as separators. Newlines are not skipped and end a word.
            /// </summary>
            private static char[] WhiteSpace = new char[] { ' ', '\t' };
            /// <summary>
            /// The operator text must match a key exactly. "=" and "==" both mean Equals.
            /// </summary>
            private static Dictionary<string, AMFilter.Operator> StringToOpp =
                new Dictionary<string, AMFilter.Operator>() {
                { "==", AMFilter.Operator.Equals },
                { "!=", AMFilter.Operator.NotEquals },
                { "%", AMFilter.Operator.Contains },
                { "!%", AMFilter.Operator.NotContains },
                { ">=", AMFilter.Operator.GreaterOrEqual },
                { "<=", AMFilter.Operator.SmallerOrEqual },
                { ">", AMFilter.Operator.Greater },
                { "<", AMFilter.Operator.Smaller },
                { "=", AMFilter.Operator.Equals }
            };

            public string data;
            public int index;

            private bool CharIsLetterOrDigit(char c)
            {
                // '.' and '!' count as word characters, so dotted names and decimal values read as
                // one word.
                return char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '!';
            }

            /// <summary>
            /// reads and returns the next word, could be a single char if word just has one char..
            /// </summary>
            /// <returns>the next word</returns>
            public string ReadWord()
            {
                if (SkipWhiteSpace())
                {
                    int start = index;
                    while (index < data.Length && CharIsLetterOrDigit(data[index]) &&
                           !(data[index] == '!' && index + 1 < data.Length && (data[index + 1] == '=' || data[index + 1] == '%')))
                    {
                        ++index;
                    }

                    // give handle back to outside world
                    if ((index - start) <= 0)
                    {
                        return string.Empty;
                    }

                    return data.Substring(start, index - start);
                }

                return null;
            }

            /// <summary>
            /// reads and returns the next word, a words is space separated.
            /// The words can within double of single cots or last char of the string..
            /// </summary>
            /// <returns>the next word</returns>
            public string ReadWords()
            {
                char quoted = (char)0;

                if (SkipWhiteSpace())
                {
                    if (data[index] == '"') quoted = '"';
                    if (data[index] == '\'') quoted = '\'';

                    if (quoted == (char)0)
                    {
                        string word = ReadWord();
                        if (word.Length == 0) RaiseError("Expected value");
                        return word;
                    }

                    ++index;

                    int start = index;
                    bool massiveEscape = false;

                    while (index < data.Length && (data[index] != quoted || massiveEscape || (index + 1 < data.Length && data[index + 1] == quoted)))
                    {
                        if (data[index] == quoted && !massiveEscape)
                        {
                            // A doubled quote character does not end the value.
                            ++index;
                        }

                        // A backslash escapes the next character, so a quote character
                        // after it does not end the value.
                        massiveEscape = !massiveEscape && data[index] == '\\';

                        ++index;
                    }

                    // If the scan runs off the end, the index is clamped to the last character and
                    // walked back to the last quote character found.
                    index = Math.Min(data.Length - 1, index);
                    while (data[index] != quoted) --index;

                    if ((index - start) <= 0)
                    {
                        if (data[index] == quoted)
                        {
                            ++index;
                        }
                        return string.Empty;
                    }

                    string returnValue = data.Substring(start, index - start);

                    ++index;

                    // Escape sequences are only rewritten when the value holds the quote
                    // character. \" becomes ", and a doubled quote becomes a single one.
                    if (returnValue.Contains(quoted))
                    {
                        returnValue = returnValue.Replace("\\" + quoted, new string(new char[] { quoted }));
                        returnValue = returnValue.Replace(quoted.ToString() + quoted.ToString(), new string(new char[] { quoted }));
                    }

                    return returnValue;
                }

                return null;
            }

            /// <summary>
            /// reads the next operator sign, a "(sign)" represents that the
            /// type decides sign, so for example a string need to use % or !%.
            /// </summary>
            /// <param name="opp">the operator as out parameter, %, !%, !=, >=, <=, ==, >, <, =</param>
            /// <returns>true - everything ok, else false</returns>
            public bool ReadOpperator(out AMFilter.Operator opp)
            {
                opp = AMFilter.Operator.Equals;
                if (SkipWhiteSpace())
                {
                    int start = index;
                    while (index < data.Length && !WhiteSpace.Contains(data[index]) &&
                           (!this.CharIsLetterOrDigit(data[index]) || data[index] == '!') && // also take chars like < = which are not normaly in a word
                           data[index] != '"' && data[index] != '\'')
                    {
                        ++index;
                    }

                    if ((index - start) <= 0)
                    {
                        return false;
                    }

                    string oppString = data.Substring(start, index - start);

                    return StringToOpp.TryGetValue(oppString, out opp);
                }

                return false;
            }

            /// <summary>
            /// raise error in input stream with special fehler message
            /// </summary>
            /// <param name="error">the error message</param>
            public void RaiseError(string error, params object[] obj)
            {
                throw new System.InvalidOperationException(
                    string.Format("filter parsing failed: {0} with '{1}' at {2}", data, string.Format(error, obj), index)
                );
            }

            /// <summary>
            /// skip all white sapce chars.
            /// </summary>
            /// <returns>true - still valid inputstream, else end of stream detected</returns>
            private bool SkipWhiteSpace()
            {
                while (index < data.Length && WhiteSpace.Contains(data[index]))
                {
                    ++index;
                }

                return index < data.Length;
            }

            /// <summary>
            /// Reads a character, if charachter matches current inputstream
            /// index will increased.
            /// </summary>
            /// <param name="c">charachter</param>
            /// <returns>true - if the char matches the current stream char, else false</returns>
            public bool ReadChar(char c)
            {
                if (SkipWhiteSpace())
                {
                    if (data[index] == c)
                    {
                        ++index;
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Reads the current char within the input stream it needs to be "(".
            /// </summary>
            /// <returns>true - matchs, else no open bracket is foound</returns>
            public bool ReadOpenBracket()
            {
                return ReadChar('(');
            }

            /// <summary>
            /// Reads the current char within the input stream it needs to be ")".
            /// </summary>
            /// <returns>true - matchs, else no close bracket is foound</returns>
            public bool ReadCloseBracket()
            {
                return ReadChar(')');
            }
        }
    }
}
