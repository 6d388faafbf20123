/*
 * Lists the QR scans that the scanner widget saved for its application item, and lets the user
 * reopen, delete or mail them. On wiring, the encrypted blob "QR_{ServerId:N}.dat" is read and its
 * JSON array is turned into list rows sorted newest first. Both the rows (data) and the parsed
 * array (ScanningHistory) are kept: deletion edits and re-saves ScanningHistory, while Export
 * formats data. An Export action-bar button exists only while the widget is shown. Tapping a row
 * replays the scanned value through filter-or-action handling like the scanner's.
 */
namespace Pelvedor.Widgets
{
    using global::Android.Graphics;
    using global::Android.Views;
    using Pelvedor.Helpers;
    using Pelvedor.IoC;
    using Pelvedor.Services;
    using static AppData.Services;
    using MitaDex;
    using global::Android.Content;
    using System.IO;
    using System.Text;
    using System.Collections.Generic;
    using System.Linq;
    using System;

    [Widget("QRHistory")]
    class QRHistoryController : TemplateBaseList<CMSListContent>
    {
        #region Variables

        View exportButton;
        /// <summary>
        /// Each row shows the scan time formatted from ScannedAt in bold on one line, then the
        /// SafeText column beneath it.
        /// </summary>
        protected const string ListTemplate = "<container direction=\"vertical\">\t    <label value=\"AM:FormatDateTime([{data:ScannedAt}])\" bold=\"1\" width=\"fill_parent\" height=\"wrap_content\" maxlines=\"1\" padding=\"10,10,0,10\" />" +
            "     <label field=\"SafeText\" width=\"fill_parent\" height=\"wrap_content\" padding=\"10\" /></container>";

        /// <summary>
        /// Rows built by the last GetQRHistory call. While it is still null, Export returns an
        /// empty string.
        /// </summary>
        List<CMSListContent> data;

        #endregion

        #region Constructor

        public QRHistoryController()
        {
        }

        public QRHistoryController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner)
        {
        }

        #endregion

        #region Base Implementations

        protected override void Init()
        {
            // Enables long presses, which ItemLongClick uses to offer deletion.
            LongClickEnabled = true;

            base.Init();
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            // Sorting, template and empty text are configured before GetQRHistory hands its rows
            // over.
            Setup();
            Template = ListTemplate;
            EmptyText = L.S["You haven't scanned any QR Codes yet"];

            ShowBusyView();
            // GetQRHistory always ends by passing a list to HandleResult, even after a failed
            // load.
            GetQRHistory();
        }

        public override void OnShow()
        {
            base.OnShow();
            AddExportButton();
        }

        public override void OnHide()
        {
            RemoveExportButton();
            base.OnHide();
        }

        private void AddExportButton()
        {
            // The button is matched by its localized label, so AddExportButton and
            // RemoveExportButton must use the same text.
            AMActionBar.AddButton(L.S["Export"], ExportClick);
        }

        private void RemoveExportButton()
        {
            AMActionBar.RemoveButton(L.S["Export"]);
        }

