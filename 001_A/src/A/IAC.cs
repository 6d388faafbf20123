using System;

namespace A
{
	/// <summary>
	/// The argument checks under the name that a copy of the framework in this folder gives <see
	/// cref="Pelvedor.Guard"/>: Z is NotNull for each of the values and C is NotEqual (the view-id attributes
	/// check their id against 0, by the parameter names O, Q and N).
	/// </summary>
	internal static class IAC
	{
		internal static void Z(params object[] values)
		{
			Pelvedor.Guard.NotNull(nameof(values), values);
			for (int i = 0; i < values.Length; i++)
			{
				Pelvedor.Guard.NotNull(string.Format("values[{0}]", i), values[i]);
			}
		}

		internal static void C(string O, int Q, int N)
		{
			Pelvedor.Guard.NotEqual(O, Q, N);
		}
	}
}
