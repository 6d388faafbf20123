/*
 * Marks a class with its layout resource id, read through the internal LayoutID. The constructor
 * checks that the id is greater than zero.
 */
using System;

namespace Pelvedor.UI
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    sealed class AMLayoutAttribute : Attribute
    {
        private readonly int layoutId;

        internal int LayoutID
        {
            get { return this.layoutId; }
        }

        public AMLayoutAttribute(int layoutId)
        {
            Arg.GreaterThan( "layoutId", layoutId, 0 );

            this.layoutId = layoutId;
        }
    }
}
