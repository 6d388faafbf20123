/*
 * Wraps a view that holds a title TextView and a DWImageView, plus an optional style and a tag.
 * The constructor that takes a view finds both children in it and stores the view. ApplyTheme
 * colours the title from the style, and Dispose clears the title, image and view.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	internal class SubMenuItem : Java.Lang.Object, MR, JS
	{
		Pelvedor.Style style;
		global::Android.Widget.TextView title;
		Pelvedor.DWImageView image;
		object tag;
		IJ view;

		public SubMenuItem (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{ }

		public SubMenuItem ()
		{ }

		public SubMenuItem (IJ view) : this(view, null)
		{ }

		public SubMenuItem (IJ view, Pelvedor.Style style) : this()
		{
			// A null style is replaced here from the view's context. PO's own fallback therefore
			// runs only if style is later set to null or a constructor without a view was used.
			this.style = style ?? Pelvedor.Style.T (view.Context);
			title = view.T<TextView>(2131427545);
			image = view.T<Pelvedor.DWImageView>(2131427544);
			View = view;
		}
		public TextView Title {
			get {
				return title;
			}
			set {
				title = value;
			}
		}

		public DWImageView Image {
			get {
				return image;
			}
			set {
				image = value;
			}
		}

		public object Tag {
			get {
				return tag;
			}
			set {
				tag = value;
			}
		}

		public IJ View {
			get {
				return view;
			}
			set {
				view = value;
			}
		}

		public Pelvedor.Style PO {
			get {
				return style ?? Pelvedor.Style.T (this.View?.Context);
			}
			set {
				style = value;
			}
		}
		public virtual void ApplyTheme ()
		{
			// Title must be set: it is null after the parameterless constructor or after Dispose.
			Title.SetTextColor (this.PO.TitleColor);
		}

		public void XO ()
		{ }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// On disposing, Y is called on the title, the image and the view, and the
				// references are cleared before the base dispose.
				Title.Y ();
				Image.Y ();
				((global::Android.Views.View)View).Y ();
				Title = null;
				Image = null;
				View = null;
			}
			base.Dispose (disposing);
		}
	}
}
