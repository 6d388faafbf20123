/*
 * Property attribute holding a resource id. The constructor passes the id to Guard.NotEqual
 * against 0 before storing it. The attribute may appear once per property and is not inherited.
 */
using System;
using Pelvedor.DataModel;
using View = Android.Views.View;

namespace A
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    internal sealed class XAN : Attribute
    {
        private readonly int resourceId;

        public XAN(int resourceId)
            : base()
        {
            Pelvedor.Guard.NotEqual(OJK.N(202401), resourceId, 0);
            this.resourceId = resourceId;
        }

        internal int ResourceID
        {
            get { return this.resourceId; }
        }
    }
}
