using System;

namespace A
{
	/// <summary>
	/// The argument checks under the name that a copy of the framework in this folder gives <see
	/// cref="Pelvedor.Guard"/>: N is NotNull for each of the values (the callers hand it a whole array),
	/// Q is ArgumentNotNull, U is ArgumentNotNullOrEmpty and G checks that a type derives from the given base type.
	/// </summary>
	internal static class BHI
	{
		internal static void N(params object[] values)
		{
			Pelvedor.Guard.NotNull(nameof(values), values);
			for (int i = 0; i < values.Length; i++)
			{
				Pelvedor.Guard.NotNull(string.Format("values[{0}]", i), values[i]);
			}
		}

		internal static void Q(string parameterName, object value)
		{
			Pelvedor.Guard.ArgumentNotNull(parameterName, value);
		}

		internal static void U(string parameterName, string value)
		{
			Pelvedor.Guard.ArgumentNotNullOrEmpty(parameterName, value);
		}

		internal static void G(string parameterName, Type type, Type baseType)
		{
			Pelvedor.Guard.NotNull(parameterName, type);
			if (!baseType.IsAssignableFrom(type))
			{
				throw new ArgumentException(string.Format("{0} does not derive from {1}.", type, baseType), parameterName);
			}
		}
	}
}
