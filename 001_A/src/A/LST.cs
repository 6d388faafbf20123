using System;

namespace A
{
	/// <summary>
	/// The argument checks under the name that a copy of the framework in this folder gives <see
	/// cref="Pelvedor.Guard"/>: G is NotNull (with only values it checks each of them), J is
	/// NotNullOrEmpty, T is NotEqual (as the plain copies check a resource id against 0) and D is
	/// AtLeast (an index from 0 on).
	/// </summary>
	internal static class LST
	{
		internal static void G(params object[] values)
		{
			Pelvedor.Guard.NotNull(nameof(values), values);
			for (int i = 0; i < values.Length; i++)
			{
				Pelvedor.Guard.NotNull(string.Format("values[{0}]", i), values[i]);
			}
		}

		internal static void D(string parameterName, int value, int minimum)
		{
			Pelvedor.Guard.AtLeast(parameterName, value, minimum);
		}
	}
}
