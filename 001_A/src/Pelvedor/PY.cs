/*
 * Argument checks that build an ArgumentNullException or ArgumentException and hand it to YK.G
 * when a check fails, together with small support types used elsewhere in Pelvedor. Each public
 * check tests one condition and, on failure, takes its message from OJK.N and passes it, with a
 * parameter name, to one of the private Report methods. The Report methods turn a null name into
 * an empty string before building the exception. Most checks return nothing; IsLessThan and
 * IsAtMost also return false after a failed check, so callers can branch on the result. The file
 * also holds a static base-directory holder, a data-binding record, a djb2-style integer hash and
 * a shared lock object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using A;


namespace Pelvedor
{
    /// <summary>
    /// Helper for validation
    /// </summary>
    internal static class ThrowPD
    {
        /// <summary>
        /// Any non-null value passes, boxed value types included; on null the message goes to
        /// ReportArgumentNull, which uses an empty parameter name.
        /// </summary>
        internal static void NotNull(object value)
        {
            if (value == null)
            {
                ReportArgumentNull(OJK.N(131504));
            }
        }

        internal static void NotNull(string paramName, object value)
        {
            if (value == null)
            {
                ReportArgumentNull(OJK.N(131504), paramName);
            }
        }

        /// <summary>
        /// Reports every null element separately, so one call can produce several reports.
        /// </summary>
        internal static void AllNotNull(params object[] values)
        {
            // A null or empty array counts as nothing to check, not as a failure.
            if (values == null || (values != null && values.Length == 0))
            {
                return;
            }

            for (int Index = 0; Index < values.Length; Index++)
            {
                if (values[Index] == null)
                {
                    // The element index is formatted into the message; for AllNotNull(a, null, c)
                    // the report names index 1 and the loop carries on to c.
                    ReportArgumentNull(string.Format(OJK.N(131559), Index));
                }
            }
        }

        /// <summary>
        /// Only null and "" fail here; a string such as "   " passes, and NotWhiteSpace is the
        /// check that rejects it.
        /// </summary>
        internal static void NotNullOrEmpty(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                ReportArgument(OJK.N(131644));
            }
        }

        internal static void NotNullOrEmpty(string paramName, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                ReportArgument(OJK.N(131644), paramName);
            }
        }

        internal static void NotWhiteSpace(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                ReportArgument(OJK.N(131719));
            }
        }

        internal static void NotWhiteSpace(string paramName, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                ReportArgument(OJK.N(131719), paramName);
            }
        }

        internal static void NotEmpty(string paramName, Array value)
        {
            // The null check runs first, so Length is read only on an array that passed it.
            ThrowPD.NotNull(paramName, value);
            if (value.Length == 0)
            {
                ReportArgument(OJK.N(131834), paramName);
            }
        }

        internal static void NotEmpty(System.Collections.ICollection value)
        {
            ThrowPD.NotNull(value);
            if (value.Count == 0)
            {
                ReportArgument(OJK.N(131927));
            }
        }

        internal static void NotEmpty(string paramName, System.Collections.ICollection value)
        {
            ThrowPD.NotNull(paramName, value);
            if (value.Count == 0)
            {
                ReportArgument(OJK.N(131927), paramName);
            }
        }

        /// <summary>
        /// Enumerable.Count walks the whole sequence unless it is a collection, so a lazy query is
        /// executed here once just to be counted.
        /// </summary>
        internal static void NotEmpty<T>(System.Collections.Generic.IEnumerable<T> value)
        {
            ThrowPD.NotNull(value);
            if (System.Linq.Enumerable.Count(value) == 0)
            {
                ReportArgument(OJK.N(132036));
            }
        }

        internal static void NotEmpty<T>(string paramName, System.Collections.Generic.IEnumerable<T> value)
        {
            ThrowPD.NotNull(paramName, value);
            if (System.Linq.Enumerable.Count(value) == 0)
            {
                ReportArgument(OJK.N(132036), paramName);
            }
        }

        /// <summary>
        /// The comparison is strict: GreaterThan(p, 0, 0) reports, and the limit is formatted into
        /// the message.
        /// </summary>
        internal static void GreaterThan(string paramName, int value, int min)
        {
            if (value <= min)
            {
                ReportArgument(string.Format(OJK.N(132147), min), paramName);
            }
        }

        internal static void GreaterThan(string paramName, float value, float min)
        {
            if (value <= min)
            {
                ReportArgument(string.Format(OJK.N(132147), min), paramName);
            }
        }

        internal static void GreaterThan(string paramName, double value, double min)
        {
            if (value <= min)
            {
                ReportArgument(string.Format(OJK.N(132147), min), paramName);
            }
        }

        /// <summary>
        /// The comparison is inclusive, unlike GreaterThan: AtLeast(p, 0, 0) passes and AtLeast(p,
        /// -1, 0) reports.
        /// </summary>
        internal static void AtLeast(string paramName, int value, int min)
        {
            if (value < min)
            {
                ReportArgument(string.Format(OJK.N(132226), min), paramName);
            }
        }

        internal static void AtLeast(string paramName, float value, float min)
        {
            if (value < min)
            {
                ReportArgument(string.Format(OJK.N(132226), min), paramName);
            }
        }

        internal static void AtLeast(string paramName, double value, double min)
        {
            if (value < min)
            {
                ReportArgument(string.Format(OJK.N(132226), min), paramName);
            }
        }

        /// <summary>
        /// IsLessThan(p, 4, 5) returns true; IsLessThan(p, 5, 5) formats the name, the limit and
        /// the value into the message, then returns false from ReportFormatted.
        /// </summary>
        internal static bool IsLessThan(string paramName, int value, int max)
        {
            if (value >= max)
            {
                return ThrowPD.ReportFormatted(paramName, OJK.N(132329), paramName, max, value);
            }

            return true;
        }

        /// <summary>
        /// Inclusive limit: IsAtMost(p, 5, 5) returns true, and IsAtMost(p, 6, 5) reports and
        /// returns false.
        /// </summary>
        internal static bool IsAtMost(string paramName, int value, int max)
        {
            if (value > max)
            {
                return ThrowPD.ReportFormatted(paramName, OJK.N(132483), paramName, max, value);
            }

            return true;
        }

        internal static void NotEmpty(string paramName, System.Guid value)
        {
            ThrowPD.NotNull(paramName, value);
            if (value == System.Guid.Empty)
            {
                ReportArgument(OJK.N(132661), paramName);
            }
        }

        /// <summary>
        /// XElement.Element finds only a direct child, not a deeper descendant, and the missing
        /// name is formatted into the message.
        /// </summary>
        internal static void HasElement(System.Xml.Linq.XElement node, string elementName)
        {
            ThrowPD.NotNull(OJK.N(132754), node);
            ThrowPD.NotWhiteSpace(OJK.N(132769), elementName);
            if (node.Element(elementName) == null)
            {
                ReportArgument(string.Format(OJK.N(132792), elementName));
            }
        }

        internal static void HasElement(string paramName, System.Xml.Linq.XElement node, string elementName)
        {
            ThrowPD.NotNull(OJK.N(132754), node);
            ThrowPD.NotWhiteSpace(OJK.N(132769), elementName);
            if (node.Element(elementName) == null)
            {
                ReportArgument(string.Format(OJK.N(132792), elementName));
            }
        }

        /// <summary>
        /// Type.IsSubclassOf returns false when both types are the same type and when parentType is
        /// an interface, so interface checks belong in Implements.
        /// </summary>
        internal static void IsSubclassOf(System.Type type, System.Type parentType)
        {
            ThrowPD.NotNull(OJK.N(132887), type);
            ThrowPD.NotNull(OJK.N(132904), parentType);
            if (!type.IsSubclassOf(parentType))
            {
                ReportArgument(string.Format(OJK.N(132925), type.FullName, parentType.FullName));
            }
        }

        internal static void IsSubclassOf(string paramName, System.Type type, System.Type parentType)
        {
            ThrowPD.NotNull(OJK.N(132887), type);
            ThrowPD.NotNull(OJK.N(132904), parentType);
            if (!type.IsSubclassOf(parentType))
            {
                ReportArgument(string.Format(OJK.N(132925), type.FullName, parentType.FullName), paramName);
            }
        }

        internal static void Implements(System.Type type, System.Type interfaceType)
        {
            ThrowPD.NotNull(OJK.N(132887), type);
            ThrowPD.NotNull(OJK.N(133026), interfaceType);
            // interfaceType must itself be an interface before the assignability test is made.
            ThrowPD.IsInterface(OJK.N(133026), interfaceType);
            // IsAssignableFrom also succeeds when type is the interface itself, not only when a
            // class implements it.
            if (!interfaceType.IsAssignableFrom(type))
            {
                ReportArgument(string.Format(OJK.N(133053), type.FullName, interfaceType.FullName));
            }
        }

        internal static void Implements(string paramName, System.Type type, System.Type interfaceType)
        {
            ThrowPD.NotNull(OJK.N(132887), type);
            ThrowPD.NotNull(OJK.N(133026), interfaceType);
            ThrowPD.IsInterface(OJK.N(133026), interfaceType);
            if (!interfaceType.IsAssignableFrom(type))
            {
                ReportArgument(string.Format(OJK.N(133053), type.FullName, interfaceType.FullName), paramName);
            }
        }

        internal static void IsInterface(string paramName, System.Type type)
        {
            ThrowPD.NotNull(OJK.N(132887), type);
            if (!type.IsInterface)
            {
                ReportArgument(string.Format(OJK.N(133160), type.FullName), paramName);
            }
        }

        private static void ReportArgumentNull(string message)
        {
            ReportArgumentNull(message, string.Empty);
        }

        /// <summary>
        /// ArgumentNullException takes the parameter name first and the message second, the reverse
        /// of ArgumentException below, so the two builders differ in argument order.
        /// </summary>
        private static void ReportArgumentNull(string message, string paramName)
        {
            string name = paramName;
            if (paramName == null)
            {
                name = string.Empty;
            }

            // The exception is only built here and handed to YK.G; this method itself contains no
            // throw.
            YK w3 = YK.G(new ArgumentNullException(name, message));
        }

        private static void ReportArgument(string message)
        {
            ReportArgument(message, string.Empty);
        }

        private static void ReportArgument(string message, string paramName)
        {
            string text = message;
            string name = paramName;
            if (paramName == null)
            {
                name = string.Empty;
            }

            YK w3 = YK.G(new ArgumentException(text, name));
        }

        /// <summary>
        /// Formats the message from args before building the exception, and always returns false,
        /// which IsLessThan and IsAtMost pass back as their failure result.
        /// </summary>
        private static bool ReportFormatted(string paramName, string format, params object[] args)
        {
            string text = string.Format(format, args);
            string name = paramName;
            if (paramName == null)
            {
                name = string.Empty;
            }

            YK gg = YK.G(new System.ArgumentException(text, name));
            return false;
        }
    }

    /// <summary>
    /// Keeps track of the base directory
    /// </summary>
    internal sealed class BaseDirectoryContext
    {
        /// <summary>
        /// One static slot shared by the whole process, replaced by every new instance.
        /// </summary>
        private static BaseDirectoryContext current;
        private string baseDir;

        /// <summary>
        /// Current is set before BaseDir, so the newest instance becomes Current even before its
        /// directory is stored; the last one constructed wins.
        /// </summary>
        public BaseDirectoryContext(string baseDir)
        {
            Current = this;
            BaseDir = baseDir;
        }

        /// <summary>
        /// Null until the first BaseDirectoryContext is constructed.
        /// </summary>
        internal static BaseDirectoryContext Current
        {
            get
            {
                return current;
            }

            private set
            {
                current = value;
            }
        }

        public string BaseDir
        {
            get
            {
                return this.baseDir;
            }

            private set
            {
                this.baseDir = value;
            }
        }
    }

    internal sealed class ControlDataBinding : IControlDataBinding
    {
        string text;
        string binding;
        string control;
        bool required;
        Type type;
        string group;

        #region Constructors

        internal ControlDataBinding()
            : base()
        {
        }

        /// <summary>
        /// IsRequired is the inverse of the field's IsNullable, and Control is the string form of
        /// its DataTypeId; Type and Group stay null.
        /// </summary>
        internal ControlDataBinding(Pelvedor.DataModel.AMDataField Definition)
            : this()
        {
            this.Binding = Definition.Name;
            this.Text = Definition.DisplayName;
            this.IsRequired = !Definition.IsNullable;
            this.Control = Definition.DataTypeId.ToString();
        }
        #endregion

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = (value);
            }
        }

        public String Binding
        {
            get
            {
                return this.binding;
            }
            set
            {
                this.binding = (value);
            }
        }

        public String Control
        {
            get
            {
                return this.control;
            }
            set
            {
                this.control = (value);
            }
        }

        public bool IsRequired
        {
            get
            {
                return this.required;
            }
            set
            {
                this.required = (value);
            }
        }


        public Type Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = (value);
            }
        }


        public String Group
        {
            get
            {
                return this.group;
            }
            set
            {
                this.group = (value);
            }
        }
    }

    /// <summary>
    /// Concrete FEL with only a parameterless constructor and no members of its own.
    /// </summary>
    internal sealed class DefaultFEL : FEL
    {
        public DefaultFEL()
        {
        }
    }

    /// <summary>
    /// Makes a hash out of the provided integers
    /// </summary>
    internal static partial class HashHelper
    {
        /// <summary>
        /// Combines a set of integers into a single (pseudo unique)number.
        /// </summary>
        /// <returns></returns>
        public static int Combine(params int[] values)
        {
            // Starts from 5381 and for each value multiplies by 33 ((Key << 5) + Key) and XORs the
            // value in; arithmetic wraps in the default unchecked context. Combine(1) gives 177573
            // ^ 1 = 177572, and order matters: Combine(1, 2) is 5859878 while Combine(2, 1) is
            // 5859974.
            int Key = 5381;
            foreach (int v in values)
            {
                Key = ((Key << 5) + Key) ^ v;
            }

            // A negative result is negated; with no values the loop is skipped and 5381 comes
            // back.
            if (Key < 0)
            {
                Key *= -1;
            }

            return Key;
        }
    }

    /// <summary>
    /// Small helper class that encapsulates deserialization statements
    /// </summary>
    internal sealed partial class JsonHelper
    {
        public JsonHelper()
        {
        }

        /// <summary>
        /// A single object created at type initialisation and shared through this static field.
        /// </summary>
        internal static object SyncRoot = new object();

    }
}
