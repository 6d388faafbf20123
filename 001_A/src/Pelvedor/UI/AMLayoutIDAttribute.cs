/*
 * Marks a property with a resource id, read through the internal ResourceID. Only one is allowed
 * per property, and the constructor checks that the id is greater than zero.
 */
using System;

namespace Pelvedor.UI
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    sealed class AMLayoutIDAttribute : Attribute
    {
        private readonly int resourceId;

        internal int ResourceID
        {
            get { return this.resourceId; }
        }

        public AMLayoutIDAttribute( int resourceId )
        {
            Arg.GreaterThan( "resourceId", resourceId, 0 );

            this.resourceId = resourceId;
        }
    }
}
