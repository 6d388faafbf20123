namespace A
{
	/// <summary>
	/// Pelvedor.Util under the name that KEC (a copy of ZipUtils) calls it by: W(long) is BytesSize, the size of an
	/// entry or of the whole extraction as text.
	/// </summary>
	internal static class IPQ
	{
		internal static string W(long value)
		{
			return global::Pelvedor.Util.BytesSize(value);
		}
	}
}
