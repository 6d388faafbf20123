using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Contains methods to validate arguments passed to methods as a parameters.
	/// </summary>
	internal static class Arg
	{
		/// <summary>
		/// The NotNull check called on the value itself: value.Assert("name").
		/// </summary>
		internal static void Assert(this object arg, string argumentName)
		{
			NotNull(argumentName, arg);
		}

		/// <summary>
		/// Checks if the argument is not null.
		/// </summary>
		/// <param name="arg">The argument to check.</param>
		internal static void NotNull(object arg)
		{
			// Failures are only logged through Log.Error and never thrown, so the caller continues
			// past a failed check unless it inspects the log.
			if (arg == null)
			{
				ThrowArgumentNullException("Argument should not be null");
			}
		}

		/// <summary>
		/// Checks if the argument is not null.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		internal static void NotNull(string argumentName, object arg)
		{
			if (arg == null)
			{
				ThrowArgumentNullException("Argument should not be null", argumentName);
			}
		}

		/// <summary>
		/// Checks if all the specified parameters are not null.
		/// </summary>
		/// <param name="args">The args.</param>
		internal static void NotNull(params object[] args)
		{
			// A null or empty params array is accepted silently, so a call with no arguments
			// passes. The second null test is redundant but harmless.
			if (args == null || (args != null && args.Length == 0))
			{
				return;
			}

			// Every element is checked and each null one logs its own error, so two null arguments
			// produce two log entries, not one.
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == null)
				{
					// The message identifies the argument by its zero-based position in the call,
					// because this overload takes no names.
					ThrowArgumentNullException(string.Format("Argument at index '{0}' should not be null", i));
				}
			}
		}

		/// <summary>
		/// Checks if the string argument is not null or empty.
		/// </summary>
		/// <param name="arg">The argument to check.</param>
		internal static void NotNullOrEmpty(string arg)
		{
			if (string.IsNullOrEmpty(arg))
			{
				ThrowArgumentException("Argument should not be null or empty.");
			}
		}

		/// <summary>
		/// Checks if the string argument is not null or empty.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		internal static void NotNullOrEmpty(string argumentName, string arg)
		{
			if (string.IsNullOrEmpty(arg))
			{
				ThrowArgumentException("Argument should not be null or empty.", argumentName);
			}
		}

		/// <summary>
		/// Checks if the string argument is not null and contains the value other then whitespaces.
		/// </summary>
		/// <param name="arg">The argument to check.</param>
		internal static void NotNullOrWhiteSpace(string arg)
		{
			// Whitespace-only input such as "   " fails here even though NotNullOrEmpty would
			// accept it.
			if (string.IsNullOrWhiteSpace(arg))
			{
				ThrowArgumentException("Parameter should not be null or only contain whitespaces.");
			}
		}

		/// <summary>
		/// Checks if the string argument is not null and contains the value other then whitespaces.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		internal static void NotNullOrWhiteSpace(string argumentName, string arg)
		{
			if (string.IsNullOrWhiteSpace(arg))
			{
				ThrowArgumentException("Parameter should not be null or only contain whitespaces.", argumentName);
			}
		}

		/// <summary>
		/// Checks if the collection contains some elements.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		/// <exception cref="ArgumentNullException">arg is null.</exception>
		/// <exception cref="ArgumentException">arg does not contain any elements.</exception>
		internal static void ContainsElements(string argumentName, Array arg)
		{
			// If arg is null the null check only logs, so the Length access below then throws
			// NullReferenceException.
			NotNull(argumentName, arg);

			if (arg.Length == 0)
			{
				ThrowArgumentException("The specified array does not contain elements.", argumentName);
			}
		}

		/// <summary>
		/// Checks if the collection contains some elements.
		/// </summary>
		/// <param name="arg">The argument to check.</param>
		/// <exception cref="ArgumentNullException">arg is null.</exception>
		/// <exception cref="ArgumentException">arg does not contain any elements.</exception>
		internal static void ContainsElements(ICollection arg)
		{
			// As with the array overload, a null collection is logged and then dereferenced by
			// Count, which throws.
			NotNull(arg);

			if (arg.Count == 0)
			{
				ThrowArgumentException("The provided collection does not contain any elements.");
			}
		}

		/// <summary>
		/// Checks if the collection contains some elements.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		/// <exception cref="ArgumentNullException">arg is null.</exception>
		/// <exception cref="ArgumentException">arg does not contain any elements.</exception>
		internal static void ContainsElements(string argumentName, ICollection arg)
		{
			NotNull(argumentName, arg);

			if (arg.Count == 0)
			{
				ThrowArgumentException("The provided collection does not contain any elements.", argumentName);
			}
		}

		/// <summary>
		/// Checks if the collection contains some elements.
		/// </summary>
		/// <typeparam name="TObject">The type of an objects in a collection.</typeparam>
		/// <param name="arg">The argument to check.</param>
		/// <exception cref="ArgumentNullException">arg is null.</exception>
		/// <exception cref="ArgumentException">arg does not contain any elements.</exception>
		internal static void ContainsElements<TObject>(IEnumerable<TObject> arg)
		{
			NotNull(arg);

			// Count() enumerates the whole sequence, which may run a lazy query or consume a
			// one-shot enumerable the caller still needs. A null arg also reaches this line after
			// only being logged.
			if (arg.Count() == 0)
			{
				ThrowArgumentException("The provided IEnumerable does not contain any elements.");
			}
		}

		/// <summary>
		/// Checks if the collection contains some elements.
		/// </summary>
		/// <typeparam name="TObject">The type of an objects in a collection.</typeparam>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		/// <exception cref="ArgumentNullException">arg is null.</exception>
		/// <exception cref="ArgumentException">arg does not contain any elements.</exception>
		internal static void ContainsElements<TObject>(string argumentName, IEnumerable<TObject> arg)
		{
			NotNull(argumentName, arg);

			if (arg.Count() == 0)
			{
				ThrowArgumentException("The provided IEnumerable does not contain any elements.", argumentName);
			}
		}

		/// <summary>
		/// Checls if the Int32 argument is greater than some value.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		/// <param name="value">The value which an argument should be greater than.</param>
		/// <exception cref="ArgumentException">arg <= value</exception>
		internal static void GreaterThan(string argumentName, int arg, int value)
		{
			// The bound is exclusive, so with value 0 an arg of 0 fails and 1 passes.
			if (arg <= value)
			{
				ThrowArgumentException(string.Format("Parameter should be greater than '{0}'.", value), argumentName);
			}
		}

		/// <summary>
		/// Checls if the Single argument is greater than some value.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		/// <param name="value">The value which an argument should be greater than.</param>
		/// <exception cref="ArgumentException">arg <= value</exception>
		internal static void GreaterThan(string argumentName, float arg, float value)
		{
			// Any comparison with NaN is false, so a NaN arg passes this check.
			if (arg <= value)
			{
				ThrowArgumentException(string.Format("Parameter should be greater than '{0}'.", value), argumentName);
			}
		}

		/// <summary>
		/// Checls if the Double argument is greater than some value.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		/// <param name="value">The value which an argument should be greater than.</param>
		/// <exception cref="ArgumentException">arg <= value</exception>
		internal static void GreaterThan(string argumentName, double arg, double value)
		{
			if (arg <= value)
			{
				ThrowArgumentException(string.Format("Parameter should be greater than '{0}'.", value), argumentName);
			}
		}

		/// <summary>
		/// Checks if the Int32 argument is greater than or equal to a some value.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		/// <param name="value">The value which an argument should be greater than or equal to.</param>
		/// <exception cref="ArgumentException">arg < value</exception>
		internal static void GreaterThanOrEqualTo(string argumentName, int arg, int value)
		{
			// The bound is inclusive, so with value 0 an arg of 0 passes and -1 fails.
			if (arg < value)
			{
				ThrowArgumentException(string.Format("Parameter should be greater than or equal to '{0}'.", value), argumentName);
			}
		}

		/// <summary>
		/// Checks if the Single argument is greater than or equal to a some value.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		/// <param name="value">The value which an argument should be greater than or equal to.</param>
		/// <exception cref="ArgumentException">arg < value</exception>
		internal static void GreaterThanOrEqualTo(string argumentName, float arg, float value)
		{
			// A NaN arg is never less than value, so it passes this check.
			if (arg < value)
			{
				ThrowArgumentException(string.Format("Parameter should be greater than or equal to '{0}'.", value), argumentName);
			}
		}

		/// <summary>
		/// Checks if the Double argument is greater than or equal to a some value.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		/// <param name="value">The value which an argument should be greater than or equal to.</param>
		/// <exception cref="ArgumentException">arg < value</exception>
		internal static void GreaterThanOrEqualTo(string argumentName, double arg, double value)
		{
			if (arg < value)
			{
				ThrowArgumentException(string.Format("Parameter should be greater than or equal to '{0}'.", value), argumentName);
			}
		}

		/// <summary>
        /// Checls if the Int32 argument is less than some value.
        /// </summary>
        /// <param name="argumentName">The argument name.</param>
        /// <param name="arg">The argument to check.</param>
        /// <param name="value">The value which an argument should be less than.</param>
        /// <exception cref="ArgumentException">arg >= value</exception>
        internal static bool LessThan(string argumentName, int arg, int value)
        {
            // Unlike the void checks, this returns the result: true when arg is below value,
            // otherwise false after logging. With value 10, an arg of 9 returns true and 10
            // returns false. The argument order here is name then format, which selects the
            // bool-returning overload.
            return arg < value || ThrowArgumentException(argumentName, "The value of parameter '{0}' should be less than '{1}' and actually is '{2}'", argumentName, value, arg);
        }

		/// <summary>
        /// Check if Int32 argument is less than or equal to a some value. Otherwise argument value considered as a incorrect value.
        /// </summary>
        /// <param name="argumentName">Argument name to check.</param>
        /// <param name="arg">Argument to check.</param>
        /// <param name="value">The value which an argument should be less than or equal to.</param>
        /// <returns>true if argument is not greater than a specified value; otherwise, false after the problem has been logged.</returns>
        internal static bool LessThanOrEqualTo(string argumentName, int arg, int value)
        {
            // Inclusive bound with value 10: an arg of 10 returns true and 11 returns false after
            // logging.
            return arg <= value || ThrowArgumentException(argumentName, "The value of parameter '{0}' should be less than or equal to '{1}' and actually is '{2}'", argumentName, value, arg);
        }

		/// <summary>
		/// Checks if the argument is not null and not a Guid.Empty.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="arg">The argument to check.</param>
		internal static void NotNullOrEmpty(string argumentName, Guid arg)
		{
			// A Guid is a value type and is boxed when passed here, so this null check never
			// fires. Only the Guid.Empty test below can fail.
			NotNull(argumentName, arg);

			if (arg == Guid.Empty)
			{
				ThrowArgumentException("Value of the argument should not be Guid.Empty", argumentName);
			}
		}

		/// <summary>
		/// Checks if the sub-element exists within an element.
		/// </summary>
		/// <param name="element">The XML element to check.</param>
		/// <param name="elementName">The name of the sub-element.</param>
		/// <exception cref="ArgumentNullException">The element is not exist.</exception>
		/// <exception cref="ArgumentNullException">The sub-element is not exist.</exception>
		/// <exception cref="ArgumentException">The sub-element is not exist.</exception>
		internal static void HasElement(XElement element, string elementName)
		{
			NotNull("element", element);
			// If either check fails it only logs, so element.Element below can still throw on a
			// null element.
			NotNullOrWhiteSpace("elementName", elementName);

			// The lookup uses element.Element, so only direct children count. A name string
			// converts implicitly to an XName with no namespace.
			if (element.Element(elementName) == null)
			{
				ThrowArgumentException(
					string.Format("XML Element with name '{0}' could not be found.", elementName));
			}
		}

		/// <summary>
		/// Checks if the sub-element exists within an element.
		/// </summary>
		/// <param name="argumentName">The element name.</param>
		/// <param name="element">The XML element to check.</param>
		/// <param name="elementName">The name of the sub-element.</param>
		/// <exception cref="ArgumentNullException">The element is not exist.</exception>
		/// <exception cref="ArgumentNullException">The sub-element is not exist.</exception>
		/// <exception cref="ArgumentException">The sub-element is not exist.</exception>
		internal static void HasElement(string argumentName, XElement element, string elementName)
		{
			NotNull("element", element);
			NotNullOrWhiteSpace("elementName", elementName);

			if (element.Element(elementName) == null)
			{
				// argumentName is not passed on, so this overload logs exactly as the unnamed one
				// does.
				ThrowArgumentException(
					string.Format("XML Element with name '{0}' could not be found.", elementName));
			}
		}

		/// <summary>
		/// Checks if specified type is a subclass of another type.
		/// </summary>
		/// <param name="argument">Type to check.</param>
		/// <param name="parentType">Parent type to check.</param>
		/// <exception cref="ArgumentNullException">The argument is null. The parentType is null.</exception>
		/// <exception cref="ArgumentException">The argument is not subclass of parentType type.</exception>
		internal static void IsSubclassOfType(Type argument, Type parentType)
		{
			NotNull("argument", argument);
			NotNull("parentType", parentType);

			// IsSubclassOf is false when argument equals parentType and false for interfaces, so
			// passing the same type, or an interface as the parent, fails.
			if (!argument.IsSubclassOf(parentType))
			{
				ThrowArgumentException(
					string.Format("The type '{0}' is not a subclass of the type '{1}'", argument.FullName, parentType.FullName));
			}
		}

		/// <summary>
		/// Checks if specified type is a subclass of another type.
		/// </summary>
		/// <param name="argumentName">Arguement name for validation.</param>
		/// <param name="argument">Type to check.</param>
		/// <param name="parentType">Parent type to check.</param>
		/// <exception cref="ArgumentNullException">The argument is null. The parentType is null.</exception>
		/// <exception cref="ArgumentException">The argument is not subclass of parentType type.</exception>
		internal static void IsSubclassOfType(string argumentName, Type argument, Type parentType)
		{
			NotNull("argument", argument);
			NotNull("parentType", parentType);

			if (!argument.IsSubclassOf(parentType))
			{
				ThrowArgumentException(
					string.Format("The type '{0}' is not a subclass of the type '{1}'", argument.FullName, parentType.FullName), argumentName);
			}
		}

		/// <summary>
		/// Checks if the type implements the specified interface.
		/// </summary>
		/// <param name="argument">The argument to check.</param>
		/// <param name="interfaceType">The parentType to check.</param>
		/// <exception cref="ArgumentNullException">The argument is null. The parentType is null.</exception>
		/// <exception cref="ArgumentException">The argument does not implement the specified interface.</exception>
		internal static void ImplementsInterface(Type argument, Type interfaceType)
		{
			NotNull("argument", argument);
			NotNull("interfaceType", interfaceType);
			// interfaceType must be an interface. A class type logs an error here but still
			// reaches the check below.
			IsInterface("interfaceType", interfaceType);

			// IsAssignableFrom also holds when argument is the interface itself, so passing the
			// same interface type succeeds.
			if (!interfaceType.IsAssignableFrom(argument))
			{
				ThrowArgumentException(
					string.Format("The type '{0}' does not implement the interface '{1}'", argument.FullName, interfaceType.FullName));
			}
		}

		/// <summary>
		/// Checks if the type implements the specified interface.
		/// </summary>
		/// <param name="argumentName">Argument name to check.</param>
		/// <param name="argument">The argument to check.</param>
		/// <param name="interfaceType">The parentType to check.</param>
		/// <exception cref="ArgumentNullException">The argument is null. The parentType is null.</exception>
		/// <exception cref="ArgumentException">The argument does not implement the specified interface.</exception>
		internal static void ImplementsInterface(string argumentName, Type argument, Type interfaceType)
		{
			NotNull("argument", argument);
			NotNull("interfaceType", interfaceType);
			IsInterface("interfaceType", interfaceType);

			if (!interfaceType.IsAssignableFrom(argument))
			{
				ThrowArgumentException(
					string.Format("The type '{0}' does not implement the interface '{1}'", argument.FullName, interfaceType.FullName), argumentName);
			}
		}

		/// <summary>
		/// Checks if specified type is an interface.
		/// </summary>
		/// <param name="argumentName">The argument name.</param>
		/// <param name="argument">Type to check.</param>
		/// <exception cref="ArgumentNullException">The argument is null.</exception>
        /// <exception cref="ArgumentException">The argument is not an interface.</exception>
		internal static void IsInterface(string argumentName, Type argument)
		{
			NotNull("argument", argument);

			if (!argument.IsInterface)
			{
				ThrowArgumentException(
					string.Format("The type '{0}' is not an interface", argument.FullName), argumentName);
			}
		}

		/// <summary>
		/// Wrapper method for throwing exceptions when argument is null.
		/// </summary>
		private static void ThrowArgumentNullException(string message)
		{
			// An empty parameter name is passed in place of null, so the exception carries ""
			// rather than no name.
			ThrowArgumentNullException(message, string.Empty);
		}

		/// <summary>
		/// Wrapper method for throwing exceptions when argument is null.
		/// </summary>
		private static void ThrowArgumentNullException(string message, string parameterName)
		{
			// The exception is created and handed to Log.Error, never thrown, so these "Throw"
			// helpers return normally.
			Log.Error(new ArgumentNullException(parameterName ?? string.Empty, message));
		}

		/// <summary>
		/// Wrapper method for throwing exceptions when argument contains invalid value.
		/// </summary>
		private static void ThrowArgumentException(string message)
		{
			ThrowArgumentException(message, string.Empty);
		}

		/// <summary>
		/// Wrapper method for throwing exceptions when argument contains invalid value.
		/// </summary>
		private static void ThrowArgumentException(string message, string parameterName)
		{
			// ArgumentException takes the message first and ArgumentNullException takes the
			// parameter name first, which is why the two constructor calls order their arguments
			// differently.
			Log.Error(new ArgumentException(message, parameterName ?? string.Empty));
		}

		/// <summary>
		/// The parameter name comes first here to tell this overload apart from the (message,
		/// parameterName) form. Always returning false lets callers write "condition ||
		/// ThrowArgumentException(...)".
		/// </summary>
		private static bool ThrowArgumentException(string parameterName, string messageFormat, params object[] arguments)
        {
            Log.Error(new ArgumentException(string.Format(messageFormat, arguments), parameterName ?? string.Empty));
            return false;
        }
	}
}
