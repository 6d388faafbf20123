namespace A
{
	/// <summary>
	/// The text table of the current language, a copy of <see cref="System.L"/>: <see cref="R"/>
	/// is <see cref="System.L.S"/>.
	/// </summary>
	internal static class HGI
	{
		internal static System.L.Translations R
		{
			get { return System.L.S; }
		}
	}
}
