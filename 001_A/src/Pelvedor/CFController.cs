/*
 * Runs a contact form whose fields are switched on one by one through "ShowField{field}" settings.
 * AMSetupControls creates one WSInputParameter in UploadForm per enabled field, then BuildForm
 * creates a label and input control for each entry and binds the control to that parameter. The
 * action bar submit button, or the keyboard done action on the last text field, calls SendResult.
 * SendResult checks that no field is blank, stores the values in application settings, uploads
 * them on the BootLoader worker, and moves straight on to a thank-you child. The worker clears the
 * stored values on success or sets the "restore" flag on failure, and OnWidgetStart uses that flag
 * to offer a retry.
 */
using MitaDex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Reflection;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Pelvedor.UI;
using static Android.Views.ViewGroup;
using Color = Android.Graphics.Color;
using Android.Support.V4.Media;

namespace Pelvedor
{
	[AMLayout(Resource.Layout.frame_webview)]
	[AMRootID(Resource.Id.rootview)]
	[Widget("ContactForm")]
	[PelvedorID("875ABE5B-BCF1-4E8C-AD4D-232C5B27D6F0", "Contact Form widget")]
	class CFController : WidgetBase
	{
		[AMLayoutID(Resource.Id.wvHeader)]
		protected DWWebView wvHeader { get; set; }

		[AMLayoutID(Resource.Id.linContent)]
		protected LinearLayout linContent { get; set; }

		[AMLayoutID(Resource.Id.linContainer)]
		protected LinearLayout linContainer { get; set; }

		View submitButton;

		int Padding = 10;

		/// <summary>
		/// Parallel arrays filled by BuildForm, one slot per UploadForm entry, in the order the
		/// dictionary's keys are enumerated.
		/// </summary>
		IInputControl[] controls;
		DWLabel[] labels;
		BootLoader worker;
		/// <summary>
		/// Holds only the enabled fields, keyed by field; every method that indexes this dictionary
		/// assumes the key was added in AMSetupControls.
		/// </summary>
		Dictionary<CFFieldIndex, WSInputParameter> UploadForm = new Dictionary<CFFieldIndex, WSInputParameter>();

		public CFController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();

			Padding = Padding.Ios();
			HandleTopImage();
			// "restore" is set to true by a failed submission in SendResult, so a widget started
			// after a failure offers a retry.
			if (MitaDex.Global.DBBool(AppData.Services.IApplicationSettingsService.LoadValue("restore", false, this.ApplicationItem)))
			{
				ShowMessage(L.S[""],
				L.S["Last time you tried to submit the form, something went wrong. Do you want to retry?"],
				new[] { L.S["Retry"], L.S["Cancel"] },
				index =>
				{
					if (index == 0)
					{
						// Resets the flag before resending, so a second failure inside SendResult
						// sets it again.
						AppData.Services.IApplicationSettingsService.SaveValue("restore", false, this.ApplicationItem);
						// The bound parameters already hold the stored values, because
						// CreateControl loads each one from settings.
						SendResult();
					}
					else
					{
						ClearSavedForm();
						ClearForm();
					}
				});
			}
		}

		void HandleTopImage()
		{

			var topimage = CaptureHeaderView();
			if(!topimage.IsDestroyed() && !linContent.IsDestroyed())
			{
				linContent.AddView(topimage, 0);
				if (Theme.HasGlobalParallax)
				{
					(topimage as ParallaxImageView).NotDestroyed(i => i.ScrollView = rootview);
				}
			}
		}

		void CreateControl(int index, CFFieldIndex field)
		{
			// Guards against an index outside the arrays that BuildForm sized from
			// UploadForm.Count.
			if(index < 0 || index >= labels.Length)
            {
				return;
            }
			
			var label = labels[index];
			var control = controls[index];
			DWLinearLayout formControl = null;
			switch(FieldType(field))
			{
				case CFControlType.TextField:
					// The creators fill label and control through ref, and the results are copied
					// back into the array slots below.
					formControl = CreateTextField(ref label, ref control, field);
					break;
				case CFControlType.TextArea:
					formControl = CreateTextView(ref label, ref control, field);
					break;
				case CFControlType.PhotoPicker:
					formControl = CreateImagePicker(ref label, ref control, field);
					break;
			}

			if (formControl != null)
			{
				labels[index] = label;
				controls[index] = control;
				// Seeds the parameter with the value stored under "Field{field}" (e.g.
				// "FieldOne"), so text typed before a failed send comes back.
				UploadForm[field].SetValue(LoadValue(field));
				control.ParameterBinding = UploadForm[field];
				control.Reset();

				// Each block gets Padding above it, and field Seven also gets it below; with
				// Padding 10 a field Three block gets top 10 and bottom 0.
				formControl.SetPadding(0, Padding, 0, field == CFFieldIndex.Seven ? Padding : 0);
				linContainer.AddView(formControl);
			}
		}

