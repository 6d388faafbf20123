namespace A
{
	/// <summary>
	/// The argument checks under the name that copies of the framework in this folder (WYW, RQW, EGW) give
	/// <see cref="Pelvedor.Arg"/>: I is NotNull (with only values it checks each of them), W is NotNullOrEmpty for a text.
	/// </summary>
	internal static class RCE
	{
		internal static void I(string argumentName, object arg)
		{
			Pelvedor.Arg.NotNull(argumentName, arg);
		}

		internal static void I(params object[] args)
		{
			Pelvedor.Arg.NotNull(args);
		}

		internal static void W(string argumentName, string arg)
		{
			Pelvedor.Arg.NotNullOrEmpty(argumentName, arg);
		}
	}
}
