/*
 * Represents a lookup key made of a service Type and an optional tag, compared by value so it can
 * serve in hashed collections. Its hash is computed once in the constructor from both parts. Type
 * and Tag have only private setters, so the cached hash stays consistent with Equals.
 */
namespace A
{
    using System;
    using System.Diagnostics;

    [DebuggerDisplay("ServiceInfo({Type},{Tag})")]
    internal sealed class ServiceInfo
    {
        #region Members

        private Type type;
        private object tag;
        /// <summary>
        /// Cached hash, filled once by ComputeHashCode and returned unchanged by GetHashCode.
        /// </summary>
        private int hashCode;

        #endregion

        #region Constructors

        private ServiceInfo()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Type of service</param>
        /// <param name="tag">Tag</param>
        public ServiceInfo(Type type, object tag)
            : this()
        {
            // The type must not be null, since ComputeHashCode calls Type.GetHashCode.
            Pelvedor.Arg.NotNull("494b0d4f-80fa-4204-95fd-afad3ef199cb", type);
            this.Type = type;
            this.Tag = tag;
            // Must follow both assignments, because it reads Type and Tag.
            this.ComputeHashCode();
        }

        #endregion

        #region Properties

        internal Type Type
        {
            get
            {
                return this.type;
            }
            private set
            {
                this.type = value;
            }
        }
        internal object Tag
        {
            get
            {
                return this.tag;
            }
            private set
            {
                this.tag = value;
            }
        }
        internal int HashCode
        {
            get
            {
                return this.hashCode;
            }
            private set
            {
                this.hashCode = value;
            }
        }

        #endregion

        #region Private methods

        private void ComputeHashCode()
        {
            // A null tag contributes 0 in place of its hash, so keys without a tag still hash
            // consistently.
            if (this.Tag != null)
                this.HashCode = Pelvedor.HashHelper.CombineHash(new int[] {
                    this.Type.GetHashCode(),
                    this.Tag.GetHashCode()
                });
            else
                this.HashCode = Pelvedor.HashHelper.CombineHash(new int[] {
                    this.Type.GetHashCode(),
                    0
                });
        }

        #endregion

        #region System.Object

        public override int GetHashCode()
        {
            return this.HashCode;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            ServiceInfo other = obj as ServiceInfo;
            if (other == null)
                return false;
            // The cached hashes are compared first, which rejects most mismatches cheaply. Type
            // and Tag are then compared by value, and object.Equals treats two null tags as equal.
            return HashCode.Equals(other.HashCode) && this.Type == other.Type && object.Equals(this.Tag, other.Tag);
        }

		#endregion
	}
}
