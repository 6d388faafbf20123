namespace A
{
	/// <summary>
	/// The argument checks under the name that copies of the framework in this folder (ServiceInfo, TimeoutWebClient) give
	/// <see cref="Pelvedor.Arg"/>: H is NotNull (with only values it checks each of them), Z is NotNullOrEmpty for a text.
	/// </summary>
	internal static class GIZ
	{
		internal static void H(string argumentName, object arg)
		{
			Pelvedor.Arg.NotNull(argumentName, arg);
		}

		internal static void H(params object[] args)
		{
			Pelvedor.Arg.NotNull(args);
		}

		internal static void Z(string argumentName, string arg)
		{
			Pelvedor.Arg.NotNullOrEmpty(argumentName, arg);
		}
	}
}
