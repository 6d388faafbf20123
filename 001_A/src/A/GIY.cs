namespace A
{
	/// <summary>
	/// The argument checks under the name that copies of the framework in this folder (XmlNamespaceMapping, ContentView, PRO, YTY) give
	/// <see cref="Pelvedor.Arg"/>: O is NotNull for each of the values.
	/// </summary>
	internal static class GIY
	{
		internal static void O(params object[] args)
		{
			Pelvedor.Arg.NotNull(args);
		}
	}
}
