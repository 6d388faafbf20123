/*
 * Shows one photo in a fragment, with an optional title and HTML description. The constructors
 * fill four private fields from a CMS item or from plain strings. OnSaveInstanceState writes those
 * fields to the bundle, and OnCreateView reads them back before inflating the layout, so a
 * recreated fragment shows the same photo and caption. Height may be set before or after the view
 * exists: the setter resizes a live view through UpdateHeight, and OnCreateView applies a stored
 * value. OnDestroyView releases the image view and the root view.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MitaDex;
using Pelvedor.Resources;
using String = System.String;
using Color = Android.Graphics.Color;

namespace Pelvedor.Widgets.Photos
{
	internal class PhotoFragment : BaseFragment
	{
		private bool _showCaption;
		private string _imageUrl;
		private string _title;
		private string _description;
		private int _height;

		internal DWImageView ImageView
		{
			get; private set;
		}

		internal Color BackgroundColor
		{
			get; set;
		}

		/// <summary>
		/// Zero means no fixed height, and neither UpdateHeight nor OnCreateView resizes anything
		/// then; assigning the current value again does nothing.
		/// </summary>
		internal int Height
		{
			get
			{
				return _height;
			}
			set
			{
				var newValue = value;
				if (newValue != _height)
				{
					_height = newValue;
					UpdateHeight();
				}
			}
		}
				
		internal bool ZoomEnabled
		{
			get; set;
		}

		/// <summary>
		/// Only the CMS item constructor chains to this one; the other constructors leave
		/// ZoomEnabled false and BackgroundColor at its default value.
		/// </summary>
		public PhotoFragment() : base()
		{
			BackgroundColor = Color.Black;
			ZoomEnabled = true;
		}

		public PhotoFragment(CMSListContent item) : this()
		{
			_showCaption = item["mustShowCaption"].DBBool();
			// Url wins when it is non-empty; for example, an empty Url with an ImageId set shows
			// the ImageId.
			_imageUrl = (string.IsNullOrEmpty(item.Url)) ? item.ImageId : item.Url;
			_title = item.Name ?? string.Empty;
			// A non-null description overrides the mustShowCaption flag. Line breaks become <br/>
			// for the HTML text view, and the caption shows only when the result is non-empty, so
			// an empty description hides it even if mustShowCaption is true.
			if (item.Description != null) {
				_description = item.Description.Replace("\n", "<br/>") ?? string.Empty;
				_showCaption = !string.IsNullOrEmpty(_description);
			}
		}

		public PhotoFragment(string url, string title = null, string description = null)
		{
			// Only the title decides whether the caption is shown; a description without a title
			// stays hidden.
			_showCaption = !title.IsNullOrEmpty();
			_imageUrl = url;
			_title = title;
			_description = description;
		}

        public PhotoFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
				
        }

		public override void OnSaveInstanceState(Bundle outState)
		{
			outState.PutBoolean("PhotoFragment.MustShowCaption", _showCaption);
			outState.PutString("PhotoFragment.ImageUrl", _imageUrl);
			outState.PutString("PhotoFragment.Title", _title);
			outState.PutString("PhotoFragment.Description", _description);
			base.OnSaveInstanceState(outState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Gives no view when the inflater or the container is already gone.
			if (inflater.IsDisposed() || container.IsDestroyed())
			{
				return null;
			}

			// Saved values replace the constructor values; each getter keeps the current field
			// when its key is missing.
			if (savedInstanceState != null)
			{
				_showCaption = savedInstanceState.GetBoolean("PhotoFragment.MustShowCaption", _showCaption);
				_imageUrl = savedInstanceState.GetString("PhotoFragment.ImageUrl", _imageUrl);
				_title = savedInstanceState.GetString("PhotoFragment.Title", _title);
				_description = savedInstanceState.GetString("PhotoFragment.Description", _description);
			}

			var view = BaseView.GetInstance(inflater.Inflate(Resource.Layout.DWPhotoFrag, container, false));

			if (!view.IsDestroyed())
			{
				// Transparent removes the background altogether instead of painting a colour.
				if (BackgroundColor == Color.Transparent)	view.DestroyBackground();
				else										view.SetBackgroundColor(BackgroundColor);

				using (var rl = view.FindView<RelativeLayout>(Resource.Id.pinfo_rel))
				{
					rl.NotDestroyed(l => l.Visibility = _showCaption ? ViewStates.Visible : ViewStates.Gone);
				}

				ImageView = view.FindView<DWImageView>(Resource.Id.imageView1);

				if (!ImageView.IsDestroyed())
				{
					if (ZoomEnabled)
					{
						ImageView.SetMaxZoom(10f);
						ImageView.EnableZoom();
					}

					ImageView.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
					// Devices older than Jelly Bean request the smaller image size; the others the server's mobile
					// size (Medium in an older version of the enum).
					ImageView.RequestSize = Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean ? ImageRequestSize.Mobile : ImageRequestSize.Small;
					ImageView.ImageUrl = _imageUrl;
				}

				using (var txt = view.FindView<TextView>(Resource.Id.pinfo_title))
				{
					if (!txt.IsDestroyed())
					{
						txt.SetNormalText(_title);
						txt.SetTextColor(Color.White);
					}
				}

				using (var txt = view.FindView<TextView>(Resource.Id.pinfo_txt))
				{
					if (!txt.IsDestroyed())
					{
						txt.SetTextColor(Color.White);
						txt.SetHtmlText(_description);
					}
				}
			}

			// Applies a Height set before the view existed; the setter alone could not, since View
			// was null then, and View is still null here, so the new view is sized directly.
			if (!view.IsDestroyed() && Height != 0)
			{
				view.SetHeight(Height);
				((View)view as ViewGroup).NotDestroyed(vg => vg.ForEachChild(c => c.SetHeight(Height)));
			}

			return view;
		}

		private void UpdateHeight()
		{
			if (View.IsDestroyed() || Height == 0)
				return;
			View.SetHeight(Height);
			(View as ViewGroup).NotDestroyed(vg => vg.ForEachChild(c => c.SetHeight(Height)));
		}

		public override void OnDestroyView()
		{
			// Releases the image view before the root view; ImageView stays null until the next
			// OnCreateView.
			ImageView.Destroy();
			ImageView = null;

			View.Destroy();

			base.OnDestroyView();
		}	
	}
}
