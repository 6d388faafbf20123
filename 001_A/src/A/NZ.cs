namespace A
{
	/// <summary>
	/// System.L under the name that copies of the framework in this folder give it: O is S, the translations of the
	/// device's language (NZ.O[text] is the text in that language).
	/// </summary>
	internal static class NZ
	{
		internal static System.L.Translations O
		{
			get { return System.L.S; }
		}
	}
}
