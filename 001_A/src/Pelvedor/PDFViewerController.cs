/*
 * Shows a PDF whose local path comes from a data source, in the in-app PdfViewer when possible and
 * otherwise through an external viewer. On view creation, Initialize binds the data source events
 * and RequestData either uses the current data object or asks for an update. UpdateData then
 * copies the downloaded file into an app-specific downloads folder, leaves an empty placeholder at
 * the first path, and displays the copy. Display waits through _displayOnShow until the widget is
 * shown. While the internal viewer is up, rotation and navigation-gesture settings are saved and
 * changed; OnHide restores them and removes the optional "open externally" action.
 */
namespace Pelvedor
{
    using global::Android.Content;
    using global::Android.Content.PM;
    using global::Android.Graphics;
    using global::Android.OS;
    using global::Android.Views;
    using global::Android.Widget;
    using Pelvedor.Controls.ActionBar;
    using Pelvedor.Controls.Pdf;
    using Pelvedor.Core.Base;
    using static AppData.Services;
    using MitaDex;
    using Java.IO;
    using Java.Net;
    using Java.Nio.Channels;
    using global::Android.Support.V4.Content;
    using System;
    using Java.Nio.Channels.Spi;
    using AndroidOS = global::Android.OS;
    using PelvedorWeb = global::Pelvedor.Web;

    [Widget("PDFViewer")]
    [Foundation.Preserve(AllMembers = true)]
    internal class PDFViewerController : WidgetBase
    {
        /// <summary>
        /// The copy being displayed; it is disposed in Dispose.
        /// </summary>
        private Java.IO.File _file = null;
        /// <summary>
        /// Set when Display runs before the widget is shown; OnShow clears it and displays _file.
        /// </summary>
        private bool _displayOnShow;
        /// <summary>
        /// Both backups stay null until DisplayPdfInternal saves the UIManager settings, and OnHide
        /// restores only the ones that were saved.
        /// </summary>
        private bool? _allowRotationBackup;
        private bool? _navigationGesturesBackup;

        protected TextView EmptyView = null;
        /// <summary>
        /// Created lazily; once non-null, OnShow adds it again whenever the parent's "Share" flag
        /// is true.
        /// </summary>
        private DelegateAction _openExternalAction = null;

