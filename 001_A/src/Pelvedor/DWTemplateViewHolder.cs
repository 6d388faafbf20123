/*
 * Fixes the template view holder's data type to CMSListContent, so template binding receives
 * CMSListContent items. Each constructor only forwards to the matching generic constructor.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Pelvedor.CMS;

namespace Pelvedor
{
	internal class DWTemplateViewHolder : DWTemplateViewHolder<CMSListContent>
	{
		public DWTemplateViewHolder(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public DWTemplateViewHolder() : this((Style)null)
		{
		}

		public DWTemplateViewHolder(Style style) : base(style)
		{
		}

		public DWTemplateViewHolder(BaseView view) : this(view, null)
		{
		}

		public DWTemplateViewHolder(BaseView view, Style style) : base(view, style)
		{
		}
	}
}
