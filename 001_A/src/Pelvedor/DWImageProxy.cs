/*
 * Wraps one drawable and manages its loading: Load attaches a view, then serves the image from the
 * drawable cache or queues DownloadImage on the thread pool. DownloadImage asks the application
 * image cache for the request's data and subscribes to the request's completion and failure
 * events, whose handlers store the result in the cache and pass it to SetImage. SetImage,
 * NotifyComplete and NotifyFailed keep the loading and loaded flags in step and raise OnLoaded or
 * OnError. After Dispose, a completion that still arrives re-caches any held image and then drops
 * it instead of reporting it.
 */
using System;
using System.Drawing;
using System.Threading;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Log = System.Log;
using Android.Views;

namespace Pelvedor
{
	class DWImageProxy
	{

		Drawable _image;
		/// <summary>
		/// The view is held weakly, so the proxy does not keep it alive.
		/// </summary>
		WeakReference<View> _view;
		bool _loaded;
		string _key;
		CacheMode _cacheMode;
		bool _disposed;
		/// <summary>
		/// Retries left for name-resolution failures; Request_RequestFailed decrements it on each
		/// failure it sees.
		/// </summary>
		int _retries;

		public String ImageID
		{
			get;
			set;
		}
		public event EventHandler OnLoaded;
		public event EventHandler<UnhandledExceptionEventArgs> OnError;

		public ICacheRequest<string> Request { get; set; }
		public Drawable Image
		{
			get { return _image; }
			set 
			{ 
				// Clearing first resets IsLoaded to false, so a newly assigned image counts as
				// loaded only once a caller sets the flag again.
				ClearImage();
				_image = value; 
			}
		}

		bool isDefaultImage(Drawable img)
		{
			// Native handles are compared to spot the cache's placeholder drawable, so
			// DownloadImage does not store it as a real result.
			return img != null
			   && Runtime.ApplicationInstance != null
			   && Runtime.ApplicationInstance.ImageCache != null
			   && img.Handle == Runtime.ApplicationInstance.ImageCache.DefaultValue.Handle;
		}
	

		internal View View
		{
			get { return _view.GetTarget(); }
			set
			{
				var oldView = View;
				// When the proxy moves to a different view, the image is released from the old
				// view before the reference is retargeted.
				if (oldView != null && oldView != value && Image != null)
				{
					Image.Release(oldView);
				}
				_view = _view.SetTargetOrCreate(value);
			}
		}

		public String ImageUrl { get; set; }
		public ImageRequestSize Size { get; set; }
		public System.Drawing.Size Dimensions { get; set; }
		public bool IsLoading { get; set; }
		public bool IsLoaded
		{
			get { return !_disposed && _loaded && !_image.IsDisposed(); }
			set { _loaded = value; }
		}

		internal bool IsDisposed { get { return _disposed; } }

		public string Key
		{
			get
			{
				// The key is built on first read and then kept, so changing ImageUrl, Size or
				// Dimensions afterwards leaves it unchanged.
				if (_key == null) return _key = string.Concat(ImageUrl, Size, Dimensions);
				return _key;
			}
		}

		public CacheMode CacheMode
		{
			get { return _cacheMode; }
			set
			{ 
				_cacheMode = value;
				// Choosing a caching mode while no image is held triggers an immediate cache
				// lookup.
				if (_cacheMode != CacheMode.None && _image == null) LoadFromCache();
			}
		}

		internal bool FromMemory { get; private set; }

		public DWImageProxy()
		{
			
			IsLoaded = false;
		}
		public DWImageProxy(Drawable image) : this()
		{
			Image = image;
			if (image != null) IsLoaded = true;
		}

		bool LoadFromCache()
		{
			try
			{
				if (CacheMode == CacheMode.None) return false;
				// The drawable that is found is cached again under the same key with the current
				// view.
				var drawable = DrawableCache.GetDrawable(View, Key, CacheMode);
				if (!drawable.IsDisposed())
				{
					IsLoaded = SetImage(drawable) != null;
					FromMemory = IsLoaded;
					DrawableCache.CacheDrawable(Key, drawable, CacheMode, View);
					return IsLoaded;
				}
			}
			catch (Exception ex)
			{
				Log.Debug("ImageProxy: Error loading image from cache: {0}", ex.ToString());
			}
			return false;
		}

		internal void Load(View view)
		{
			View = view;
			// Re-entry is blocked while a load is running, and clearing _disposed lets a disposed
			// proxy be loaded again.
			if (IsLoading) return;

			IsLoading = true;
			_disposed = false;

			if (IsLoaded)
				NotifyComplete();
			else if (!LoadFromCache() && Request != null)
			{
				// The download runs on a pool thread, so SetImage, NotifyComplete and OnLoaded can
				// be called off the thread that called Load.
				ThreadPool.QueueUserWorkItem(_ => DownloadImage());
			}
		}

