using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Statements;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// Reads the app's script language:
	///   object.event => statement              an event handler ("screen.init => app.nothing()")
	///   object.event => { statements }
	///   function name(a, b) { statements }
	///   var name = expression;  name.member = expression;  call(arguments);
	///   if (expression) body else body;  return expression;
	/// Expressions: text in double or single quotes, numbers, true, false, null, variables with
	/// members ("screen.selecteditem"), calls, + - * /, == !=, && and parentheses. Statements may
	/// end with ';'. Comments run from // to the end of the line.
	/// </summary>
	internal sealed class ScriptParser
	{
		enum Kind { Name, Text, Number, Symbol, End }

		struct Token
		{
			public Kind Kind;
			public string Text;
			public int Position;
		}

		private readonly string source;
		private readonly List<Token> tokens = new List<Token>();
		private int index;

		/// <summary>The handlers found, by "object.event" (any case).</summary>
		internal Dictionary<string, List<Statement>> Handlers { get; private set; }

		/// <summary>The statements outside of any handler.</summary>
		internal List<Statement> Statements { get; private set; }

		public ScriptParser(string source)
		{
			this.source = source ?? string.Empty;
			Handlers = new Dictionary<string, List<Statement>>(StringComparer.OrdinalIgnoreCase);
			Statements = new List<Statement>();
			Tokenize();
		}

		internal static string HandlerKey(string name, string eventName)
		{
			return (name ?? string.Empty) + "." + (eventName ?? string.Empty);
		}

		#region Tokens

		void Tokenize()
		{
			int i = 0;
			while (i < source.Length)
			{
				char c = source[i];
				if (char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				if (c == '/' && i + 1 < source.Length && source[i + 1] == '/')
				{
					while (i < source.Length && source[i] != '\n')
						i++;
					continue;
				}
				int start = i;
				if (char.IsLetter(c) || c == '_' || c == '$')
				{
					while (i < source.Length && (char.IsLetterOrDigit(source[i]) || source[i] == '_' || source[i] == '$'))
						i++;
					Add(Kind.Name, source.Substring(start, i - start), start);
				}
				else if (char.IsDigit(c))
				{
					while (i < source.Length && (char.IsDigit(source[i]) || (source[i] == '.' && i + 1 < source.Length && char.IsDigit(source[i + 1]))))
						i++;
					Add(Kind.Number, source.Substring(start, i - start), start);
				}
				else if (c == '"' || c == '\'')
				{
					var text = new StringBuilder();
					i++;
					while (i < source.Length && source[i] != c)
					{
						if (source[i] == '\\' && i + 1 < source.Length)
						{
							i++;
							char e = source[i];
							text.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e);
						}
						else
							text.Append(source[i]);
						i++;
					}
					if (i >= source.Length)
						throw Error("Text without its closing quote", start);
					i++;
					Add(Kind.Text, text.ToString(), start);
				}
				else
				{
					string two = i + 1 < source.Length ? source.Substring(i, 2) : null;
					if (two == "=>" || two == "==" || two == "!=" || two == "&&")
					{
						Add(Kind.Symbol, two, start);
						i += 2;
					}
					else if ("(){}.,;=+-*/".IndexOf(c) >= 0)
					{
						Add(Kind.Symbol, c.ToString(), start);
						i++;
					}
					else
						throw Error(string.Format("Unexpected '{0}'", c), start);
				}
			}
			Add(Kind.End, string.Empty, source.Length);
		}

		void Add(Kind kind, string text, int position)
		{
			tokens.Add(new Token { Kind = kind, Text = text, Position = position });
		}

		Token Current
		{
			get { return tokens[index]; }
		}

		Token Peek(int ahead)
		{
			return tokens[Math.Min(index + ahead, tokens.Count - 1)];
		}

		bool IsSymbol(string symbol, int ahead = 0)
		{
			var token = Peek(ahead);
			return token.Kind == Kind.Symbol && token.Text == symbol;
		}

		bool IsWord(string word)
		{
			return Current.Kind == Kind.Name && string.Equals(Current.Text, word, StringComparison.OrdinalIgnoreCase);
		}

		bool Accept(string symbol)
		{
			if (!IsSymbol(symbol))
				return false;
			index++;
			return true;
		}

		void Expect(string symbol)
		{
			if (!Accept(symbol))
				throw Error(string.Format("'{0}' expected", symbol), Current.Position);
		}

		string Name()
		{
			if (Current.Kind != Kind.Name)
				throw Error("A name expected", Current.Position);
			return tokens[index++].Text;
		}

		FormatException Error(string message, int position)
		{
			return new FormatException(string.Format("{0} at position {1} of the script", message, position));
		}

		#endregion

		#region Script

		/// <summary>
		/// Reads the whole script into Handlers and Statements.
		/// </summary>
		internal ScriptParser ParseScript(Scope scope)
		{
			while (Current.Kind != Kind.End)
			{
				if (Accept(";"))
					continue;
				if (Current.Kind == Kind.Name && IsSymbol(".", 1) && Peek(2).Kind == Kind.Name && IsSymbol("=>", 3))
				{
					var key = HandlerKey(Current.Text, Peek(2).Text);
					index += 4;
					List<Statement> handler;
					if (!Handlers.TryGetValue(key, out handler))
						Handlers[key] = handler = new List<Statement>();
					handler.AddRange(Body(scope));
				}
				else
					Statements.Add(ParseStatement(scope));
			}
			return this;
		}

		/// <summary>
		/// Reads a script that is one expression.
		/// </summary>
		internal Expression ParseExpression()
		{
			var expression = ParseExpr();
			if (Current.Kind != Kind.End)
				throw Error("End of expression expected", Current.Position);
			return expression;
		}

		List<Statement> Body(Scope scope)
		{
			var statements = new List<Statement>();
			if (Accept("{"))
			{
				while (!Accept("}"))
				{
					if (Current.Kind == Kind.End)
						throw Error("'}' expected", Current.Position);
					if (!Accept(";"))
						statements.Add(ParseStatement(scope));
				}
			}
			else
				statements.Add(ParseStatement(scope));
			return statements;
		}

		Statement ParseStatement(Scope scope)
		{
			Statement statement;
			if (IsWord("function"))
			{
				index++;
				var name = Name();
				Expect("(");
				var parameters = new List<VariableSymbol>();
				if (!Accept(")"))
				{
					do
						parameters.Add(new VariableSymbol(Name()));
					while (Accept(","));
					Expect(")");
				}
				return Pelvedor.Scripting.Statements.Statement.Function(scope, name, parameters, Body(scope));
			}
			if (IsWord("if"))
			{
				index++;
				Expect("(");
				var condition = ParseExpr();
				Expect(")");
				var whenTrue = Body(scope);
				Accept(";");
				List<Statement> whenFalse = null;
				if (IsWord("else"))
				{
					index++;
					whenFalse = Body(scope);
				}
				return Pelvedor.Scripting.Statements.Statement.If(condition, whenTrue, whenFalse);
			}
			if (IsWord("var"))
			{
				index++;
				var name = Name();
				statement = Pelvedor.Scripting.Statements.Statement.Declaration(name, null, Accept("=") ? ParseExpr() : null);
			}
			else if (IsWord("return"))
			{
				index++;
				statement = Pelvedor.Scripting.Statements.Statement.Return(IsSymbol(";") || IsSymbol("}") || Current.Kind == Kind.End ? null : ParseExpr());
			}
			else
			{
				var name = Name();
				var fields = new List<string>();
				while (Accept("."))
					fields.Add(Name());
				if (Accept("("))
				{
					statement = Pelvedor.Scripting.Statements.Statement.FunctionCall(name, fields, Arguments());
				}
				else
				{
					Expect("=");
					var value = ParseExpr();
					statement = fields.Count == 0
						? Pelvedor.Scripting.Statements.Statement.Assignment(name, value)
						: Pelvedor.Scripting.Statements.Statement.Assignment(Pelvedor.Scripting.Expressions.Expression.Field(name, fields), value);
				}
			}
			Accept(";");
			return statement;
		}

		List<Expression> Arguments()
		{
			var arguments = new List<Expression>();
			if (Accept(")"))
				return arguments;
			do
				arguments.Add(ParseExpr());
			while (Accept(","));
			Expect(")");
			return arguments;
		}

		#endregion

		#region Expressions

		Expression ParseExpr()
		{
			var left = Equality();
			while (Accept("&&"))
				left = Pelvedor.Scripting.Expressions.Expression.AndAlso(left, Equality());
			return left;
		}

		Expression Equality()
		{
			var left = Additive();
			while (true)
			{
				if (Accept("=="))
					left = Pelvedor.Scripting.Expressions.Expression.Equals(left, Additive());
				else if (Accept("!="))
					left = Pelvedor.Scripting.Expressions.Expression.NotEquals(left, Additive());
				else
					return left;
			}
		}

		Expression Additive()
		{
			var left = Term();
			while (true)
			{
				if (Accept("+"))
					left = Pelvedor.Scripting.Expressions.Expression.Add(left, Term());
				else if (Accept("-"))
					left = Pelvedor.Scripting.Expressions.Expression.Subtract(left, Term());
				else
					return left;
			}
		}

		Expression Term()
		{
			var left = Unary();
			while (true)
			{
				if (Accept("*"))
					left = Pelvedor.Scripting.Expressions.Expression.Multiply(left, Unary());
				else if (Accept("/"))
					left = Pelvedor.Scripting.Expressions.Expression.Divide(left, Unary());
				else
					return left;
			}
		}

		Expression Unary()
		{
			if (Accept("-"))
				return Pelvedor.Scripting.Expressions.Expression.Subtract(Pelvedor.Scripting.Expressions.Expression.Constant(0), Unary());
			return Primary();
		}

		Expression Primary()
		{
			var token = Current;
			switch (token.Kind)
			{
				case Kind.Text:
					index++;
					return Pelvedor.Scripting.Expressions.Expression.Constant(token.Text);
				case Kind.Number:
					index++;
					int whole;
					if (int.TryParse(token.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
						return Pelvedor.Scripting.Expressions.Expression.Constant(whole);
					return Pelvedor.Scripting.Expressions.Expression.Constant(double.Parse(token.Text, CultureInfo.InvariantCulture));
				case Kind.Name:
					index++;
					if (string.Equals(token.Text, "true", StringComparison.OrdinalIgnoreCase))
						return Pelvedor.Scripting.Expressions.Expression.Constant(true);
					if (string.Equals(token.Text, "false", StringComparison.OrdinalIgnoreCase))
						return Pelvedor.Scripting.Expressions.Expression.Constant(false);
					if (string.Equals(token.Text, "null", StringComparison.OrdinalIgnoreCase))
						return Pelvedor.Scripting.Expressions.Expression.Constant(null);
					var fields = new List<string>();
					while (Accept("."))
						fields.Add(Name());
					if (Accept("("))
						return Pelvedor.Scripting.Expressions.Expression.FunctionCall(token.Text, fields, Arguments());
					if (fields.Count == 0)
						return Pelvedor.Scripting.Expressions.Expression.Parameter(token.Text);
					return Pelvedor.Scripting.Expressions.Expression.Field(token.Text, fields);
				case Kind.Symbol:
					if (token.Text == "(")
					{
						index++;
						var inner = ParseExpr();
						Expect(")");
						return inner;
					}
					break;
			}
			throw Error(string.Format("Unexpected '{0}'", token.Text), token.Position);
		}

		#endregion
	}
}