        private void ExportClick()
        {
            // Called with plainText false, so each line has the form "date,result".
            var csv = Export();

            global::Android.Net.Uri csvUri = null;

            try
            {
                if (!string.IsNullOrEmpty(csv))
                {
                    var externalCacheDir = Application.MainContext.ExternalCacheDir;

                    // If the cache directory cannot be written, no file is created and csvUri
                    // stays null.
                    if (externalCacheDir.CanWrite())
                    {
                        // Write export 'file' as external cache file
                        var csvDir = externalCacheDir.AbsolutePath + "/csvexport";
                        var csvFile = csvDir + "/export.csv";

                        if (!Directory.Exists(csvDir))
                        {
                            Directory.CreateDirectory(csvDir);
                        }

                        // For an unknown reason, you can't export a csv attachement with UTF-8 encoding.
                        // Therefor we have to manuall UTF-16 encode the string into a byte array.
                        byte[] csvBytes = new byte[csv.Length * sizeof(char)];
                        // Copies the string's UTF-16 code units as held in memory, two bytes per
                        // char and with no byte order mark. For example, "a,b" becomes 6 bytes.
                        Buffer.BlockCopy(csv.ToCharArray(), 0, csvBytes, 0, csvBytes.Length);

                        // First delete (to be sure), then save
                        if (System.IO.File.Exists(csvFile))
                        {
                            System.IO.File.Delete(csvFile);
                        }
                        System.IO.File.WriteAllBytes(csvFile, csvBytes);

                        // The attachment is passed as a file Uri that points to the cache copy.
                        csvUri = global::Android.Net.Uri.FromFile(new Java.IO.File(csvFile));
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Error("QR History export to CSV failed: {0}", exc);
            }

            // The mail intent is started in every case; after empty data or a failed write, csvUri
            // is null.
            UIManager.StartActivity(IntentHelper.CreateMailIntent(string.Empty, L.S["Export QRCode history"], string.Empty, string.Empty, null, csvUri), Context);
        }

        protected override void ItemLongClick(DWTemplateViewHolder<CMSListContent> view)
        {
            base.ItemLongClick(view);

            // Captured before the dialog opens, so the Yes callback removes the row that was
            // pressed.
            var itemToRemove = view.DataObject;

            DWAlertView.Show(Context, L.S["Delete"], L.S["Are you sure you want to delete this item?"], L.S["Yes"], (s, e) =>
            {
                // The row is dropped from Data and the list redrawn only after the stored file was
                // updated.
                if (RemoveFromHistory(itemToRemove))
                {
                    Data.Remove(itemToRemove);
                    HandleResult(Data);
                }
            }, L.S["No"]);
        }

        protected override void ItemClick(DWTemplateViewHolder<CMSListContent> view)
        {
            base.ItemClick(view);

            var result = Global.DBString(view.DataObject["result"]);
            var didHandle = false;
            QRResultType resultType;

            // If empty; we're done...
            if (string.IsNullOrWhiteSpace(result))
            {
                didHandle = false;
                resultType = QRResultType.Empty;
                return;
            }


            // If this is our type; handle it; otherwise let the other action control handle it.
            if (!result.Trim().StartsWith("http"))
            {
                // Uses the parent item because this widget is shown as a child of the scanner's
                // item.
                var detailApplicationItem = QRScanHelper.GetDataListApplicationItem(ApplicationItem.Parent);

                if (detailApplicationItem != null)
                {
                    didHandle = true;
                    resultType = QRResultType.Filter;

                    var newApplicationItem = detailApplicationItem.CreateTemplated(ApplicationItem);
                    // Example: filter field Code and value O'Brien give "Code = 'O''Brien'".
                    // Single quotes are doubled so the value cannot end the string literal early.
                    newApplicationItem.Arguments["__qr_scan_filter"] = string.Format("{0} = '{1}'", QRScanHelper.GetDataListFilterField(ApplicationItem.Parent), result.Trim().Replace("'", "''"));

                    ShowChild(newApplicationItem, true);
                    return;
                }
            }

            // A null function means nothing is run. Exceptions thrown by the action are logged and
            // not rethrown.
            var actionFunc = QRScanHelper.HandleAction(this, result, out didHandle, out resultType);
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

        #endregion

        #region Properties

        /// <summary>
        /// The parsed JSON array of the stored file. It is assigned only after every entry has been
        /// converted; RemoveFromHistory edits and re-saves it.
        /// </summary>
        internal Newtonsoft.Json.Linq.JArray ScanningHistory { get; set; }

        #endregion

        #region Methods

        protected virtual void Setup()
        {
            // Sort descending based on scan date / time
            AddSortExpression(new SortExpression<CMSListContent>(SortDirection.Descending, i => i["ScannedAt"]));
        }

        protected virtual void GetQRHistory()
        {
            var application = ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationService>().CurrentApplication;
            var result = new List<CMSListContent>();

            try
            {
                // Retrieve / load
                var baseFileName = string.Format("QR_{0:N}.dat", ApplicationItem.ServerId.Value);

                if (FileManager.BlobExists(application, baseFileName))
                {
                    using (var stream = new MemoryStream())
                    {
                        FileManager.LoadEncryptedBlob(AppData.MitaDex.DreamApp, baseFileName, Session.Current.CurrentCrypto, stream);

                        stream.Position = 0;

                        var bytes = stream.ToArray();
                        // The decoding is chosen from the bytes; StoreScanResult likewise encodes
                        // the text with the encoding that GuessEncoding picks.
                        var stringFromBytes = bytes.GuessEncoding().GetString(bytes, 0, bytes.Length);

                        var scanningHistory = Newtonsoft.Json.Linq.JArray.Parse(stringFromBytes);

                        if (scanningHistory != null)
                        {
                            foreach (var item in scanningHistory)
                            {
                                // Enum.Parse throws on a type name that is not a QRResultType
                                // member. That ends the loop through the catch below, keeping the
                                // rows already parsed.
                                var type = (QRResultType)Enum.Parse(typeof(QRResultType), Global.DBString((item.SelectToken("type") as Newtonsoft.Json.Linq.JValue).Value));

                                var tmpResult = string.Empty;

                                switch (type)
                                {
                                    case QRResultType.PhoneNumber:
                                        {
                                            // If we've recognized this a a phone number, we also remove the tel: prefix if this was part of the result
                                            tmpResult = (item.SelectToken("result") as Newtonsoft.Json.Linq.JValue).Value.ToString();
                                            // Example: "TEL:+31201234567" becomes "+31201234567".
                                            // The whole value is lowercased, so any letters in it
                                            // change too.
                                            tmpResult = tmpResult.ToLowerInvariant().Replace("tel:", "");
                                        }
                                        break;
                                    default:
                                        tmpResult = (item.SelectToken("result") as Newtonsoft.Json.Linq.JValue).Value.ToString();
                                        break;
                                }

                                // Id is used to match rows on deletion, and ScannedAt is a
                                // DateTime for sorting and display. Result keeps the raw value for
                                // export and tapping, and SafeText holds the display text.
                                result.Add(new CMSListContent()
                                {
                                    Id = Global.DBGuid((item.SelectToken("id") as Newtonsoft.Json.Linq.JValue).Value),
                                    ["ScannedAt"] = Global.DBDateTime((item.SelectToken("timestamp") as Newtonsoft.Json.Linq.JValue).Value),
                                    ["ScannedAtAsText"] = Global.DBDateTime((item.SelectToken("timestamp") as Newtonsoft.Json.Linq.JValue).Value).FormatDateNormal(),
                                    ["Type"] = (QRResultType)Enum.Parse(typeof(QRResultType), Global.DBString((item.SelectToken("type") as Newtonsoft.Json.Linq.JValue).Value)),
                                    ["Result"] = (item.SelectToken("result") as Newtonsoft.Json.Linq.JValue).Value,
                                    ["SafeText"] = tmpResult
                                });
                            }

                            // Reached only when every entry converted. After a partial load
                            // ScanningHistory stays unset, and RemoveFromHistory then returns
                            // false.
                            ScanningHistory = scanningHistory;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Load failures are logged only at debug level; the user sees the rows parsed so
                // far or the empty text.
                Log.Debug(exc);
            }
            finally
            {
                // Runs after success and failure alike, so data and the list always receive the
                // collected rows.
                this.data = result;
                HandleResult(result);
            }
        }

        #endregion

        /// <summary>
        /// Example with two scans: by default the output is "date1,r1" and "date2,r2", one per
        /// line. With plainText it is "date1", "r1", a line holding a single space, then "date2",
        /// "r2".
        /// </summary>
        public string Export(bool plainText = false)
        {
            if (data == null)
            {
                return string.Empty;
            }

            var b = new StringBuilder();

            foreach (var item in data)
            {
                if (plainText)
                {
                    b.AppendLine(string.Format("{0}\n{1}", Global.DBDateTime(item["ScannedAt"]).FormatDatumNormaal(), item["Result"]));

                    // Comparing with the last element puts the separator after every item except
                    // the final one.
                    if (item != data.Last())
                        b.AppendLine(" ");
                }
                else
                {
                    b.AppendLine(string.Format("{0},{1}", Global.DBDateTime(item["ScannedAt"]).FormatDatumNormaal(), Global.DBString(item["Result"])));
                }
            }

            return b.ToString();
        }

        protected virtual bool RemoveFromHistory(CMSListContent itemToRemove)
        {
            if (itemToRemove == null)
            {
                return false;
            }

            try
            {
                // Matches the stored "id", converted to a Guid, against the row's Id; entries
                // without an id are skipped. A null ScanningHistory throws here and ends in the
                // catch, returning false.
                var scanResultToRemove = ScanningHistory.FirstOrDefault(scan => (scan.SelectToken("id") as Newtonsoft.Json.Linq.JValue) != null &&
                    Global.DBGuid((scan.SelectToken("id") as Newtonsoft.Json.Linq.JValue).Value) == itemToRemove.Id);

                if (scanResultToRemove != null)
                {
                    var result = ScanningHistory.Remove(scanResultToRemove);

                    if (result)
                    {
                        // save again
                        var fileName = string.Format("QR_{0:N}.dat", ApplicationItem.ServerId.Value);

                        // Re-serializes the whole remaining array and overwrites the blob that
                        // StoreScanResult writes.
                        using (var historyStream = new MemoryStream(ScanningHistory.ToString().GuessEncoding().GetBytes(ScanningHistory.ToString())))
                        {
                            FileManager.SaveEncryptedBlob(AppData.MitaDex.DreamApp, fileName, Session.Current.CurrentCrypto, historyStream);
                        }
                    }

                    // True only when an entry was removed and its save did not throw.
                    return result;
                }
            }
            catch (Exception exc)
            {
                Log.Debug(exc);
            }

            return false;
        }
    }
}
