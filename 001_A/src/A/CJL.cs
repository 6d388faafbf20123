namespace A
{
	/// <summary>
	/// The argument checks under the names that a copy of the framework in this folder gives
	/// <see cref="Pelvedor.Guard"/>: H is NotNull, O is NotNullOrEmpty for a text and AtMost for a number
	/// with its upper bound (a progress up to 100).
	/// </summary>
	internal static class CJL
	{
		internal static void H(string parameterName, object value)
		{
			Pelvedor.Guard.NotNull(parameterName, value);
		}

		internal static void O(string parameterName, string value)
		{
			Pelvedor.Guard.NotNullOrEmpty(parameterName, value);
		}

		internal static void O(string parameterName, double value, double maximum)
		{
			Pelvedor.Guard.AtMost(parameterName, value, maximum);
		}
	}
}
