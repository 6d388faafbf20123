/*
 * Class attribute that carries a layout id. The constructor checks the id with Guard.NotEqual
 * against 0. The attribute may appear once per class and is not inherited.
 */
using System;

namespace A
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class MAN : Attribute
    {
        private readonly int layoutId;

        public MAN(int layoutId)
        {
            Pelvedor.Guard.NotEqual(OJK.N(202384), layoutId, 0);
            this.layoutId = layoutId;
        }

        /// <summary>
        /// Gets the layout id
        /// </summary>
        internal int LayoutID
        {
            get { return this.layoutId; }
        }
    }
}
