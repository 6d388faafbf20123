namespace A
{
	/// <summary>
	/// The text table of the current language, a copy of <see cref="System.L"/>: <see cref="D"/>
	/// is <see cref="System.L.S"/>.
	/// </summary>
	internal static class BEL
	{
		internal static System.L.Translations D
		{
			get { return System.L.S; }
		}
	}
}
