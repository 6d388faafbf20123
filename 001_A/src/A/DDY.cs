namespace A
{
	/// <summary>
	/// The text table of the current language, a copy of <see cref="System.L"/>: <see cref="J"/>
	/// is <see cref="System.L.S"/>.
	/// </summary>
	internal static class DDY
	{
		internal static System.L.Translations J
		{
			get { return System.L.S; }
		}
	}
}
