/*
 * Declares internal marker attributes that tag classes, interfaces, methods and properties with
 * names, numeric ids, layout files, guids and kinds. Each one only stores its constructor values
 * in properties. Several reject a blank name or a bad guid, and since attribute constructors run
 * when the attribute is read through reflection, the error appears at that read.
 */
using System;

namespace Pelvedor.Addins
{
    #region Internal Types

    [System.AttributeUsageAttribute(System.AttributeTargets.Class | System.AttributeTargets.Interface, Inherited = false, AllowMultiple = true)]
    internal sealed class WeergaveAttribute : System.Attribute
    {
        /// <summary>
        /// The single-name form uses id 0 and the label Default.
        /// </summary>
        public WeergaveAttribute(string name)
            : this(name, 0, "Default")
        {
        }

        /// <summary>
        /// The label is the id's text, so id 3 gives the label "3".
        /// </summary>
        public WeergaveAttribute(string name, int weergaveId)
            : this(name, weergaveId, weergaveId.ToString())
        {
        }

        public WeergaveAttribute(string name, int weergaveId, string weergave)
        {
            // A null, empty or whitespace-only name such as "  " throws ArgumentException.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Name is required.");

            Name = name;
            WeergaveId = weergaveId;
            Weergave = weergave;
        }

        public string Name { get; set; }
        public int WeergaveId { get; set; }
        public string Weergave { get; set; }
    }

    [System.AttributeUsageAttribute(System.AttributeTargets.Class, AllowMultiple = false)]
    internal sealed class LayoutFileAttribute : System.Attribute
    {
        internal string LayoutFile { get; set; }

        public LayoutFileAttribute(string layoutFile)
        {
            Guard.AssertParameterStringEmpty("layoutFile", layoutFile);
            LayoutFile = layoutFile;
        }
    }

    [System.AttributeUsageAttribute(System.AttributeTargets.Class | System.AttributeTargets.Interface, Inherited = false, AllowMultiple = true)]
    internal sealed class DataSourceAttribute : System.Attribute
    {
        public DataSourceAttribute(string name)
            : this(name, 0, "Default")
        {
        }

        /// <summary>
        /// As in WeergaveAttribute, id 7 gives the label "7".
        /// </summary>
        public DataSourceAttribute(string name, int dataSourceId)
            : this(name, dataSourceId, dataSourceId.ToString())
        {
        }

        public DataSourceAttribute(string name, int dataSourceId, string dataSource)
        {
            // A blank or whitespace-only name throws ArgumentException.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Data source name is required.");

            Name = name;
            DataSourceId = dataSourceId;
            DataSource = dataSource;
        }

        public string Name { get; set; }
        public int DataSourceId { get; set; }
        public string DataSource { get; set; }
    }

    [System.AttributeUsageAttribute(System.AttributeTargets.Method | System.AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    internal sealed class PropertyAccessorAttribute : System.Attribute
    {
        internal PropertyAccessorAttribute(string propertyName)
        {
            Guard.AssertParameterStringEmpty("propertyName", propertyName);
            PropertyName = propertyName;
        }

        /// <summary>
        /// The one-argument constructor leaves IsSetter false; this one sets it explicitly.
        /// </summary>
        internal PropertyAccessorAttribute(string propertyName, bool isSetter)
            : this(propertyName)
        {
            IsSetter = isSetter;
        }

        public string PropertyName { get; private set; }
        public bool IsSetter { get; private set; }
    }

    [System.AttributeUsageAttribute(System.AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
    internal sealed class CommandMethodAttribute : System.Attribute
    {
        public string MethodName { get; set; }

        /// <summary>
        /// A mark without a name: MethodName stays null.
        /// </summary>
        internal CommandMethodAttribute()
        {
        }

        /// <summary>
        /// The name is stored as given, and null is allowed here too.
        /// </summary>
        internal CommandMethodAttribute(string methodName)
        {
            MethodName = methodName;
        }
    }

    [System.AttributeUsageAttribute(System.AttributeTargets.Class | System.AttributeTargets.Interface, Inherited = false, AllowMultiple = true)]
    internal sealed class AddinGuidAttribute : System.Attribute
    {
        public Guid ID { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// Takes the empty guid as its id.
        /// </summary>
        public AddinGuidAttribute() : this(Guid.Empty.ToString(), null)
        {
        }

        public AddinGuidAttribute(string guid) : this(guid, null)
        {
        }

        public AddinGuidAttribute(string guid, string name)
        {
            // Null or empty input throws ArgumentNullException, and text that Guid.TryParse
            // rejects throws ArgumentException, so ID is only set from a parsed value.
            if (string.IsNullOrEmpty(guid))
                throw new ArgumentNullException("guid", "Guid is required.");

            Guid guidval;
            if (!Guid.TryParse(guid, out guidval))
                throw new ArgumentException("Guid is in an incorrect format.");

            this.ID = guidval;
            this.Name = name;
        }
    }
    
    /// <summary>
    /// Only one is allowed per method, unlike CommandMethodAttribute. The LocalService command
    /// methods carry it without a name, leaving MethodName null.
    /// </summary>
    [System.AttributeUsageAttribute(System.AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    internal sealed class UserCommandMethodAttribute : System.Attribute
    {
        internal string MethodName { get; private set; }

        public UserCommandMethodAttribute()
        {
        }

        public UserCommandMethodAttribute(string methodName) : this()
        {
            MethodName = methodName;
        }
    }

    [System.AttributeUsageAttribute(System.AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    internal sealed class AddinTypeAttribute : System.Attribute
    {
        /// <summary>
        /// The private constructor means a Kind must always be supplied when the attribute is
        /// applied.
        /// </summary>
        private AddinTypeAttribute()
        {
        }

        public AddinTypeAttribute(AddinTypeAttribute.Kind type)
        {
            Type = type;
        }

        internal AddinTypeAttribute.Kind Type { get; private set; }

        /// <summary>
        /// Backed by int, with Primary as 0 and Secondary as 1.
        /// </summary>
        internal enum Kind : int
        {
            Primary = 0,
            Secondary = 1,
        }
    }
    #endregion
}
