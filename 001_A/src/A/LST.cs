using System;

namespace A
{
	/// <summary>
	/// The argument checks under the name that a copy of the framework in this folder gives <see
	/// cref="Pelvedor.Guard"/>: G is NotNull for each of the values and D is AtLeast (an index from 0 on).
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
