using System;

namespace Pelvedor
{
	/// <summary>
	/// Preconditions of methods. A broken one throws: ArgumentNullException for a missing value,
	/// ArgumentException for a wrong type, ArgumentOutOfRangeException for a number out of range,
	/// or the exception type given to Requires&lt;TException&gt;.
	/// </summary>
	internal static class Contract
	{
		/// <summary>
		/// Throws TException (made with the parameter name as its first argument) unless condition.
		/// </summary>
		internal static void Requires<TException>(bool condition, string parameterName) where TException : Exception
		{
			if (!condition)
			{
				throw (TException)Activator.CreateInstance(typeof(TException), parameterName);
			}
		}

		internal static void Requires(object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException();
			}
		}

		/// <summary>
		/// A text must be there and not be empty.
		/// </summary>
		internal static void Requires(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw value == null ? new ArgumentNullException() : new ArgumentException("Value should not be empty.");
			}
		}

		internal static void Requires(string parameterName, object value)
		{
			RequireNotNull(value, parameterName);
		}

		/// <summary>
		/// type must be, derive from or implement baseType.
		/// </summary>
		internal static void Requires(Type type, Type baseType)
		{
			RequiresAssignableFrom(type, baseType);
		}

		internal static void RequiresAssignableFrom(Type type, Type baseType)
		{
			Requires(type);
			Requires(baseType);
			if (!baseType.IsAssignableFrom(type))
			{
				throw new ArgumentException(string.Format("{0} is not a {1}.", type.FullName, baseType.FullName));
			}
		}

		internal static void RequireNotNull(object value, string parameterName)
		{
			if (value == null)
			{
				throw new ArgumentNullException(parameterName);
			}
		}

		internal static void RequireZeroOrMore(int value)
		{
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(value), value, "Should be zero or more.");
			}
		}
	}
}