        public PDFViewerController() : base() { }
        public PDFViewerController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership transfer) : base(ptr, transfer) { }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Initialize has to run before RequestData, because it assigns the data source that
            // RequestData reads.
            ShowActivityIndicator();
            Initialize();
            RequestData();
        }

        public override void OnShow()
        {
            base.OnShow();

            if (_displayOnShow)
            {
                _displayOnShow = false;
                Display(_file);
            }
            else if (_openExternalAction != null && ApplicationItem.Parent["Share"].DBBool())
            {
                AddOpenExternalAction();
            }
        }

        public override void OnHide()
        {
            RemoveOpenExternalAction();

            if (_allowRotationBackup != null)
            {
                UIManager.AllowRotation = _allowRotationBackup.Value;
            }

            if (_navigationGesturesBackup != null)
            {
                UIManager.NavigationGesturesEnabled = _navigationGesturesBackup.Value;
            }

            base.OnHide();
        }

        /// <summary>
        /// Builds the empty-state view only once: a full-size frame holding a centered text view,
        /// set as content and kept hidden until ShowEmptyView.
        /// </summary>
        private void CreateEmptyView()
        {
            if (EmptyView != null)
            {
                return;
            }

            var container = new FrameLayout(Activity);
            container.LayoutParameters = new FrameLayout.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.MatchParent);

            EmptyView = new TextView(Activity);
            EmptyView.LayoutParameters = new FrameLayout.LayoutParams(
                global::Android.Views.ViewGroup.LayoutParams.WrapContent,
                global::Android.Views.ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Center
            };

            container.AddView(EmptyView);
            SetContent(container);

            EmptyView.NotDestroyed(ev =>
            {
                ev.SetRoundedBackground(ApplicationItem.Style.Colors["CellBackgroundColor"], 14f);
                ev.TextSize = 14;
                ev.SetTextColor(ApplicationItem.Style.BodyColor);
                ev.Visibility = ViewStates.Gone;
            });

            EmptyView.Text = L.S["No pdf file available"];
            EmptyView.NotDestroyed(ev => ev.Visibility = ViewStates.Gone);
        }

        private void Display(File pdf)
        {
            _file = pdf;

            // This Controller needs to be displayed to show pdf
            if (IsShown)
            {
                HideActivityIndicator();

                //The internal viewer is only available from version 21. If we are using a lower version or the viewer failed, let the user open the pdf file using external viewer
                if ((int)AndroidOS.Build.VERSION.SdkInt < 21 || PdfViewer.Failed)
                {
                    DisplayPdfExternal();
                    DisplayButton();

                    // In the external path the viewer is started and a reopen button is placed
                    // before this item is popped.
                    UIManager.Pop(ApplicationItem);
                }
                else
                {
                    // The internal viewer is built through UIManager.Execute, like the other view
                    // changes in this class.
                    UIManager.Execute(DisplayPdfInternal);
                }
            }
            else //Wait until this Controller is displayed to show the Pdf
            {
                _displayOnShow = true;
            }
        }

        /// <summary>
        /// Hides the indicator and shows a toast; the current content stays as it is.
        /// </summary>
        private void DisplayError()
        {

            UIManager.Execute(() =>
            {
                HideActivityIndicator();
               
                Toast.MakeText(Context, L.S["Error loading PDF"], ToastLength.Long).Show();
            });
        }

        /// <summary>
        /// Replaces the content with a centered button that launches the external viewer again. The
        /// guard skips this when the widget, the activity or the view is already gone.
        /// </summary>
        private void DisplayButton()
        {
            UIManager.Execute(() =>
            {
                
                if (this.IsDisposed() || Activity.IsDisposed() || Activity.IsDestroyed || View.IsDestroyed())
                    return;
                
                var container = new LinearLayout(Activity);
                container.MatchParent();
                container.SetGravity(GravityFlags.Center);
                SetContent(container);

                var button = new DWButton(Context);
                button.LayoutParameters = new LinearLayout.LayoutParams(
                    global::Android.Views.ViewGroup.LayoutParams.WrapContent,
                    global::Android.Views.ViewGroup.LayoutParams.WrapContent)
                {
                    Gravity = GravityFlags.Center
                };
                button.Text = L.S["Open"] + " PDF";


                button.OnClick += (s, a) =>
                {
                    DisplayPdfExternal();
                };

                button.SetPadding(20);
                button.FadeIn();

                container.AddView(button);
            });
        }

        /// <summary>
        /// Shares the file through a FileProvider with authority "&lt;package name&gt;.provider"
        /// and starts an ACTION_VIEW intent typed "application/pdf". A missing handler shows a
        /// toast, a NullPointerException is logged as a missing provider entry, and any other error
        /// shows a toast and is logged.
        /// </summary>
        private void DisplayPdfExternal()
        {
            UIManager.Execute(() =>
            {
                // Does nothing once the widget is hidden or the file has been disposed.
                if (!IsShown || _file.IsDisposed())
                    return;

                try
                {
                    var file = FileProvider.GetUriForFile(Context.ApplicationContext, Context.PackageName + ".provider", _file);

                    var target = new Intent(Intent.ActionView);
                    target.SetDataAndType(file, "application/pdf");
                    target.SetFlags(ActivityFlags.NewDocument | ActivityFlags.NewTask);
                    target.SetFlags(ActivityFlags.GrantReadUriPermission);

                    UIManager.StartActivity(target);

                }
                catch (ActivityNotFoundException)
                {
                    Toast.MakeText(Context, L.S["No PDF Reader found"], ToastLength.Long).Show();
                }
                catch (Java.Lang.NullPointerException)
                {
                    Log.Info("Fileprovider("+Context.PackageName+ ".provider) missing in androidmanifest.xml");
                }
                catch (Exception ex)
                {
                    Toast.MakeText(Context, L.S["Could not display PDF"], ToastLength.Long).Show();
                    Log.Info("Error dislaying PDF: {0}", ex);
                }
            });
        }

        /// <summary>
        /// Returns the app's external files folder under Download/&lt;DrawingNo in upper case&gt;/;
        /// for example, DrawingNo "ab12" gives ".../Download/AB12/". The folder is created if it is
        /// missing.
        /// </summary>
        private Java.IO.File CreateExternalPath()
        {
            var postfix = IApplicationService.CurrentApplication.DrawingNo.ToUpperInvariant();
            var path = Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDownloads + "/" + postfix + "/");
            if (!path.Exists())
            {
                path.Mkdir();
            }
            return path;
        }

        /// <summary>
        /// Creates dest if needed, copies the source into it from position 0 for the source's full
        /// size, and then deletes the source. Any exception is logged and gives false; both
        /// channels are closed in finally.
        /// </summary>
        private bool MoveFile(File file, File dest)
        {
            FileChannel outputChannel = null;
            FileChannel inputChannel = null;
            bool isCompleted = false;
            try
            {
                if (!dest.Exists())
                {
                    dest.CreateNewFile();
                }
                outputChannel = new FileOutputStream(dest).Channel;
                inputChannel = new FileInputStream(file).Channel;
                inputChannel.TransferTo(0, inputChannel.Size(), outputChannel);
                inputChannel.Close();
                isCompleted = true;
                file.Delete();
            }
            catch (Exception exception)
            {
                System.Log.Debug(exception);
            }
            finally
            {
                if (inputChannel != null)
                    inputChannel.Close();
                if (outputChannel != null)
                    outputChannel.Close();
            }

            return isCompleted;
        }

        /// <summary>
        /// Returns early if the widget is hidden or the file, context or widget is disposed.
        /// </summary>
        private void DisplayPdfInternal()
        {
            if (!IsShown || _file.IsDisposed() || Context.IsDisposed() || this.IsDisposed())
            {
                return;
            }

            try
            {
                var pdfView = new PdfViewer(Context, _file);

                // PdfViewer.Failed is checked after construction. On failure the viewer is
                // destroyed, and the reopen button and external viewer take over.
                if (PdfViewer.Failed)
                {
                    pdfView.Destroy();

                    DisplayButton();
                    DisplayPdfExternal();
                }
                else
                {
                    SetContent(pdfView);

                    if (ApplicationItem.Parent["Share"].DBBool())
                    {
                        AddOpenExternalAction();
                    }

                    // The current values are saved before being overridden so that OnHide can put
                    // them back; rotation is turned on and navigation gestures off while the PDF
                    // is shown.
                    _allowRotationBackup = UIManager.AllowRotation;
                    _navigationGesturesBackup = UIManager.NavigationGesturesEnabled;
                    UIManager.AllowRotation = true;
                    UIManager.NavigationGesturesEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Log.Info("Error displaying PDF: {0}", ex);
            }
        }

        /// <summary>
        /// Creates the action once and adds it to the action bar only while the widget is shown.
        /// </summary>
        private void AddOpenExternalAction()
        {
            if (_openExternalAction == null)
            {
                _openExternalAction = new DelegateAction(DisplayPdfExternal, 2131165359);
            }

            if (IsShown)
            {
                AMActionBar.NotDestroyed(a => a.AddAction(_openExternalAction, true, GravityFlags.CenterVertical));
            }
        }

        private void RemoveOpenExternalAction()
        {
            if (_openExternalAction != null)
            {
                AMActionBar.NotDestroyed(a => a.RemoveAction(_openExternalAction));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _file.NotDisposed(f => f.Dispose());
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Landscape hides the action bar and removes the top content margin; any other orientation
        /// shows the bar again and restores the style's top margin.
        /// </summary>
        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            if(newConfig.Orientation == global::Android.Content.Res.Orientation.Landscape)
            {
                Activity.Is<BaseActionBarActivity>(a => a.HideActionBar());
                View.SetContentMargin(0);
            }else
            {
                Activity.Is<BaseActionBarActivity>(a => a.ShowActionBar());
                View.SetContentMargin(ApplicationItem.Style.ContentTopMargin);
            }
        }

        /// <summary>
        /// Marks the item as using data source "1" and widget "PDFViewer", then looks up the data
        /// source. A completed update with a non-empty path records the request URL and "encrypted"
        /// flag on the item and passes the path to UpdateData. A failed update shows the error
        /// toast.
        /// </summary>
        internal void Initialize()
        {
            this["datasource"] = "1";
            ApplicationItem.Widget = "PDFViewer";
            datasource = this.FindDataSource<IDataSource>();
            if (datasource != null)
            {
               
                datasource.UpdateCompleted += () =>
                {
                    if (!string.IsNullOrEmpty(datasource.DataObject as string))
                    {
                        var gds = datasource as GenericDataSource<string, string, string>;

                        ApplicationItem.AddArgument("url", gds.CacheRequest.URL);
                        ApplicationItem.AddArgument("encrypted", gds.CacheRequest.GetArgumentBool("encrypted", false));

                        UpdateData(datasource.DataObject as string);
                    }
                };

                datasource.UpdateFailed += (ex) =>
                {
                    DisplayError();
                };
            }
        }

        /// <summary>
        /// Uses a data object already present without fetching. Otherwise it asks for a non-forced
        /// update, and with no data source it shows the empty view.
        /// </summary>
        internal void RequestData()
        {
            if (datasource != null)
            {
                if (datasource.DataObject != null)
                {
                    UpdateData(datasource.DataObject as string);
                    return;
                }
                datasource.Update(false);
            }
            else
            {
                ShowEmptyView();
            }
        }

        private IDataSource datasource;
        /// <summary>
        /// The first path becomes an empty placeholder after a successful copy, so an empty first
        /// file with a non-empty copy means the copy can be reused. First load: a 500-byte file
        /// with no copy is moved, the empty placeholder is created, and the 500-byte copy is shown.
        /// A later load finds a 0-byte placeholder and a 500-byte copy, so the copy is shown
        /// directly. A missing first file, or an empty one with no usable copy, clears DataObject
        /// and forces Update(true) to fetch again.
        /// </summary>
        private void UpdateData(string filePath)
        {
            try
            {
                var file = new Java.IO.File(filePath);
                if (!file.Exists())
                {
                    datasource.DataObject = null;
                    datasource.Update(true);
                    return;
                }
                var fileRaw = new Java.IO.File(CreateExternalPath(), file.Name);
                // Exists is already known to be true here, so this is just an empty-file test.
                bool fileTaintedEmpty = file.Exists() && file.Length() == 0;

                if (fileRaw.Exists())
                {
                    if (fileRaw.Length() > 0 && fileTaintedEmpty)
                    {
                        Display(fileRaw);
                        return;
                    }
                    else
                    {
                        // A copy that cannot be reused is deleted so the move below starts fresh.
                        try
                        {
                            fileRaw.Delete();
                        }
                        catch (Exception exception)
                        {
                            System.Log.Debug(exception);
                        }
                    }
                }

                if(fileTaintedEmpty)
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception exception)
                    {
                        System.Log.Debug(exception);
                    }
                    datasource.DataObject = null;
                    datasource.Update(true);
                    return;
                }

                if (MoveFile(file, fileRaw) && fileRaw.Exists() && fileRaw.Length() > 0)
                {
                    // Leaves an empty file at the first path; a later UpdateData reads that as the
                    // sign to reuse the copy.
                    file.CreateNewFile();
                    Display(fileRaw);
                }
                else
                    DisplayError();

            }
            catch (Exception ex)
            {
                DisplayError();
                Log.Info("Error dislaying PDF: {0}", ex);
            }
            
        }

        /// <summary>
        /// Creates the empty view when needed, hides the indicator and fades the message in. The
        /// visibility check keeps repeated calls from replaying the fade.
        /// </summary>
        private void ShowEmptyView()
        {
            if (EmptyView == null)
            {
                CreateEmptyView();
            }

            UIManager.Execute(() =>
            {
                HideActivityIndicator();

                EmptyView.NotDestroyed(v =>
                {
                    if (v.Visibility != ViewStates.Visible)
                    {
                        v.BringToFront();
                        v.Visibility = ViewStates.Visible;
                        v.FadeIn();

                    }
                });
            });
        }
    }
}
