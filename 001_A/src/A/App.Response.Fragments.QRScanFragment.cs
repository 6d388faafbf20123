/*
 * Hosts a ZXing camera preview in a fragment with an optional sweeping scan line and caption, and
 * lists past scans read from a cached JSON file. QRScanFragment builds its child views in
 * OnCreateView, attaches them to the inflated frame in OnResume, and starts the line animation
 * through UIManager.Post; Pause and Resume switch the camera and animation, guarded by a flag.
 * QRHistoryContent parses the cached array in GenerateData, turns each entry into a list item, and
 * keeps both the array and the item list. A confirmed tap deletes an entry from both and rewrites
 * the file, and the share button writes all items to a CSV file and hands its URI to a share call.
 */
using Dimension = Android.Views.Animations.Dimension;
using System;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using ZXing.Mobile;
using Android.OS;
using Android.Content.Res;
using ZXing;
using System.Collections.Generic;
using Pelvedor;
using Pelvedor.Widgets;

namespace A
{
	#region Helper Classes
	/// <summary>
	/// The configuration properties are read in OnCreateView, so they must be set before the view
	/// is created to have any effect.
	/// </summary>
	internal sealed class QRScanFragment : QH
	{
		internal MobileBarcodeScanningOptions ScanningOptions { get; set; }
		internal Action<ZXing.Result> Callback { get; set; }
		internal bool AddLaserImage { get; set; }
		internal string Text { get; set; } = string.Empty;

		/// <summary>
		/// Makes Pause and Resume idempotent: a second Pause without a Resume in between returns at
		/// once, and Resume does nothing unless a Pause came first.
		/// </summary>
		private bool _Is_Paused = false;
		private Android.Widget.FrameLayout _MainLayout = null;
		private ZXingSurfaceView _ZxingSurfaceView = null;
		private ImageView _LaserLine = null;
		private TextView _TextView = null;
		private TranslateAnimation _LaserAnimation = null;

		public QRScanFragment()
		{
			// Uses MobileBarcodeScanningOptions.Default as is, without the extra formats or
			// TryHarder that DefaultScanningOptions adds, and without the laser line.
			ScanningOptions = MobileBarcodeScanningOptions.Default;
			AddLaserImage = false;
			Text = string.Empty;
		}

