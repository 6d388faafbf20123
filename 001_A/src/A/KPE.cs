/*
 * Builds an Android Intent from the string fields of a ZXL item and starts an activity with it
 * through SP.RO.W. H hands the item straight to StartIntent. The first field read is required, and
 * every other field adds an extra only when it has a value.
 */
using Android.Content;
using System;
using Pelvedor;
using A;

namespace A
{
    /// <summary>
    /// Starts an external activity filled in with the values of the given item.
    /// </summary>
    [DXL(typeof(NPE), Pelvedor.IoC.RegistrationType.Singleton, null)]
    sealed class KPE : NPE
    {
        public KPE() : base() { }

        public void H(ZXL value)
        {
            StartIntent(value);
        }

        void StartIntent(ZXL value)
        {
            // If the required field is empty, QXL.LE is called and the method returns, so no
            // activity is started.
            if (string.IsNullOrEmpty(value[GPO.O(125082)]))
            {
                QXL.LE(GPO.O(148958));
                return;
            }
            var intent = new Intent(GPO.O(149017)).SetType(GPO.O(149070));

            if (!string.IsNullOrEmpty(value[GPO.O(125082)]))
                intent.PutExtra(GPO.O(84150), value[GPO.O(125082)]);


            if (!string.IsNullOrEmpty(value[GPO.O(149129)]) || !string.IsNullOrEmpty(value[GPO.O(125265)]))
            {
                // Joins the two parts with a separator, firstPart first. Only secondPart set gives
                // secondPart; both set gives firstPart, the separator, then secondPart. If TOE.I
                // rejects both, an empty string is still put.
                string secondPart = value[GPO.O(149129)], firstPart = value[GPO.O(125265)], text = string.Empty;
                if (!TOE.I(firstPart))
                    text = firstPart;
                if (!TOE.I(secondPart))
                {
                    if (text != string.Empty)
                        text += GPO.O(149152);
                    text += secondPart;
                }
                intent.PutExtra(GPO.O(85295), text);
            }
            DateTime? start = GOL.anf(value[GPO.O(125105)]);
            // A parsed DateTime.MinValue counts as a missing date, so no time extras are added.
            if (start.HasValue && start.Value != DateTime.MinValue)
            {
                string beginKey = GPO.O(149157), endKey = GPO.O(149176);
                intent.PutExtra(beginKey, LBL.apn(start.Value).Time);
                DateTime? end = GOL.anf(value[GPO.O(125179)]);
                if (end.HasValue && end.Value != DateTime.MinValue)
                {
                    intent.PutExtra(endKey, LBL.apn(end.Value).Time);
                }
                else
                {
                    // With no usable end time, the begin key is put again with the same time and a
                    // boolean extra set to true is added.
                    intent
                    .PutExtra(beginKey, LBL.apn(start.Value).Time)
                    .PutExtra(GPO.O(149191), true);
                }
            }
            if (!string.IsNullOrEmpty(value[GPO.O(125225)]))
                intent.PutExtra(GPO.O(149204), value[GPO.O(125225)]);

            SP.RO.W.StartActivity(intent);
        }
    }
}
