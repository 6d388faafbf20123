/*
 * An attribute that can be applied several times to a class or interface, is not inherited, and
 * carries a GUID parsed from text plus an optional name.
 */
using System;

namespace A
{
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Interface,
        Inherited = false, AllowMultiple = true)]
    sealed class VCU : Attribute
    {
        public VCU() : this(string.Empty)
        {
        }

        /// <summary>
        /// Leaves Name null.
        /// </summary>
        public VCU(string value) : this(value, null)
        {
        }

        public VCU(string value, string name)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException(WEB.U(106637), WEB.U(223952));
            }

            Guid id;

            // Null or empty text is rejected above; any other text that does not parse as a GUID
            // raises ArgumentException.
            if (!Guid.TryParse(value, out id))
            {
                throw new ArgumentException(WEB.U(223987));
            }

            this.ID = id;
            this.Name = name;
        }

        public Guid ID
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }
    }
}
