/*
 * A camera QR scanner widget. Once camera permission is granted on show, a ScannerFragment is
 * created a single time and displayed. Each decoded code makes the device vibrate and is handled
 * unless an earlier scan is still being processed; the fragment is paused meanwhile. The value
 * either opens a filtered child data list, when QRScanHelper finds one for this item, or goes to
 * QRScanHelper.HandleAction. With PreserveScanningHistory set, scans are appended on a background
 * thread to the encrypted JSON blob "QR_{ServerId:N}.dat", which the History button's
 * QRHistoryController child reads and edits.
 */
namespace Pelvedor.Widgets
{
    using static AppData.Services;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.OS;
    using ZXing;
    using System;
    using System.Threading;
    using Newtonsoft.Json.Linq;
    using MitaDex;
    using System.IO;
    using System.Text;
    using static AppData;
    using global::Android.Views;
    using System.Linq;

    [Widget("QRCode")]
    [PelvedorID("A1113604-8E37-4495-9638-4895BE319F58", "QRCode scanner")]
    class QRScannerController : WidgetBase
    {
        private ScannerFragment scannerFragment;
        private View btnHistory;
        /// <summary>
        /// Set from a scan's arrival until its handling ends. The fragment callback drops scans
        /// while it is set.
        /// </summary>
        private bool isProcessingScan;
        /// <summary>
        /// Stops a second permission request from starting while one is still awaited.
        /// </summary>
        private bool _isAskingPermission;
        private PermissionsResult _permissionResult;
        /// <summary>
        /// Stays -1 until OnPause removes the button. It then holds the index returned by the
        /// removal, so AddHistoryButton can put the button back in the same place.
        /// </summary>
        private int btnHistoryPosition = -1;
        /// <summary>
        /// Created on the first ShowHistory and reused afterwards.
        /// </summary>
        private ApplicationItem historyChildItem;

        public QRScannerController() : base(Resource.Layout.qr_scanner, Resource.Drawable.qrscanstand)
        {
        }

        public QRScannerController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner)
        {
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            // Layout
            SetupLayout();
        }

        private void AddHistoryButton()
        {
            if (PreserveScanningHistory)
            {
                if (btnHistoryPosition != -1)
                {
                    // If we have had the button before, use the index position to reinsert it on the exact postion as before
                    AMActionBar.AddCustomButtonView(L.S["History"], btnHistory, btnHistoryPosition);
                }
                else
                {
                    // The returned view is kept so that OnPause can tell that a button exists.
                    btnHistory = AMActionBar.AddButton(L.S["History"], () => HandleShowHistoryButtonClicked(null, null));
                }
            }
        }

        private void RemoveHistoryButton()
        {
            AMActionBar.RemoveButton(L.S["History"]);
        }

        public override async void OnShow()
        {
            base.OnShow();

            // Action buttons
            isProcessingScan = false;

            AddHistoryButton();

            // Request permission if we still need if
            // Android - Permission
            if (!_isAskingPermission)
            {
                _isAskingPermission = true;

                // A granted permission result is kept for the lifetime of the widget; a denied one
                // is checked again on a later OnShow.
                _permissionResult = (_permissionResult != null && _permissionResult.AllGranted) ? _permissionResult : await PermissionsManager.CheckPermissionAsync(Permissions.Camera);

                // Qr Scanner
                SetupQRScanner();
            }
            // Cleanup
            if (_permissionResult != null) _isAskingPermission = false;
        }

        public override void OnHide()
        {
            // Unlike OnPause, this removes the button without recording its position.
            RemoveHistoryButton();

            DestroyScanner();
            // Call base
            base.OnHide();
        }

        public override void OnPause()
        {
            base.OnPause();

            if (btnHistory != null)
            {
                // Records the index so that AddHistoryButton can reinsert the view in the same
                // place.
                btnHistoryPosition = AMActionBar.RemoveButton(L.S["History"]);
            }
        }

        private void HandleShowHistoryButtonClicked(object sender, EventArgs e)
        {
            ShowHistory();
        }

        private async void HandleScanResultInternal(string result)
        {
            // Make sure we stop scanning; scanning is a continious process for this Android library and preview / activity title...
            scannerFragment.Pause();
            isProcessingScan = true;

            var didHandle = false;
            QRResultType resultType;
            // Pass final result
            HandleResult(result, out didHandle, out resultType, OnResume: () =>
            {
                isProcessingScan = false;
                scannerFragment.NotDisposed(s => s.Resume());
            });

            // If there was no result; resume scanning
            if (resultType == QRResultType.Empty)
            {
                isProcessingScan = false;
                scannerFragment.Resume();
            }
        }

        private void DestroyScanner()
        {
            if (scannerFragment == null)
                return;

            scannerFragment.Destroy();
        }

        /// <summary>
        /// Settings are read from the widget's own keys, taken as they stand.
        /// </summary>
        protected virtual bool PreserveScanningHistory => Global.DBBool(this["PreserveScanningHistory"]);

        protected virtual string LaserImage => this["laser"];

        protected virtual string Text => this["tekst"];

