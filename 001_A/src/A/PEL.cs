namespace A
{
	/// <summary>
	/// The argument checks under the name that copies of the framework in this folder give <see
	/// cref="Pelvedor.Guard"/>: Q is NotNull (with only values it checks each of them), N is NotNullOrEmpty
	/// for a text, T is NotEqual for a number and X is AtLeast;
	/// C checks that a type derives from another (Arg.IsSubclassOfType, as TypeSignature checks an attribute type).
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

		internal static void X(string parameterName, double value, double minimum)
		{
			Pelvedor.Guard.AtLeast(parameterName, value, minimum);
		}

		internal static void C(string parameterName, System.Type type, System.Type parentType)
		{
			Pelvedor.Arg.IsSubclassOfType(parameterName, type, parentType);
		}
	}
}
