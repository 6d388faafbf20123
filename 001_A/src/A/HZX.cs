namespace A
{
	/// <summary>
	/// Pelvedor.BasicExtensions under the name that copies of the framework in this folder give it: X is
	/// OrWhenNullOrEmpty (the text, or value when the text is null or empty).
	/// </summary>
	internal static class HZX
	{
		internal static string X(string text, string value)
		{
			return Pelvedor.BasicExtensions.OrWhenNullOrEmpty(text, value);
		}
	}
}
