/*
 * Lists the scan history that is stored as a JSON array in ScanningHistory_{scope}.json, and lets
 * the user open, delete or share its entries. OnAwake sets the sort, template and layout and then
 * loads the file through Bind_ScanHistoryData. That method keeps the raw JArray in ScanningHistory
 * and the converted rows in scanningHistoryData. A long click deletes the matching token and
 * uploads the whole array again. The CLEAR action bar button writes the text from
 * GetScanningHistoryData to the external cache and starts a share intent. The button is added on
 * appearing and removed on disappearing.
 */
using Pelvedor.Controls.ActionBar;
using Pelvedor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Xml.Linq;
using System.Web;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;

using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.Widgets;
using Pelvedor.DataModel;

using Android.Webkit;
using ZXing;

namespace Pelvedor.AM
{
	[UseCacheUsage("QRHistory")]
	sealed class PluginScannerHistoryFragment : FileListFragment<CMSListContent>
	{
		/// <summary>
		/// Each row shows a bold single-line date formatted from ScannedAt above the SafeText
		/// field; both names must match the keys that Bind_ScanHistoryData fills.
		/// </summary>
		protected const string template = "<container direction=\"vertical\">\t    <label value=\"AM:FormatDateTime([{data:ScannedAt}])\" bold=\"1\" width=\"fill_parent\" height=\"wrap_content\" maxlines=\"1\" padding=\"10,10,0,10\" />     <label field=\"SafeText\" width=\"fill_parent\" height=\"wrap_content\" padding=\"10\" /></container>";

		global::Android.Views.View clear_Button;
		/// <summary>
		/// Rows from the last load. GetScanningHistoryData reads this list, so the shared text
		/// stays empty until Bind_ScanHistoryData has run.
		/// </summary>
		List<CMSListContent> scanningHistoryData;

		public PluginScannerHistoryFragment()
			: base()
		{
		}

		public PluginScannerHistoryFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		protected override void OnInitialize()
		{
			// Set before the base call; long clicks lead to OnItemLongClick, which offers
			// deletion.
			LongClickEnabled = true;

			base.OnInitialize();
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			// Registers the descending ScannedAt sort before Bind_ScanHistoryData makes its first
			// BindItems call.
			InitializeListView();

			ItemTemplate = template;
			Content_ListViewTemplate = FrameworkResources.R["Codeunit"];

			SetListLayout();
			Bind_ScanHistoryData();

		}

		public override void OnAppearing()
		{
			base.OnAppearing();
			SetActionBarButtonEvent();
		}

		public override void OnDisappearing()
		{
			UnSetActionBarButtonEvent();
			base.OnDisappearing();
		}

		#region Events Handling

		void SetActionBarButtonEvent()
		{
			global::Android.Views.View button = AMActionBar.AddButton(FrameworkResources.R["CLEAR"], () => ClearButton_Clicked());
		}
		void UnSetActionBarButtonEvent()
		{
			// Finds the button by the same CLEAR caption that AddButton was given.
			int index = AMActionBar.RemoveButton(FrameworkResources.R["CLEAR"]);
		}

		void ClearButton_Clicked()
		{
			// One line per row. With no loaded rows the text is empty, nothing is written and uri
			// stays null.
			string data = GetScanningHistoryData();
			global::Android.Net.Uri uri = null;

			try
			{
				if (!string.IsNullOrEmpty(data))
				{
					string fileName = "";
					Java.IO.File sd = MainActivity.instance.ExternalCacheDir;
					if (sd.CanWrite() == true)
					{
						string path = sd.AbsolutePath + @"/ScanningHistory/";
						string filePath = path + fileName;
						if (!Directory.Exists(path))
						{
							DirectoryInfo di = Directory.CreateDirectory(path);
						}
						// Encodes the text as UTF-8 so ordinary text apps can read it.
						byte[] bytes = Encoding.UTF8.GetBytes(data);

						if (File.Exists(filePath))
						{
							File.Delete(filePath);
						}
						File.WriteAllBytes(filePath, bytes);

						// The URI stays null if the cache directory cannot be written or any step
						// throws, because the exception is only logged.
						uri = global::Android.Net.Uri.FromFile(new Java.IO.File(filePath));
					}
				}
			}
			catch (Exception ex)
			{
				AMLogger.Error("", new object[] { ex });
			}

			// Runs in every case, so the share screen can open with a null attachment.
			AndroidHelper.StartActivity(MessagingIntents.CreateMessageWithAttachment(string.Empty, FrameworkResources.R["SHARE"], string.Empty, string.Empty,
	   null, uri), HostActivity);
		}

