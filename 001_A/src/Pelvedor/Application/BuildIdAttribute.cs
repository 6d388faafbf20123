using System;

namespace Pelvedor
{
    ///<summary>Unique build ID attribute</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false, AllowMultiple = true)]
    internal sealed class BuildIdAttribute : Attribute
    {
        /// <summary>Create Unique build ID attribute</summary>
        public BuildIdAttribute() : this(String.Empty, null)
        { }

        /// <summary>Create Unique build ID attribute</summary>
        public BuildIdAttribute(string id) : this(id, null)
        { }

        /// <summary>Create Unique build ID attribute</summary>
        public BuildIdAttribute(string id, string name)
        {
            // Null and empty ids both raise ArgumentNullException, before any parsing is tried.
            if (String.IsNullOrEmpty(id))
                throw new ArgumentNullException("id", "Product Identification is mendatory.");

            Guid guid;
            // TryParse accepts the usual GUID formats, with or without hyphens or braces; any
            // other text raises ArgumentException.
            if (!Guid.TryParse(id, out guid))
                throw new ArgumentException("Not a valid product identification.");

            // Only the id is checked; Name is kept as given and may be null.
            ID = guid;
            Name = name;
        }

        /// <summary>Unique build identification id.</summary>
        public Guid ID { get; private set; }
        /// <summary>Optional software name</summary>
        public string Name { get; private set; }
    }
}
