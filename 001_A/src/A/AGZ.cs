namespace A
{
	/// <summary>
	/// Pelvedor.DataExtensions under the name that copies of the framework in this folder give it: Z is HtmlDecode
	/// (the text with its html entities decoded).
	/// </summary>
	internal static class AGZ
	{
		internal static string Z(string html)
		{
			return Pelvedor.DataExtensions.HtmlDecode(html);
		}
	}
}
