/*
 * Holders that take a list row's view, find its title text view and image view (and, in the
 * subclass, a second text view), color the text from a style, and release those views on dispose.
 * Only the constructors that take a BaseView look up the child views; the handle and parameterless
 * constructors leave them unset. ApplyTheme and Dispose rely on the views having been found.
 */
namespace Pelvedor
{
	using global::Android.Runtime;
	using global::Android.Widget;
	using Pelvedor.Controls;
	using System;

    class SingleListItemWithImage : Java.Lang.Object, IViewHolder, IApplyTheme
	{
		Style _style;

		public SingleListItemWithImage(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public SingleListItemWithImage() { }

		public SingleListItemWithImage(BaseView instance) : this(instance, null) { }

		public SingleListItemWithImage(BaseView instance, Style style)
			: this()
		{
			// An explicit style wins; otherwise the style is fetched from the row view's context.
			Style = style ?? Style.FetchByContext(instance.Context);

			Title = instance.FindView<TextView>(Resource.Id.TextView1);
            Image = instance.FindView<DWImageView>(Resource.Id.ImageView1);
            View = instance;
		}

		public TextView Title { get; set; }
        public DWImageView Image { get; set; }
		public object Tag { get; set; }
		public BaseView View { get; set; }

		public Style Style
		{
			// With no style set, a style is fetched on every read, from the view's context or from
			// a null context if no view is attached.
			get { return _style ?? Style.FetchByContext(View != null ? View.Context : null); }
			set { _style = value; }
		}

        public virtual void ApplyTheme()
		{
			Title.SetTextColor(Style.TitleColor);
		}

		public void ApplyDesignerTheme() { }

		protected override void Dispose(bool disposing)
		{
			// Child views are destroyed before the row view that holds them, and the references
			// are cleared afterwards.
			if (disposing)
			{
				Title.Destroy();
				Image.Destroy();
				View.Destroy();
				Title = null;
				Image = null;
				View = null;
			}

			base.Dispose(disposing);
		}
	}

	class DoubleListItemWithImage : SingleListItemWithImage
	{
		public DoubleListItemWithImage(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public DoubleListItemWithImage() { }

		/// <summary>
		/// The base constructor runs with a null style, so the style comes from the row's context,
		/// and only then is the second text view found.
		/// </summary>
		public DoubleListItemWithImage(BaseView instance) : base(instance)
		{
			SubTitle = instance.FindView<TextView>(Resource.Id.TextView2);
		}

		public TextView SubTitle { get; set; }

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			SubTitle.SetTextColor(Style.BodyColor);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The subtitle is released first; the base then releases the title, the image and
				// the row view.
				SubTitle.Destroy();
				SubTitle = null;
			}

			base.Dispose(disposing);
		}
	}
}
