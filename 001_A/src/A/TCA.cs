namespace A
{
	/// <summary>
	/// System.L under the name that copies of the framework in this folder give it: O is S, the translations of the
	/// device's language (TCA.O[text] is the text in that language).
	/// </summary>
	internal static class TCA
	{
		internal static System.L.Translations O
		{
			get { return System.L.S; }
		}
	}
}
