/*
 * Runs a continuous barcode scanner while the widget is visible and acts on one code at a time.
 * OnShown resets the once-only flag, adds the history shortcut button and creates or reuses the
 * scanner fragment, and OnHidden removes the button and destroys the fragment. Each scan vibrates,
 * pauses scanning and goes to TryMap. TryMap either navigates to a filtered list built from the
 * configured filter item or lets QRScanHelper resolve the text into an action that it runs. Scans
 * are appended on a pool thread to a per-application JSON history file, which OpenHistory shows in
 * a child widget.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Android.OS;

using Pelvedor;
using Pelvedor.Widgets;

using Newtonsoft.Json.Linq;
using ZXing;

namespace A
{
    /// <summary>
    /// QR scan fragment
    /// </summary>
    [WidgetDescriptor("A1113604-8E37-4495-9638-4895BE319F58", "QRCode scanner")]
    [WidgetKey("QRCode")]
    internal sealed class QRScanResultWidget : WidgetFragment
    {
        /// <summary>
        /// Scanner fragment
        /// </summary>
        BarcodeScannerFragment scan_f;

        /// <summary>
        /// Button view returned by AddButton, kept so that OnPause can detach it and AddMapButton
        /// can reattach the same view at the index RemoveButton returned.
        /// </summary>
        Android.Views.View _mapShortcutButton;
        int _mappedOptionIndex = -1; // -1 is a "null" state since this value could be 0

        /// <summary>
        /// True from the moment a scan is accepted until ResumeScanning or an Empty result clears
        /// it. OnScanResult drops every result while it is set, and OnShown resets it.
        /// </summary>
        bool _hasResult;

        /// <summary>
        /// Created lazily on the first OpenHistory and reused for later navigations.
        /// </summary>
        AppItem _historyItem;

        public QRScanResultWidget() : base(2130903103, 2131427568)
        {
        }

        public QRScanResultWidget(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            this.WaitForScanner();
        }

        /// <summary>
        /// Converted through Converter.ToBool from the widget configuration; it gates both the map
        /// button and the history logging.
        /// </summary>
        protected bool IsHistoryEnabled
        {
            get { return Converter.ToBool(this[StringTable.Get(205390)]); }
        }

        protected string ScanCaption
        {
            get { return this[StringTable.Get(205437)]; }
        }

        protected string ScanInstructions
        {
            get { return this[StringTable.Get(205448)]; }
        }

        /// <summary>
        /// Reattaches the stored view at its earlier index once OnPause has recorded one; otherwise
        /// creates a new button wired to OpenHistory.
        /// </summary>
        void AddMapButton()
        {
            if (!IsHistoryEnabled)
                return;

            if (_mappedOptionIndex != -1)
            {
                AMActionBar.AddCustomButtonView("!map_button!", _mapShortcutButton, _mappedOptionIndex);
                return;
            }
            
            this._mapShortcutButton = AMActionBar.AddButton("!map_button!", () => this.OnClickedMap(null, null));
        }

        void RemoveMapButton()
        {
            var mapButton = AMActionBar.RemoveButton("!map_button!");            
        }

        public override void OnShown()
        {
            base.OnShown();

            this._hasResult = false;

            this.AddMapButton();
            this.EnableScanner();
        }

        public override void OnHidden()
        {
            this.RemoveMapButton();

            this.DisableScanner();

            base.OnHidden();
        }

        /// <summary>
        /// Removes the button but records its index, so the next AddMapButton reattaches the same
        /// view at that position instead of creating a new one.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            if (this._mapShortcutButton != null)
            {
                this._mappedOptionIndex = AMActionBar.RemoveButton("!map_button!");
            }
        }

        /// <summary>
        /// Executed when the map shortcut button is clicked
        /// </summary>
        void OnClickedMap(object sender, EventArgs e)
        {
            this.OpenHistory();
        }

        /// <summary>
        /// Pausing the scanner and setting _hasResult before TryMap keeps further frames from being
        /// mapped while this text is handled. ResumeScanning is passed on as the completion
        /// callback.
        /// </summary>
        private async void Map(string id)
        {
            // Pause scan
            this.scan_f.PauseScanning();
            this._hasResult = true;

            bool result = false;
            QRResultType qrResultType;

            this.TryMap(id, out result, out qrResultType, this.ResumeScanning);
            
            // An Empty result only comes with result true when it is set by Resolve. Blank text
            // returns result false and also resumes scanning here.
            if (result == true || string.IsNullOrWhiteSpace(id))
            {
                // Only the Empty type resumes scanning here. Any other outcome leaves scanning
                // paused until ResumeScanning is called back or OnShown resets the flag and shows
                // a fresh fragment.
                switch (qrResultType)
                {
                    case QRResultType.Empty:
                        // empty search result, resume scanning
                        this._hasResult = false;
                        this.scan_f.ResumeScanning();
                        return;
                }
            }
        }

        /// <summary>
        /// Blank text returns false with type Empty and is not logged. When QRScanHelper finds a
        /// filter item, the scan is logged as Filter and the widget navigates to a copy of that
        /// item; onCompleted is not used on that path. Otherwise Resolve sets the out values and
        /// returns an optional action, which runs with its exceptions logged rather than thrown.
        /// </summary>
        protected void TryMap(string text, out bool result, out QRResultType resultType, Action onCompleted = null)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                result = false;
                resultType = QRResultType.Empty;
                return;
            }

            AppItem filterItem = QRScanHelper.GetFilterItem(ApplicationItem);
            if (filterItem != null)
            {
                result = true;
                resultType = QRResultType.Filter;
                this.LogScan(resultType, text);

                AppItem target = filterItem.CreateFor(ApplicationItem);
                // Example: text " ABC " is trimmed to "ABC" before being formatted together with
                // the application's filter field.
                target.Arguments[StringTable.Get(204360)] = string.Format(StringTable.Get(204393), QRScanHelper.GetFilterField(ApplicationItem), text.Trim());
                this.Navigate(target, true);
                return;
            }

            Action action = QRScanHelper.Resolve(this, text, out result, out resultType, onCompleted);
            this.LogScan(resultType, text);

            if (action != null)
            {
                try
                {
                    action();
                }
                catch (Exception exc)
                {
                    Logger.Error(exc);
                }
            }
        }

        /// <summary>
        /// Stores the scan in the local scan history
        /// </summary>
        protected void LogScan(QRResultType resultType, string text)
        {
            // Nothing is stored when history is disabled or the application has no RemoteId,
            // because the file name is built from that id.
            if (!this.IsHistoryEnabled || !ApplicationItem.RemoteId.HasValue)
                return;

            // The file work runs on a pool thread so the scan callback returns at once; SaveScan
            // catches its own exceptions.
            ThreadPool.QueueUserWorkItem(state => this.SaveScan(resultType, text));
        }

        /// <summary>
        /// Reads the existing history, appends one entry and rewrites the whole file. If the file
        /// is missing or fails to parse, the warning is logged and the file is rewritten as a new
        /// array holding only this entry.
        /// </summary>
        void SaveScan(QRResultType resultType, string text)
        {
            try
            {
                string fileName = string.Format(StringTable.Get(204416), this.ApplicationItem.RemoteId.Value);
                JArray history = null;

                try
                {
                    if (LocalStorage.Exists(Storage.MitaDex.Root, fileName))
                    {
                        using (var stream = new MemoryStream())
                        {
                            LocalStorage.Read(Storage.MitaDex.Root, fileName, StorageOptions.Default.Private, stream);
                            stream.Position = 0;

                            byte[] bytes = stream.ToArray();
                            // The bytes are decoded with the encoding EncodingHelper detects in
                            // them before the JSON is parsed.
                            var encoding = EncodingHelper.Detect(bytes);
                            history = JArray.Parse(encoding.GetString(bytes, 0, bytes.Length));
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logger.Warning(exc);
                }

                if (history == null)
                    history = new JArray();

                // Each entry gets a new Guid, the local time with its offset, the result type name
                // and the raw scanned text.
                var entry = new JObject();
                entry.Add(new JProperty(StringTable.Get(108037), new JValue(Guid.NewGuid())));
                entry.Add(new JProperty(StringTable.Get(149896), new JValue(DateTimeOffset.Now)));
                entry.Add(new JProperty(StringTable.Get(86612), new JValue(resultType.ToString())));
                entry.Add(new JProperty(StringTable.Get(122560), new JValue(text)));
                history.Add(entry);

                // The output encoding is chosen from the serialized text, and the whole array
                // replaces the stored file.
                var outputEncoding = EncodingHelper.ForText(history.ToString());
                using (var stream = new MemoryStream(outputEncoding.GetBytes(history.ToString())))
                {
                    LocalStorage.Write(Storage.MitaDex.Root, fileName, StorageOptions.Default.Private, stream);
                }
            }
            catch (Exception exc)
            {
                Logger.Warning(exc);
            }
        }

        /// <summary>
        /// Opens the scan history
        /// </summary>
        protected void OpenHistory()
        {
            if (_historyItem == null)
            {
                // The child is created once, captioned from the map button key, with no extra
                // arguments.
                _historyItem = ApplicationItem.CreateChild(Captions.Current["!map_button!"], typeof(QRScanHistoryWidget), true, null, new KeyValuePair<string, string>[0]);
            }

            this.Navigate(_historyItem, true);
        }

        /// <summary>
        /// Displays the scan fragment
        /// </summary>
        void EnableScanner()
        {
            // WaitForScanner takes the same lock, so it returns only once no EnableScanner is in
            // progress.
            lock (this.SyncRoot)
            {
                // The fragment is created again on each OnShown after DisableScanner released it.
                if (scan_f == null)
                {
                    this.scan_f = new BarcodeScannerFragment(this.OnScanResult, null, true);
                    // A missing instructions value becomes an empty string before TextHelper
                    // decodes it.
                    this.scan_f.Text = TextHelper.Decode(this.ScanInstructions ?? string.Empty);
                }

                FragmentHelper.Show(this.scan_f, 2131427569, -1, -1, false, null, null);
            }
        }

        /// <summary>
        /// Stops and removes the scan fragment
        /// </summary>
        void DisableScanner()
        {
            // Destroys the fragment and clears scan_f. A later EnableScanner therefore creates a
            // new instance.
            if (scan_f == null)
                return;

            AndroidExtensions.Destroy(scan_f, -1, -1, null);
            this.scan_f = null;
        }

        /// <summary>
        /// Blocks until any EnableScanner currently holding SyncRoot has finished.
        /// </summary>
        void WaitForScanner()
        {
            lock (this.SyncRoot)
            {
            }
        }

        /// <summary>
        /// Serves as the completion callback from TryMap, so it can run after OnHidden destroyed
        /// the fragment. The resume call therefore goes through AndroidExtensions.NotDisposed with
        /// the current scan_f.
        /// </summary>
        void ResumeScanning()
        {
            this._hasResult = false;

            AndroidExtensions.NotDisposed(this.scan_f, scanner => scanner.ResumeScanning());
        }

        /// <summary>
        /// Scanner detected something
        /// </summary>
        void OnScanResult(Result result)
        {
            if (_hasResult) // only respond once
                return;

            // Vibration is feedback only. A missing service is skipped and any exception is
            // logged, so the scan is still mapped.
            var vibrator = (Vibrator)this.HostContext.GetSystemService(StringTable.Get(144925));

            try
            {
                if (vibrator != null)
                {
                    bool hasVibrator = false;
                    // HasVibrator is read only from Honeycomb on; older versions assume a vibrator
                    // exists. The pulse lasts 250 ms.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
                        hasVibrator = vibrator.HasVibrator;
                    else
                        hasVibrator = true;

                    if (hasVibrator)
                        vibrator.Vibrate(250L);
                }
            }
            catch (Exception exc)
            {
                Logger.Log(StringTable.Get(205459), exc);
            }

            this.Map(result.Text);
        }
    }
}
