using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace A
{
	internal sealed class GridViewFragment : A.MAK<Android.Widget.GridView>
	{
		public GridViewFragment()
		{

		}
	}

	internal sealed class ImageViewFragment : A.MAK<Android.Widget.ImageView>
	{
		public ImageViewFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{

		}
		public ImageViewFragment()
		{

		}
		/// <summary>
		/// Stores the address for the first load; after re-creation, OnCreateView restores it from
		/// the saved state instead.
		/// </summary>
		public ImageViewFragment(string url) => this.Url = url;

		internal string Url { get; set; }

		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			var imageView = base.OnCreateView(inflater, container, savedInstanceState) as Android.Widget.ImageView;
			// Null on first creation, so the address set by the constructor is kept, and saved
			// state replaces it only when the fragment is rebuilt.
			if (savedInstanceState != null)
			{
				this.Url = savedInstanceState.GetString(OJK.N(30010));
			}
			this.LoadImage();

			return imageView;
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			// The key must match the one read in OnCreateView, or a re-created fragment loses its
			// image address.
			outState.PutString(OJK.N(30010), this.Url);
			base.OnSaveInstanceState(outState);
		}

		public override void OnDestroyView()
		{
			// Detaches the drawable before the view is torn down.
			this.ImageView.SetImageDrawable(null);
			base.OnDestroyView();
		}

		public Android.Widget.ImageView ImageView
		{
			get
			{
				return base.YIN;
			}
		}
		/// <summary>
		/// An explicit argument overrides Url without changing it.
		/// </summary>
		public async void LoadImage(string url = null)
		{
			url = url ?? this.Url;
			if (WG.T(url))
			{
				return;
			}
			try
			{
				// Opening the URL stream blocks, so it runs through Task.Run instead of on the
				// calling thread.
				var stream = await System.Threading.Tasks.Task.Run(() => new Java.Net.URL(url).OpenStream());
				var drawable = await Android.Graphics.Drawables.Drawable.CreateFromStreamAsync(stream, OJK.N(130498));
				this.ImageView.SetImageDrawable(drawable);

				drawable.Dispose();
			}
			catch (System.Exception exception)
			{
				// Callers cannot await an async void method, so failures are caught and logged
				// here.
				Pelvedor.AndroidExtensions.Debug(exception, OJK.N(581536), true, false);
			}
		}
	}

}
