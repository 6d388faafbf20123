namespace A
{
	/// <summary>
	/// The text table of the current language, a copy of <see cref="System.L"/>: <see cref="U"/>
	/// is <see cref="System.L.S"/>.
	/// </summary>
	internal static class IZT
	{
		internal static System.L.Translations U
		{
			get { return System.L.S; }
		}
	}
}
