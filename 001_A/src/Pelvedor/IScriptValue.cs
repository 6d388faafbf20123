using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// A value that a script reads in a scope: the source of a ValueExpression, read anew at each evaluation.
	/// </summary>
	internal interface IScriptValue
	{
		object GetValue(Scope scope);
	}
}
