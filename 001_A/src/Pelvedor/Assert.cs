using System.Runtime.CompilerServices;

namespace PELREBEX
{
	/// <summary>
	/// Argument checks written without a parameter name: the argument's own expression names it. They throw as
	/// <see cref="Pelvedor.Guard"/> does.
	/// </summary>
	internal static class Assert
	{
		internal static void NotNull(object value, [CallerArgumentExpression("value")] string parameterName = null)
		{
			Pelvedor.Guard.NotNull(parameterName, value);
		}

		internal static void NotNullOrEmpty(string value, [CallerArgumentExpression("value")] string parameterName = null)
		{
			Pelvedor.Guard.NotNullOrEmpty(parameterName, value);
		}
	}
}
