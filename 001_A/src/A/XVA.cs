namespace A
{
	/// <summary>
	/// XVA is also the name of a hidden-string look-up in copies of the framework (XVA.G(108037)): the number goes to
	/// <see cref="UXG.I"/>. The command of the same name is in IVA.cs.
	/// </summary>
	sealed partial class XVA
	{
		internal static string G(int offset)
		{
			return UXG.I(offset);
		}
	}
}