		protected override void OnItemLongClick(FileListHolder<CMSListContent> holder)
		{
			base.OnItemLongClick(holder);

			// Captured for the dialog callback, which runs later, only when the user picks the
			// delete option.
			CMSListContent data = holder.DataObject;

			AlertHelper.ShowPluginScannerChoose(HostActivity, FrameworkResources.R["DELETE_SCAN"],
				FrameworkResources.R["DELETE_SCAN_MESSAGE"], FrameworkResources.R["CANCEL"],
		(sender, e) =>
		{
			// The row leaves the list only when its token was found in ScanningHistory and
			// removed; the list is then rebound.
			if (DeleteScanningHistoryItem(data))
			{
				DataItems.Remove(data);
				BindItems(DataItems);
			}
		}, FrameworkResources.R["CONTINUE_SCAN"],
		null, "", null);
		}

		protected override void OnItemClick(FileListHolder<CMSListContent> holder)
		{
			base.OnItemClick(holder);

			CMSListContent data = holder.DataObject;

			var strValue = StringHelper.NVL(data["Value"]);
			bool issubordinate = false;
			QRResultType qrType;
			// An empty or blank value ends the click with no action.
			if (string.IsNullOrWhiteSpace(strValue))
			{
				issubordinate = false;
				qrType = QRResultType.Empty;
				return;
			}

			// A value without the BB: prefix becomes a filter on the parent item if the parent has
			// scan settings. BB: values, and values whose parent has no settings, go on to
			// ProcessScanResult.
			if (!strValue.Trim().StartsWith("BB:"))
			{
				var settings = QRScanHelper.GetScanSetting(ApplicationItem.Parent);

				if (settings != null)
				{
					issubordinate = true;
					qrType = QRResultType.Filter;
					var eventItem = settings.CloneEvent(ApplicationItem);
					// Will change the click event to item filter event, will open a filtered items fragment
					eventItem.Arguments["Action"] = string.Format("filterlistkey:{0}:{1}", QRScanHelper.GetScanFilterKey(ApplicationItem.Parent), strValue.Trim());
					InvokeItemClicked(eventItem, true);
					return;
				}
			}

			// When ProcessScanResult returns null, nothing happens; an action that throws is
			// logged and not rethrown.
			var action = QRScanHelper.ProcessScanResult(this, strValue, out issubordinate, out qrType, null);

			if (action != null)
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					var aa = AMLogger.Error(ex);
				}
			}


		}

		#endregion

		/// <summary>
		/// The parsed history file, which DeleteScanningHistoryItem edits and re-uploads. If no
		/// load has succeeded it is null, and deletion then ends in its catch and returns false.
		/// </summary>
		internal JArray ScanningHistory { get; set; }

		protected void Bind_ScanHistoryData()
		{
			var applicationService = ServiceContainer.Default.Resolve<ApplicationService>();
			ApplicationInfo applicationInfo = applicationService.ApplicationInfo;
			var items = new List<CMSListContent>();

			try
			{
				try
				{
					// Each scope keeps its own file; for example, a scope value of 7 reads
					// ScanningHistory_7.json.
					string fileName = string.Format("ScanningHistory_{0}.json", ApplicationItem.Scope.Value);
					if (FileIO.FileExists(applicationInfo, fileName))
					{
						using (var stream = new MemoryStream())
						{
							FileIO.DownloadAnyFile(MitaDex.Instance, fileName, Usage.Temporary, stream);
							stream.Position = 0;
							byte[] bytes = stream.ToArray();
							// The bytes are decoded with the encoding that AndroidEncoding detects
							// from them, not with a fixed one.
							Encoding encoding = AndroidEncoding.GetEncoding(bytes);
							JArray history = JArray.Parse(encoding.GetString(bytes, 0, bytes.Length));
							if (history != null)
							{
								foreach (JToken token in history)
								{
									// An unknown Type name, or a missing Type or Value token,
									// throws. The catch logs it, and the finally block still binds
									// every row built before that point.
									var resultType = (QRResultType)Enum.Parse(typeof(QRResultType), StringHelper.NVL((token.SelectToken("Type") as JValue).Value));
									string text = string.Empty;
									switch (resultType)
									{
										case QRResultType.PhoneNumber:
											text = (token.SelectToken("Value") as JValue).Value.ToString();
											// Lowercasing first makes the scheme match
											// case-insensitive: TEL:555 becomes tel:555 and then
											// 555.
											text = text.ToLowerInvariant().Replace("tel:", "");
											break;
										default:
											text = (token.SelectToken("Value") as JValue).Value.ToString();
											break;
									}

									var content = new CMSListContent();
									content.Id = StringHelper.ToInt32((token.SelectToken("Id") as JValue).Value);
									content["ScannedAt"] = StringHelper.ToDateTime((token.SelectToken("Date") as JValue).Value);
									content["ScannedAtText"] = FormatHelper.FormatDateTime(StringHelper.ToDateTime((token.SelectToken("Date") as JValue).Value));
									content["ResultType"] = resultType;
									// SafeText keeps the raw value for the template and the shared
									// text; DisplayText holds the form with tel: stripped.
									content["SafeText"] = (token.SelectToken("Value") as JValue).Value;
									content["DisplayText"] = text;
									items.Add(content);
								}

								// Assigned only after every token has converted, so a failed load
								// leaves ScanningHistory at its previous value.
								ScanningHistory = history;
							}
						}
					}
				}
				catch (Exception ex)
				{
					AMLogger.HandleException(ex);
				}
			}
			finally
			{
				// Runs whether or not the file existed or parsing failed, so the list is rebound
				// every time, possibly empty.
				scanningHistoryData = items;
				BindItems(items);
			}
		}

		protected void InitializeListView()
		{
			// Shows the newest scans first, ordered by the ScannedAt value that KeyLam returns.
			var sorting = AddSortDescription(new SortDescription<CMSListContent>(SortDirection.Descending, KeyLam));
		}

		public string GetScanningHistoryData(bool asIs = false)
		{
			if (scanningHistoryData == null)
			{
				return string.Empty;
			}

			var buffer = new StringBuilder();
			foreach (CMSListContent item in scanningHistoryData)
			{
				// Each line is the local time in general short format, " - ", then SafeText. With
				// asIs the raw SafeText object is used and an extra blank break separates rows.
				// The last row is found by reference and gets no extra break.
				if (asIs)
				{
					buffer.AppendLine(string.Format("{0:g} - {1}",
						FormatHelper.ToLocalTime(StringHelper.ToDateTime(item["ScannedAt"])), item["SafeText"]));
					if (item != this.scanningHistoryData.Last())
					{
						buffer.AppendLine("\r\n");
					}
				}
				else
				{
					buffer.AppendLine(string.Format("{0:g} - {1}",
						FormatHelper.ToLocalTime(StringHelper.ToDateTime(item["ScannedAt"])), StringHelper.NVL(item["SafeText"])));

				}
			}

			return buffer.ToString();

		}

		#region Helper

		/// <summary>
		/// Removes the token whose Id equals the row's Id and uploads the remaining array to the
		/// same scope file. Returns true only when a token was found and removed. If the upload
		/// throws, the token is already gone from ScanningHistory but the result is false.
		/// </summary>
		protected bool DeleteScanningHistoryItem(CMSListContent item)
		{
			if (item == null)
			{
				return false;
			}

			try
			{
				var historyJObj = ScanningHistory;
				JToken deleteItem = historyJObj.FirstOrDefault(p =>
				{
					var id = p.SelectToken("Id") as JValue;
					// Tokens without an Id never match.
					return id != null && StringHelper.ToInt32(id.Value) == item.Id;
				});
				if (deleteItem != null)
				{
					var result = ScanningHistory.Remove(deleteItem);

					if (result)
					{
						string fileName = string.Format("ScanningHistory_{0}.json", ApplicationItem.Scope.Value);
						// Write content into json file
						var encoding = AndroidEncoding.GetEncoding(ScanningHistory.ToString());
						var scanningHistoryData = new MemoryStream(encoding.GetBytes(ScanningHistory.ToString()));
						using (scanningHistoryData)
						{
							FileIO.UploadAnyFile(MitaDex.Instance, fileName, Usage.Temporary, scanningHistoryData);
						}
					}

					return result;
				}
			}
			catch (Exception ex)
			{
				AMLogger.HandleException(ex);
			}

			return false;
		}

		/// <summary>
		/// The sort key is the value that StringHelper.ToDateTime stored under ScannedAt during
		/// loading.
		/// </summary>
		private static object KeyLam(CMSListContent o)
		{
			return o["ScannedAt"];
		}

		#endregion
	}
}
