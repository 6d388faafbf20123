/*
 * Lists XGT video entries sorted by Order and then Caption, and opens a ZVJ screen for the tapped
 * one. ActivityDidWire sets up the sorting and fetches CMS contents once into cmsContents. It also
 * installs ResolveImage as the image lookup and starts loading the list through AsItemList, which
 * returns the items unchanged. A tap builds a fresh target for entries whose WidgetId is empty and
 * reuses one cached target for all others.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelvedor;

namespace A
{
    [FLJ("VideoNew", 1)]
    [FLJ("VideoNew", 0)]
    sealed class KVJ : BaseList<XGT, LinearLayout, QL<XGT>>
    {
        XGT targetItem;        
        CJT cmsContents;

        public KVJ(System.IntPtr handle, JniHandleOwnership transfer) :
            base(handle, transfer)
        { }

        protected override void ActivityDidWire()
        {            
            base.ActivityDidWire();
            this.AddSortExpression(new SortExpression<XGT>(default(Pelvedor.SortDirection), OrderSortKey)).
                AddSortExpression(new SortExpression<XGT>(default(Pelvedor.SortDirection), CaptionSortKey));
            cmsContents = EIT.Q(ApplicationItem, true, null);
            GetImage = ResolveImage;
            this.NDT(new ResolveDataSource<List<XGT>, XGT>(AsItemList), 
                false).ConfigureAwait(false);
        }

        protected override void ItemClick(QL<XGT> viewModel)
        {
            base.ItemClick(viewModel);
            // Only an empty WidgetId takes this branch; a null WidgetId is not equal to
            // string.Empty, so it goes to the cached-target branch.
            if (string.Equals(viewModel.DataObject.WidgetId, 
                string.Empty, 
                StringComparison.OrdinalIgnoreCase))
            {
                var videoItem = WAU.J(ApplicationItem, 
                    typeof(ZVJ));
                THT.J(videoItem, QSS.UHH, VUT);
                WAU.J(videoItem, viewModel.DataObject);
                this.StartActivity(videoItem);
            }
            else
            {                
                // targetItem is created once, then refilled by WAU.J and the CHH entry on every
                // tap, so it carries the last tapped entry's Id as a string.
                if (targetItem == null)
                {
                    targetItem = WAU.J(ApplicationItem, typeof(ZVJ));
                }
                WAU.J(targetItem, viewModel.DataObject, ApplicationItem);                
                targetItem[QSS.CHH] = viewModel.DataObject.Id.ToString();
                THT.J(targetItem, QSS.UHH, VUT);
                this.StartActivity(targetItem);
            }
        }

        public static void PreInitializeWidget(XGT item)
        {
            WAU.PreInitializeWidget(item, typeof(ZVJ), typeof(PVJ), typeof(HVJ));
        }

        static string GetCaption(XGT item)
        {
            return item.Caption;
        }

        static object CaptionSortKey(XGT item)
        {
            return item.Caption;
        }

        static object OrderSortKey(XGT item)
        {
            return item.Order;
        }

        string ResolveImage(XGT item)
        {
            string image = item.Image;
            if (cmsContents != null)
            {
                // Among CMS entries whose ApplicationItemId matches the item's Id, the lowest
                // Order wins and Name breaks ties. For example, matches with Order 2 and Order 1
                // yield the Order 1 entry's ImageId. With no match, or with no cmsContents,
                // item.Image is kept.
                Pelvedor.CMSListContent content =
                    cmsContents.OrderBy(c => c.Order).ThenBy(c => c.Name)
                    .FirstOrDefault(c => c.ApplicationItemId == item.Id);
                if (content != null)
                {
                    image = content.ImageId;
                }
            }
            return image;
        }

        static System.Collections.Generic.IList<XGT> AsItemList(
            List<XGT> items)
        {
            return items;
        }
    }
}