		DWLinearLayout CreateTextField(ref DWLabel label, ref IInputControl control, CFFieldIndex field)
		{
			CreateLabel(out label, FieldLabel(field));

			DWTextField textField = new DWTextField(this.Context, this.ApplicationItem.Style);
			textField.Tag = (int)field;
			textField.SetBackgroundColor(Color.White);
			textField.SetBorder(this.ApplicationItem.Style.TextEntryColor, 1);

			control = textField;

			var lin = new DWLinearLayout(this.Context);
			lin.SetOrientation(Orientation.Vertical);

			lin.AddView(label);

			var view = control as View;
			view.LayoutParameters = 
				new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

			lin.AddView(view);

			return lin;
		}

		DWLinearLayout CreateTextView(ref DWLabel label, ref IInputControl control, CFFieldIndex field)
		{
			CreateLabel(out label, FieldLabel(field));

			// Theme.ConvertDimension(2) is stored here but not used again in this method.
			var padding = Theme.ConvertDimension(2);
			DWTextArea textArea = new DWTextArea(this.Context, this.ApplicationItem.Style)
			{
				TextSize = 16,
				Tag = (int)field,
			};

			textArea.SetBackgroundColor(Color.White);

			textArea.SetSingleLine(false);
			textArea.SetBorder(this.ApplicationItem.Style.TitleColor, 2);
			textArea.Gravity = GravityFlags.Top | GravityFlags.Left;

			control = textArea;

			var lin = new DWLinearLayout(this.Context);
			lin.SetOrientation(Orientation.Vertical);

			lin.AddView(label);
			var view = control as View;
			// The text area gets a fixed height of 400 and the parent's full width, while a text
			// field wraps its height.
			view.LayoutParameters =
				new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 400);
			lin.AddView(view);

