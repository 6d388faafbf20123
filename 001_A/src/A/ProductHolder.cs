/*
 * Keeps a list item's title text view and image view, an optional style and the item itself.
 * Building from an item finds both child views by resource id. ApplyTheme colors the title from
 * the current style, so Title must already be set. Dispose passes each held view to
 * AndroidExtensions.C and then clears it.
 */
using System;
using Pelvedor;

namespace A
{
	internal class ProductHolder : Java.Lang.Object, ZF, BA
	{
		Style style;
		Android.Widget.TextView titleView;
		Pelvedor.DWImageView fullImageView;
		object tag;
		EL view;

		public ProductHolder (IntPtr ptr, Android.Runtime.JniHandleOwnership hand)
			: base(ptr, hand)
		{
		}

		public ProductHolder ()
		{
		}

		public ProductHolder (EL item)
			: this (item, null)
		{
		}

		public ProductHolder (EL item, Style style)
			: this ()
		{
			// A null style argument is replaced here by Style.T of the item's context.
			this.style = style ?? Style.T (item.Context);

			Title = item.W<Android.Widget.TextView> (Resource.Id.lblTitle);
			Image = item.W<Pelvedor.DWImageView> (Resource.Id.imgPhoto);

			View = item;
		}

		public Android.Widget.TextView Title {
			get { return titleView; }
			set { titleView = value; }
		}

		public Pelvedor.DWImageView Image {
			get { return fullImageView; }
			set { fullImageView = value; }
		}

		public object Tag {
			get { return tag; }
			set { tag = value; }
		}

		public EL View {
			get { return view; }
			set { view = value; }
		}

		public Style CurrentStyle {
			// Casting to object makes this a plain reference check; with no View, Style.T receives
			// null.
			get { return style ?? Style.T ((object)View != null ? View.Context : null); }
			set { style = value; }
		}

		public virtual void ApplyTheme ()
		{
			// This throws if Title is null, as after Dispose or after the parameterless
			// constructor.
			Title.SetTextColor (CurrentStyle.TitleColor);
		}

		public void Reset ()
		{
		}

		protected override void Dispose (bool disposing)
		{
			// The views are released only on an explicit dispose, not during finalization.
			if (disposing) {
				AndroidExtensions.C (Title);
				AndroidExtensions.C (Image);
				AndroidExtensions.C (View);
				Title = null;
				Image = null;
				View = null;
			}
			base.Dispose (disposing);
		}
	}
}
