namespace A
{
	/// <summary>
	/// The text table of the current language, a copy of <see cref="System.L"/>: <see cref="I"/>
	/// is <see cref="System.L.S"/>.
	/// </summary>
	internal static class GB
	{
		internal static System.L.Translations I
		{
			get { return System.L.S; }
		}
	}
}
