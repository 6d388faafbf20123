/*
 * Holds three single-use, non-inherited attributes, each storing one integer id given to its
 * constructor. Every constructor first passes the id, together with 0, to IAC.C, and exposes it
 * through an internal read-only property. Two of them apply to classes and one to properties.
 */
namespace A
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    sealed class HGQ : Attribute
    {
        /// <summary>
        /// Set only in the constructor and fixed for the attribute's lifetime.
        /// </summary>
        readonly int layoutId;

        public HGQ(int id)
        {
            IAC.C(O: MGB.Q(154385), Q: id, N: 0);
            this.layoutId = id;
        }

        internal int LayoutID
        {
            get
            {
                return this.layoutId;
            }
        }
    }

    /// <summary>
    /// Unlike HGQ and JGQ, this attribute can be placed only on properties.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    sealed class FGQ : Attribute
    {
        readonly int resourceId;

        public FGQ(int id)
        {
            IAC.C(O: MGB.Q(154402), Q: id, N: 0);
            this.resourceId = id;
        }

        internal int ResourceID
        {
            get
            {
                return this.resourceId;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    sealed class JGQ : Attribute
    {
        readonly int rootId;

        public JGQ(int id)
        {
            IAC.C(O: MGB.Q(154423), Q: id, N: 0);
            this.rootId = id;
        }

        internal int RootID
        {
            get
            {
                return this.rootId;
            }
        }
    }
}
