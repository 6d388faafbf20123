/*
 * Shows the QR scan history for one server as a list and lets the user share it as a text file,
 * delete single entries, or act on a scanned value. LoadHistory reads a file named after
 * ApplicationItem.ServerId, parses it as a JSON array, and turns each entry into a CMSListContent
 * row. It keeps both the parsed array in ScanningHistory and the rows in historyItems.
 * RemoveFromHistory deletes from the kept array and writes the whole array back to the same file,
 * so LoadHistory must have run first. Sharing builds its text from historyItems, and a tap on a
 * row either filters the scan application by the scanned text or runs an action chosen by
 * QRScanHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Android.Runtime;
using Android.Views;
      using Pelvedor;
      using Pelvedor.Widgets;

using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;

      namespace A {
          [DataSourceApplication("QRHistory")]
          internal sealed class QRHistory : ListViewApplication<CMSListContent> {
              private View actionView;

              /// <summary>
              /// Item layout: a bold, single-line label with ScannedAt formatted, then a label
              /// bound to SafeText.
              /// </summary>
              protected const string ItemTemplate = "<container direction=\"vertical\">\t    <label value=\"AM:FormatDateTime([{data:ScannedAt}])\" bold=\"1\" width=\"fill_parent\" height=\"wrap_content\" maxlines=\"1\" padding=\"10,10,0,10\" />     <label field=\"SafeText\" width=\"fill_parent\" height=\"wrap_content\" padding=\"10\" /></container>";

              /// <summary>
              /// The rows last bound by LoadHistory. It stays null until LoadHistory has run, and
              /// GetHistoryText returns an empty string in that case.
              /// </summary>
              private List<CMSListContent> historyItems;

              #region ctor

              public QRHistory() {
              }

              public QRHistory(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}

              #endregion

              protected override void VTT() {
                  LongClickEnabled = true;

                  base.VTT();
              }

              #region binding

              protected override void BBT() {
                  base.BBT();

                  // Sorting is configured before LoadHistory binds the list.
                  this.ConfigureSorting();
                  ApplicationPrefix = "QRHistory";
                  TitleLabel = Strings.ScanningHistory;
                  this.NBT();
                  this.LoadHistory();
              }

              #endregion

              #region actionbar

              public override void EDH() {
                  base.EDH();
                  this.AddShareButton();
              }

              public override void DDH() {
                  this.RemoveShareButton();
                  base.DDH();
              }

              private void AddShareButton() {
                  var button = this.AMActionBar.AddButton(Strings.share, this.OnShare);
              }

              private void RemoveShareButton() {
                  var removed = this.AMActionBar.RemoveButton(Strings.share);
              }

              private void OnShare() {
                  // Passes false, so the shared text has one tab-separated line per entry.
                  var text = this.GetHistoryText(false);
                  Android.Net.Uri uri = null;
                  try {
                      if (!string.IsNullOrEmpty(text)) {
                          var cacheDir = VU.U.ExternalCacheDir;
                          // If the cache directory cannot be written, no file is created and uri
                          // stays null. The share call below still runs, just without an
                          // attachment.
                          if (cacheDir.CanWrite()) {
                              var directory = cacheDir.AbsolutePath + "/";
                              var temp = directory + "temp.txt";
                              if (!Directory.Exists(directory)) {
                                  var created = Directory.CreateDirectory(directory);
                              }

                              // The bytes are the raw UTF-16 code units of the text: two bytes per
                              // char, in the platform's byte order, with no byte-order mark. For
                              // example, 10 chars give 20 bytes.
                              var barr = new byte[text.Length*2];
                              Buffer.BlockCopy(text.ToCharArray(), 0, barr, 0, barr.Length);
                              // temp.txt is fixed, so each share replaces the file from the
                              // previous one.
                              if (File.Exists(temp)) {
                                  File.Delete(temp);
                              }
                              File.WriteAllBytes(temp, barr);
                              uri = Android.Net.Uri.FromFile(new Java.IO.File(temp));
                          }
                      }
                  } catch (Exception ex) {
                      var log = Log.Error("QRHistory:OnShare", ex);
                  }
                  // Runs even when an exception was logged above. In that case uri is null.
                  JS.AH(TVT.H(string.Empty, Strings.share_with, string.Empty, string.Empty, null, uri),
                      ((NZ) this).RYT);
              }

              #endregion

              #region more

              protected override void QHT(ItemTapEventArgs<CMSListContent> args) {
                  base.QHT(args);
                  var item = args.DataObject;
                  // Tapping a row opens a confirm dialog. Only Delete acts, and the row leaves the
                  // displayed list only if RemoveFromHistory reports success.
                  HJ.T(((NZ) this).RYT, "1", Strings.OpenAlertTitle, Strings.Delete,
                      (sender, e) => {
                          if (this.RemoveFromHistory(item)) {
                              ((IN<CMSListContent>) this).RYT.Remove(item);
                              this.ATT(((IN<CMSListContent>) this).RYT);
                          }
                      }, Strings.CANCEL, null, "", null);
              }

              #region binding data

              protected override void HBT(ItemTapEventArgs<CMSListContent> args) {
                  base.HBT(args);
                  // Reads the key safeText, while LoadHistory stores the value under SafeText.
                  var text = args.DataObject["safeText"].AsString();
                  var button = false;
                  if (string.IsNullOrWhiteSpace(text)) {
                      return;
                  }
                  // Text that does not start with "{" is treated as a plain value. If a scan item
                  // exists for the parent, the app navigates to it with a filter instead of
                  // running an action. For example, the text abc gives "<field> contains 'abc'",
                  // where <field> comes from QRScanHelper.alx.
                  if (!text.Trim().StartsWith("{")) {
                      var scanItem = QRScanHelper.O(ApplicationItem.Parent);
                      if (scanItem != null) {
                          var filterItem = scanItem.IX(this.ApplicationItem);
                          filterItem.Arguments["DereH"] = string.Format("{0} contains '{1}'", QRScanHelper.alx(this.ApplicationItem.Parent), text.Trim());
                          this.GOT(filterItem, true);
                          return;
                      }
                  }
                  // Reached for text starting with "{", or when no scan item was found. An
                  // exception thrown by the returned action is logged and does not reach the
                  // caller.
                  var action = QRScanHelper.O(this, text, out button, out var resultType, null);
                  if (action != null) {
                      try {
                          action.Invoke();
                      } catch (Exception ex) {
                          Log.Error(ex);
                      }
                  }

              }
              #endregion

              #endregion

              #region Content Information

              /// <summary>
              /// The parsed history array. It is set only after every entry has been turned into a
              /// row, and RemoveFromHistory edits and saves this array.
              /// </summary>
              internal JArray ScanningHistory { get; set; }

              protected void ConfigureSorting() {
                  ((YZ<CMSListContent>) this).RYT(new UZH<CMSListContent>(AKH.T, item => item["ScannedAt"]));
              }

              protected void LoadHistory() {
                  var applicationInfo = A.CTT.bc_.Z<DUT>().Z;
                  var list = new List<CMSListContent>();
                  try {
                      var filename = $"history_{ApplicationItem.ServerId.Value}.qc";
                      // When KYH.anf returns false, nothing is read, and the finally block binds
                      // an empty list.
                      if (KYH.anf(applicationInfo, filename)) {
                          using (var ms = new MemoryStream()) {
                              KYH.X(ERH.MitaDex.DH, filename, JSH.Y.V, ms);
                              ms.Position = 0;
                              var gziparr = ms.ToArray();
                              // FJH.H gets the whole byte array and provides the object used to
                              // turn the same bytes into the JSON text.
                              var jnd = JArray.Parse(FJH.H(gziparr).GetString(gziparr, 0, gziparr.Length));
                              if (jnd != null) {
                                  foreach (var qr in jnd) {
                                      // Enum.Parse throws on a name that is not a QRResultType.
                                      // The catch then stops the loop, ScanningHistory is not
                                      // updated, and the finally block still binds the rows built
                                      // so far. For example, a bad third entry leaves two rows.
                                      var type = (QRResultType) Enum.Parse(typeof(QRResultType), (((qr.SelectToken("qrResultType") as JValue).Value).AsString()));
                                      var valueDisplayString = string.Empty;
                                      switch (type) {
                                          case QRResultType.PhoneNumber:
                                              valueDisplayString = ((qr.SelectToken("safeText") as JValue).Value).ToString();
                                              // For phone numbers the displayed value is
                                              // lowercased and the tel: prefix is removed. For
                                              // example, TEL:555 becomes 555.
                                              valueDisplayString = valueDisplayString.ToLowerInvariant().Replace("tel:", "");
                                              break;
                                          default:
                                              valueDisplayString = ((qr.SelectToken("safeText") as JValue).Value).ToString();
                                              break;
                                      }

                                      var item = new CMSListContent();
                                      // historyId becomes the row Id. RemoveFromHistory relies on
                                      // this to find the matching array entry.
                                      item.Id = (qr.SelectToken("historyId") as JValue).Value.AsInternal();
                                      item["ScannedAt"] = (qr.SelectToken("scannedAt") as JValue).Value.AsDateTime();
                                      item["SafeDateTime"] = OPH.N((qr.SelectToken("scannedAt") as JValue).Value.AsDateTime());
                                      item["QRResultType"] = (QRResultType) Enum.Parse(typeof(QRResultType), (((qr.SelectToken("qrResultType") as JValue).Value).AsString()));
                                      item["SafeText"] = (qr.SelectToken("safeText") as JValue).Value;
                                      item["SafeTextDisplay"] = valueDisplayString;
                                      list.Add(item);
                                  }

                                  this.ScanningHistory = jnd;
                              }
                          }
                      }
                  } catch (Exception ex) {
                      Log.Debug(ex);
                  } finally {
                      // Runs on success, on an empty file and after an exception, so the list is
                      // always rebound. It can be rebound with an empty or partial list.
                      this.historyItems = list;
                      this.ATT(list);
                  }
              }

              public string GetHistoryText(bool separateLines = false) {
                  if (this.historyItems == null) {
                      return string.Empty;
                  }
                  var builder = new StringBuilder();
                  foreach (var data in this.historyItems) {
                      if (separateLines) {
                          // With separateLines, each entry is a date and its text joined by a
                          // space, with a blank line between entries but not after the last one.
                          builder.AppendLine(string.Format("{0} {1}", OPH.J(data["ScannedAt"].AsDateTime()), data["SafeText"]));
                          if (data != this.historyItems.Last()) {
                              builder.AppendLine("");
                          }
                      } else {
                          // Default format: date, tab, text, with one line per entry.
                          builder.AppendLine(string.Format("{0}\t{1}", OPH.J(data["ScannedAt"].AsDateTime()), data["SafeText"].AsString()));
                      }
                  }
                  return builder.ToString();
              }

              protected bool RemoveFromHistory(CMSListContent item) {
                  if (item == null) {
                      return false;
                  }

                  try {
                      // Finds the array entry whose historyId matches the row Id. When
                      // ScanningHistory was never set, the exception is caught and the method
                      // returns false.
                      var token = this.ScanningHistory.FirstOrDefault(t => (t.SelectToken("historyId") as JValue) is JValue v && v.Value.AsInternal() == item.Id);
                      if (token != null) {
                          var bol = this.ScanningHistory.Remove(token);
                          if (bol) {
                              var filename = $"history_{ApplicationItem.ServerId.Value}.qc";
                              // The whole remaining array is serialized, turned into bytes through
                              // FJH.T, and written over the same history file that LoadHistory
                              // reads.
                              using (var ms = new MemoryStream(FJH.T(this.ScanningHistory.ToString()).GetBytes(this.ScanningHistory.ToString()))) {
                                  KYH.Q(ERH.MitaDex.DH, filename, JSH.Y.V, ms);
                              }
                          }
                          // False when the entry was not found, could not be removed, or saving
                          // threw. Only a removed entry returns true.
                          return bol;
                      }
                  } catch (Exception ex) {
                      Log.Debug(ex);
                  }
                  return false;
              }

            #endregion
          }
      }
