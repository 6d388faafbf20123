namespace Pelvedor
{
	/// <summary>
	/// The argument checks of <see cref="Arg"/> under another name.
	/// </summary>
	internal static class VQG
	{
		internal static void Z(params object[] args)
		{
			Arg.NotNull(args);
		}
	}
}
