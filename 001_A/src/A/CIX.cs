/*
 * Shows a list of HVX items sorted by Order, then Caption, and takes each item's image from
 * matching list content when there is any. Tapping an item opens a detail controller: a fresh one
 * for one specific widget id, otherwise a single cached one that is reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Widget;
using Pelvedor;

namespace A
{
    [QD("VideoNew", 1)]
    [QD("VideoNew", 0)]
    internal sealed class CIX : HK<HVX, LinearLayout, VK<HVX>>
    {
        private HVX _detailItem; 
        
        private CMSList _listContents;

        public CIX(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void XFD()
        {
            base.XFD();
            
            // Sort keys are chained, so Caption only breaks ties between equal Order values.
            NY<HVX> ordering = ((NY<HVX>) this).ERD(new JYX<HVX>(default(RPX), e => e.Order)).ERD(new JYX<HVX>(RPX.X, e => e.Caption));

            _listContents = XPX.N(ApplicationItem, true, null);
            GetImage = (item) => {

				var imageId = item.Image;
                CMSListContent content = null;
					
				if (_listContents != null) {
					// The matching content with the lowest Order wins, and Name breaks ties. With
					// Orders 2 and 1, the Order 1 entry's ImageId replaces item.Image. With no
					// match, item.Image is kept.
					content = _listContents.OrderBy(e => e.Order).ThenBy(e => e.Name).FirstOrDefault(e => e.ApplicationItemId == item.Id);
				}
					
                if (content != null)
                    imageId = content.ImageId;

                return imageId;
            };
			
			var task = this.GDD<List<HVX>>(items => items, false).ConfigureAwait(false);
        }

        protected override void DFD(VK<HVX> holder)
        {
            base.DFD(holder);
            
            // WidgetId is matched case-insensitively. These widgets get a new controller on every
            // tap and bypass the cached _detailItem.
            if (string.Equals(holder.DataObject.WidgetId, HNB.D(79262), StringComparison.OrdinalIgnoreCase)) {
                var controller = VXD.X(ApplicationItem, typeof(XIX));
            	YZX.D(controller, HNB.D(45215), TDD);
            	VXD.X(controller, holder.DataObject);
            	
                ((QY) this).ERD(controller);
                return;
            }

            // Created once and refilled on every tap, with the tapped item's Id also stored as a
            // string argument.
            if (_detailItem == null)
                _detailItem = VXD.X(ApplicationItem, typeof(XIX));
            VXD.X(_detailItem, holder.DataObject, ApplicationItem);
            _detailItem[HNB.D(79335)] = holder.DataObject.Id.ToString();
            YZX.D(_detailItem, HNB.D(45215), TDD);
            ((QY) this).ERD(_detailItem);
        }
        
        public static void PreInitializeWidget(HVX item) => VXD.PreInitializeWidget(item, typeof(XIX), typeof(SCX), typeof(DIX));
    }
}
