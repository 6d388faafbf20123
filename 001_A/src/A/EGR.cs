/*
 * Declares an attribute for classes or interfaces, allowed several times per target, whose
 * constructors parse a string into a GUID ID and keep an optional name.
 */
namespace A
{
    using System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited=false, AllowMultiple=true)]
    internal sealed class EGR : Attribute
    {
        public EGR() : this(Guid.Empty.ToString(), null)
        {
        }

        public EGR(string id) : this(id, null)
        {
        }

        public EGR(string id, string name)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(YLZ.Q(103869), YLZ.Q(218381));
            }
            Guid guid;
            if (!Guid.TryParse(id, out guid))
            {
                throw new ArgumentException(YLZ.Q(218416));
            }
            this.ID = guid;
            this.Name = name;
        }

        public Guid ID { get; private set; }
        public string Name { get; private set; }
    }
}
