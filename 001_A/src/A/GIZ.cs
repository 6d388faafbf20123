namespace A
{
	/// <summary>
	/// The argument checks under the name that copies of the framework in this folder (ServiceInfo, TimeoutWebClient) give
	/// <see cref="Pelvedor.Arg"/>: H is NotNull for each of the values.
	/// </summary>
	internal static class GIZ
	{
		internal static void H(params object[] args)
		{
			Pelvedor.Arg.NotNull(args);
		}
	}
}
