/*
 * Resolves a widget item's WidgetSource to another widget. It then either shows that widget's
 * content in the item's place or, for scripts, returns its filtered data list.
 */
using A;
using System;
using Android.Runtime;

namespace Pelvedor
{
	[RQH("Reference")] [RQH("GoTo")]
    internal sealed class ReferenceWidget : EJ
    {
		public ReferenceWidget(IntPtr ptr,global::Android.Runtime.JniHandleOwnership other) : base(ptr, other) {}
		public ReferenceWidget():base (2130903095, 2131427447) { }

		static DMU GetWidgetSource(DMU item)
	    {
			return WVU.MitaDex.PU.UF(SPU.ams(item["WidgetSource"]));
	    }

		internal static DMU PreInitializeWidget(DMU item)
		{
			var ws = GetWidgetSource(item);
			if (ws == null)
		        return null;

			Guid? sourceId = ws.UF;
		    // A reference whose source is its own parent is refused: a message is logged, a toast
		    // is shown outside single-app mode, and the item is returned unchanged.
		    if (sourceId.HasValue && item.Parent != null)
		    {
				Guid? parentId = item.Parent.UF;
				if (parentId.HasValue && parentId.Value == sourceId.Value)
				{
			        VLU.Q(KFP.U(570416), new object[0]);
			        if (!OF.KP.SingleAppMode)
			        {
			            var toast = TLU.ct_.Q<LFH>();
			            toast.H(string.Empty, ODU.O[KFP.U(570477)], ZBU.I);
			        }
			        return item;
				}
		    }

            // A locked item, or one that inherits the source's lock, is returned as is, so no
            // source content is built for it.
            if (item.ContentLock != null && item.ContentLock.cg_)
                return item;
            if (item.ContentLock==null && ws.ContentLock != null && ws.ContentLock.cg_)
            {
                item.ContentLock = ws.ContentLock;
                return item;
            }

            //Ophalen resource van de originele widget
            var webGaleryFoto = PAU.G((QMU)null, (Pelvedor.CMSListContent)null, ws, item, false);
            // The copy keeps the item's caption, image, filter field and UF.Z, and has its lock
            // cleared.
            webGaleryFoto.Caption = item.Caption;
            webGaleryFoto.Image = item.Image;
            webGaleryFoto[KFP.U(158093)] = item[KFP.U(120927)];
            webGaleryFoto.ContentLock = null;
            webGaleryFoto.UF.Z = item.UF.Z;
            return webGaleryFoto;
        }

        [AQH("DataList")][YQH("DataList", false)]
		public static QMU GetScriptDataList(DMU item)
		{
			var ws = GetWidgetSource(item);
			if (ws == null)
				return null;
			var result = PAU.G(ws, true, null);
			if (result == null)
				return null;
			
			// The item's filter field narrows the list only when it is non-empty.
			var filter = item[KFP.U(120927)];
			if (!string.IsNullOrEmpty(filter))
			{
				result = result.Filter(filter);
			}
			result = PAU.N(result, ws);
			return result;
		}
    }
}
