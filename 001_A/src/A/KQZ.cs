namespace A
{
	/// <summary>
	/// Pelvedor.BasicExtensions under the name that copies of the framework in this folder give it: H is
	/// OrWhenNullOrEmpty (the text, or value when the text is null or empty).
	/// </summary>
	internal static class KQZ
	{
		internal static string H(string text, string value)
		{
			return Pelvedor.BasicExtensions.OrWhenNullOrEmpty(text, value);
		}
	}
}