			return lin;
		}		

		void CreateLabel(out DWLabel label, string labelText)
		{
			label = new DWLabel(Context);
			// The setting text is used as a key into L.S, so labels are looked up there before
			// display.
			label.Text = L.S[labelText];
			label.TextSize = 15;

			label.SetTextColor(this.ApplicationItem.Style.TitleColor);
			label.SetFont(this.ApplicationItem.Style, TypefaceStyle.Bold);
		}

		DWLinearLayout CreateImagePicker(ref DWLabel label, ref IInputControl control, CFFieldIndex field)
		{
			CreateLabel(out label, FieldLabel(field));

			DWImagePicker picker = new DWImagePicker(Context, ApplicationItem.Style);
			picker.Tag = (int)field;
			picker.SetBackgroundColor(Color.White);
			picker.SetBorder(ApplicationItem.Style.TextEntryColor, 1);

			control = picker;

			var lin = new DWLinearLayout(this.Context);
			lin.SetOrientation(Orientation.Vertical);

			lin.AddView(label);
			lin.AddView(control as View);

			return lin;
		}

		public override void OnShow()
		{
			base.OnShow();
			AddSubmitButton();
		}

		public override void OnHide()
		{
			RemoveSubmitButton();
			base.OnHide();
		}

		void AddSubmitButton()
		{
			// When the widget is shown again, the view created on the first show is passed back to
			// the action bar rather than building a new button.
			if(submitButton != null)
            {
				submitButton = AMActionBar.AddCustomButtonView(SubmitButtonText, submitButton);
				return;
            }
			// On the first show a new button is created with SendResult as its action; OnHide
			// removes it again.
			submitButton = AMActionBar.AddButton(SubmitButtonText, SendResult);
		}

		void RemoveSubmitButton()
		{
			AMActionBar.RemoveButton(submitButton);
		}

		internal string SubmitButtonText => this["SubmitText"].HtmlDecode();
		internal string HeaderText => this[new[] { "HeaderText", "HeaderTekst" }].HtmlDecode();
		internal string RecipientEmailAddress => this["RecipientEmailAddress"];

		public CFController() : base()
		{
			Initialize();
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();

			// The worker's Completed event only logs errors; the outcome of the upload is recorded
			// in settings by the work itself.
			worker = new BootLoader();
			worker.Completed += this.SubmissionCompleted;

			// Enum.GetValues yields One to Seven in ascending order; a field is added only when
			// its "ShowField{name}" setting reads true, e.g. "ShowFieldThree".
			foreach (CFFieldIndex field in Enum.GetValues(typeof(CFFieldIndex)))
			{
				if(MitaDex.Global.DBBool(this[$"ShowField{field}"]))
                {
					UploadForm[field] = new WSInputParameter()
					{
						Name = FieldName(field),
						DataType = "Text",
						DataTypeId = Environment.DataTypes.String,
						IsRequired = true,
						IsSearchable = false
					};
                }
			}
			// BuildForm sizes its arrays from UploadForm.Count, so it must run after the
			// dictionary is filled.
			BuildForm();
		}

		string FieldName(CFFieldIndex idx)
        {
			// Enum ToString gives the member name, so One becomes "FieldOne". LoadValue, SaveValue
			// and the parameter Name all use this same key.
			return $"Field{idx}";
        }

		string FieldValue(CFFieldIndex index)
		{
			// The dictionary indexer needs the key to exist; the null check only covers an entry
			// whose stored value is null.
			var field = UploadForm[index];
			if (field != null)
			{
				return field.GetValue().DBString();
			}
			return null;
		}

		protected string FieldLabel(CFFieldIndex index) => this[$"Field{index}Label"];

		CFControlType FieldType(CFFieldIndex idx)
		{
			// Four and Six get a multi-line area, Seven the photo picker, and every other field a
			// single-line text field.
			if(idx == CFFieldIndex.Four || idx == CFFieldIndex.Six)
			{ 
				return CFControlType.TextArea;
			}
			if(idx == CFFieldIndex.Seven)
			{
				return CFControlType.PhotoPicker;
			}
			return CFControlType.TextField;
		}  

		internal enum CFControlType
		{
			TextField,
			TextArea,
			PhotoPicker
		}

		System.Data.DataTable CreateResultTable()
		{
			DataTable myDataTable = new DataTable("input");

			// Two string columns are added per enabled field and numbered from 1, plus one
			// "recipient" column.
			for (int i = 0; i < UploadForm.Count; i++)
			{
				myDataTable.Columns.Add(new DataColumn($"ColumnLabel{1+i}", typeof(string)));
				myDataTable.Columns.Add(new DataColumn($"ColumnValue{1+i}", typeof(string)));
			}
			myDataTable.Columns.Add(new DataColumn("recipient", typeof(string)));

			DataRow inputRow = myDataTable.NewRow();
			inputRow["recipient"] = RecipientEmailAddress;

			int index = 0;
			// Columns are numbered by position among the enabled fields, not by enum value. If
			// only One, Three and Seven are enabled, Three fills ColumnLabel2 and ColumnValue2,
			// and Seven fills ColumnLabel3 and ColumnValue3.
			foreach (CFFieldIndex field in Enum.GetValues(typeof(CFFieldIndex)))
			{
				if (UploadForm.ContainsKey(field))
				{
					index++;
					inputRow[$"ColumnLabel{index}"] = FieldLabel(field);
					inputRow[$"ColumnValue{index}"] = FieldValue(field);
				}
			}

			myDataTable.Rows.Add(inputRow);
			return myDataTable;
		}

		string LoadValue(CFFieldIndex fieldIndex)
		{
			return AppData.Services.IApplicationSettingsService.LoadValue(
				$"Field{fieldIndex.ToString()}", string.Empty,
				ApplicationItem).DBString();
		}

		void SaveValue(CFFieldIndex fieldIndex, object value)
		{
			AppData.Services.IApplicationSettingsService.SaveValue(
				$"Field{fieldIndex.ToString()}", value,
				ApplicationItem);
		}

		void SendResult()
		{
			// Any on an empty dictionary is false, so a form with no enabled fields goes straight
			// through to the upload.
			bool anyEmpty = UploadForm.Keys.Any(field => string.IsNullOrWhiteSpace(FieldValue(field)));
		
			if (anyEmpty)
			{
				HandleSubmissionError(L.S["Please fill out all fields."]);
				return;
			}

			// store values for safety reasons
			SaveForm();

			// The work runs on the worker, while the code after Start runs immediately. The form
			// is therefore cleared and the thank-you page shown before the upload finishes.
			worker.Start((ProgressCallback callback, object userstate) =>
			{
				try
				{
					var ds = AppData.MitaDex.UsageService.SaveItemData(Guid.Parse(ApplicationItem.WidgetId), 
						ApplicationItem.Id, Guid.Empty, CreateResultTable());

					// Success requires a dataset that contains a "result" table; a null dataset, a
					// missing table or an exception all fall through to setting "restore".
					if (ds != null && ds.Tables.Contains("result"))
					{
						ClearSavedForm();
						return;
					}
				}
				catch (Exception e)
				{
					Log.Error("Error sending Form result: {0}", e.ToString());
				}

				// remember the failure so the submission can be retried
				AppData.Services.IApplicationSettingsService.SaveValue("restore", true,
					ApplicationItem);
			});

			this.HandleSubmissionStarted();

			this.ClearForm();
		}

		void SaveForm()
        {
			// Stores every field's current value under its FieldName key before uploading, so a
			// failed send can be retried from settings.
			UploadForm.Keys.ForEach(field =>
			AppData.Services.IApplicationSettingsService.SaveValue(FieldName(field), FieldValue(field), this.ApplicationItem));
        }

		void ClearSavedForm()
		{
			// Parameter Name equals FieldName, so this empties the same keys that SaveForm wrote.
			UploadForm.Values.ForEach(control =>
				AppData.Services.IApplicationSettingsService.SaveValue(control.Name, string.Empty, this.ApplicationItem));

			AppData.Services.IApplicationSettingsService.SaveValue("restore", false, 
				ApplicationItem);
		}

		void ClearForm()
		{
			ScreenProxy.Reset();
		}

		void SubmissionCompleted(object sender, CompletedEventArgs e)
		{
			if(e.Error != null)
			{
				Log.Error(e.Error.Message);
			}
		}

		ApplicationItem GetThankYouController()
		{
			// The child is titled by the "ThankYouTitle" setting, or by this item's caption when
			// that setting is null.
			var childitem = this.ApplicationItem.CreateChild(this["ThankYouTitle"] ?? this.ApplicationItem.Caption, typeof(CFFinishController));
			childitem.CopyProperties();
			return childitem;
		}

		void BuildForm()
		{
			// The form is built while holding cleanupLock.
			lock (cleanupLock)
			{
				if (string.IsNullOrEmpty(this.HeaderText))
				{
					wvHeader.Visibility = ViewStates.Gone;
				}
				else
				{
					wvHeader.Visibility = ViewStates.Visible;
					// Placeholders {0} and {1} are filled by the header web view; the CSS braces
					// are doubled so they survive formatting as literal braces.
					wvHeader.HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
					// The second argument is true unless the item's "IgnoreTheming" value parses
					// as true; a missing or unparsable value counts as false.
					wvHeader.LoadHtml(this[new[] { "HeaderText", "HeaderTekst" }], !Validation.TryParseBoolDefault(ApplicationItem["IgnoreTheming"], false));
				}

				this.labels = new DWLabel[this.UploadForm.Count];
				this.controls = new IInputControl[this.UploadForm.Count];

				int index = 0;
				foreach (var field in this.UploadForm.Keys)
				{
					CreateControl(index, field);
					index++;
				}

				var lastControl = this.controls.LastOrDefault();
				// The done action is attached only when the last entry in controls is a text
				// field, so a last text area or photo picker gets no submit shortcut.
				if (!(lastControl is DWTextField textfield))
				{
					return;
				}

				textfield.NotDestroyed(t => t.RegisterKeyboardDoneAction((s, a) =>
				{
					this.SendResult();
				}));
			}
		}

		void HandleSubmissionStarted()
		{
			// This item is popped before the thank-you child is shown, so the thank-you page takes
			// the form's place.
			UIManager.Pop(this.ApplicationItem);
			ShowChild(GetThankYouController());
		}

		void HandleSubmissionError(string message)
		{
			UIManager.Execute(() => DWAlertView.Show(Context,
				string.Empty,
				message));
		}

		[Obfuscation(Exclude = true)]
		internal enum CFFieldIndex
		{
			One = 1,
			Two = 2,
			Three = 3,
			Four = 4,
			Five = 5,
			Six = 6,
			Seven = 7
		}
	}
}
