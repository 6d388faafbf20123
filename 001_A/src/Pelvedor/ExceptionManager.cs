namespace Pelvedor
{
	/// <summary>
	/// The argument checks under the names some framework classes use; each is Arg's check of the
	/// same meaning (ArgumentNullException / ArgumentException naming the argument).
	/// </summary>
	internal static class ExceptionManager
	{
		internal static void ThrowIfNull(string argumentName, object value)
		{
			Arg.NotNull(argumentName, value);
		}

		internal static void ThrowIfNullOrWhiteSpace(string argumentName, string value)
		{
			Arg.NotNullOrWhiteSpace(argumentName, value);
		}
	}
}
