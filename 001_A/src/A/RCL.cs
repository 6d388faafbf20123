namespace A
{
	/// <summary>
	/// <see cref="Pelvedor.BasicExtensions"/> under the name that copies in this folder (NJE, CheckoutFragment,
	/// JHO) and Pelvedor's DataListView give it: H is OrWhenNullOrEmpty, the text or else the given one.
	/// </summary>
	internal static class RCL
	{
		internal static string H(string str, string value)
		{
			return Pelvedor.BasicExtensions.OrWhenNullOrEmpty(str, value);
		}
	}
}
