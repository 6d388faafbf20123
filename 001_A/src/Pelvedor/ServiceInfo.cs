using A;
using System;

namespace Pelvedor
{

    /// <summary>
    /// Provides a concrete class for holding information about services registered in an IOContainer.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("ServiceInfo({Type},{Tag})")]
    sealed class ServiceInfo
    {
        private Type type;
        private object tag;
        /// <summary>
        /// Computed once in the constructor. Type and Tag are only set there, so the hash stays
        /// valid while the object is used as a dictionary key.
        /// </summary>
        private int hashCode;

        private ServiceInfo()
        { }

        /// <summary>
        /// Constructor to create a ServiceInformation.
        /// </summary>
        /// <param name="type">Type sought or registered in an IOContainer</param>
        /// <param name="tag">Tag for which this service will be associated</param>
        public ServiceInfo(Type type, object tag)
            : this()
        {
            Arg.NotNull(QRM.X(490367), type);
            this.Type = type;
            this.Tag = tag;
            CalculateHashCode();
        }

        /// <summary>
        /// Type sought or registered in an IOContainer
        /// </summary>
        internal Type Type
        {
            get { return this.type; }
            private set { this.type = value; }
        }

        /// <summary>
        /// Tag that was sought or registered in an IOContainer
        /// </summary>
        internal object Tag
        {
            get { return tag; }
            private set { tag = value; }
        }

        /// <summary>
        /// Hash code for a particular service type/tag.
        /// </summary>
        internal int HashCode
        {
            get { return hashCode; }
            private set { hashCode = value; }
        }

        /// <summary>
        /// Calculates he has code based on the combination of Type Hashcode and object Hashcode.
        /// </summary>
        void CalculateHashCode()
        {
            // A null tag contributes 0 in place of its hash, so (T, null) always maps to one key.
            if (this.Tag != null)
            {
                // The tag's own GetHashCode decides the key. A tag whose hash changes after
                // registration will no longer find its entry.
                var hash = HashHelper.CombineHash(new int[] { Type.GetHashCode(), this.Tag.GetHashCode() });
                this.HashCode = hash;
            }
            else
            {
                var hash = HashHelper.CombineHash(new int[] { Type.GetHashCode(), 0 });
                this.HashCode = hash;
            }
        }

        /// <summary>
        /// Returns hashcode for the ServiceInfo object.
        /// </summary>
        /// <returns>Hash code for the ServiceInfo object.</returns>
        public override int GetHashCode()
        {
            return HashCode;
        }

        /// <summary>
        /// Compares the current ServiceInfo instance with another instance.
        /// </summary>
        /// <param name="obj">ServiceInfo object to compare with.</param>
        /// <returns>True if types and tags are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var si = obj as ServiceInfo;
            if (si == null) return false;

            var hash = this.HashCode;
            return hash.Equals(si.HashCode) && this.Type == si.Type && object.Equals(this.Tag, si.Tag);
        }
    }
}
