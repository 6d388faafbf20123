/*
 * Shows a camera scanner fragment inside an application item view once camera permission is
 * granted, and routes each decoded code through ProcessCode. ProcessCode either opens a filter
 * item with the code in its arguments or runs an action returned by QRScanHelper. When the filter
 * setting is on, every scan is also appended to a JSON log on a background thread. The
 * inPauseProcess flag is shared by the scan callbacks and blocks new results while one is being
 * handled. The GB lock orders scanner creation against WaitForScanner, and OnAppear, OnPause and
 * OnBack add, save and remove the action bar filter button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.OS;
using Android.Runtime;
using Android.Views;
using A;
using Pelvedor.Widgets;
using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;
using ZXing;

namespace Pelvedor.QRCode.Views
{
    [EntityName("A1113604-8E37-4495-9638-4895BE319F58", "QRCode scanner")]
    [CustomName("QRCode")]
    internal sealed class ViewQr : ApplicationItemView
    {
        /// <summary>
        /// Created once in ShowScanner and reused on later appearances; DestroyScanner does not
        /// clear this field.
        /// </summary>
        private VNL scannerFragment;
        private View customButtonView;
        /// <summary>
        /// -1 means no saved id. OnPause stores the id returned by RemoveButton so
        /// AddActionBarButton can put the same view back instead of creating a new button.
        /// </summary>
        private Int32 customButtonId = -1;
        /// <summary>
        /// While true, OnScanResult drops results. HandleScanResult sets it, and ResumeScanning, an
        /// Empty result or OnAppear clear it.
        /// </summary>
        private Boolean inPauseProcess;
        private Boolean isActivated;
        private PermissionsResult permissionsResult;
        private GPL scanFltrRefitem;

        public ViewQr() : base(2130903105, 2131493137)
        {
        }

        public ViewQr(IntPtr handle, JniHandleOwnership jniHandler) : base(handle, jniHandler)
        {
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            WaitForScanner();
        }
        #region Overrides

        public override async void OnAppear()
        {
            base.OnAppear();

            inPauseProcess = false;
            AddActionBarButton();
            // isActivated blocks a second permission check from starting while one is still being
            // awaited.
            if (!isActivated)
            {
                isActivated = true;
                // A granted permission result is cached; a denied one is checked again.
                permissionsResult = (this.permissionsResult != null && this.permissionsResult.AllGranted) ? this.permissionsResult : await PermissionsManager.CheckPermissionAsync(Permissions.Camera, null);

                ShowScanner();
            }
            // Once any permission result exists the flag is cleared, so the next OnAppear runs
            // ShowScanner again, reusing a granted result.
            if (permissionsResult != null)
                isActivated = false;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Only a created button is removed, and its id is kept for AddActionBarButton to
            // restore.
            if (this.customButtonView != null)
                this.customButtonId = AMActionBar.RemoveButton(AK.J[OJK.N(249856)]);
        }

        public override void OnBack()
        {
            RemoveActionBarButton();
            DestroyScanner();
            base.OnBack();
        }

        private void ButtonAction(Object sender, EventArgs e)
        {
            OpenScanFilter();
        }
        #endregion

        #region Repeated code
        private void AddActionBarButton()
        {
            if (FilterEnabled)
            {
                // A saved id means the button was removed in OnPause, so the existing view is
                // re-added under that id.
                if (this.customButtonId != -1)
                {
                    AMActionBar.AddCustomButtonView(AK.J[OJK.N(249856)], this.customButtonView, this.customButtonId);
                    return;
                }
                this.customButtonView = AMActionBar.AddButton(AK.J[OJK.N(249856)], OnFilterButtonClick);
            }
        }

        private void RemoveActionBarButton()
        {
            AMActionBar.RemoveButton(AK.J[OJK.N(249856)]);
        }

        private void DestroyScanner()
        {
            if (scannerFragment == null)
                return;
            scannerFragment.Destroy(-1, -1, null);
        }

        protected Boolean FilterEnabled => BN.W(this[OJK.N(257098)]);

        protected String ResetSensitivityAfterActivation => this[OJK.N(257145)];

        protected String ScannerTextOverlay => this[OJK.N(257156)];

        /// <summary>
        /// Whitespace or null gives Empty with handled false. Otherwise a filter item from
        /// QRScanHelper takes priority: the scan is logged as Filter and that item is opened, and
        /// onCompleted is never called on this path. With no filter item, the helper returns an
        /// action together with handled and resultType. The scan is logged and the action is run,
        /// with any exception passed to YK.G.
        /// </summary>
        protected void ProcessCode(String code, out Boolean handled, out QRResultType resultType, Action onCompleted = null)
        {
            if (String.IsNullOrWhiteSpace(code))
            {
                handled = false;
                resultType = QRResultType.Empty;
            }
            else
            {
                var filter = QRScanHelper.T(ApplicationItem);
                if (filter != null)
                {
                    handled = true;
                    resultType = QRResultType.Filter;
                    LogScan(resultType, code);

                    var renderItem = filter.ET(ApplicationItem);
                    // The code is trimmed before it is formatted into the argument, so surrounding
                    // spaces never reach the filter item.
                    renderItem.Arguments[OJK.N(256935)] = String.Format(OJK.N(256968), QRScanHelper.aly(ApplicationItem), code.Trim());
                    TKN(renderItem, true);
                    return;
                }
                else
                {
                    var action = QRScanHelper.T(this, code, out handled, out resultType, onCompleted);

                    LogScan(resultType, code);

                    if (action != null)
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception ex)
                        {
                            YK.G(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless FilterEnabled is true and OT has a value. On a pool thread it reads
        /// the whole JSON array stored at a path built from OT, appends one entry, and writes the
        /// array back. Each entry holds a new GUID, the local time with offset, the result type
        /// name and the raw code.
        /// </summary>
        protected void LogScan(QRResultType resultType, String code)
        {
            if (!FilterEnabled || !ApplicationItem.OT.HasValue)
                return;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    string path = string.Format(OJK.N(256991), ApplicationItem.OT.Value);
                    JArray jsonLog = null;
                    try
                    {
                        if (RIL.ang(UBL.MitaDex.QN, path))
                        {
                            using (var ms = new MemoryStream())
                            {
                                RIL.I(UBL.MitaDex.QN, path, YXL.D.R, ms);
                                ms.Position = 0;
                                byte[] bin = ms.ToArray();
                                // GSL.Q chooses the encoding from the bytes themselves before the
                                // JSON text is parsed.
                                jsonLog = JArray.Parse(GSL.Q(bin).GetString(bin, 0, bin.Length));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        YK.H(ex);
                    }

                    // A missing file, or one that fails to read or parse, starts a fresh array, so
                    // the old contents are overwritten on the write below.
                    if (jsonLog == null)
                    {
                        jsonLog = new JArray();
                    }

                    var jsonL = new JObject();
                    jsonL.Add(new JProperty(OJK.N(12341), new JValue(Guid.NewGuid())));
                    jsonL.Add(new JProperty(OJK.N(10934), new JValue(DateTimeOffset.Now)));
                    jsonL.Add(new JProperty(OJK.N(15063), new JValue(resultType.ToString())));
                    jsonL.Add(new JProperty(OJK.N(42820), new JValue(code)));
                    jsonLog.Add(jsonL);
                    using (var ms = new MemoryStream(GSL.N(jsonLog.ToString()).GetBytes(jsonLog.ToString())))
                    {
                        RIL.J(UBL.MitaDex.QN, path, YXL.D.R, ms);
                    }
                }
                catch (Exception ex)
                {
                    YK.H(ex);
                }
            });
        }

        /// <summary>
        /// The filter item is built on first use and cached, so later clicks reopen the same item.
        /// </summary>
        protected void OpenScanFilter()
        {
            if (this.scanFltrRefitem == null)
            {
                this.scanFltrRefitem = ApplicationItem.BT(AK.J[OJK.N(249856)], typeof(LGN), true, null, Array.Empty<KeyValuePair<string, string>>());
            }
            TKN(this.scanFltrRefitem, true);
        }

        private void ShowScanner()
        {
            // Without full camera permission no scanner is created or shown.
            if (permissionsResult == null || !permissionsResult.AllGranted)
                return;

            lock (this.GB)
            {
                if (scannerFragment == null)
                {
                    // OnScanResult is the callback for every decoded result.
                    scannerFragment = new VNL(OnScanResult, null, true, null);

                    scannerFragment.Text = NDL.J(NDL.I(ScannerTextOverlay ?? String.Empty));
                }

                // Runs on every call, so each appearance places the scanner in its container
                // again.
                VZ.Q(scannerFragment, 2131493138, -1, -1, false, null, null);
            }
        }

        /// <summary>
        /// The empty lock body makes InitializeComponent wait until a ShowScanner call holding GB
        /// has finished.
        /// </summary>
        private void WaitForScanner()
        {
            lock (this.GB)
            {
            }
        }

        #endregion

        #region Controls

        private void OnFilterButtonClick()
        {
            ButtonAction(null, null);
        }

        /// <summary>
        /// Passed to ProcessCode as onCompleted, so a handler can restart scanning when it
        /// finishes.
        /// </summary>
        private void ResumeScanning()
        {
            inPauseProcess = false;
            AndroidExtensions.NotDisposed(scannerFragment, scanner => scanner.SIN());
        }

        private async void HandleScanResult(String code)
        {
            // alx is called before the pause flag is set. Every later result is then dropped by
            // OnScanResult until scanning resumes.
            scannerFragment.alx();

            inPauseProcess = true;
            var isCorrect = false;
            this.ProcessCode(code, out isCorrect, out QRResultType resultType, ResumeScanning);

            if (isCorrect || resultType == QRResultType.Empty)
            {
                // Only an Empty result restarts scanning here; other outcomes wait for
                // onCompleted or the next OnAppear.
                if (resultType == QRResultType.Empty)
                {
                    inPauseProcess = false;
                    scannerFragment.SIN();
                }
            }
        }

        /// <summary>
        /// Paused results return before the vibration, so only the handled scan gives feedback.
        /// </summary>
        private void OnScanResult(Result result)
        {
            if (inPauseProcess)
                return;
            var vibrator = (Vibrator) this.YIN.GetSystemService(OJK.N(55215));
            try
            {
                if (vibrator != null)
                {
                    var hasVibrator = false;
                    // On SDK levels below 11 HasVibrator is not queried, and a vibrator is assumed
                    // to be present.
                    if ((Int32) Build.VERSION.SdkInt >= 11)
                    {
                        hasVibrator = vibrator.HasVibrator;
                    }
                    else
                    {
                        hasVibrator = true;
                    }
                    if (hasVibrator)
                        vibrator.Vibrate(250);
                }
            }
            catch (Exception ex)
            {
                // A vibration failure is only logged, and the code is still handled afterwards.
                YK.U(OJK.N(257167), ex);
            }
            HandleScanResult(result.Text);
        }

        #endregion
    }
}
