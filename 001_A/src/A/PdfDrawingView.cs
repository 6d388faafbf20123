/*
 * Downloads a PDF from a URL into a file cache under the public Downloads directory, then shows
 * it. Load creates the cache on first use and looks the URL up: a hit is shown at once, while a
 * miss raises DownloadStarted and waits for the request's completion handler, which raises
 * DownloadFinished before showing the file. ShowFile stores the cached path in _filePath, which
 * OpenExternally needs. From Lollipop on it adds a PdfPagesView and an action-bar item; below that
 * it hands the file to an external viewer and adds an open button.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls.ActionBar;
using Com.NineOldAndroids.Animations;
using Java.Net;

namespace A
{
    internal sealed class PdfDrawingView : LinearLayout
    {
        /// <summary>
        /// Only the empty-URL path gives DownloadFailed a factory for DataEventArgs carrying a
        /// localized message; the download and display failure paths pass null in its place.
        /// </summary>
        internal event EventHandler<EventArgs> DownloadStarted;
        internal event EventHandler<EventArgs> DownloadFinished;
        internal event EventHandler<DataEventArgs<string>> DownloadFailed;
        private DWButton _openButton;
        /// <summary>
        /// Created lazily by the first Load with UseMemoryCache off, so cached PDFs are read back
        /// from files in the download folder.
        /// </summary>
        private HTL<string, byte[]> _fileCache;
        private Style _style;
        private string _url;
        /// <summary>
        /// Set by ShowFile from the cache; OpenExternally returns without doing anything while it
        /// is still null.
        /// </summary>
        private string _filePath;
        private JTK _openAction;

        public PdfDrawingView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public PdfDrawingView(Context context) : base(context)
        {
        }

        public PdfDrawingView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PdfDrawingView(Context context, Style style) : base(context)
        {
            _style = style;
            SetGravity(GravityFlags.Center);
        }

        internal void Load(string url)
        {
            _url = url;
            if (WG.T(url))
            {
                WG.Q<DataEventArgs<string>>(DownloadFailed, this, () => new DataEventArgs<string>(AK.J["SDK001"]));
                return;
            }
            if (_fileCache == null)
            {
                _fileCache = new HTL<string, byte[]>(null, PassThrough, null, GetDownloadDirectory()) { UseMemoryCache = false };
            }

            // The key is the decimal text of the URL's hash code, so a hash of -1234 gives
            // "-1234"; the key also prefixes the request's third argument.
            string key = url.GetHashCode().ToString();
            AAL request = new AAL(key, url, key + "RQS001", "");
            // Both handlers are attached before the lookup. On a hit only the completion handler
            // is removed, because the file is shown directly; the failure handler stays attached.
            request.H += OnDownloadCompleted;
            request.V += OnDownloadFailed;
            byte[] data = _fileCache.PL(request);
            if (data != null)
            {
                request.H -= OnDownloadCompleted;
                ShowFile(request, true);
                return;
            }
            WG.Q<EventArgs>(DownloadStarted, this, null);
        }

        private string GetDownloadDirectory()
        {
            // The path joins the Downloads directory name, fixed strings and the current
            // application's upper-cased DrawingNo, so each drawing number gets its own folder; the
            // path is returned even if Mkdir fails.
            string drawingNo = AppData.Services.IApplicationService.CurrentApplication.DrawingNo.ToUpperInvariant();
            Java.IO.File directory = Android.OS.Environment.GetExternalStoragePublicDirectory(
                Android.OS.Environment.DirectoryDownloads + "RQS002" + drawingNo + "RQS002");
            if (!directory.Exists())
            {
                bool created = directory.Mkdir();
            }

            return directory.Path;
        }

        private byte[] PassThrough(byte[] data, ICacheRequest<string> request, out byte[] result)
        {
            result = data;
            return data;
        }

        private void OnDownloadCompleted(object sender, LAL<string> e)
        {
            e.Request.H -= OnDownloadCompleted;
            if (!this.aje())
            {
                // The aje check is repeated inside the callback passed to BX.IL, so
                // DownloadFinished and ShowFile are skipped if the check no longer holds when the
                // callback runs.
                BX.IL(() =>
                {
                    if (!this.aje())
                    {
                        WG.Q<EventArgs>(DownloadFinished, this, null);
                        ShowFile(e.Request, true);
                    }
                });
            }
        }

        private void OnDownloadFailed(object sender, LAL<string> e)
        {
            WG.Q<DataEventArgs<string>>(DownloadFailed, this, null);
        }

        private void AddOpenButton()
        {
            _openButton = new DWButton(Context, _style);
            _openButton.LayoutParameters = new LinearLayout.LayoutParams(-2, -2);
            _openButton.Text = AK.J["SBR001"] + "SBR002";
            _openButton.KHL += OpenExternally;
            _openButton.T(20);
            ObjectAnimator animator = _openButton.T(400, null);
            AddView(_openButton);
        }

        private void ShowFile(ICacheRequest<string> request, bool retry = true)
        {
            try
            {
                if (!this.aje())
                {
                    _filePath = _fileCache.amg(request);
                    // PdfRenderer, which PdfPagesView uses, exists only from API 21 (Lollipop), so
                    // older devices launch an external viewer right away and get a button to
                    // reopen it.
                    if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                    {
                        OpenExternally(null, null);
                        AddOpenButton();
                    }
                    else
                    {
                        BX.IL(() => ShowPdf(_fileCache.amg(request)));
                    }
                }
            }
            catch (Exception ex)
            {
                // A first failure raises DownloadFailed and retries once with retry false. If that
                // attempt also throws, DownloadFailed can be raised a second time and the
                // exception goes to ex.Debug with a message built from request.LL.
                if (!this.aje())
                {
                    WG.Q<DataEventArgs<string>>(DownloadFailed, this, null);
                }

                if (retry)
                {
                    ShowFile(request, false);
                }
                else
                {
                    ex.Debug(WG.Q("SDK002", request.LL), true, false);
                }
            }
        }

        private void OpenExternally(object sender = null, EventArgs e = null)
        {
            // Returns quietly when the aje check holds or no path has been stored yet.
            if (this.aje() || _filePath == null)
            {
                return;
            }

            try
            {
                Java.IO.File file = new Java.IO.File(_filePath);
                bool readable = file.SetReadable(true);
                // FileProvider builds a content URI whose authority is the package name plus a
                // suffix; if no provider with that authority is declared it throws, and the
                // general catch logs the error.
                Android.Net.Uri uri = FileProvider.GetUriForFile(Context.ApplicationContext,
                    Context.PackageName + "RQS004", file);
                Intent intent = new Intent("RQS005");
                Intent w = intent.SetDataAndType(uri, "RQS006");
                Intent x = intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset);
                Intent y = intent.SetFlags(ActivityFlags.GrantReadUriPermission);
                UIManager.StartActivity(intent, null);
            }
            catch (ActivityNotFoundException)
            {
                Toast.MakeText(Context, AK.J["SBR003"], ToastLength.Long).Show();
            }
            catch (URISyntaxException ex)
            {
                YK log = YK.H("SDK003", _url, ex.Message);
            }
            catch (Exception ex)
            {
                YK log = YK.QL("SDK004", _url, ex.ToString());
            }
        }

        private void ShowPdf(string path)
        {
            // The action item is added whether or not PdfPagesView could open the file, so opening
            // the file externally stays available.
            AddView(new PdfPagesView(Context, new Java.IO.File(path)));
            if (_openAction == null)
            {
                _openAction = new JTK(OnOpenActionClicked, 2130837677);
            }

            View item = UIManager.ActionBar.NotDestroyed<AMActionBar, View>(bar => bar.AddAction(_openAction, true, GravityFlags.CenterVertical));
        }

        protected override void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            if ((object)changedView != this)
            {
                return;
            }

            if (_openAction != null)
            {
                UIManager.ActionBar.NotDestroyed<AMActionBar>(bar =>
                {
                    if (visibility == ViewStates.Visible)
                    {
                        View item = bar.AddAction(_openAction, true, GravityFlags.CenterVertical);
                        return;
                    }
                    int removed = bar.RemoveAction(_openAction);
                });
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooks the button's click, passes each event to NDL.J and then nulls it, so no
                // subscriber stays referenced after disposal.
                _openButton.NotDisposed<DWButton>(button => { button.KHL -= OpenExternally; });
                NDL.J(DownloadStarted);
                NDL.J(DownloadFinished);
                NDL.J(DownloadFailed);
                DownloadStarted = null;
                DownloadFinished = null;
                DownloadFailed = null;
            }
            base.Dispose(disposing);
        }

        private void OnOpenActionClicked() => OpenExternally(null, null);
    }
}
