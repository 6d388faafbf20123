/*
 * Shows a QR scan history stored as a JSON file for this application item, shares it as a text
 * file, deletes entries on long press and acts on an entry when it is tapped. ActivityDidWire sets
 * the sort, template and empty text, then LoadHistory reads the file, keeps the parsed JArray in
 * history and the row objects in items. GetHistoryText and ShareHistory read items.
 * RemoveFromHistory edits history and writes it back to the same file, and the long-click handler
 * then removes the row from Data. OnShow and OnHide add and remove the share button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content;
using Android.Net;
using Android.Text;
using SNN = A.SNN;
using NDL = Pelvedor.NullDataLogic;
using SMpring = Pelvedor.ApplicationStrings;
using static Pelvedor.ApplicationStrings;
using static A.NS;
using Android.Runtime;
using Android.Support.V7.Widget.Helper;
using Android.Support.V7.Widget;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;

namespace A
{
	[CN("QRHistory")]
	sealed class QRHistoryPage : Pelvedor.TemplateBaseList<Pelvedor.CMSListContent>
	{
		Android.Views.View shareButton;
		/// <summary>
		/// Row markup: ScannedAt as a bold single-line date-time, then the SafeText field.
		/// </summary>
		protected const string ItemLayout = "<container direction=\"vertical\">" +
								"\t    <label value=\"AM:FormatDateTime([{data:ScannedAt}])\" bold=\"1\" width=\"fill_parent\" height=\"wrap_content\" maxlines=\"1\" padding=\"10,10,0,10\" />" +
											   "     <label field=\"SafeText\" width=\"fill_parent\" height=\"wrap_content\" padding=\"10\" />" +
											   "</container>";

		/// <summary>
		/// Row objects built by LoadHistory; null until LoadHistory's finally block runs.
		/// </summary>
		List<Pelvedor.CMSListContent> items;
		/// <summary>
		/// Parsed file contents; RemoveFromHistory edits this array and rewrites the file from it.
		/// </summary>
		JArray history;
		public QRHistoryPage()
		{

		}

		// Required for Binding class initialization
		public QRHistoryPage(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		protected override void Init()
		{
			LongClickEnabled = true;
			base.Init();

		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			// Sort, template and empty text are all set before LoadHistory passes the rows to
			// HandleResult.
			SetSortOrder();
			base.Template = _sni.BI.CASH_BAG;
			EmptyText = _sni.HP[120];
			BQN();
			LoadHistory();
		}

		public override void OnShow()
		{
			base.OnShow();
			AddShareButton();
		}

		public override void OnHide()
		{
			// The button is removed before base.OnHide, the reverse of the order used in OnShow.
			RemoveShareButton();
			base.OnHide();
		}

		void AddShareButton()
		{
			AMActionBar.AddButton(_sni.AL.YCH[13], ShareHistory);
		}

		void RemoveShareButton()
		{
			AMActionBar.RemoveButton(_sni.AL.YCH[13]);
		}

		void ShareHistory()
		{
			var text = GetHistoryText(false);

			Android.Net.Uri fileUri = null;

			try
			{
				// With empty text or a cache dir that cannot be written, fileUri stays null and is
				// passed to FYN.Q as null.
				if (!string.IsNullOrEmpty(text))
				{
					Java.IO.File cacheDir = BJ.Y.ExternalCacheDir;
					if (cacheDir.CanWrite())
					{
						var folderPath = $"{cacheDir.AbsolutePath}{_sni.IC.XOK}";
						var filePath = $"{folderPath}{_sni.HP[121]}";
						if (!System.IO.Directory.Exists(folderPath))
						{
							System.IO.Directory.CreateDirectory(folderPath);
						}
						// Encodes the text as UTF-8 so ordinary text apps can read it.
						var bytes = Encoding.UTF8.GetBytes(text);
						// Any earlier export at the same path is deleted first, so each share
						// writes a fresh file.
						if (System.IO.File.Exists(filePath))
						{
							System.IO.File.Delete(filePath);
						}
						System.IO.File.WriteAllBytes(filePath, bytes);

						fileUri = Android.Net.Uri.FromFile(new Java.IO.File(filePath));
					}
				}
			}
			catch (Exception ex)
			{
				YK.G(_sni.HP[122], ex);
			}

			Pelvedor.UIManager.StartActivity(FYN.Q(string.Empty, _sni.SMpring.HP[76], string.Empty, string.Empty, null, fileUri), ((OO)this).Context);
		}


		protected override void ItemLongClick(Pelvedor.DWTemplateViewHolder<Pelvedor.CMSListContent> row)
		{
			base.ItemLongClick(row);

			var selected = row.DataObject;
			// Only the HP[17] button has a handler. The row leaves Data only when the file update
			// succeeds, and Data is then passed to HandleResult again.
			NS.N(((OO)this).Context, _sni.CMC.IB, _sni.SMpring.HP[123], _sni.SMpring.HP[17], (sender, args) =>
			   {
				   if (RemoveFromHistory(selected))
				   {
					   ((ICollection<Pelvedor.CMSListContent>)Data).Remove(selected);
					   HandleResult(Data);
				   }

			   }, _sni.SMpring.HP[18], null, "", null);

		}

		protected override void ItemClick(Pelvedor.DWTemplateViewHolder<Pelvedor.CMSListContent> row)
		{
			base.ItemClick(row);

			var text = BN.aeo(row.DataObject[_sni.CMC.On.CMSListContent[10]]);
			var handled = false;
			Pelvedor.Widgets.QRResultType resultType;
			// Blank or whitespace text ends the click with no action.
			if (string.IsNullOrWhiteSpace(text))
			{
				handled = false;
				resultType = Pelvedor.Widgets.QRResultType.Empty;
				return;
			}

			// Trimmed text not starting with IC.AEK is first tried as a filter. If QRScanHelper.T
			// finds a filter item for the parent, a child page opens with an argument formatted
			// from aly's result and the trimmed text; otherwise control falls through to the
			// general handler.
			if (!text.Trim().StartsWith(_sni.IC.AEK))
			{
				var filterItem = Pelvedor.QRScanHelper.T(ApplicationItem.Parent);
				if (filterItem != null)
				{
					handled = true;
					resultType = Pelvedor.Widgets.QRResultType.Filter;
					var page = filterItem.ET(ApplicationItem);
					page.Arguments[_sni.SMpring.HP[124]] =
									string.Format(_sni.SMpring.HP[125], Pelvedor.QRScanHelper.aly(ApplicationItem.Parent), text.Trim());
					ShowChild(page, true);
					return;
				}
			}
			// The general handler returns an action to run, or null when nothing applies; an
			// exception thrown by the action is logged, not rethrown.
			var action = Pelvedor.QRScanHelper.T(this, text, out handled, out resultType, null);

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
				return;
			}
		}

		#region ScanningHistory

		internal JArray ScanningHistory
		{
			get
			{
				return history;
			}

			set
			{
				history = value;
			}
		}

		#endregion

		protected void SetSortOrder()
		{
			// Newest first by field 15, which LoadHistory fills from JSON token 51.
			AddSortExpression(new Pelvedor.SortExpression<Pelvedor.CMSListContent>(Pelvedor.SortDirection.Descending, item => item[_sni.CMC.On.CMSListContent[15]]));
		}

		protected void LoadHistory()
		{
			var appInfo = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>().G;

			var loaded = new List<Pelvedor.CMSListContent>();
			try
			{
				// The file name depends on ApplicationItem.OT.Value; RemoveFromHistory builds the
				// same name to write back.
				var fileName = string.Format(_sni.SMpring.HP[126], ApplicationItem.OT.Value);

				// If the file is missing, loaded stays empty and the list shows EmptyText.
				if (RIL.ang(appInfo, fileName))
				{
					using (var stream = new System.IO.MemoryStream())
					{
						RIL.I(UBL.MitaDex.QN, fileName, YXL.D.R, stream);
						// The stream is rewound, and the bytes are then decoded with the Encoding
						// that GSL.Q returns for them.
						stream.Position = 0;

						var bytes = stream.ToArray();
						var entries = JArray.Parse(
														GSL.Q(bytes).GetString(bytes, 0, bytes.Length)
												   );

						if (entries != null)
						{
							foreach (var entry in entries)
							{
								// Token 30 is parsed as a QRResultType name. An unknown name
								// throws, and the catch then stops the loop, but the entries
								// already built are still shown through finally.
								var resultType = (Pelvedor.Widgets.QRResultType)Enum.Parse(typeof(Pelvedor.Widgets.QRResultType), BN.aeo((entry.SelectToken(_sni.CMC.On.CMSListContent[30]) as JValue).Value));
								string safeText = string.Empty;

								switch (resultType)
								{
									// For phone numbers, SafeText is lower-cased and every HP[127]
									// substring is removed; other types show the text unchanged.
									case Pelvedor.Widgets.QRResultType.PhoneNumber:
										safeText = (entry.SelectToken(_sni.CMC.On.CMSListContent[10]) as JValue).Value.ToString();
										safeText = safeText.ToLowerInvariant().Replace(_sni.SMpring.HP[127], "");
										break;
									default:
										safeText = (entry.SelectToken(_sni.CMC.On.CMSListContent[10]) as JValue).Value.ToString();
										break;
								}

								// Token 51 fills field 15, and NDL.Z derives field 52 from the
								// same value. The raw text goes under HP[128], which
								// GetHistoryText reads, and the cleaned text under HP[129].
								var content = new Pelvedor.CMSListContent
								{
									Id = BN.ael((entry.SelectToken(_sni.CMC.On.CMSListContent[50]) as JValue).Value),
									[_sni.CMC.On.CMSListContent[15]] = BN.aeq((entry.SelectToken(_sni.CMC.On.CMSListContent[51]) as JValue).Value),
									[_sni.CMC.On.CMSListContent[52]] = NDL.Z(BN.aeq((entry.SelectToken(_sni.CMC.On.CMSListContent[51]) as JValue).Value)),
									[_sni.SMpring.ApplicationUserInstance[4]] = (Pelvedor.Widgets.QRResultType)Enum.Parse(typeof(Pelvedor.Widgets.QRResultType), BN.aeo((entry.SelectToken(_sni.CMC.On.CMSListContent[30]) as JValue).Value)),
									[_sni.SMpring.HP[128]] = (entry.SelectToken(_sni.CMC.On.CMSListContent[10]) as JValue).Value,
									[_sni.SMpring.HP[129]] = safeText,
								};
								loaded.Add(
										content
									   );
							}
							// history is replaced only after every entry parses; if any entry
							// fails, history keeps its previous value.
							ScanningHistory = entries;
						}
					}

				}
			}
			catch (Exception ex)
			{
				YK.H(ex);
			}
			finally
			{
				// finally always hands over the list, so the rows parsed before an error are still
				// shown.
				items = loaded;
				HandleResult(loaded);
			}


		}

		public string GetHistoryText(bool detailed = false )
		{
			// Returns empty before LoadHistory completes.
			if (items == null)
			{
				return string.Empty;
			}
			var builder = new StringBuilder();
			foreach (var item in items)
			{
				if (detailed)
				{
					builder.AppendLine(string.Format(_sni.HP[130], NDL.W(BN.aeq(item[_sni.CMC.On.CMSListContent[15]])), item[_sni.SMpring.HP[128]]));
					// Compared by reference to the last item, so the separator falls between
					// entries and not after the last one.
					if (item != items.Last())
					{
						builder.AppendLine(_sni.Constants.OG);
					}
				}
				else
				{
					// Short form: format HP[131] with the raw text converted by BN.aeo.
					builder.AppendLine(string.Format(_sni.HP[131], NDL.W(BN.aeq(item[_sni.CMC.On.CMSListContent[15]])), BN.aeo(item[_sni.SMpring.HP[128]])));
				}
			}
			return builder.ToString();
		}
		/// <summary>
		/// Delete an item from the ScanningHistory list
		/// </summary>
		protected bool RemoveFromHistory(Pelvedor.CMSListContent item)
		{
			if (item == null)
			{
				return false;
			}
			try
			{
				// Entries are matched on token 50 through BN.ael, the conversion LoadHistory used
				// for Id; an entry without a JValue there never matches. If history never loaded,
				// the null dereference is caught and false is returned.
				var token = ScanningHistory.FirstOrDefault(ooo =>
				{
					if (ooo.SelectToken(_sni.CMC.On.CMSListContent[50]) is JValue idValue)
					{
						return BN.ael(idValue.Value) == item.Id;
					}
					return false;
				});
				if (token != null)
				{
					var removed = ScanningHistory.Remove(token);
					if (removed)
					{
						var fileName = string.Format(_sni.SMpring.HP[126], ApplicationItem.OT.Value);
						// The whole remaining array is serialized with the Encoding from GSL.N and
						// written under the name LoadHistory reads.
						using (var stream = new System.IO.MemoryStream(GSL.N(ScanningHistory.ToString())
																		.GetBytes(ScanningHistory.ToString())))
						{
							RIL.J(UBL.MitaDex.QN, fileName, YXL.D.R, stream);
						}
					}
					// If the write throws, the catch returns false, but history has already lost
					// the entry.
					return removed;
				}
			}
			catch (Exception ex)
			{
				YK.H(ex);
			}
			return false;
		}
	}
}
