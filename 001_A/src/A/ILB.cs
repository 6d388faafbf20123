using System;

namespace A
{
	/// <summary>
	/// The argument checks under the name that a copy of the framework in this folder gives <see
	/// cref="Pelvedor.Guard"/>: C is NotNull for each of the values.
	/// </summary>
	internal static class ILB
	{
		internal static void C(params object[] values)
		{
			Pelvedor.Guard.NotNull(nameof(values), values);
			for (int i = 0; i < values.Length; i++)
			{
				Pelvedor.Guard.NotNull(string.Format("values[{0}]", i), values[i]);
			}
		}
	}
}
