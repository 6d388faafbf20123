/*
 * A widget whose item points to a separate script item through the key read in GetScriptItem.
 * PreInitializeWidget returns null when no script item resolves. It returns the widget item itself
 * when the script would link to the view holding it, or when either side has a content lock with
 * bi_ set. Otherwise it returns a linked copy that keeps the widget's caption, image and filter
 * value. GetScriptDataList builds the script's data list, filtered by that value when set.
 */
namespace A
{
using System;

using Android.Content;
using Pelvedor;
using Pelvedor.DataModel;

[CN("Reference")]
[CN("GoTo")]
sealed class OVL : OO
{
    /// <summary>
    /// Constructor used by the Android runtime to wrap an existing Java object.
    /// </summary>
    public OVL(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
	public OVL() : base(2130903095, 2131493001) { }

	static GPL GetScriptItem(UBL.MitaDex.Android.GPL item) {
		// Get the script part
		return UBL.MitaDex.QN.OT(BN.ael(item[OJK.N(179721)]));
	}

	internal static UBL.MitaDex.Android.GPL PreInitializeWidget(UBL.MitaDex.Android.GPL item) {
		// Get the script part
		UBL.MitaDex.Android.GPL scriptItem = GetScriptItem(item);
		if (scriptItem == null) {
			return null;
		}

		// A script may not link to the view it is placed on
		if (scriptItem.OT.HasValue && item.Parent != null && item.Parent.OT.HasValue && item.Parent.OT.Value == scriptItem.OT.Value) {
			UBL.MitaDex.YK.U(OJK.N(179752));
			if (!KXL.EN.SingleAppMode) {
				Pelvedor.IoC.ServiceLocator.Default.Resolve<EMN>().Q(string.Empty, AK.J["ERRISLOOP"], GMN.T);
			}
			return item;
		}

		// Locked content stays on the widget
		if (item.ContentLock != null && item.ContentLock.bi_) {
			return item;
		}
		if (item.ContentLock == null && scriptItem.ContentLock != null && scriptItem.ContentLock.bi_) {
			item.ContentLock = scriptItem.ContentLock;
			return item;
		}

		UBL.MitaDex.Android.GPL linkedItem = QWL.Y(null, null, scriptItem, item, false);
		linkedItem.Caption = item.Caption;
		linkedItem.Image = item.Image;
		linkedItem[OJK.N(98785)] = item[OJK.N(33154)];
		linkedItem.ContentLock = null;
		linkedItem.OT.C = item.OT.C;
		return linkedItem;
	}

	[ZN("DataList", false)]
	[GN("DataList")]
	public static UBL.MitaDex.Android.LJL GetScriptDataList(UBL.MitaDex.Android.GPL item) {
		// Get the script part
		UBL.MitaDex.Android.GPL scriptItem = GetScriptItem(item);
		if (scriptItem == null) {
			return null;
		}
		UBL.MitaDex.Android.LJL dataList = QWL.Y(scriptItem, true, default(Guid?));
		if (dataList == null) {
			return null;
		}

		string filter;
		if(!string.IsNullOrEmpty(filter = item[OJK.N(33154)])) {
			dataList = dataList.Filter(filter);
		}
		dataList = QWL.C(dataList, scriptItem);
		return dataList;
	}
}

}