		/// <summary>
		/// Runtime constructor for an existing Java handle; it sets no properties, so
		/// ScanningOptions and Callback stay null.
		/// </summary>
		public QRScanFragment(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{

		}
		public QRScanFragment(Action<ZXing.Result> OnScanResult, MobileBarcodeScanningOptions Options = null, bool AddLaserImage = true)
		{
			this.Callback = OnScanResult;
			// A null Options argument falls back to DefaultScanningOptions.
			this.ScanningOptions = Options ?? DefaultScanningOptions;
			this.AddLaserImage = AddLaserImage;
			this.Text = string.Empty;
		}
		/// <summary>
		/// Starts from the Default options, adds QR_CODE plus twelve linear formats, and sets
		/// TryHarder.
		/// </summary>
		private MobileBarcodeScanningOptions DefaultScanningOptions
		{
			get
			{
				var Options = MobileBarcodeScanningOptions.Default;
				Options.PossibleFormats.Add(BarcodeFormat.QR_CODE);
				Options.PossibleFormats.AddRange(new[] { BarcodeFormat.UPC_A, BarcodeFormat.UPC_E, BarcodeFormat.EAN_13, BarcodeFormat.EAN_8, BarcodeFormat.CODABAR, BarcodeFormat.CODE_39, BarcodeFormat.CODE_93, BarcodeFormat.CODE_128, BarcodeFormat.ITF, BarcodeFormat.RSS_14, BarcodeFormat.RSS_EXPANDED, BarcodeFormat.MSI });
				Options.TryHarder = true;
				return Options;
			}
		}

		public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			// Inflated with a null root, so the layout parameters are assigned by hand on the next
			// line.
			_MainLayout = (Android.Widget.FrameLayout)(layoutInflater.Inflate(R.Layout.CameraPageActivity, null));
			_MainLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			// A failure while creating the camera view is only logged; the layout is still
			// returned and the fields not yet created stay null.
			try
			{
				_ZxingSurfaceView = new ZXingSurfaceView(Activity, ScanningOptions, Callback);
				_ZxingSurfaceView.LayoutParameters = new Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
				if (AddLaserImage)
				{
					_LaserLine = new DWImageView(Activity);
					// The scan line is 10 pixels tall and FitXy stretches the drawable across the
					// full width.
					_LaserLine.LayoutParameters = new Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 10);
					_LaserLine.SetScaleType(ImageView.ScaleType.FitXy);
					_LaserLine.SetImageResource(R.Drawable.scanline);
					_TextView = new TextView(Activity);
					// The caption sits at the bottom of the frame, over the camera preview.
					_TextView.LayoutParameters = new Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Bottom }; ;
					_TextView.Text = Text;
					_TextView.TextSize = 18;
					_TextView.SetPadding(10, 10, 10, 10);
					//make the text background transparent if there is no text
					_TextView.SetBackgroundColor(string.IsNullOrEmpty(Text) ? Color.Transparent : Color.Gray.T(0.4f));
					_TextView.SetTextColor(Color.White);
					// X stays at 0 while Y moves from 0 to 1.0 of the parent's height; with 1800
					// ms, RepeatCount -1 and Reverse, the line sweeps down in 1.8 s, back up in
					// 1.8 s, without end.
					_LaserAnimation = new TranslateAnimation(Dimension.Absolute, 0.0f, Dimension.Absolute, 0.0f, Dimension.RelativeToParent, 0.0f, Dimension.RelativeToParent, 1.0f);
					_LaserAnimation.Duration = 1800; _LaserAnimation.RepeatCount = -1; _LaserAnimation.RepeatMode = global::Android.Views.Animations.RepeatMode.Reverse; _LaserAnimation.Interpolator = new AccelerateDecelerateInterpolator();
				}
			}
			catch (Exception ex)
			{
				PET.TJ("Error creating camera" + ex);
			}
			return _MainLayout;
		}
		public override void OnResume()
		{
			base.OnResume();
			// Views are attached here rather than in OnCreateView; each is detached from any other
			// parent first because an Android view may only have one parent.
			if (!_ZxingSurfaceView.Is_Set_Up())
			{
				if (!_ZxingSurfaceView.Parent.Same(_MainLayout))
					_MainLayout.AddView(_ZxingSurfaceView.RemoveFromParent());
			}
			if (!_LaserLine.Is_Set_Up())
			{
				if (!_LaserLine.Parent.Same(_MainLayout))
					_MainLayout.AddView(_LaserLine.RemoveFromParent());
			}
			if (!_TextView.Is_Set_Up())
			{
				if (!_TextView.Parent.Same(_MainLayout))
					_MainLayout.AddView(_TextView.RemoveFromParent());
			}
			// The animation start is deferred via UIManager.Post and runs only through
			// NotDestroyed on the line view.
			if (AddLaserImage)
			{
				UIManager.Post(() =>
				{
					_LaserLine.NotDestroyed(G => G.StartAnimation(_LaserAnimation));
				});
			}
		}
		public override void OnDestroyView()
		{
			// Y is called on every child view and the layout before the base class tears down the
			// view.
			_LaserLine.Y();
			_ZxingSurfaceView.Y();
			_TextView.Y();
			_MainLayout.Y();
			base.OnDestroyView();
		}

		public override void OnDestroy()
		{
			// The animation is cleared before RemoveAllViews detaches the children from the
			// layout.
			if (!_LaserLine.Is_Set_Up())
			{
				_LaserLine.ClearAnimation();
			}
			_MainLayout.NotDestroyed(G => G.RemoveAllViews());
			base.OnDestroy();
		}

		internal void Pause()
		{
			if (_Is_Paused)
			{
				return;
			}

			_Is_Paused = true;
			// Errors from ClearAnimation below are swallowed, so Pause never throws for the scan
			// line.
			_ZxingSurfaceView.NotDestroyed(G => G.Pause());
			if (!_LaserLine.Is_Set_Up())
			{
				try
				{
					_LaserLine.ClearAnimation();
				}
				catch { }
			}
		}

		internal void Resume()
		{
			if (!_Is_Paused)
			{
				return;
			}

			_Is_Paused = false;
			_ZxingSurfaceView.NotDestroyed(G => G.Resume());
			if (AddLaserImage)
			{
				UIManager.Post(() =>
				{
					_LaserLine.NotDestroyed(G => G.StartAnimation(_LaserAnimation));
				});
			}
		}

		internal void ShutdownCamera()
		{
			// Passes null to ShutdownCamera and leaves _Is_Paused unchanged.
			_ZxingSurfaceView.NotDestroyed(G => G.ShutdownCamera(null));
		}

	}
	#endregion
	[FLJ("QRHistory")]
	internal sealed class QRHistoryContent : LayoutRecyclableComponentContentBase<CMSListContent>
	{
		/// <summary>
		/// Each row shows the formatted ScannedAt value in bold on one line, then the SafeText
		/// field below it.
		/// </summary>
		protected const string _ViewDefinition = "<container direction=\"vertical\">\t    <label value=\"AM:FormatDateTime([{data:ScannedAt}])\" bold=\"1\" width=\"fill_parent\" height=\"wrap_content\" maxlines=\"1\" padding=\"10,10,0,10\" />     <label field=\"SafeText\" width=\"fill_parent\" height=\"wrap_content\" padding=\"10\" /></container>";

		/// <summary>
		/// Parsed cache array; null until GenerateData loads a file, and DeleteFromHistory removes
		/// entries from it and writes the whole array back.
		/// </summary>
		internal Newtonsoft.Json.Linq.JArray ScanningHistory
		{
			get;
			set;
		} = null;
		Android.Views.View _ShareButton = null;
		/// <summary>
		/// The items shown in the list; ExportAll reads it and a confirmed delete removes from it.
		/// </summary>
		List<Pelvedor.CMSListContent> _QRItemsSource = null;

		public QRHistoryContent() : base()
		{
		}
		public QRHistoryContent(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{

		}

		protected override void SetLayoutManager()
		{
			// Long clicks are enabled before the base sets up the layout manager.
			this.LongClickEnabled = true;
			base.SetLayoutManager();
		}
		protected override void NonUIInitialize()
		{
			base.NonUIInitialize();
			SetItemTemplateSelector();
			ComponentTitle = R.String.LB_SCANNING_HISTORY.Translate();
			LayoutResourceName = R.Layout.QRHistoryPage;
			SetDataManager();
			GenerateData();
		}
		public override void OnViewCreated()
		{
			base.OnViewCreated();
			AddSaveAllButton();
		}
		public override void OnViewRemoved()
		{
			RemoveSaveAllButton();
			base.OnViewRemoved();
		}
		protected void AddSaveAllButton()
		{
			// The button is found again by the same translated label in RemoveSaveAllButton.
			this._ShareButton = this.AMActionBar.AddButton(R.String.LB_SHARE.Translate(), SaveAll);
		}
		protected void RemoveSaveAllButton()
		{
			var unused = this.AMActionBar.RemoveButton(R.String.LB_SHARE.Translate());
		}
		protected void SaveAll()
		{
			// ExportAll with its default produces one "date:text" line per item.
			var txt = ExportAll();
			Android.Net.Uri attachment = null;
			try
			{
				if (!string.IsNullOrEmpty(txt))
				{
					var folder = UIManager.CurrentActivity.ExternalCacheDir;
					if (folder.CanWrite())
					{
						var cache_dir_name = folder.AbsolutePath + "/SavedFiles/";
						var filepath = cache_dir_name + "qr_history.csv";
						if (!System.IO.Directory.Exists(cache_dir_name))
						{
							var di = System.IO.Directory.CreateDirectory(cache_dir_name);
						}
						// Copies the raw UTF-16 code units, two bytes per char, in the platform's
						// byte order with no BOM; "AB" becomes four bytes.
						var data = new byte[txt.Length * sizeof(char)];
						System.Buffer.BlockCopy(txt.ToCharArray(), 0, data, 0, data.Length);
						if (System.IO.File.Exists(filepath))
						{
							System.IO.File.Delete(filepath);
						}
						System.IO.File.WriteAllBytes(filepath, data);
						attachment = Android.Net.Uri.FromFile(new Java.IO.File(filepath));
					}
				}
			}
			catch (Exception ex)
			{
				PET p = PET.TJ("Error saving QR history file", ex);
			}
			// Runs even when the text was empty, the folder was not writable or writing failed;
			// the attachment is then null.
			CA.ShareAttachment(string.Empty, R.String.LB_QR_SCANNING_RESULT_TITLE.Translate(), string.Empty, string.Empty, null, attachment);
		}
		protected override void ItemViewContentClicked(RL<CMSListContent> node)
		{
			base.ItemViewContentClicked(node);
			var Payload = node.DataObject;

			// On Delete, the item leaves the list only if DeleteFromHistory reports success, and
			// ItemsSource is reassigned to refresh it.
			AD.W.ShowYesNoAlert(node.Container,
				R.String.LB_SETTINGS_DELETE_CONFIRM.Translate(),
				R.String.LB_SETTINGS_DELETE_CONFIRM_TEXT.Translate(),
				R.String.LB_DELETE.Translate(),
				(r, s) => { if (DeleteFromHistory(Payload)) { _QRItemsSource.Remove(Payload); this.ItemsSource = _QRItemsSource; } },
				R.String.LB_CANCEL.Translate(),
				null,
				"",
				null
				);
		}
		protected override void ItemViewContentLongClicked(RL<CMSListContent> node)
		{
			base.ItemViewContentLongClicked(node);
			var Payload = node.DataObject;
			// Blank content returns early; any other text goes to QRScanHelper.HandleAction.
			var txt = DataConvert.To<string>(Payload[ResultFields.ContentField]);
			bool successful = false;
			QRResultType type;
			if (string.IsNullOrWhiteSpace(txt))
			{
				successful = false;
				type = QRResultType.Empty;
				return;
			}

			QRScanHelper.HandleAction(this, txt, out successful, out type);
		}



		#region Scanning History API
		protected void SetItemTemplateSelector()
		{
			var interval = 1;
			// Gives PGR an interval of 1 and a selector returning each item's DateField, the short
			// local date string built in GenerateData.
			this.ItemTemplateSelector = new PGR<CMSListContent>(interval, i => { return i[ResultFields.DateField]; });
		}
		protected void GenerateData()
		{
			var DataSource = ContentSource;
			List<CMSListContent> items = new List<CMSListContent>();
			try
			{
				// The cache file name is built by formatting QRScannerCacheFileName with
				// ApplicationItem.DP.Value; DeleteFromHistory builds the same name.
				var fileName = string.Format(Pelvedor.CoreConstants.QRScannerCacheFileName, ApplicationItem.DP.Value);

				if (DataSource.FileExists(fileName))
				{
					using (var stream = new System.IO.MemoryStream())
					{
						DataSource.Fetch(fileName, KeyStore.Storage.Cache, stream);
						stream.Position = 0;
						var stream_Bytes = stream.ToArray();
						var encoding = EncodingHelper.GetUTF8();
						var data = Newtonsoft.Json.Linq.JArray.Parse(encoding.GetString(stream_Bytes, 0, stream_Bytes.Length));
						if (data != null)
						{
							foreach (var d in data)
							{
								// Enum.Parse throws on an unknown type name; the catch then ends
								// the loop, and entries already converted are still shown because
								// the finally block assigns them.
								var resulttype = (QRResultType)Enum.Parse(typeof(QRResultType), DataConvert.To<string>((d.SelectToken(Pelvedor.CoreConstants.TypeField) as Newtonsoft.Json.Linq.JValue).Value));
								string dataphoneNumber = string.Empty;
								switch (resulttype)
								{
									case QRResultType.PhoneNumber:
										dataphoneNumber = ((d.SelectToken(Pelvedor.CoreConstants.ContentField) as Newtonsoft.Json.Linq.JValue).Value).ToString();
										// For phone numbers SafeText has "tel:" stripped after
										// lowercasing, so "TEL:+123" becomes "+123"; other types
										// keep their content as is.
										dataphoneNumber = dataphoneNumber.ToLowerInvariant().Replace("tel:", "");
										break;
									default:
										dataphoneNumber = ((d.SelectToken(Pelvedor.CoreConstants.ContentField) as Newtonsoft.Json.Linq.JValue).Value).ToString();
										break;
								}
								var cms_list_content = new CMSListContent();
								{
									cms_list_content.Id = DataConvert.To<int>((d.SelectToken(Pelvedor.CoreConstants.Id) as Newtonsoft.Json.Linq.JValue).Value);
									cms_list_content[Pelvedor.CoreConstants.ScannedAt] = DataConvert.To<DateTime>((d.SelectToken(Pelvedor.CoreConstants.CreateDate) as Newtonsoft.Json.Linq.JValue).Value);
									cms_list_content[Pelvedor.CoreConstants.DateField] = DataConvert.To<DateTime>((d.SelectToken(Pelvedor.CoreConstants.CreateDate) as Newtonsoft.Json.Linq.JValue).Value).ToShortLocalString();
									cms_list_content[Pelvedor.CoreConstants.ContentType] = (QRResultType)Enum.Parse(typeof(QRResultType), DataConvert.To<string>((d.SelectToken(Pelvedor.CoreConstants.TypeField) as Newtonsoft.Json.Linq.JValue).Value));
									cms_list_content[Pelvedor.CoreConstants.ContentField] = ((d.SelectToken(Pelvedor.CoreConstants.ContentField) as Newtonsoft.Json.Linq.JValue).Value);
									cms_list_content[Pelvedor.CoreConstants.SafeText] = dataphoneNumber;
								}
								items.Add(cms_list_content);
							}
							// Assigned only after every entry converted, so a parse failure leaves
							// ScanningHistory null.
							ScanningHistory = data;
						}
					}
				}
			}
			catch (Exception ex)
			{
				PET p = PET.GJ(ex);
			}
			finally
			{
				// Runs on success, missing file and error alike, so the list is always set,
				// possibly empty.
				this._QRItemsSource = items;
				SetItemsSource(items);
			}
		}

		/// <summary>
		/// Returns an empty string when no data was loaded. Pretty output is "date - text" lines
		/// with a "|" line between items; otherwise "date:text" lines.
		/// </summary>
		public string ExportAll(bool pretty = false)
		{
			if (this._QRItemsSource == null)
			{
				return string.Empty;
			}
			var sb = new System.Text.StringBuilder();
			foreach (var v in _QRItemsSource)
			{
				if (pretty)
				{
					sb.AppendLine(string.Format("{0} - {1}", DataConvert.To<DateTime>(v[Pelvedor.CoreConstants.ScannedAt]).ToShortLocalString(), v[Pelvedor.CoreConstants.SafeText]));
					if (v != _QRItemsSource.Last())
					{
						sb.AppendLine("|");
					}
				}
				else
				{
					sb.AppendLine(string.Format("{0}:{1}", DataConvert.To<DateTime>(v[Pelvedor.CoreConstants.ScannedAt]).ToShortLocalString(), DataConvert.To<string>(v[Pelvedor.CoreConstants.SafeText])));
				}
			}
			return sb.ToString();
		}

		protected bool DeleteFromHistory(CMSListContent qr_content)
		{
			if (qr_content == null)
			{
				return false;
			}

			try
			{
				// Matches the JSON "$.id" token against the item's Id; if ScanningHistory is null,
				// FirstOrDefault throws ArgumentNullException, which is caught and yields false.
				var item = this.ScanningHistory.FirstOrDefault(
_ =>
{
	var idToken = _.SelectToken("$.id") as Newtonsoft.Json.Linq.JValue;
	if (idToken != null)
	{
		return DataConvert.To<int>(idToken.Value) == qr_content.Id;
	}
	return false;
});

				if (item != null)
				{
					var result = this.ScanningHistory.Remove(item);
					//only save to file if it's removed from the array
					if (result)
					{
						var fileName = string.Format(Pelvedor.CoreConstants.QRScannerCacheFileName, ApplicationItem.DP.Value);
						var encoding = EncodingHelper.GetUTF8();
						// The remaining array is serialized back to UTF-8 JSON and stored under
						// the cache file name, replacing the old content.
						var bytes = encoding.GetBytes(this.ScanningHistory.ToString());
						using (var stream = new System.IO.MemoryStream(bytes))
						{
							ContentSource.Store(fileName, KeyStore.Storage.Cache, stream);
						}
					}
					return result;
				}
			}
			catch (Exception ex)
			{
				PET p = PET.GJ(ex);
			}
			return false;
		}
		#endregion
	}
}
