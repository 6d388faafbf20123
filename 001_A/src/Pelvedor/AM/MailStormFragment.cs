/*
 * Hosts a plugin widget inside a web view. CreateApplicationItem attaches the PluginWidgetItem to
 * a new sub-item as its DataObject. OnAwake reads it back through ItemDataObject, builds the
 * widget around a fresh AMWebView and adds that view to the root. OnDestroyView runs the item's
 * CleanUp delegate, when set, before the base teardown.
 */
using System;
using System.Collections.Generic;


using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Content;
using Android.Widget;
using Android.Webkit;
using Android.Media;

using Pelvedor.Scripting;
using Pelvedor.DataModel;

namespace Pelvedor.AM
{
	sealed class MailStormFragment : AMFragment
	{
		AMWebView wv;

		public MailStormFragment()
		{
		}

		public MailStormFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public PluginWidgetItem ItemDataObject
		{
			// Yields null when DataObject is not a PluginWidgetItem, so OnAwake and OnDestroyView
			// depend on the item having been made by CreateApplicationItem.
			get { return ApplicationItem.DataObject as PluginWidgetItem; }
		}

		public override void OnDestroyView()
		{
			if (ItemDataObject.CleanUp != null)
			{
				ItemDataObject.CleanUp();
			}

			base.OnDestroyView();
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			wv = new AMWebView(HostActivity);
			WidgetContainer widget = ItemDataObject.GetWidget(wv, ApplicationItem.Scope);
			GetRootView<ViewGroup>(false).AddView(wv);
		}

		internal static ApplicationItem CreateApplicationItem(ApplicationItem parent, string caption, PluginWidgetItem widgetItem)
		{
			// The empty argument array gives the sub-item no extra arguments; the widget reaches
			// the fragment through DataObject instead.
			ApplicationItem item = parent.CreateSubItem(caption, typeof(MailStormFragment), new KeyValuePair<string, string>[0]);
			item.DataObject = widgetItem;
			return item;
		}
	}
}
