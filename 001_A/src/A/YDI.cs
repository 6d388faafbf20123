namespace A
{
	/// <summary>
	/// <see cref="Pelvedor.BasicExtensions"/> under the name that copies in this folder (DataTableMerger) and
	/// screens of Pelvedor give it: N is OrWhenNullOrEmpty, the text or else the given one when it is empty.
	/// </summary>
	internal static class YDI
	{
		internal static string N(string str, string value)
		{
			return Pelvedor.BasicExtensions.OrWhenNullOrEmpty(str, value);
		}
	}
}
