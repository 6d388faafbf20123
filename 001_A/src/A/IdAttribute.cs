/*
 * Tags a class or interface with a GUID and an optional name; it can be applied several times and
 * is not inherited. Every constructor chains to the two-argument one, which validates the text.
 */
using System;

namespace A
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false, AllowMultiple = true)]
    internal sealed class IdAttribute : Attribute
    {
        public IdAttribute() : this(Guid.Empty.ToString(), null)
        {
        }

        public IdAttribute(string id) : this(id, null)
        {
        }

        public IdAttribute(string id, string name)
        {
            // An empty string also raises ArgumentNullException, not ArgumentException.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id", "Le GUID de l'attribut ID est requis.");
            }

            Guid guid;
            // Text that does not parse as a GUID throws, so ID is only ever set from valid text.
            if (!Guid.TryParse(id, out guid))
            {
                throw new ArgumentException("Le format du GUID de l'attribut ID est invalide.");
            }

            this.ID = guid;
            this.Name = name;
        }

        public Guid ID { get; private set; }

        public string Name { get; private set; }
    }
}
