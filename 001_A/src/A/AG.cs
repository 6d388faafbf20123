namespace A
{
	/// <summary>
	/// The text table of the current language, a copy of <see cref="System.L"/>: <see cref="G"/>
	/// is <see cref="System.L.S"/>.
	/// </summary>
	internal static class AG
	{
		internal static System.L.Translations G
		{
			get { return System.L.S; }
		}
	}
}
