/*
 * Class attribute holding a root id. The id is passed to Guard.NotEqual against 0 before it is
 * stored. The attribute may appear once per class and is not inherited by subclasses.
 */
using System;

namespace A
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class YAN : Attribute
    {
        private readonly int rootId;

        public YAN(int rootId)
        {
            Pelvedor.Guard.NotEqual(OJK.N(202422), rootId, 0);
            this.rootId = rootId;
        }

        /// <summary>
        /// Gets the root id
        /// </summary>
        internal int RootID
        {
            get { return this.rootId; }
        }
    }
}
