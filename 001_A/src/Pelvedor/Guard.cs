using System;

namespace Pelvedor
{
	/// <summary>
	/// Argument checks. The plain checks (NotNull, AtLeast, AssertParameter...) throw the matching
	/// ArgumentException. The Argument... checks only log the problem, like Arg, and return true
	/// when the argument broke the rule, so the caller decides whether to go on.
	/// </summary>
	internal static class Guard
	{
		internal static void NotNull(string parameterName, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(parameterName);
			}
		}

		// The same check written on the argument: fragment.Assert("fragment").
		internal static T Assert<T>(this T value, string parameterName) where T : class
		{
			NotNull(parameterName, value);
			return value;
		}

		internal static void NotNullOrEmpty(string parameterName, string value)
		{
			NotNull(parameterName, value);
			if (value.Length == 0)
			{
				throw new ArgumentException("Parameter should not be empty.", parameterName);
			}
		}

		internal static void NotEqual(string parameterName, int value, int forbidden)
		{
			if (value == forbidden)
			{
				throw new ArgumentOutOfRangeException(parameterName, value, string.Format("Parameter should not be {0}.", forbidden));
			}
		}

		internal static void AtLeast(string parameterName, double value, double minimum)
		{
			if (value < minimum)
			{
				throw new ArgumentOutOfRangeException(parameterName, value, string.Format("Parameter should be at least {0}.", minimum));
			}
		}

		internal static void AtMost(string parameterName, double value, double maximum)
		{
			if (value > maximum)
			{
				throw new ArgumentOutOfRangeException(parameterName, value, string.Format("Parameter should be at most {0}.", maximum));
			}
		}

		internal static void AssertParameterStringEmpty(string parameterName, string value)
		{
			NotNullOrEmpty(parameterName, value);
		}

		internal static void AssertParameterNotEmpty(string parameterName, Guid value)
		{
			if (value == Guid.Empty)
			{
				throw new ArgumentException("Parameter should not be an empty Guid.", parameterName);
			}
		}

		/// <summary>
		/// Null, DBNull, an empty string and an empty Guid all count as empty.
		/// </summary>
		internal static void AssertParameterNotEmpty(string parameterName, object value)
		{
			if (value == null || value is DBNull)
			{
				throw new ArgumentNullException(parameterName);
			}
			if (value is Guid)
			{
				AssertParameterNotEmpty(parameterName, (Guid)value);
			}
			else if (value is string && ((string)value).Length == 0)
			{
				throw new ArgumentException("Parameter should not be empty.", parameterName);
			}
		}

		internal static void AssertParameterIntGreaterThan(string parameterName, int value, int bound)
		{
			if (value <= bound)
			{
				throw new ArgumentOutOfRangeException(parameterName, value, string.Format("Parameter should be greater than {0}.", bound));
			}
		}

		static bool Broken(string parameterName, string message)
		{
			Log.Error(new ArgumentException(message, parameterName ?? string.Empty));
			return true;
		}

		internal static bool ArgumentNotNull(string parameterName, object value)
		{
			return value == null && Broken(parameterName, "Parameter should not be null.");
		}

		internal static bool ArgumentNotNullOrEmpty(string parameterName, string value)
		{
			return string.IsNullOrEmpty(value) && Broken(parameterName, "Parameter should not be null or empty.");
		}

		internal static bool ArgumentNotEmpty(string parameterName, Guid value)
		{
			return value == Guid.Empty && Broken(parameterName, "Parameter should not be an empty Guid.");
		}

		internal static bool ArgumentNotEmpty(string parameterName, string value)
		{
			return ArgumentNotNullOrEmpty(parameterName, value);
		}

		internal static bool ArgumentAtLeast(string parameterName, double value, double minimum)
		{
			return value < minimum && Broken(parameterName, string.Format("Parameter is {0} and should be at least {1}.", value, minimum));
		}

		internal static bool ArgumentAtMost(string parameterName, double value, double maximum)
		{
			return value > maximum && Broken(parameterName, string.Format("Parameter is {0} and should be at most {1}.", value, maximum));
		}
	}
}
