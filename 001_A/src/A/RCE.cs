namespace A
{
	/// <summary>
	/// The argument checks under the name that copies of the framework in this folder (WYW, RQW, EGW) give
	/// <see cref="Pelvedor.Arg"/>: I is NotNull for each of the values.
	/// </summary>
	internal static class RCE
	{
		internal static void I(params object[] args)
		{
			Pelvedor.Arg.NotNull(args);
		}
	}
}
