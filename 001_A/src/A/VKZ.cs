using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace A
{
    /// Contains methods for validating argument contracts.
    internal static class VKZ
    {
        #region Null

        /// Verifies that the supplied argument is not null.
        internal static void X(object value)
        {
            // A null argument is reported without a parameter name.
            if (value == null)
            {
                HandleNullFailure(EUG.Z(131519));
            }
        }

        /// Verifies that the named argument is not null.
        internal static void X(string paramName, object value)
        {
            if (value == null)
            {
                ProcessNullFailure(EUG.Z(131519), paramName);
            }
        }

        /// Verifies that none of the supplied arguments are null.
        internal static void X(params object[] values)
        {
            // A null or empty array is accepted silently; only null elements inside it are
            // reported.
            if (values == null || values != null && values.Length == 0)
            {
                return;
            }

            for (int index = 0; index < values.Length; index++)
            {
                if (values[index] == null)
                {
                    // The message carries the zero-based position of the null element, so a null
                    // third argument reports index 2.
                    HandleNullFailure(string.Format(
                        EUG.Z(131574),
                        index));
                }
            }
        }

        #endregion

        #region Empty string

        /// Verifies that the supplied argument is not null or an empty string.
        internal static void X(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                HandleArgumentFailure(EUG.Z(131659));
            }
        }

        /// Verifies that the named argument is not null or an empty string.
        internal static void X(string paramName, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                ProcessArgumentFailure(EUG.Z(131659), paramName);
            }
        }

        #endregion

        #region Whitespace

        /// Verifies that the supplied argument is not null, empty or whitespace.
        internal static void Z(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                HandleArgumentFailure(EUG.Z(131734));
            }
        }

        /// Verifies that the named argument is not null, empty or whitespace.
        internal static void Z(string paramName, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                ProcessArgumentFailure(EUG.Z(131734), paramName);
            }
        }

        #endregion

        #region Empty collections

        /// Verifies that the supplied array is not null or empty.
        internal static void X(string paramName, System.Array value)
        {
            // The null check runs first, so a null array is reported as a null argument rather
            // than as an empty one.
            X(paramName, (object)value);
            if (value.Length == 0)
            {
                ProcessArgumentFailure(EUG.Z(131849), paramName);
            }
        }

        /// Verifies that the supplied collection is not null or empty.
        internal static void X(System.Collections.ICollection value)
        {
            // A null collection is reported as a null argument before its Count is read.
            X((object)value);
            if (value.Count == 0)
            {
                HandleArgumentFailure(EUG.Z(131942));
            }
        }

        /// Verifies that the named collection is not null or empty.
        internal static void X(string paramName, System.Collections.ICollection value)
        {
            X(paramName, (object)value);
            if (value.Count == 0)
            {
                ProcessArgumentFailure(EUG.Z(131942), paramName);
            }
        }

        /// Verifies that the supplied sequence is not null or empty.
        internal static void X<T>(System.Collections.Generic.IEnumerable<T> value)
        {
            X((object)value);
            // Enumerable.Count walks the whole sequence unless it is a collection, so a lazy
            // sequence is enumerated here and again by the caller.
            if (System.Linq.Enumerable.Count<T>(value) == 0)
            {
                HandleArgumentFailure(EUG.Z(132051));
            }
        }

        /// Verifies that the named sequence is not null or empty.
        internal static void X<T>(string paramName, System.Collections.Generic.IEnumerable<T> value)
        {
            X(paramName, (object)value);
            if (System.Linq.Enumerable.Count<T>(value) == 0)
            {
                ProcessArgumentFailure(EUG.Z(132051), paramName);
            }
        }

        #endregion

        #region Range checks

        /// Verifies that the supplied argument's value is greater than a certain value.
        internal static void D(string paramName, int value, int limit)
        {
            // The check is strict: with a limit of 0, a value of 0 fails and 1 passes.
            if (value <= limit)
            {
                ProcessArgumentFailure(string.Format(
                    EUG.Z(132162),
                    limit),
                    paramName);
            }
        }

        /// Verifies that the supplied argument's value is greater than a certain value.
        internal static void G(string paramName, float value, float limit)
        {
            // A NaN value compares false against any limit, so it is not reported here.
            if (value <= limit)
            {
                ProcessArgumentFailure(string.Format(
                    EUG.Z(132162),
                    limit),
                    paramName);
            }
        }

        /// Verifies that the supplied argument's value is greater than a certain value.
        internal static void V(string paramName, double value, double limit)
        {
            // As with float, NaN is never reported by this comparison.
            if (value <= limit)
            {
                ProcessArgumentFailure(string.Format(
                    EUG.Z(132162),
                    limit),
                    paramName);
            }
        }

        /// Verifies that the supplied argument's value is greater than or equal to a certain value.
        internal static void C(string paramName, int value, int limit)
        {
            // The check is inclusive: with a limit of 0, a value of 0 passes and -1 fails.
            if (value < limit)
            {
                ProcessArgumentFailure(string.Format(
                    EUG.Z(132241),
                    limit),
                    paramName);
            }
        }

        /// Verifies that the supplied argument's value is greater than or equal to a certain value.
        internal static void U(string paramName, float value, float limit)
        {
            if (value < limit)
            {
                ProcessArgumentFailure(string.Format(
                    EUG.Z(132241),
                    limit),
                    paramName);
            }
        }

        /// Verifies that the supplied argument's value is greater than or equal to a certain value.
        internal static void I(string paramName, double value, double limit)
        {
            if (value < limit)
            {
                ProcessArgumentFailure(string.Format(
                    EUG.Z(132241),
                    limit),
                    paramName);
            }
        }

        /// Verifies that the first value is less than the second one.
        /// <returns>Whether the values satisfy the relation</returns>
        internal static bool X(string paramName, int first, int second)
        {
            // Equal values fail here, so 5 and 5 are reported, while 4 and 5 return true.
            if (first >= second)
            {
                // The format receives the name, then the bound (second), then the offending value
                // (first).
                return HandleRelationFailure(paramName, EUG.Z(132344), new object[]{
                    paramName,
                    second,
                    first
                });
            }

            return true;
        }

        /// Verifies that the first value is less than or equal to the second one.
        /// <returns>Whether the values satisfy the relation</returns>
        internal static bool Z(string paramName, int first, int second)
        {
            // Equal values pass here, so 5 and 5 return true, while 6 and 5 are reported.
            if (first > second)
            {
                return HandleRelationFailure(paramName, EUG.Z(132498), new object[]{
                    paramName,
                    second,
                    first
                });
            }

            return true;
        }

        #endregion

        #region Guids

        /// Verifies that the supplied argument does not equal <see cref="Guid.Empty"/>.
        internal static void X(string paramName, System.Guid value)
        {
            X(paramName, (object)value);
            if (value == System.Guid.Empty)
            {
                ProcessArgumentFailure(EUG.Z(132676), paramName);
            }
        }

        #endregion

        #region XML

        /// Verifies that the supplied <see cref="XElement"/> contains a child element with the supplied name.
        internal static void X(XElement element, string childName)
        {
            // The element and child name are checked under fixed names before the lookup, so a
            // null element is reported before Element is called.
            X(EUG.Z(132769), (object)element);
            Z(EUG.Z(132784), childName);
            // The child name converts to an XName with no namespace, so a child in a namespace is
            // not found by this lookup.
            if (element.Element(childName) == null)
            {
                HandleArgumentFailure(string.Format(
                    EUG.Z(132807),
                    childName));
            }
        }

        /// Verifies that the supplied <see cref="XElement"/> contains a child element with the supplied name.
        internal static void X(string paramName, XElement element, string childName)
        {
            X(EUG.Z(132769), (object)element);
            Z(EUG.Z(132784), childName);
            if (element.Element(childName) == null)
            {
                HandleArgumentFailure(string.Format(
                    EUG.Z(132807),
                    childName));
            }
        }

        #endregion

        #region Types

        /// Verifies that the supplied <see cref="System.Type"/> is a subclass of another <see cref="System.Type"/>.
        internal static void D(System.Type type, System.Type baseType)
        {
            X(EUG.Z(132902), (object)type);
            X(EUG.Z(132919), (object)baseType);
            // IsSubclassOf is false when both types are the same and for an interface the type
            // implements; only a strict base class passes.
            if (!type.IsSubclassOf(baseType))
            {
                HandleArgumentFailure(string.Format(
                    EUG.Z(132940),
                    type.FullName,
                    baseType.FullName));
            }
        }

        /// Verifies that the supplied <see cref="System.Type"/> is a subclass of another <see cref="System.Type"/>.
        internal static void T(string paramName, System.Type type, System.Type baseType)
        {
            X(EUG.Z(132902), (object)type);
            X(EUG.Z(132919), (object)baseType);
            if (!type.IsSubclassOf(baseType))
            {
                ProcessArgumentFailure(string.Format(
                    EUG.Z(132940),
                    type.FullName,
                    baseType.FullName),
                    paramName);
            }
        }

        /// Verifies that the supplied <see cref="System.Type"/> is assignable to another <see cref="System.Type"/>.
        internal static void G(System.Type type, System.Type targetType)
        {
            X(EUG.Z(132902), (object)type);
            X(EUG.Z(133041), (object)targetType);
            X(EUG.Z(133041), targetType);
            // IsAssignableFrom is true for the same type, for base classes and for implemented
            // interfaces.
            if (!targetType.IsAssignableFrom(type))
            {
                HandleArgumentFailure(string.Format(
                    EUG.Z(133068),
                    type.FullName,
                    targetType.FullName));
            }
        }

        /// Verifies that the supplied <see cref="System.Type"/> is assignable to another <see cref="System.Type"/>.
        internal static void W(string paramName, System.Type type, System.Type targetType)
        {
            X(EUG.Z(132902), (object)type);
            X(EUG.Z(133041), (object)targetType);
            X(EUG.Z(133041), targetType);
            if (!targetType.IsAssignableFrom(type))
            {
                ProcessArgumentFailure(string.Format(
                    EUG.Z(133068),
                    type.FullName,
                    targetType.FullName),
                    paramName);
            }
        }

        /// Verifies that the supplied <see cref="System.Type"/> represents an interface.
        internal static void X(string paramName, System.Type type)
        {
            X(EUG.Z(132902), (object)type);
            // Only interface types pass; classes, structs and enums are reported.
            if (!type.IsInterface)
            {
                ProcessArgumentFailure(string.Format(
                    EUG.Z(133175),
                    type.FullName),
                    paramName);
            }
        }

        #endregion

        #region Error handling

        /// Handles a null argument, without the name of the argument.
        private static void HandleNullFailure(string message)
        {
            // Failures without a name carry an empty parameter name rather than null.
            ProcessNullFailure(message, string.Empty);
        }

        /// Reports a null argument as an <see cref="ArgumentNullException"/>.
        private static void ProcessNullFailure(string message, string paramName)
        {
            string name = paramName;
            // A null name is replaced by an empty string before the exception is built.
            if (paramName == null)
            {
                name = string.Empty;
            }

            // ArgumentNullException takes the parameter name first and the message second, the
            // reverse of ArgumentException.
            SG.Y(new ArgumentNullException(name, message));
        }

        /// Handles the failure of a simple validation, without the name of the argument.
        private static void HandleArgumentFailure(string message)
        {
            ProcessArgumentFailure(message, string.Empty);
        }

        /// Reports the failure of a validation of an argument as an <see cref="ArgumentException"/>.
        private static void ProcessArgumentFailure(string message, string paramName)
        {
            string name = paramName;
            if (paramName == null)
            {
                name = string.Empty;
            }

            // ArgumentException takes the message first and the parameter name second.
            SG.Y(new ArgumentException(message, name));
        }

        /// Reports the failure of a relation check.
        /// <returns><c>false</c></returns>
        private static bool HandleRelationFailure(string paramName, string format, params object[] args)
        {
            // The message is formatted here, so callers pass the raw format string and its
            // arguments.
            string message = string.Format(format, args);
            string name = paramName;
            if (paramName == null)
            {
                name = string.Empty;
            }

            SG.Y(new ArgumentException(message, name));
            // This line is reached only when SG.Y returns, and the relation check then yields
            // false to its caller.
            return false;
        }

        #endregion
    }
}
