/*
 * Shows a PDF file as swipeable pages, rendering each page to a bitmap off the UI thread, with a
 * page counter overlay. PdfViewer builds a PDFAdapter from the file, adds the pager only when
 * opening succeeded, and records the outcome in the static Failed flag. The adapter opens the file
 * read-only, creates a PdfRenderer and sets the page count. InstantiateItem adds an empty zoomable
 * view, renders the page in a background task under a lock shared by every adapter, and posts the
 * bitmap back to the UI thread. Disposing the viewer disposes the adapter, which closes the
 * renderer and descriptor under the same lock.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Pdf;
using Android.Util;
using Android.Webkit;
using Pelvedor.StaticResources;
using Pelvedor.Components.Adapters;
using Pelvedor.Components.Views;
using UK.CO.Senab.Photoview;

namespace Pelvedor.Controls.Pdf;

internal class PdfViewer : FrameLayout {
	private StackedViewPager _pager;
	private PDFAdapter _adapter;

	private TextView _pageInfo;

	/// <summary>
	/// Static, so it reflects whether the most recently constructed viewer failed to open its
	/// file.
	/// </summary>
	internal static bool Failed { get; private set; }	

	internal PdfViewer (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
	{
	}

	internal PdfViewer (Context context, Java.IO.File file) : base (context)
	{
		// A disposed context or file leaves an empty frame with no adapter or pager.
		if (context.IsDisposed () || file.IsDisposed ()) return;

		_adapter = new PDFAdapter(file);
		_adapter.OnPageSelected += OnPageSelected;
		// Failed reflects only an exception caught while opening. A descriptor that proves invalid
		// is logged instead.
		Failed = _adapter.Exception != null;

		if (!Failed) {
			_pager = new StackedViewPager (context) { Adapter = _adapter };
			AddView (_pager);
			SetBackgroundColor (Color.White);
		}
	}

	void OnPageSelected (object sender, EventArgs e)
	{
		// _pageInfo starts unset and is created only here, whenever IsDestroyed reports it gone.
		if (_pageInfo.IsDestroyed ()) {
			CreatePageInfo ();
		}
		if (!_adapter.IsDisposed ()) {
			// Example: CurrentIndex 0 with 12 pages shows "1 / 12".
			_pageInfo.NotDestroyed (p => p.Text = $"{_adapter.CurrentIndex + 1} / {_adapter.Count}");
		}
	}

	void CreatePageInfo () { 
		var layoutParams = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) {
			Gravity = GravityFlags.Bottom | GravityFlags.Left
		};
		_pageInfo = new TextView (Context) { LayoutParameters = layoutParams };
		// White text sits on black at 0.3 alpha, pinned to the bottom-left corner over the page.
		_pageInfo.SetBackgroundColor (ColorUtil.FromAlpha (Color.Black, 0.3f));
		_pageInfo.SetTextColor (Color.White);
		_pageInfo.SetPadding (10, 5, 10, 5);
		_pageInfo.FadeIn (400, null);
		AddView (_pageInfo);
	}

	protected override void Dispose (bool disposing)
	{
		if (disposing) {
			_adapter.NotDisposed (a => {
				a.OnPageSelected -= OnPageSelected;
				a.Dispose ();
			});
			_pager.Destroy ();
		}

		base.Dispose (disposing);
	}

	private class PDFAdapter : ViewAdapter {
		#region Variables

		ParcelFileDescriptor _fileDescriptor;
		PdfRenderer _pdfRenderer;
		/// <summary>
		/// Because the lock is static, rendering and cleanup are serialized across all adapter
		/// instances, not just within one.
		/// </summary>
		static object renderLock = new object ();

		#endregion

		#region Properties

		internal Exception Exception { get; private set; }

		#endregion

		#region Initalization and destruction ..
		internal PDFAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		internal PDFAdapter (Java.IO.File file) : base (null, 0)
		{
			if (_disposed || file == null || file.IsDisposed ())
				return;

			var filePath = file.AbsolutePath;

			try {
				lock (renderLock) {
					if (_disposed || file == null || file.IsDisposed ())
						return;
					_fileDescriptor = OpenFile (file);
					// The renderer is created only for a descriptor that is present and valid.
					// Otherwise no page count is set and a warning is logged.
					if (!_fileDescriptor.IsDisposed () && !_fileDescriptor.FileDescriptor.IsDisposed () && _fileDescriptor.FileDescriptor.Valid ()) {
						_pdfRenderer = new PdfRenderer (_fileDescriptor);
						SetCount (_pdfRenderer.PageCount);
					} else {

						System.Log.Warning ("Could not open pdf file, fileDescriptor is NULL");
					}
				}

			} catch (Exception ex) {
				// The exception is kept so PdfViewer reports Failed and skips the pager, and
				// Cleanup closes whatever was already opened.
				Exception = ex;
				Cleanup ();
				GC.Collect ();
				System.Log.Error ("Error creating pdf adapter: {0}", ex.ToString ());
			}
		}

		static ParcelFileDescriptor OpenFile (Java.IO.File file)
		{
			// A missing or disposed file yields null instead of an exception from Open.
			if (file == null || file.IsDisposed () || !file.Exists ())
				return null;
			return ParcelFileDescriptor.Open (file, ParcelFileMode.ReadOnly);
		}

		public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			var image = new PDFView (container.Context);
			container.AddView (image);
			// The page renders in a thread-pool task so InstantiateItem can return immediately.
			// The view stays blank until the bitmap arrives.
			Task.Run (() => {
				if (_disposed)
					return;
				Bitmap bitmap = null;
				// Holding renderLock keeps Cleanup from closing the renderer during a render, and
				// PdfRenderer allows only one open page at a time.
				lock (renderLock) {
					if (_disposed || image.IsDestroyed () || _pdfRenderer.IsDisposed ())
						return;
					PdfRenderer.Page currentPage = null;
					try {
						currentPage = _pdfRenderer.OpenPage (position);
						// The bitmap matches the page's reported width and height in ARGB_8888.
						bitmap = Bitmap.CreateBitmap (currentPage.Width, currentPage.Height, Bitmap.Config.Argb8888);
						currentPage.Render (bitmap, null, null, PdfRenderMode.ForDisplay);

					} catch (Exception ex) {
						System.Log.Debug (ex);
						bitmap.Destroy ();
						bitmap = null;
					} finally {
						// The page is closed on every path so that the next OpenPage can succeed.
						currentPage.NotDisposed (p => {
							p.Close ();
							p.Dispose ();
						});
					}
				}

				// The view is touched only on the UI thread. If the adapter or view went away
				// meanwhile, the bitmap is destroyed instead of being set.
				UIManager.Execute (() => {
					if (!_disposed && !image.IsDestroyed ())
						image.SetImageBitmap (bitmap);
					else
						bitmap.Destroy ();
				});
			}).ConfigureAwait (false);


			return image;
		}

		public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object)
		{
			(@object as View).NotDestroyed (v => v.Destroy ());
			MemoryUtils.Flush ();
		}

		public override void DestroyItem (View container, int position, Java.Lang.Object @object)
		{
			(@object as View).NotDestroyed (v => v.Destroy ());
			MemoryUtils.Flush ();
		}

		void Cleanup ()
		{
			try {
				lock (renderLock) {
					// The renderer is closed before the descriptor it reads from. A failed close
					// is logged, and disposal still proceeds.
					_pdfRenderer.NotDisposed (r => {
						try {
							r.Close ();
						} catch (Exception ex) {
							System.Log.Warning ("Error closing pdfRenderer: {0}", ex.ToString ());
						}
						r.Dispose ();
					});
					_pdfRenderer = null;
					_fileDescriptor.NotDisposed (fd => {
						try {
							fd.Close ();
						} catch (Exception ex) {
							System.Log.Warning ("Error closing pdf fileDescriptor: {0}", ex.ToString ());
						}
						fd.Dispose ();
					});
					_fileDescriptor = null;
				}
			} catch (Exception ex) {
				System.Log.Error ("Error during PDFAdapter cleanup: {0}", ex.ToString ());
			}
		}

		public override int GetItemPosition (Java.Lang.Object @object)
		{
			// PositionNone tells the pager that no existing page view can be kept after a data-set
			// change, so all of them are recreated.
			return PositionNone;
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				Cleanup ();
			}

			base.Dispose (disposing);
		}
		#endregion

		private class PDFView : PhotoView
		{
			public PDFView (Context context) : base (context)
			{
			}

			public PDFView (Context context, IAttributeSet attrs) : base (context, attrs)
			{
			}

			public PDFView (Context context, IAttributeSet attrs, int p2) : base (context, attrs, p2)
			{
			}

			protected PDFView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			protected override void Dispose (bool disposing)
			{
				// Frees the rendered bitmap together with the view. Errors are logged at info
				// level, and base disposal still runs.
				if (disposing) {
					try {
						(this.Drawable as BitmapDrawable).NotDisposed (drawable => {
							drawable.Bitmap.Destroy ();
							drawable.Destroy (true);
						});
					} catch (Exception ex) {
						System.Log.Info ("PDFViewer: Error destroying item: {0}", ex.ToString ());
					}

				}

				base.Dispose (disposing);
			}
		}
	}
}
