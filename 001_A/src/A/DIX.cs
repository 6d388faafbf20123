/*
 * Lists NXD items and starts loading them in OnStart. Each tap fills one lazily created detail
 * item with the tapped object and opens it.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Widget;
using Pelvedor;

namespace A
{
    internal sealed class DIX : HK<NXD, LinearLayout, GK<NXD>>
    {
        private HVX _detailItem;

        public DIX(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal override bool TDD => false;

        public override void OnStart()
        {
            base.OnStart();
        	var task = this.GDD<List<NXD>>(items => items, false).ConfigureAwait(false);
        }

        protected override void DFD(GK<NXD> holder)
        {
            base.DFD(holder);

            // The detail type is chosen only once. It is XIX unless the argument yields an id for
            // which RZX.N returns a type.
            if (_detailItem == null) {
                var itemType = typeof(XIX);
                int? typeId = ED.aeo(this[HNB.D(66066)]);
                if (typeId.HasValue)
                    itemType = RZX.N(HNB.D(79235), typeId.Value) ?? itemType;
                _detailItem = VXD.X(ApplicationItem, itemType);
            }

            VXD.X(_detailItem, ApplicationItem, holder.DataObject);
            GBD(_detailItem, true);
        }
    }
}
