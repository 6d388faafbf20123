/*
 * A layout that fetches a PDF through a disk-backed Cache and then shows it. On API 21 and above,
 * it embeds a PdfViewer and adds a share action to the action bar. Below API 21, it opens the file
 * in an external app and adds an "Open PDF" button. LoadPdf builds a request keyed by the URL's
 * hash. On a cache hit it displays at once; on a miss it raises OnStartLoading and waits for
 * request_RequestCompleted. That handler moves to the UI thread, raises OnFinishedLoading and
 * displays. DisplayRequest records the local file path that external opening relies on.
 */
using System;
using System.IO;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.OS;
using Android.Runtime;
using Android.Views.Animations;

using Java.IO;
using Java.Net;

using Pelvedor.Services;

using Pelvedor.Controls.ActionBar;

namespace Pelvedor.Controls.Pdf
{
    internal class AMPdfView : LinearLayout
    {
        DWButton _openPdfButton;
        Cache<string, byte[]> _cache;
        Style _style;
        /// <summary>
        /// _pdf is the last requested URL and is used in log messages. _localUri is the cached file
        /// path; it stays null until DisplayRequest runs, and DisplayPDFExternal treats null as
        /// nothing to open.
        /// </summary>
        string _pdf, _localUri;
        /// <summary>
        /// Created once and reused, so OnVisibilityChanged can find this same instance with
        /// HasAction.
        /// </summary>
        DelegateAction _openExternalAction;

        internal event EventHandler<EventArgs> OnStartLoading, OnFinishedLoading;    // messages
        internal event EventHandler<DataEventArgs<string>> OnError;


        public AMPdfView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public AMPdfView(Context context) : base(context) { }

        public AMPdfView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Only this constructor sets _style; with the other constructors the button is built with
        /// a null style.
        /// </summary>
        public AMPdfView(Context context, Style style) : base(context)
        {
            _style = style;
            SetGravity(GravityFlags.Center);
        }


        internal void LoadPdf(string pdf)
        {
            _pdf = pdf;

            // An empty URL raises OnError with a localized message and never touches the cache,
            // though _pdf has already been overwritten.
            if (pdf.IsNullOrEmpty())
            {
                OnError.Dispatch(this, () => new DataEventArgs<string>(L.S["No pdf url provided"]));
                return;
            }

            // The cache is created on first use and then reused. It keeps files only on disk,
            // because the memory cache is off, and it stores bytes unchanged through
            // ConvertFromMemory.
            if (_cache == null)
            {
                _cache = new Cache<string, byte[]>(
                    null,
                    ConvertFromMemory,
                    null,
                    CreateCachePath())
                { UseMemoryCache = false };
            }

            // The URL's hash code serves as both the request id and the file name, so
            // "<hash>.pdf"; two URLs with equal hash codes resolve to the same file.
            string uuid = pdf.GetHashCode().ToString();
            var request = new InternalDataRequest(uuid, pdf, uuid + ".pdf", "");

            request.RequestCompleted += request_RequestCompleted;
            request.RequestFailed += request_RequestFailed;

            // A non-null result is treated as already cached. The completion handler is removed so
            // that display does not run a second time; the failure handler stays attached.
            if (_cache.RequestData(request) != null)
            {
                request.RequestCompleted -= request_RequestCompleted;
                DisplayRequest(request, true);
            }
            else
                OnStartLoading.Dispatch(this);
        }

        /// <summary>
        /// The directory is named after the application's upper-cased DrawingNo inside public
        /// Downloads. Mkdir creates only that last directory level.
        /// </summary>
        private string CreateCachePath()
        {
            string _directory = AppData.Services.IApplicationService.CurrentApplication.DrawingNo.ToUpperInvariant();

            Java.IO.File dir = global::Android.OS.Environment.GetExternalStoragePublicDirectory(
                global::Android.OS.Environment.DirectoryDownloads + "/" + _directory + "/");

            if (!dir.Exists())
            {
                dir.Mkdir();
            }

            return dir.Path;
        }

        /// <summary>
        /// A pass-through converter: the stored bytes and the returned bytes are the same array.
        /// </summary>
        private byte[] ConvertFromMemory(byte[] input, ICacheRequest<string> request, out byte[] compressed)
        {
            compressed = input;
            return input;
        }

        /// <summary>
        /// Unsubscribes first so the handler runs once per request. IsDestroyed is checked again
        /// inside the UI action because the view can be destroyed before that action runs.
        /// </summary>
        private void request_RequestCompleted(object sender, CacheRequestCompletedEventArgs<string> e)
        {
            e.Request.RequestCompleted -= request_RequestCompleted;

            if (!this.IsDestroyed())
            {
                UIManager.Execute(() =>
                {
                    if (!this.IsDestroyed())
                    {
                        OnFinishedLoading.Dispatch(this);
                        DisplayRequest(e.Request, true);
                    }
                });
            }
        }

        private void request_RequestFailed(object sender, CacheRequestCompletedEventArgs<string> e)
        {
            OnError.Dispatch(this);
        }


