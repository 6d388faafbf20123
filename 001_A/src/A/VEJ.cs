/*
 * Shows a QR code scanner page, with an optional history button in the action bar. OnShow checks
 * camera permission and adds the scanner fragment, and OnHide removes the button and destroys the
 * scanner. Each scan vibrates the device and pauses the scanner, then ProcessResult either opens a
 * filtered templated item or lets QRScanHelper choose an action. While a result is handled,
 * isProcessingResult blocks further scans. With history enabled, each result is appended to a JSON
 * file on a thread-pool thread.
 */
using MitaDex;
using OFJ = Pages.BarcodeScannerFragment;
namespace A
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;

    using Android.OS;
    using Android.Runtime;
    using Android.Views;

    using Pelvedor;

    using Newtonsoft.Json.Linq;
    using JValue = Newtonsoft.Json.Linq.JValue;

    [FLJ("QRCode")]
    [OLJ("A1113604-8E37-4495-9638-4895BE319F58", "QRCode scanner")]
    internal sealed class VEJ : PN
    {
        private OFJ scannerFragment;
        private View historyButton;
        /// <summary>
        /// A value of -1 means no position was saved; otherwise it holds the index where OnPause
        /// removed the button.
        /// </summary>
        private int historyButtonIndex = -1;
        /// <summary>
        /// While true, OnScanResult drops incoming scans.
        /// </summary>
        private bool isProcessingResult;
        /// <summary>
        /// Prevents a second OnShow from starting another check while one is awaited.
        /// </summary>
        private bool isCheckingPermissions;
        /// <summary>
        /// Cached after the first check; ??= skips the request on later shows.
        /// </summary>
        private PermissionsResult permissionsResult;

        private XGT historyItem;

        public VEJ()
            : base(2130903105, 2131427583)
        {
        }

        public VEJ(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            SynchronizeWithScanner();
        }

        private void AddHistoryButton()
        {
            if (IsHistoryEnabled)
            {
                // After OnPause the existing view is re-added at its old index instead of creating
                // a new button.
                if (historyButtonIndex != -1)
                {
                    var buttonView = AMActionBar.AddCustomButtonView(IZT.U[BWU.J(183895)], historyButton, historyButtonIndex);
                }
                else
                {
                    historyButton = AMActionBar.AddButton(IZT.U[BWU.J(183895)], OnHistoryButtonClicked);
                }
            }
        }

        private void RemoveHistoryButton()
        {
            var index = AMActionBar.RemoveButton(IZT.U[BWU.J(183895)]);
        }

        public async override void OnShow()
        {
            base.OnShow();

            // Every show resets result handling so that scans are accepted again.
            isProcessingResult = false;
            AddHistoryButton();

            if (!isCheckingPermissions)
            {
                isCheckingPermissions = true;

                // Checks that we have the permissions to access the camera
                permissionsResult ??= await PermissionsManager.CheckPermissionAsync(Permissions.Camera, null);

                // StartScanner does nothing unless every requested permission was granted.
                StartScanner();
            }
            if (permissionsResult != null)
            {
                isCheckingPermissions = false;
            }
        }

        public override void OnHide()
        {
            RemoveHistoryButton();
            DestroyScanner();
            base.OnHide();
        }

        public override void OnPause()
        {
            base.OnPause();
            if (historyButton != null)
            {
                // Stores the button's position so AddHistoryButton can restore the same view
                // there.
                historyButtonIndex = AMActionBar.RemoveButton(IZT.U[BWU.J(183895)]);
            }
        }

        private void OnShowHistory(object sender, EventArgs e)
        {
            ShowHistory();
        }

        private async void HandleResult(string result)
        {
            // aiq is called on the scanner and the flag is set before processing, so scans that
            // arrive meanwhile are ignored.
            scannerFragment.aiq();
            isProcessingResult = true;

            ProcessResult(result, out var success, out var resultType, ResumeScanning);
            // An Empty result clears the flag and calls VKT on the scanner immediately; other
            // outcomes leave resuming to the ResumeScanning callback.
            if (resultType == Pelvedor.Widgets.QRResultType.Empty)
            {
                isProcessingResult = false;
                scannerFragment.VKT();
            }
        }

        private void StartScanner()
        {
            if (permissionsResult == null || !permissionsResult.AllGranted)
            {
                return;
            }
            var lockTaken = false;
            object lockObject = null;
            try
            {
                // Uses the lockTaken pattern, so Exit runs only if Enter actually acquired XC.
                System.Threading.Monitor.Enter(lockObject = XC, ref lockTaken);
                // The fragment is created once and kept after DestroyScanner, so later shows reuse
                // it and only the CUJ.G placement repeats.
                if (scannerFragment == null)
                {
                    scannerFragment = new OFJ(OnScanResult, null, true)
                    {
                        Text = DataExtensions.RemoveHtmlTags(DataExtensions.HtmlDecode(ScannerText ?? string.Empty)),
                    };
                }
                var fragment = CUJ.G<OFJ>(scannerFragment, 2131427584, -1, -1, false, null, null);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        private void DestroyScanner()
        {
            if (scannerFragment is null)
            {
                return;
            }
            scannerFragment.Destroy(-1, -1, null);
        }

        private void SynchronizeWithScanner()
        {
            var lockTaken = false;
            object lockObject = null;
            try
            {
                // Acquires and releases XC, so this returns only once no other holder, such as
                // StartScanner, is inside the lock.
                System.Threading.Monitor.Enter(lockObject = XC, ref lockTaken);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        /// <summary>
        /// History is on only when the page setting converts to true through Global.DBBool.
        /// </summary>
        protected bool IsHistoryEnabled => Global.DBBool(this[BWU.J(211502)]);
        protected string ScannerTitle => this[BWU.J(211549)];
        protected string ScannerText => this[BWU.J(211560)];

        protected void ProcessResult(string result, out bool success, out Pelvedor.Widgets.QRResultType resultType, Action action = null)
        {
            // Null, empty or whitespace text gives Empty with success false and writes no history
            // entry.
            if (string.IsNullOrWhiteSpace(result))
            {
                success = false;
                resultType = Pelvedor.Widgets.QRResultType.Empty;
                return;
            }

            // When QRScanHelper.T finds a target item, a templated copy receives an argument built
            // from QRScanHelper.air and the trimmed text, and WCT navigates to it; the action is
            // not invoked on this path.
            XGT people = Pelvedor.QRScanHelper.T(ApplicationItem);
            if (people != null)
            {
                success = true;
                resultType = Pelvedor.Widgets.QRResultType.Filter;

                SaveToHistory(resultType, result);

                XGT other = people.CreateTemplated(ApplicationItem);
                other.Arguments[BWU.J(210487)] = string.Format(BWU.J(210520), Pelvedor.QRScanHelper.air(ApplicationItem), result.Trim());
                WCT(other, true);
            }
            else
            {
                // QRScanHelper chooses the outcome and may return a replacement action, which runs
                // once; its exceptions go to PET.V.
                action = Pelvedor.QRScanHelper.T(this, result, out success, out resultType, action);
                SaveToHistory(resultType, result);

                if (action != null)
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        PET.V(ex);
                    }
                }
            }
        }

        protected void SaveToHistory(Pelvedor.Widgets.QRResultType resultType, string result)
        {
            // Nothing is saved when history is off or DP has no value, because DP.Value forms the
            // file path.
            if (!IsHistoryEnabled || !ApplicationItem.DP.HasValue)
            {
                return;
            }

            // Every failure is caught and logged, since an unhandled exception on a thread-pool
            // thread would end the process.
            void task(object state)
            {
                try
                {
                    string locationPath = string.Format(BWU.J(210543), ApplicationItem.DP.Value);
                    JArray results = null;

                    try
                    {
                        // An existing file is read into memory, its encoding is detected by PHT.G,
                        // and it is parsed as a JSON array; if reading or parsing fails, the error
                        // is logged and the history restarts as an empty array.
                        if (UCT.amt(MRT.MitaDex.UT, locationPath))
                        {
                            using var memoryStream = new MemoryStream();
                            UCT.X(MRT.MitaDex.UT, locationPath, FPT.Z.N, memoryStream);
                            memoryStream.Position = 0;

                            var bytes = memoryStream.ToArray();
                            var encoding = PHT.G(bytes);
                            results = JArray.Parse(encoding.GetString(bytes, 0, bytes.Length));
                        }
                    }
                    catch (Exception ex)
                    {
                        PET.GJ(ex);
                    }

                    results ??= new JArray();
                    // Each entry holds a new GUID, the local time with offset, the result type
                    // name and the raw scanned text.
                    var item = new JObject
                    {
                        new JProperty(BWU.J(106916), new JValue(Guid.NewGuid())),
                        new JProperty(BWU.J(152962), new JValue(DateTimeOffset.Now)),
                        new JProperty(BWU.J(83105), new JValue(resultType.ToString())),
                        new JProperty(BWU.J(121288), new JValue(result)),
                    };

                    results.Add(item);

                    // The whole array is rewritten on each save, with the output encoding chosen
                    // by PHT.J.
                    string text = results.ToString();

                    var outputEncoding = PHT.J(text);
                    using var outputStream = new MemoryStream(outputEncoding.GetBytes(text));
                    UCT.Q(MRT.MitaDex.UT, locationPath, FPT.Z.N, outputStream);
                }
                catch (Exception ex)
                {
                    PET.GJ(ex);
                }
            }

            // The work is queued and not awaited, so the caller continues before the entry is
            // written.
            ThreadPool.QueueUserWorkItem(task);
        }

        protected void ShowHistory()
        {
            // The history child is created on first use and reused afterwards.
            if (historyItem == null)
            {
                historyItem = ApplicationItem.CreateChild(IZT.U[BWU.J(183895)], typeof(AEJ), true, null);
            }
            WCT(historyItem, true);
        }

        private void OnHistoryButtonClicked()
        {
            OnShowHistory(null, EventArgs.Empty);
        }

        private void ResumeScanning()
        {
            // The flag is cleared before VKT restarts the scanner, so the next callback is
            // accepted.
            isProcessingResult = false;
            scannerFragment.NotDisposed(static scanner => scanner.VKT());
        }

        private void OnScanResult(ZXing.Result result)
        {
            // Scans that arrive while a result is being handled are dropped before any vibration.
            if (isProcessingResult)
            {
                return;
            }

            var v = (Vibrator)((PN)this).YKT.GetSystemService(BWU.J(146301));
            try
            {
                if (v != null)
                {
                    var hasVibrator = false;
                    // HasVibrator exists only from API level 11, so older devices are assumed to
                    // have a vibrator.
                    if ((int)Build.VERSION.SdkInt >= 11) // Version.Honeycomb
                    {
                        hasVibrator = v.HasVibrator;
                    }
                    else
                    {
                        hasVibrator = true;
                    }
                    if (hasVibrator)
                    {
                        // A 250 ms pulse signals the scan; any vibrator error is logged and does
                        // not stop the result from being handled.
                        v.Vibrate(250);
                    }
                }
            }
            catch (Exception ex)
            {
                PET.O(BWU.J(211571), ex);
            }

            HandleResult(result.Text);
        }
    }
}
