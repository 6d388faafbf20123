namespace A
{
	/// <summary>
	/// <see cref="Pelvedor.HashHelper"/> under the name that the copy A/ServiceInfo gives it: H is CombineHash,
	/// one hash code of several.
	/// </summary>
	internal static class PIZ
	{
		internal static int H(params int[] hashCodes)
		{
			return Pelvedor.HashHelper.CombineHash(hashCodes);
		}
	}
}