		void DownloadImage()
		{
			try
			{
				if (_disposed) return;

				// The cache is checked again because it may have been filled between queuing and
				// running.
				if (LoadFromCache())
				{
					NotifyComplete();
					return;
				}

				if (Runtime.ApplicationInstance == null)
				{
					var e = "ApplicationInstance is NULL we won't be able to retrieve the image...";
					Log.Info(e);
					NotifyFailed(new Exception(e));
					return;
				}
				if (Runtime.ApplicationInstance.ImageCache == null)
				{
					var e = "Image cache is NULL we won't be able to retrieve the image...";
					Log.Info(e);
					NotifyFailed(new Exception(e));
					return;
				}
				if (Request == null) return;
				// A blank URL counts as complete with no image, so IsLoaded becomes true while
				// Image stays null.
				if (Request.URL.Equals("about:blank", StringComparison.OrdinalIgnoreCase))
				{
					NotifyComplete();
					return;
				}
				// Subscribing before RequestData means a completion raised during that call still
				// reaches these handlers.
				Request.RequestCompleted += Request_RequestCompleted;
				Request.RequestFailed += Request_RequestFailed;

				// Kicks off the process of asyncronously loading the drawable
				// Once it the drawable has been loaded it will be available in the cache
				var drawable = Runtime.ApplicationInstance.ImageCache.RequestData(Request);
				if (drawable != null && !isDefaultImage(drawable))
				{
					// Insert in to cache directly so the 'main' thread has immediate access to the drawable
					DrawableCache.CacheDrawable(Key, drawable, CacheMode, null);
					SetImage(drawable);
				}

			}
			catch (Exception e)
			{
				Log.Error("Error downloading image: {0}", e.ToString());
				NotifyFailed(e);
			}

		}

		void Request_RequestCompleted(object sender, CacheRequestCompletedEventArgs<string> e)
		{
			// Prefetch drawable just in case we were unable to cache it
			var drawable = e.Request.Result as Drawable;
			e.Request.Result = null;
			if (drawable != null)
				DrawableCache.CacheDrawable(Key, drawable, CacheMode, null);
			else
				drawable = DrawableCache.GetDrawable(null, Key, CacheMode);

			SetImage(drawable);
		}

		void Request_RequestFailed(object sender, CacheRequestCompletedEventArgs<string> e)
		{
			Log.Trace("Failed to download image from '{0}' > Reason: {1}", e.Request.URL, e.Exception.Message);

			ClearImage();
			if (_disposed) return;
			// The post-decrement tests the old value: with _retries at 1, the first DNS failure
			// retries and leaves 0, and the next one fails.
			if (_retries-- > 0 && e.Exception.Message == "Error: NameResolutionFailure")
			{
				Log.Trace("DNS Failure, retry downloading: '{0}'", e.Request.URL);
				IsLoading = false;
				// IsLoading must be reset, or Load would return at its re-entry guard.
				Load(View);
			}
			else
				NotifyFailed(e.Exception);
		}

		private Drawable SetImage(Drawable img)
		{
			// A disposed drawable yields null, and handing over the current image again raises no
			// second notification.
			if (img.IsDisposed()) return null;
			if (img == _image) return img;
			if (!_disposed)
			{
				Image = img;
				NotifyComplete();
			}
			return img;
		}

		internal void NotifyComplete()
		{
			IsLoading = false;
			if (_disposed)
			{
				// After disposal, the image is cached asynchronously rather than lost, then
				// released.
				if (_image != null && CacheMode != CacheMode.None)
					DrawableCache.CacheDrawableAsync(Key, _image, CacheMode, null).ConfigureAwait(false);
				ClearImage();
			}
			else
			{
				IsLoaded = true;
				// With no OnLoaded listener and no caching, nothing else would use the image, so
				// it is dropped.
				if (OnLoaded != null)
					OnLoaded(this, EventArgs.Empty);
				else if (CacheMode == CacheMode.None)
					ClearImage();
			}
		}

		internal void NotifyFailed(Exception e)
		{
			IsLoaded = false;
			IsLoading = false;
			// After disposal, or with no OnError listener, the failure is only logged and the
			// image cleared.
			if (!_disposed && OnError != null)
				OnError(this, new UnhandledExceptionEventArgs(e, false));
			else
			{
				Log.Debug("DWImageProxy FAILED: Self destruct sequence initiated! 3...2...1... @#$%^&*");
				ClearImage();
			}
		}

		void CancelRequest()
		{
			if (Request != null)
			{
				Runtime.ApplicationInstance.NotNull(a => a.ImageCache.NotNull(c => c.CancelRequest(Request)));
			}
		}

		void UnwireRequest()
		{
			if (Request != null)
			{
				Request.RequestCompleted -= Request_RequestCompleted;
				Request.RequestFailed -= Request_RequestFailed;
			}
		}

		void ClearImage()
		{
			_image = null;
			IsLoaded = false;
		}

		public void Dispose()
		{
			_disposed = true;
			UnwireRequest();
			CancelRequest();
			OnLoaded.Unwire();
			OnError.Unwire();
			OnLoaded = null;
			OnError = null;
			ClearImage();
			Request = null;
			IsLoaded = false;
			IsLoading = false;
		}
	}
}
