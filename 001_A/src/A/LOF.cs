/*
 * Shows the stored QR scan history as a list, lets the user delete entries by long click and mail
 * the history as a text file. On wiring, LoadScanningHistory reads a JSON array from storage,
 * keeping it in ScanningHistory and the mapped entries in parsedSources. Deletion edits that same
 * array and writes it back to the same path, so it needs a completed load first. RS turns
 * parsedSources into the mailed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Pelvedor;
using Pelvedor.Widgets;
using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;

namespace A
{
	/// <summary>
	/// QR history.
	/// </summary>
	[MQF("QRHistory")]
	sealed class LOF : TemplateBaseList<CMSListContent>
	{
		#region Constants
		protected const string ItemTemplate = "<container direction=\"vertical\">\t    <label value=\"AM:FormatDateTime([{data:ScannedAt}])\" bold=\"1\" width=\"fill_parent\" height=\"wrap_content\" maxlines=\"1\" padding=\"10,10,0,10\" />     <label field=\"SafeText\" width=\"fill_parent\" height=\"wrap_content\" padding=\"10\" /></container>";
		#endregion

		#region Variables
		Android.Views.View emailButton;
		/// <summary>
		/// Entries built by the latest LoadScanningHistory run; RS reads them for the export, and
		/// null makes RS return an empty string.
		/// </summary>
		List<CMSListContent> parsedSources;
		/// <summary>
		/// JSON array as read from storage; DeleteFromScanningHistory removes elements from it and
		/// writes it back, so deletes return false while it is null.
		/// </summary>
		Newtonsoft.Json.Linq.JArray scanningHistory = null;

		static Func<CMSListContent, object> sortSelector;
		#endregion

		#region Initialization
		/// <summary>
		/// Initializes a new instance of the <see cref="LOF"/> class.
		/// </summary>
		public LOF () : base () {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LOF"/> class.
		/// </summary>
		/// <param name="handle">Handle.</param>
		/// <param name="transfer">Transfer.</param>
		public LOF (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}
		
		protected override void Init ()
		{
			// Enable long touch.
			LongClickEnabled = true;
			
			base.Init ();
		}

		protected override void ActivityDidWire ()
		{
			base.ActivityDidWire ();
			
			// Order: sorting is registered, template and empty text set and the busy view shown
			// before LoadScanningHistory runs within this call.
			this.SetupSorting ();
			
			base.Template = AHI.D [7];
			EmptyText = BEL.D ["result"];
			this.ShowBusyView ();			
			
			this.LoadScanningHistory ();
		}
		#endregion

		#region Life cycle   
		public override void OnShow ()
		{
			base.OnShow ();
			
			// The button exists only while the screen is shown; OnHide removes it by the same
			// BEL.D[AHI.D[7]] key, so both lookups must stay identical.
			AddEmailButton ();
		}
		
		public override void OnHide ()
		{
			RemoveEmailButton ();
						
			base.OnHide ();
		}
		#endregion
		
		#region Helper
		void AddEmailButton ()
		{
			var button = AMActionBar.AddButton (BEL.D [AHI.D [7]], new System.Action (SendHistoryByEmail));
		}
		
		void RemoveEmailButton ()
		{
			AMActionBar.RemoveButton (BEL.D [AHI.D [7]]);
		}
		
		void SendHistoryByEmail ()
		{
			// Short form: one 'date<TAB>text' line per entry, empty when nothing was loaded.
			var text = RS (false);
			Android.Net.Uri fileUri = null;
			
			// Check for data.
			try
			{
				// When the text is empty, the cache directory can't be written or any IO step
				// throws, fileUri stays null and the mail is still composed.
				if(!string.IsNullOrEmpty(text))
				{
					// Get file URI.
					var rootPath = EG.D.ExternalCacheDir;
					
					if(rootPath.CanWrite())
					{
						var directoryPath = rootPath.AbsolutePath + "/internal";
						var filePath = directoryPath + "/qrcodes.txt";
						
						if(!System.IO.Directory.Exists(directoryPath))
						{
							System.IO.DirectoryInfo diDirectory = System.IO.Directory.CreateDirectory(directoryPath);
						}	
						
						// Encodes the text as UTF-8 so ordinary text apps can read it.
						byte[] bytes = Encoding.UTF8.GetBytes(text);
						
						if(System.IO.File.Exists(filePath))
						{
							System.IO.File.Delete(filePath);
						}
						
						System.IO.File.WriteAllBytes(filePath, bytes);				
						
						fileUri = Android.Net.Uri.FromFile(new Java.IO.File(filePath));
					}
				}
			}
			catch(Exception ex)
			{
				IIL.D ("Preparing email of scanning history", new object[] { ex });
			}								
			
			// Create e-mail
			OE.D (AZF.D (string.Empty, BEL.D ["C_QR_History_MailSubject"], string.Empty, string.Empty, null, fileUri), Context);
		}
		
		/// <summary>
		/// Raises the list item long click event.
		/// </summary>
		/// <param name="item">Item.</param>
		protected override void ItemLongClick (DWTemplateViewHolder<CMSListContent> item)
		{
			// dataObject is captured here so the dialog callback acts on the long-pressed entry;
			// the cancel and third buttons have no handler.
			base.ItemLongClick (item);
			CMSListContent dataObject = item.DataObject;
			
			GM.C (Context,
				BEL.D["C_Alert_Augument_Delete_Title"],
				BEL.D["C_Alert_Augument_Delete_Message"],
				BEL.D["C_Alert_Augument_Delete_Ok"], new EventHandler<DialogClickEventArgs>(delegate(object sender, DialogClickEventArgs e) {				
					// Data is changed and HandleResult called only after the stored history lost
					// the entry, so a failed delete leaves the list as it was.
					if(this.DeleteFromScanningHistory(dataObject)) {			
						bool removed = Data.Remove(dataObject);
						this.HandleResult(Data);
					}
				}),
				BEL.D["C_Alert_Augument_Delete_Cancel"], (EventHandler<DialogClickEventArgs>)null,
				"", (EventHandler<DialogClickEventArgs>)null);
		}
		
		protected override void ItemClick (DWTemplateViewHolder<CMSListContent> item)
		{
			base.ItemClick (item);
			
			CMSListContent dataObject = item.DataObject;
			
			// Check for QR Code.
			var content = ALL.jvq (dataObject ["Content"]);
			
			var openAction = false;
			QRResultType resultType;
			if(string.IsNullOrWhiteSpace(content)) {
				openAction = false;
				resultType = QRResultType.Empty;
			} else {
				if(!content.Trim().StartsWith("http://") && !content.Trim().StartsWith("https://")) {
					var route = QRScanHelper.D (ApplicationItem.Parent);
					if(route != null) {
						openAction = true;
						resultType = QRResultType.Filter;
						var routeCopy = route.V (ApplicationItem);
						// Example: content ' ABC123 ' with key 'code' from QRScanHelper.jrl gives
						// 'code=ABC123' on the copied route, which is passed to KL before
						// returning.
						routeCopy.Arguments["FilterSearchstring"] = string.Format("{0}={1}", QRScanHelper.jrl (ApplicationItem.Parent), content.Trim());
						this.KL(routeCopy, true);
						return;
					}
				}
				
				// Reached for http(s) content or when no filter route exists; an exception thrown
				// by the returned action is logged, not rethrown.
				var action = QRScanHelper.D ((PS)this, content, out openAction, out resultType, null);
				if(action != null) {
					try {
						action.Invoke();
					}
					catch(Exception ex) {
						IIL.D (ex);
					}
				}
			}
		}
		
		#region Properties
		internal Newtonsoft.Json.Linq.JArray ScanningHistory 
		{
			get { return this.scanningHistory; }
			set { this.scanningHistory = value; }
		}
		#endregion
		
		protected void SetupSorting ()
		{
			var sortOrder = 1;
			
			if (sortSelector == null)
				sortSelector = new Func<CMSListContent, object> (GetDateTime);
			
			var sorting = ((SN<CMSListContent>)this).RS (new POL<CMSListContent> ((VXL)sortOrder, sortSelector));
		}
		
		protected void LoadScanningHistory ()
		{
			var syncService = Pelvedor.IoC.ServiceLocator.Default.Resolve<MZL> ();
			var appInfo = syncService.C;
			
			var parsedSources = new List<CMSListContent>();
			
			try {
				// Example: ServerId 42 gives 'Products/42_QRScanHistory';
				// DeleteFromScanningHistory builds the same path to write back.
				var scanningHistoryPath = string.Format ("Products/{0}_QRScanHistory", ApplicationItem.ServerId.Value);
				// When QLL.jvi is false nothing is read and the empty list is still published by
				// finally.
				if(QLL.jvi (appInfo, scanningHistoryPath)) {
					using (var memStream = new System.IO.MemoryStream()) {
						QLL.C (AVL.MitaDex.D, scanningHistoryPath, EPL.D.Z, memStream);
						
						memStream.Position = 0;
						byte[] bytes = memStream.ToArray ();
						var encoding = TEL.D (bytes);
						var history = JArray.Parse (encoding.GetString (bytes, 0, bytes.Length));
						
						if(history != null) {
							// Every element needs Type, Content, Id and ScannedAt values and a
							// Type naming a QRResultType member; otherwise it throws, the loop
							// stops and ScanningHistory is not assigned.
							foreach (var item in history) {			
								var type = (QRResultType)System.Enum.Parse (typeof (QRResultType), ALL.jvq (((JValue)item.SelectToken ("Type")).Value));
								var comparableValue = string.Empty;
								
								switch(type) {
									case QRResultType.PhoneNumber: {
										// TEL is ignored in comparison.
										comparableValue = ((JValue)item.SelectToken ("Content")).Value.ToString();
										// The whole value is lowercased before 'tel:' is stripped,
										// e.g. 'TEL:+4930123' gives '+4930123'.
										comparableValue = comparableValue.ToLowerInvariant().Replace("tel:", "");
										break;
									}
									default: {
										comparableValue = ((JValue)item.SelectToken ("Content")).Value.ToString();
										break;
									}
								}
								
								// DateTime keeps the raw ScannedAt value used for sorting and
								// export, while ScannedAt holds the CKL.X result.
								parsedSources.Add (new CMSListContent() {
									Id = ALL.jvn (((JValue)item.SelectToken ("Id")).Value),
									["DateTime"] = ALL.jvs (((JValue)item.SelectToken ("ScannedAt")).Value),
									["ScannedAt"] = CKL.X (ALL.jvs (((JValue)item.SelectToken ("ScannedAt")).Value)),
									["Type"] = (QRResultType)System.Enum.Parse (typeof (QRResultType), ALL.jvq (((JValue)item.SelectToken ("Type")).Value)),
									["SafeText"] = ((JValue)item.SelectToken ("Content")).Value,
									["ComparableContent"] = comparableValue
								});
							}
							
							this.ScanningHistory = history;
						}
					}
				}
			}
			catch(Exception ex) {
				IIL.Z (ex);
			}
			finally {
				// Runs on success and failure, so parsedSources and MC always get a list: empty,
				// partial or complete.
				this.parsedSources = parsedSources;
				this.MC(parsedSources);
			}
		}
		
		public string RS (bool detailed = false)
		{
			if(this.parsedSources == null)
				return string.Empty;
			
			var stringBuilder = new StringBuilder();
			foreach (var d in this.parsedSources) {
				if(detailed) {
					// Detailed form: date and text on separate lines per entry, with a '---' line
					// between entries but none after the last.
					stringBuilder.AppendLine(string.Format("{0}\n{1}", CKL.V (ALL.jvs (d ["DateTime"])), d ["SafeText"]));
					if(d != this.parsedSources.Last())
						stringBuilder.AppendLine ("---");
				} else {
					stringBuilder.AppendLine(string.Format("{0}\t{1}", CKL.V (ALL.jvs (d ["DateTime"])), ALL.jvq (d ["SafeText"])));
				}
			}

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Deletes an entry from the scanning history.
		/// </summary>
		/// <returns><c>true</c> if the entry was removed.</returns>
		protected bool DeleteFromScanningHistory (CMSListContent entry)
		{
			if(entry == null)
				return false;

			try {
				// Finds the first element whose Id, converted by ALL.jvn, equals entry.Id;
				// elements without a JValue Id never match, and a null ScanningHistory throws into
				// the catch.
				var result = this.ScanningHistory.FirstOrDefault(token => {
					var idValue = token.SelectToken ("Id") as JValue;
					if(idValue != null) {
						return ALL.jvn (idValue.Value) == entry.Id;
					}
					return false;
				});
				
				if(result != null) {
					var removed = this.ScanningHistory.Remove (result);
					if(removed) {
						// Write updated history.
						var scanningHistoryPath = string.Format ("Products/{0}_QRScanHistory", ApplicationItem.ServerId.Value);
						var encoding = TEL.C (this.ScanningHistory.ToString ());
						using (var memStream = new System.IO.MemoryStream (encoding.GetBytes (this.ScanningHistory.ToString ()))) {
							QLL.D (AVL.MitaDex.D, scanningHistoryPath, EPL.D.Z, memStream);
						}
					}
					
					return removed;
				}
			}
			catch(Exception ex) {
				IIL.Z (ex);
			}
			
			return false;
		}
		
		static object GetDateTime(CMSListContent entry)
		{						
			return entry ["DateTime"];
		}
		#endregion
	}
}