        protected virtual void HandleResult(string result, out bool resultWasRecognized, out QRResultType resultType, Action OnResume = null)
        {
            // If empty; we're done...
            if (string.IsNullOrWhiteSpace(result))
            {
                resultWasRecognized = false;
                resultType = QRResultType.Empty;
                return;
            }

            // Unlike a tap in the history list, a found detail data list takes precedence over
            // every value here, including ones starting with "http".
            var detailApplicationItem = QRScanHelper.GetDataListApplicationItem(ApplicationItem);

            // If this is our type; handle it; otherwise let the other action control handle it.
            if (detailApplicationItem != null)
            {
                resultWasRecognized = true;
                resultType = QRResultType.Filter;
             
                // Stored with type Filter before the child data list is shown.
                StoreScanResult(resultType, result);

                var newApplicationItem = detailApplicationItem.CreateTemplated(ApplicationItem);
                // Same filter form as in the history widget; single quotes are doubled, e.g.
                // O'Brien becomes 'O''Brien'.
                newApplicationItem.Arguments["__qr_scan_filter"] = string.Format("{0} = '{1}'", QRScanHelper.GetDataListFilterField(ApplicationItem), result.Trim().Replace("'", "''"));

                ShowChild(newApplicationItem, true);
                return;
            }

            var actionFunc = QRScanHelper.HandleAction(this, result, out resultWasRecognized, out resultType, OnResume);
            // Stored with whatever type the helper reports, before the action runs.
            StoreScanResult(resultType, result);
            if (actionFunc != null)
            {
                try
                {
                    actionFunc();
                }
                catch (Exception exc)
                {
                    Log.Error(exc);
                }
                return;
            }
        }

        protected virtual void StoreScanResult(QRResultType resultType, string result)
        {
            // Continue
            if (!PreserveScanningHistory || !ApplicationItem.ServerId.HasValue)
            {
                return;
            }

            // The file is read and written on the thread pool, so this method returns before the
            // save is done.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                try
                {
                    // Same name that QRHistoryController loads and rewrites.
                    var baseFileName = string.Format("QR_{0:N}.dat", ApplicationItem.ServerId.Value);
                    JArray scanningHistory = null;

                    try
                    {
                        if (FileManager.BlobExists(AppData.MitaDex.DreamApp, baseFileName))
                        {
                            using (var stream = new MemoryStream())
                            {
                                FileManager.LoadEncryptedBlob(AppData.MitaDex.DreamApp, baseFileName, Session.Current.CurrentCrypto, stream);
                                stream.Position = 0;

                                var bytes = stream.ToArray();
                                
                                scanningHistory = JArray.Parse(bytes.GuessEncoding().GetString(bytes, 0, bytes.Length));
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Log.Debug(exc);
                    }

                    if (scanningHistory == null)
                    {
                        // A missing or unreadable blob starts a new array, so the saved file then
                        // holds only this scan.
                        scanningHistory = new JArray();
                    }

                    // These four properties form the shape GetQRHistory parses. "type" is the enum
                    // name, and a value that is not a QRResultType member would stop the history
                    // load at that entry.
                    var scanResult = new JObject();
                    scanResult.Add(new JProperty("id", new JValue(Guid.NewGuid())));
                    scanResult.Add(new JProperty("timestamp", new JValue(DateTimeOffset.Now)));
                    scanResult.Add(new JProperty("type", new JValue(resultType.ToString())));
                    scanResult.Add(new JProperty("result", new JValue(result)));

                    scanningHistory.Add(scanResult);
                    // The whole array is re-encoded with the encoding GuessEncoding picks for the
                    // text.
                    using (var historyStream = new MemoryStream(scanningHistory.ToString().GuessEncoding().GetBytes(scanningHistory.ToString())))
                    {
                        FileManager.SaveEncryptedBlob(AppData.MitaDex.DreamApp, baseFileName, Session.Current.CurrentCrypto, historyStream);
                    }
                }
                catch (Exception exc)
                {
                    Log.Debug(exc);
                }
            });
        }

        protected virtual void ShowHistory()
        {
            if (historyChildItem == null)
            {
                // The history child is created as a QRHistoryController under this item, so its
                // parent is this widget's item.
                historyChildItem = ApplicationItem.CreateChild(L.S["History"], typeof(QRHistoryController), true);
            }

            ShowChild(historyChildItem, true);
        }

        void SetupQRScanner()
        {
            // Is there a permissions result available and are all rights granted?
            if (_permissionResult == null || !_permissionResult.AllGranted)
            {
                return;
            }

            // Configure & show
            lock (cleanupLock)
            {
                if (scannerFragment == null)
                {
                    // Build the scanner fragment
                    var fragment = new ScannerFragment((result) =>
                    {
                        // If we are currently processing; skip this one
                        if (isProcessingScan)
                        {
                            return;
                        }

                        // Vibrate to confirm
                        var vibrator = (Vibrator)Context.GetSystemService("vibrator");
                        try
                        {
                            if (vibrator != null)
                            {
                                bool flag = false;
                                // HasVibrator is only queried on Honeycomb and later; older
                                // versions assume a vibrator exists. The vibration lasts 250 ms.
                                if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Honeycomb)
                                {
                                    flag = vibrator.HasVibrator;
                                }
                                else
                                {
                                    flag = true;
                                }

                                if (flag)
                                {
                                    vibrator.Vibrate(250L);
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failed vibration is only logged, and the scan is still handled.
                            Log.Warning("Vibration qr scanner failed: {0}", exc);
                        }

                        // Handle result
                        HandleScanResultInternal(result.Text);
                    });
                    // A null text becomes empty, with HTML entities decoded and tags stripped.
                    fragment.Text = (Text ?? string.Empty).HtmlDecode().RemoveHtmlTags();

                    scannerFragment = fragment;
                }

                // Called on every setup, including later shows after OnHide destroyed the
                // fragment.
                scannerFragment.DisplayAt(Resource.Id.qr_scanner_placeholder);
            }
        }

        void SetupLayout()
        {
            lock (cleanupLock)
            {
            }
        }
    }
}
