/*
 * Shows a local PDF as swipeable, zoomable pages. The nested adapter opens the file read-only
 * through a ParcelFileDescriptor and Android's PdfRenderer, sets its count to the page count, and
 * backs a StackedViewPager. Each position gets a PhotoView-based PageView whose bitmap is rendered
 * on a thread-pool task and handed over through BX.IL. A single static lock serializes opening,
 * rendering and releasing, because PdfRenderer allows only one open page at a time. A bottom-left
 * label showing the position and page count is built on the adapter's T event, and disposal
 * detaches the adapter and closes the renderer before its descriptor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Pdf;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Components.Adapters;
using Pelvedor.Components.Views;
using Com.NineOldAndroids.Animations;
using UK.CO.Senab.Photoview;

namespace A
{
    internal sealed class PdfPagesView : FrameLayout
    {
        private StackedViewPager _pager;
        private PdfPageAdapter _adapter;
        private TextView _pageLabel;

        internal PdfPagesView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Failed is static and shared by every instance: it tells whether the most recently
        /// constructed instance failed to open its file.
        /// </summary>
        internal static bool Failed { get; private set; }

        /// <summary>
        /// When the context or file fails its T check, the view stays empty and Failed keeps the
        /// value set by the previous instance.
        /// </summary>
        internal PdfPagesView(Context context, Java.IO.File file) : base(context)
        {
            if (context.T() || file.T())
            {
                return;
            }

            _adapter = new PdfPageAdapter(file);
            _adapter.T += OnPageChanged;
            // An adapter that failed still leaves the view without a pager.
            Failed = _adapter.Exception != null;
            if (!Failed)
            {
                _pager = new StackedViewPager(context);
                _pager.Adapter = _adapter;
                AddView(_pager);
                SetBackgroundColor(Color.White);
            }
        }

        private void OnPageChanged(object sender, EventArgs e)
        {
            // When the aje check on _pageLabel holds, a new label is built and added before its
            // text is set.
            if (_pageLabel.aje())
            {
                AddPageLabel();
            }

            if (!AndroidExtensions.T(_adapter))
            {
                string text = _pageLabel.NotDestroyed<TextView, string>(UpdatePageLabel);
            }
        }

        private void AddPageLabel()
        {
            // -2 is WrapContent; the label sits in the bottom-left corner over the pages, with
            // white text.
            FrameLayout.LayoutParams layoutParams = new FrameLayout.LayoutParams(-2, -2)
            { Gravity = GravityFlags.Left | GravityFlags.Bottom };
            _pageLabel = new TextView(Context);
            _pageLabel.LayoutParameters = layoutParams;
            _pageLabel.SetBackgroundColor(UG.Q(Color.Black, 0.3f));
            _pageLabel.SetTextColor(Color.White);
            _pageLabel.SetPadding(10, 5, 10, 5);
            ObjectAnimator animator = _pageLabel.T(400, null);
            AddView(_pageLabel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _adapter.NotDisposed<PdfPageAdapter>(DetachAdapter);
                _pager.Destroy();
            }
            base.Dispose(disposing);
        }

        private string UpdatePageLabel(TextView label)
        {
            // CurrentIndex is zero-based, so the first of 12 pages passes 1 and 12 to the format;
            // the assigned text is also returned to NotDestroyed.
            return label.Text = string.Format("BL001", _adapter.CurrentIndex + 1, _adapter.Count);
        }

        private void DetachAdapter(PdfPageAdapter adapter)
        {
            adapter.T -= OnPageChanged;
            adapter.Dispose();
        }

        private sealed class PdfPageAdapter : ViewAdapter
        {
            /// <summary>
            /// Static, so the renderers of every PdfPagesView in the process share one lock and
            /// never render at the same time.
            /// </summary>
            private static object s_lock = new object();
            private ParcelFileDescriptor _descriptor;
            private PdfRenderer _renderer;

            internal PdfPageAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
            {
            }

            internal PdfPageAdapter(Java.IO.File file) : base(null, 0)
            {
                if (_disposed || file == null || file.T())
                {
                    return;
                }

                string path = file.AbsolutePath;
                try
                {
                    // The checks are repeated inside the lock because the adapter may have been
                    // disposed while waiting for it.
                    lock (s_lock)
                    {
                        if (_disposed || file == null || file.T())
                        {
                            return;
                        }

                        _descriptor = OpenDescriptor(file);
                        // The renderer is created only when the descriptor exists and its
                        // FileDescriptor is valid. Otherwise the failure is just logged, Exception
                        // stays null, and the owning view still builds a pager.
                        if (!_descriptor.T() && !_descriptor.FileDescriptor.T() && _descriptor.FileDescriptor.Valid())
                        {
                            _renderer = new PdfRenderer(_descriptor);
                            SetCount(_renderer.PageCount);
                        }
                        else
                        {
                            YK log = YK.U("BL003");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, such as PdfRenderer rejecting a file that isn't a readable
                    // PDF, is kept in Exception for PdfPagesView.Failed, and whatever was opened
                    // is released before a forced collection.
                    Exception = ex;
                    ReleaseRenderer();
                    GC.Collect();
                    YK log = YK.G("BL004", ex.ToString());
                }
            }

            internal Exception Exception { get; private set; }

            /// <summary>
            /// Returns null for a missing file instead of letting ParcelFileDescriptor.Open throw.
            /// </summary>
            private static ParcelFileDescriptor OpenDescriptor(Java.IO.File file)
            {
                if (file == null || file.T() || !file.Exists())
                {
                    return null;
                }

                return ParcelFileDescriptor.Open(file, ParcelFileMode.ReadOnly);
            }

            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
            {
                // The page view is added and returned at once, still empty; its bitmap arrives
                // later from the background task, which is not awaited, and position is used
                // directly as the zero-based page index.
                PageView view = new PageView(container.Context);
                container.AddView(view);
                ConfiguredTaskAwaitable task = Task.Run(() => RenderPage(view, position)).ConfigureAwait(false);
                return view;
            }

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
            {
                // Both DestroyItem overloads do the same thing: they hand the view to RemoveView
                // through NotDestroyed, then call GE.J.
                View view = @object as View;
                view.NotDestroyed<View>(RemoveView);
                GE.J();
            }

            public override void DestroyItem(View container, int position, Java.Lang.Object @object)
            {
                View view = @object as View;
                view.NotDestroyed<View>(RemoveView);
                GE.J();
            }

            private void RenderPage(PageView view, int position)
            {
                // Checked here and again inside the lock, since the adapter may be disposed while
                // the task waits.
                if (_disposed)
                {
                    return;
                }

                Bitmap bitmap = null;
                lock (s_lock)
                {
                    if (_disposed || view.aje() || _renderer.T())
                    {
                        return;
                    }

                    PdfRenderer.Page page = null;
                    try
                    {
                        page = _renderer.OpenPage(position);
                        // The bitmap matches the page size in points at 4 bytes per pixel, so an
                        // A4 page of 595 by 842 points needs about 2 MB.
                        bitmap = Bitmap.CreateBitmap(page.Width, page.Height, Bitmap.Config.Argb8888);
                        page.Render(bitmap, null, null, PdfRenderMode.ForDisplay);
                    }
                    catch (Exception ex)
                    {
                        YK.H(ex);
                        bitmap.aji();
                        bitmap = null;
                    }
                    finally
                    {
                        // The page is closed in finally, still under the lock, because PdfRenderer
                        // refuses to open another page while one is open.
                        page.NotDisposed<PdfRenderer.Page>(ClosePage);
                    }
                }

                // The bitmap goes to the view only if the adapter isn't disposed and the view
                // passes the aje check; in every other case it is handed to aji.
                BX.IL(() =>
                {
                    if (!_disposed)
                    {
                        if (!view.aje())
                        {
                            view.SetImageBitmap(bitmap);
                            return;
                        }
                    }

                    bitmap.aji();
                });
            }

            /// <summary>
            /// Closes the renderer before the descriptor it reads from and nulls both fields. It is
            /// called on constructor failure and from Dispose, and any error is logged.
            /// </summary>
            private void ReleaseRenderer()
            {
                try
                {
                    lock (s_lock)
                    {
                        PdfRenderer renderer = _renderer;
                        renderer.NotDisposed<PdfRenderer>(CloseRenderer);
                        _renderer = null;
                        _descriptor.NotDisposed<ParcelFileDescriptor>(CloseDescriptor);
                        _descriptor = null;
                    }
                }
                catch (Exception ex)
                {
                    YK log = YK.G("BL005", ex.ToString());
                }
            }

            public override int GetItemPosition(Java.Lang.Object @object)
            {
                // PositionNone tells the pager that every item is gone, so on a data-set change
                // all pages are destroyed and instantiated again.
                return PositionNone;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    ReleaseRenderer();
                }
                base.Dispose(disposing);
            }

            private static void ClosePage(PdfRenderer.Page page)
            {
                page.Close();
                page.Dispose();
            }

            private static void RemoveView(View view)
            {
                view.C();
            }

            /// <summary>
            /// Close errors are logged so Dispose still runs; CloseDescriptor follows the same
            /// pattern.
            /// </summary>
            private static void CloseRenderer(PdfRenderer renderer)
            {
                try
                {
                    renderer.Close();
                }
                catch (Exception ex)
                {
                    YK log = YK.U("BL007", ex.ToString());
                }
                renderer.Dispose();
            }

            private static void CloseDescriptor(ParcelFileDescriptor descriptor)
            {
                try
                {
                    descriptor.Close();
                }
                catch (Exception ex)
                {
                    YK log = YK.U("BL008", ex.ToString());
                }
                descriptor.Dispose();
            }

            /// <summary>
            /// When disposed, the page view passes its BitmapDrawable's bitmap to aji and calls the
            /// drawable's T(true); errors are logged so base.Dispose still runs.
            /// </summary>
            private sealed class PageView : PhotoView
            {
                public PageView(Context context) : base(context)
                {
                }

                public PageView(Context context, IAttributeSet attrs) : base(context, attrs)
                {
                }

                public PageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
                {
                }

                protected PageView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
                {
                }

                protected override void Dispose(bool disposing)
                {
                    if (disposing)
                    {
                        try
                        {
                            BitmapDrawable drawable = Drawable as BitmapDrawable;
                            if (!drawable.T())
                            {
                                drawable.Bitmap.aji();
                                drawable.T(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            YK log = YK.QL("BL006", ex.ToString());
                        }
                    }
                    base.Dispose(disposing);
                }
            }
        }
    }
}
