/*
 * Runs a camera scanner page that checks camera permission when shown, places a YWE scanner in its
 * container and turns each scan into an action through QRScanHelper, optionally appending it to a
 * JSON history file. A scan flows from OnScanResult through HandleScanText and ProcessScan to
 * SaveToHistory. The scanner gets alx before handling and HDW afterwards, either directly or
 * through the ResumeScanning callback. isProcessing drops scans that arrive during handling, and
 * isStarting stops overlapping OnShow calls from starting twice. The AP lock orders StartScanner
 * against WaitForPendingWork. The history button's position is saved on pause and reused on the
 * next show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelvedor;
using Pelvedor.Widgets;
using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;

namespace A
{
    [PW("QRCode")]
    [XW("A1113604-8E37-4495-9638-4895BE319F58", "QRCode scanner")]
    internal sealed class QRCodeScannerPage : BB
    {
        private YWE scanner;
        private View historyButton;
        private bool isProcessing;
        private bool isStarting;
        private PermissionsResult permissionsResult;
        private FQE historyPage;
        /// <summary>
        /// -1 means no saved position. OnPause stores the index returned by RemoveButton so
        /// AddHistoryButton can put the same view back there.
        /// </summary>
        int buttonPosition = -1;

        public QRCodeScannerPage()
            : base(2130903105, 2131493137)
        {
        }

        public QRCodeScannerPage(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            // Taking and releasing AP makes this wait until a StartScanner call holding the lock
            // has finished.
            WaitForPendingWork();
        }

        void AddHistoryButton()
        {
            if (!IsHistoryEnabled)
            {
                return;
            }

            // After a pause the existing historyButton view is re-inserted at its old index
            // instead of creating a new button.
            if (buttonPosition != -1)
            {
                View restoredButton = AMActionBar.AddCustomButtonView(KV.J[HRV.W(251715)], historyButton, buttonPosition);
                return;
            }

            historyButton = AMActionBar.AddButton(KV.J[HRV.W(251715)], OnHistoryButtonTapped);
        }

        void RemoveHistoryButton()
        {
            int act = AMActionBar.RemoveButton(KV.J[HRV.W(251715)]);
        }

        public override async void OnShow()
        {
            base.OnShow();
            isProcessing = false;
            AddHistoryButton();

            // isStarting is set before the await, so a second OnShow during the permission check
            // skips starting. The result is cached, including a denial, which makes StartScanner
            // return early on later shows without asking again.
            if (!isStarting)
            {
                isStarting = true;

                if (permissionsResult == null)
                    permissionsResult = await PermissionsManager.CheckPermissionAsync(Permissions.Camera, null);
                StartScanner();
            }

            // While a first OnShow is still awaiting, permissionsResult is null, so a second call
            // leaves isStarting true for the first to clear.
            if (permissionsResult != null) isStarting = false;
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
            // Only a created button is removed, so buttonPosition stays -1 when history is
            // disabled.
            if (historyButton != null)
            {
                buttonPosition = AMActionBar.RemoveButton(KV.J[HRV.W(251715)]);
            }
        }

        private void OnHistoryButtonClick(object sender, EventArgs e)
        {
            OpenHistory();
        }

        private async void HandleScanText(string text)
        {
            scanner.alx();
            // From here OnScanResult ignores new scans until isProcessing is cleared here, in
            // ResumeScanning or in OnShow.
            isProcessing = true;
            bool handled = false;
            QRResultType resultType;
            ProcessScan(text, out handled, out resultType, ResumeScanning);

            // Scanning resumes here only for blank text and the handled-but-empty case. Otherwise
            // ResumeScanning must be called through the onCompleted callback.
            if((handled && resultType == QRResultType.Empty) || string.IsNullOrWhiteSpace(text))
            {
                isProcessing = false;
                scanner.HDW();
            }
        }

        private void DestroyScanner()
        {
            MV log = MV.IE(HRV.W(259020), new object[0]);
            if (scanner == null) return;
            // scanner is not set to null, so StartScanner later re-attaches this same instance.
            scanner.Destroy(-1, -1);
        }

        protected bool IsHistoryEnabled => HW.H(this[HRV.W(259093)]);

        protected string SecondaryText => this[HRV.W(259140)];

        protected string InstructionText => this[HRV.W(259151)];

        /// <summary>
        /// Blank text yields Empty and unhandled. A filter item sends the text on to a templated
        /// copy of that page with no callback, so isProcessing stays true until the next OnShow.
        /// Otherwise QRScanHelper decides handled, resultType and the action.
        /// </summary>
        protected void ProcessScan(string text, out bool handled, out QRResultType resultType, Action onCompleted = null)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                handled = false;
                resultType = QRResultType.Empty;
                return;
            }

            FQE filterItem = QRScanHelper.V(this.ApplicationItem);
            if (filterItem != null)
            {
                handled = true;
                resultType = QRResultType.Filter;
                SaveToHistory(resultType, text);

                FQE target = filterItem.CreateTemplated(this.ApplicationItem);
                target.Arguments[HRV.W(258857)] = String.Format(HRV.W(258890), QRScanHelper.aly(ApplicationItem), text.Trim());
                this.SVW(target, true);
                return;
            }
            var action = QRScanHelper.V(this, text, out handled, out resultType, onCompleted);
            SaveToHistory(resultType, text);
            if (action != null)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // A failing action is logged and not rethrown, so the async caller still runs
                    // its resume check.
                    MV.X(ex);
                }
            }
        }

        protected void SaveToHistory(QRResultType resultType, string text)
        {
            // Saving needs history to be enabled and a server id, which also names the file. The
            // work runs on the thread pool, off the calling thread.
            if (!IsHistoryEnabled || !ApplicationItem.ServerId.HasValue) return;
            ThreadPool.QueueUserWorkItem(state => {

                try
                {
                    string fileName = String.Format(HRV.W(258913), ApplicationItem.ServerId.Value);
                    JArray arr = null;
                    try
                    {
                        // A missing file, or one that fails to read or parse, leaves arr null. A
                        // new array is then started, so a damaged file is replaced by one holding
                        // only the new entry.
                        if (ILE.MitaDex.YE.ang(fileName))
                        {
                            using (var stream = new MemoryStream())
                            {
                                ILE.MitaDex.YE.Q(fileName, PME.Z.T, stream);
                                stream.Position = 0;
                                var dt = stream.ToArray();
                                arr = JArray.Parse(GTE.I(dt).GetString(dt, 0, dt.Length));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MV.G(ex);
                    }
                    if (arr == null) arr = new JArray();
                    // Each entry gets a new Guid, the current time, the result type name and the
                    // scanned text, and the whole array is written back.
                    var res = new JObject();
                    res.Add(new JProperty(HRV.W(12341), new JValue(Guid.NewGuid())));
                    res.Add(new JProperty(HRV.W(10934), new JValue(DateTimeOffset.Now)));
                    res.Add(new JProperty(HRV.W(15069), new JValue(resultType.ToString())));
                    res.Add(new JProperty(HRV.W(42910), new JValue(text)));
                    arr.Add(res);
                    using (var output = new MemoryStream(GTE.W(arr.ToString()).GetBytes(arr.ToString()))) ILE.MitaDex.YE.J(fileName, PME.Z.T, output);
                }
                catch (Exception ex)
                {
                    MV.G(ex);
                }
            });
        }

        protected void OpenHistory()
        {
            // The history page is created once and reused on later taps.
            if (historyPage == null) historyPage = ApplicationItem.CreateChild(KV.J[HRV.W(251715)], typeof(FUW), true, null, Array.Empty<KeyValuePair<string, string>>());
            SVW(historyPage, true);
        }

        void StartScanner()
        {
            // Without every camera permission granted, no scanner is created or attached.
            if (permissionsResult == null || !permissionsResult.AllGranted) return;
            lock (AP)
            {
                MV log = MV.IE(HRV.W(259162), Array.Empty<object>());
                if (scanner == null)
                {
                    MV createLog = MV.IE(HRV.W(259233), Array.Empty<object>());
                    scanner = new YWE(OnScanResult, null, true){Text = KHE.J(KHE.Q(InstructionText ?? string.Empty))};
                }

                // Attaching runs on every start, including when the scanner instance is reused.
                YU.I(scanner, 2131493138, -1, -1, false, null, null);
            }
        }

        void WaitForPendingWork()
        {
            lock (AP)
            {
            }
        }

        void OnHistoryButtonTapped()
        {
            OnHistoryButtonClick(null, null);
        }

        void ResumeScanning()
        {
            // Passed to QRScanHelper as onCompleted, so scans are accepted again once the helper's
            // work calls back.
            isProcessing = false;
            AndroidExtensions.NotDisposed(scanner, activeScanner => { activeScanner.HDW(); });
        }

        void OnScanResult(ZXing.Result result)
        {
            if (isProcessing) return;
            var vibrator = (Vibrator)Context.GetSystemService(HRV.W(55393));
            try
            {
                // HasVibrator exists only from API level 11, so older devices vibrate for 250 ms
                // without the check. A vibration failure is logged and the scan is still handled.
                if (vibrator != null)
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 11)
                    {
                        if (vibrator.HasVibrator)
                            vibrator.Vibrate(250);
                    }
                    else
                        vibrator.Vibrate(250);
            }
            catch (Exception ex)
            {
                MV log = MV.C(HRV.W(259306), new object[] {ex});
            }
            HandleScanText(result.Text);
        }
    }
}
