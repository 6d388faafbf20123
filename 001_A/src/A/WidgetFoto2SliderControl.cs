/*
 * Lists CMSListContent entries through the IA base and opens a follow-up view when an entry is
 * selected. EIW keeps one child item in DataSourceToUse, created on first use and reused for later
 * selections. An entry carrying a cluster name reconfigures the child as a WidgetLijstControl and
 * passes the entry in its arguments. Any other entry turns the child into a BWE, with the entry's
 * id as DataObject and its external data source id as an argument. The configured child is then
 * passed to TDW through the BB cast.
 */
using System;
using Android.Runtime;
using Android.Widget;
using Pelvedor;

namespace A
{

    sealed class WidgetFoto2SliderControl : IA<Pelvedor.CMSListContent, LinearLayout, XWE<Pelvedor.CMSListContent>>
    {
        private FQE DataSourceToUse;

        public WidgetFoto2SliderControl(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        internal override bool CWW
        {
            get
            {
                return false;
            }
        }

        protected override void IIW()
        {
            base.IIW();
            var indicator = KWW<object>(null, false).ConfigureAwait(false);
        }

        protected override void WIW(int position, XWE<CMSListContent> dataview, CMSListContent item)
        {
            base.WIW(position, dataview, item);

            // The text is the entry's value at one key, or empty when that value is missing or not
            // a string.
            dataview.TDW(item[HRV.W(2787)] as string ?? string.Empty);
        }

        protected override void EIW(XWE<CMSListContent> itemView)
        {
            base.EIW(itemView);

            // Views without a DataObject are ignored.
            if (itemView.DataObject == null) return;

            string ClusterName;
            if ((ClusterName = itemView.DataObject[HRV.W(2964)] as string) != null)
            {
                if (DataSourceToUse == null)
                {
                    DataSourceToUse = ApplicationItem.CreateChild(string.Empty, typeof(WidgetLijstControl), true);
                }

                // its a gallery item
                if (DataSourceToUse.ControllerType != typeof(WidgetLijstControl))
                {
                    DataSourceToUse.ControllerType = typeof(WidgetLijstControl);
                }

                DataSourceToUse.Caption = ApplicationItem.Caption;
                DataSourceToUse.Widget = ApplicationItem.Widget;

                DataSourceToUse[HRV.W(42889)] = HRV.W(71293);

                DataSourceToUse[HRV.W(71822)] = ClusterName;

                DataSourceToUse.Arguments[HRV.W(71519)] = itemView.DataObject;

                DF.R(ApplicationItem)[HRV.W(71463)] = HRV.W(15060);

                ((BB)this).TDW(DataSourceToUse);
                return;
            }

            if (DataSourceToUse == null)
            {
                DataSourceToUse = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(BWE), true);
            }
            // its a favourite item
            if (DataSourceToUse.ControllerType != typeof(BWE))
            {
                DataSourceToUse.ControllerType = typeof(BWE);
            }

            DataSourceToUse.Caption = ApplicationItem.Caption;
            DataSourceToUse.Widget = ApplicationItem.Widget;
            DataSourceToUse.DataObject = itemView.DataObject.Id.ToString();
            DataSourceToUse.Arguments[HRV.W(71567)] = itemView.DataObject.ExternalDataSourceID;

            ((BB)this).TDW(DataSourceToUse);
        }
    }

}
