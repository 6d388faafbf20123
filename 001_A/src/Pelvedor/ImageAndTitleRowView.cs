/*
 * A list row that keeps a title TextView, an image view, its root view and an arbitrary tag, and
 * colors the title from a Style. The full constructor fills these from the given view, and
 * ApplyTheme and Dispose rely on them being set.
 */
using System;
using Android.Widget;

namespace Pelvedor
{
	class ImageAndTitleRowView : Java.Lang.Object, DWListView.IListRow, IStyleableTheme
	{
		private Style _style;
		private TextView _title;
		private DWImageView _image;
		private object _tag;
		private AQ _view;

		public ImageAndTitleRowView(IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership)
			: base(handle, ownership)
		{
		}

		public ImageAndTitleRowView()
		{
		}

		public ImageAndTitleRowView(AQ view)
			: this(view, null)
		{
		}

		public ImageAndTitleRowView(AQ view, Style style)
			: this()
		{
			// A null style falls back to Style.G of the view's context.
			this.Style = style ?? Style.G(view.Context);
			this.Title = view.O<TextView>(Resource.Id.title);
			this.Image = view.O<DWImageView>(Resource.Id.image);
			this.View = view;
		}

		public TextView Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}

		public DWImageView Image
		{
			get
			{
				return _image;
			}
			set
			{
				_image = value;
			}
		}

		public object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag = value;
			}
		}

		public AQ View
		{
			get
			{
				return _view;
			}
			set
			{
				_view = value;
			}
		}

		public Style Style
		{
			get
			{
				// With no style set, one is resolved on every read from View's context, which is
				// null when View is null.
				return _style ?? Style.G(this.View?.Context);
			}
			set
			{
				_style = value;
			}
		}

		public virtual void ApplyTheme()
		{
			// Title must be set; the parameterless and handle constructors leave it null.
			this.Title.SetTextColor(Style.TitleColor);
		}

		public void ResetSubviews()
		{
		}

		protected override void Dispose(bool disposing)
		{
			// Subviews are released and cleared only on explicit disposal, so later reads of
			// Title, Image and View return null.
			if (disposing)
			{
				Title.Y();
				Image.Y();
				View.Y();

				Title = null;
				Image = null;
				View = null;
			}

			base.Dispose(disposing);
		}
	}
}