        /// <summary>
        /// Style comes from _style; clicking the button reopens the file externally.
        /// </summary>
        private void DisplayButton()
        {
            _openPdfButton = new DWButton(Context, _style)
                {
                    LayoutParameters = new LayoutParams(
                            LayoutParams.WrapContent,
                            LayoutParams.WrapContent),
                    Text = L.S["Open"] + " PDF"
                };
            _openPdfButton.OnClick += DisplayPDFExternal;
            _openPdfButton.SetPadding(20);
            _openPdfButton.FadeIn(400);

            AddView(_openPdfButton);
        }

        /// <summary>
        /// On an exception, OnError is raised and one more attempt runs with retry false; a second
        /// failure is logged instead. A request that fails twice therefore raises OnError twice.
        /// </summary>
        private void DisplayRequest(ICacheRequest<string> request, bool retry = true)
        {
            try
            {
                if (!this.IsDestroyed())
                {
                    _localUri = _cache.LocalFile(request);

                    // fix Android 4.4 Emulator issue
                    if ((int)Build.VERSION.SdkInt < 21)
                    {
                        // On older platforms the file opens externally right away, and the button
                        // allows reopening it.
                        DisplayPDFExternal();
                        DisplayButton();
                    }
                    else
                    {
                        // The internal path resolves the local file again when the UI action runs.
                        UIManager.Execute(() => DisplayPdfInternal(_cache.LocalFile(request)));
                    }
                }
            }
            catch (Exception ex)
            {
                if (!this.IsDestroyed())
                {
                    OnError.Dispatch(this);
                }

                if (retry)
                    DisplayRequest(request, false);
                else
                    AndroidExtensions.Debug(ex, "Could not display pdf: {0}".F(request.URL), true);
            }
        }

        private void DisplayPDFExternal(object sender = null, EventArgs args = null)
        {
            // Does nothing until DisplayRequest has set a file path.
            if (this.IsDestroyed() || _localUri == null)
                return;

            try
            {
                Intent intent = new Intent(Intent.ActionView);

                Java.IO.File pdfToView = new Java.IO.File(_localUri);
                pdfToView.SetReadable(true);

                // The file is exposed through a FileProvider whose authority is
                // "<package>.provider", which must match the manifest. A NullPointerException here
                // is logged as that provider being missing.
                global::Android.Net.Uri fileUri = global::Android.Support.V4.Content.FileProvider.GetUriForFile(
                        Context.ApplicationContext, 
                        Context.PackageName + ".provider", 
                        pdfToView);

                intent.SetDataAndType(fileUri, "application/pdf");
                intent.SetFlags(ActivityFlags.ClearWhenTaskReset | ActivityFlags.NewTask);
                intent.SetFlags(ActivityFlags.GrantReadUriPermission);

                UIManager.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                // Thrown when no installed app handles application/pdf.
                Toast.MakeText(Context, L.S["No PDF Reader found"], ToastLength.Long).Show();
            }
            catch (URISyntaxException ex)
            {
                System.Log.Debug("Cannot parse url [{0}]: {1}", _pdf, ex.Message);
            }
            catch (Java.Lang.NullPointerException)
            {
                System.Log.Info("Fileprovider(" + Context.PackageName + ".provider) in androidmanifest is missing");
            }
            catch (Exception ex)
            {
                System.Log.Info("Error dislaying PDF [{0}]: {1}", _pdf, ex.ToString());
            }
        }

        private void DisplayPdfInternal(string pdf)
        {
            // The viewer is appended as a child; the share action is built on the first call only.
            AddView(new PdfViewer(Context, new Java.IO.File(pdf)));

            if(_openExternalAction == null)
                _openExternalAction = new DelegateAction(() => DisplayPDFExternal(), Resource.Drawable.Share);

            UIManager.ActionBar
                .NotDestroyed(a => a.AddAction(_openExternalAction, true, GravityFlags.CenterVertical));
        }

        /// <summary>
        /// Reacts only to this view's own visibility change. Visible adds the share action if it is
        /// absent, and any other state removes it if it is present, so the action bar holds at most
        /// one copy.
        /// </summary>
        protected override void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            if (changedView != this)
                return;

            if (_openExternalAction != null)
            {
                UIManager.ActionBar
                    .NotDestroyed(a =>
                    {
                        bool contains = a.HasAction(_openExternalAction);

                        if (visibility == ViewStates.Visible)
                        {
                            if (!contains)
                                a.AddAction(_openExternalAction, true, GravityFlags.CenterVertical);
                        }
                        else if (contains)
                        {
                            a.RemoveAction(_openExternalAction);
                        }
                    });
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The button exists only after DisplayButton has run.
                _openPdfButton.NotDisposed(b => b.OnClick -= DisplayPDFExternal);

                OnStartLoading.Unwire();
                OnFinishedLoading.Unwire();
                OnError.Unwire();

                OnStartLoading = null;
                OnFinishedLoading = null;
                OnError = null;
            }

            base.Dispose(disposing);
        }
    }
}
