using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Graphics;

namespace Pelvedor
{
	/// <summary>
	/// Base holder: the setters and theme hooks do nothing here, so subclasses override only what
	/// their layout shows.
	/// </summary>
	internal class DWViewHolder<TObject> : Java.Lang.Object, IViewHolder<TObject>, IApplyDesignerTheme
	{
		protected Style _style;

		/// <summary>
		/// Gets/sets an object with data related to this view holder
		/// </summary>
		public virtual TObject DataObject { get; set; }

		/// <summary>
		/// Gets/sets an object to tag on this item
		/// </summary>
		public virtual Object Tag { get; set; }
		
		/// <summary>
		/// Gets/sets the ViewHolders entity wrapper class
		/// </summary>
		public virtual BaseView View { get; set; }

		public Style Style
		{
			get
			{
				// A holder built without a style resolves it from its view's context on every
				// read.
				return _style ?? Style.FetchByContext(View != null ? View.Context : null);
			}
			set
			{
				_style = value;
			}
		}

		public DWViewHolder(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public DWViewHolder()
		{
		}

		public DWViewHolder(Style style)
		{
			Style = style;
		}

		public DWViewHolder(BaseView instance) : this(instance, null)
		{
		}

		/// <summary>
		/// View is assigned first, and the fallback style is taken from the view's own context.
		/// </summary>
		public DWViewHolder(BaseView instance, Style style)
		{
			View = instance;
			Style = style ?? Style.FetchByContext(instance.Context);
		}

		public virtual void SetTitle(string value)
		{
		}

		public virtual void SetSubTitle(string value)
		{
		}

		public virtual void SetImage(string imageUrl)
		{
		}

		internal virtual void Update()
		{
		}

		public virtual void Cleanup()
		{
		}

		public virtual void ApplyTheme()
		{
		}

		public virtual void ApplyDesignerTheme()
		{
		}
	}
}
