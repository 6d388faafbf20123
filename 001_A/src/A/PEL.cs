using System;

namespace A
{
	/// <summary>
	/// The argument checks under the name that the copies in A/ give <see cref="Pelvedor.Guard"/>:
	/// Q is NotNull, N is NotNullOrEmpty, T is NotEqual (A/MitaDex/Android/ResourceViewAttribute.cs,
	/// the plain copy of A/XAN, checks the resource id with Guard.NotEqual where XAN calls PEL.T) and
	/// X is AtLeast. Q with only values checks each of them, as the callers hand it a whole params
	/// array; C checks that a type derives from the given base type.
	/// </summary>
	internal static class PEL
	{
		internal static void Q(string parameterName, object value)
		{
			Pelvedor.Guard.NotNull(parameterName, value);
		}

		internal static void Q(params object[] values)
		{
			Pelvedor.Guard.NotNull(nameof(values), values);
			for (int i = 0; i < values.Length; i++)
			{
				Pelvedor.Guard.NotNull(string.Format("values[{0}]", i), values[i]);
			}
		}

		internal static void N(string parameterName, string value)
		{
			Pelvedor.Guard.NotNullOrEmpty(parameterName, value);
		}

		internal static void T(string parameterName, int value, int forbidden)
		{
			Pelvedor.Guard.NotEqual(parameterName, value, forbidden);
		}

		internal static void X(string parameterName, int value, int minimum)
		{
			Pelvedor.Guard.AtLeast(parameterName, value, minimum);
		}

		internal static void C(string parameterName, Type type, Type baseType)
		{
			Pelvedor.Guard.NotNull(parameterName, type);
			if (!baseType.IsAssignableFrom(type))
			{
				throw new ArgumentException(string.Format("{0} does not derive from {1}.", type, baseType), parameterName);
			}
		}
	}
}
