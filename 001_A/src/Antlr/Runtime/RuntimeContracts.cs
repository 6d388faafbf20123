/*
 * Declares the runtime contracts shared by parsers and trees: rule return scopes that expose
 * untyped Start, Stop and Tree values, with generic variants that re-declare them typed through
 * new; token source and token stream information interfaces; a delegate for DFA special state
 * transitions; and constants for end of file and token channels.
 */
namespace Antlr.Runtime
{
	public static class CharStreamConstants
	{
		public const int EndOfFile = -1;
	}

	public interface IAstRuleReturnScope : IRuleReturnScope
	{
		object Tree
		{
			get;
		}
	}

	public interface IAstRuleReturnScope<TAstLabel> : IAstRuleReturnScope, IRuleReturnScope
	{
		new TAstLabel Tree
		{
			get;
		}
	}

	public interface IRuleReturnScope
	{
		object Start
		{
			get;
		}

		object Stop
		{
			get;
		}
	}

	public interface IRuleReturnScope<TLabel> : IRuleReturnScope
	{
		/// <summary>
		/// The new modifier hides the object-typed member, so a class implementing this interface
		/// must supply both the typed and the object-typed Start and Stop.
		/// </summary>
		new TLabel Start
		{
			get;
		}

		new TLabel Stop
		{
			get;
		}
	}

	public interface ITokenSource
	{
		IToken NextToken();

		string SourceName
		{
			get;
		}

		string[] TokenNames
		{
			get;
		}
	}

	public interface ITokenStreamInformation
	{
		IToken LastToken
		{
			get;
		}

		IToken LastRealToken
		{
			get;
		}

		int MaxLookBehind
		{
			get;
		}
	}

	public delegate int SpecialStateTransitionHandler(DFA dfa, int s, IIntStream input);

	public static class TokenChannels
	{
		public const int Default = 0;
		public const int Hidden = 99;
	}
}
