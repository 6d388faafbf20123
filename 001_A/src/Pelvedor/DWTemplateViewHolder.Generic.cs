/*
 * Generic view holder whose cell content is built from a layout template and bound to the data
 * object. A template name is loaded into a definition, which is built into a LayoutTemplate
 * against the holder's view and style. Every later DataObject assignment is then data-bound to
 * that layout. Cleanup disposes the layout so that a new template can be built.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Util;
using Pelvedor.CMS;

namespace Pelvedor
{
	internal class DWTemplateViewHolder<T> : DWViewHolder<T>
	{
		LayoutTemplate layout;
		string itemTemplate;

		public LayoutTemplate Layout
		{
			get
			{
				return layout;
			}
			set
			{
				if (Object.ReferenceEquals(layout, value))
				{
					return;
				}
				if (layout != null)
				{
					layout.Dispose();
				}
				layout = value;
			}
		}

		public string ItemTemplate
		{
			get
			{
				return itemTemplate;
			}
		}

		public void SetItemTemplate(LayoutDefinition layoutDefinition)
		{
			// Nothing is built without an explicitly set style or a view, or while a layout
			// already exists. In that last case a new template name is stored but takes effect
			// only after Cleanup.
			if (_style == null || layout != null || View == null)
			{
				return;
			}
			Layout = LayoutManager.BuildView(layoutDefinition, View.Context, View, Style);
		}

		public void SetItemTemplate(string template)
		{
			if (itemTemplate != null && itemTemplate.Equals(template, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			itemTemplate = template;
			SetItemTemplate(LayoutTemplate.LoadDefinition(itemTemplate));
		}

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

		public override T DataObject
		{
			get
			{
				return base.DataObject;
			}
			set
			{
				base.DataObject = value;
				if (layout != null)
				{
					layout.DataBind(value);
				}
			}
		}

		public override void Cleanup()
		{
			if (layout != null)
			{
				layout.Dispose();
				layout = null;
			}
			itemTemplate = null;
			base.Cleanup();
		}
	}
}
