/*
 * Builds a contact form from whichever of seven fields the widget marks as visible, stores the
 * typed values per field, and sends them on a background worker. GetFields fixes the visible
 * fields and their order, and Parameters, BuildForm, HasInput and CreateDataTable all derive from
 * that list, so the rows, bindings and table columns line up. UF builds the form and, when a
 * stored IsSending flag shows that the last send failed, asks whether to retry. Send stores the
 * inputs, starts SendData, opens a ContactDetailsFragment item and resets the form; SendData
 * clears the stored inputs on success and sets IsSending otherwise.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;

namespace A
{
	/// <summary>Fragment metadata</summary>
	[LEF(2131427436)]
	[DEF(2130903076)]
	[TQF("875ABE5B-BCF1-4E8C-AD4D-232C5B27D6F0", "Contact Form widget")]
	[MQF("ContactForm")]
	internal sealed class ContactFormFragment : PS
	{
		/// <summary>
		/// The placeholder takes the enum name in GetLabel (for example ColumnLabelOne) but a
		/// 1-based position in CreateDataTable (for example ColumnLabel1).
		/// </summary>
		private const string ColumnLabelFormat = "ColumnLabel{0}";
		/// <summary>
		/// With the enum name it gives parameter names and stored-value keys (for example
		/// ColumnValueFour); with a position it gives data-table value columns (for example
		/// ColumnValue2).
		/// </summary>
		private const string ColumnValueFormat = "ColumnValue{0}";

		/// <summary>
		/// Kept after the first add so that AddSendButton can attach the same view again on later
		/// calls.
		/// </summary>
		private global::Android.Views.View sendButton;
		/// <summary>
		/// Indexed by position in the GetFields list; a slot stays null when its field has no
		/// parameter or no row was built.
		/// </summary>
		private VM[] entryViews;
		private NX[] labelViews;
		private LWF sendWorker;
		private global::System.Collections.ObjectModel.ReadOnlyCollection<WSInputParameter> parameters;
		private global::Pelvedor.DWWebView headerView;
		private global::Android.Widget.LinearLayout contentLayout;
		private global::Android.Widget.LinearLayout containerLayout;

		/// <summary>Web view showing the header description</summary>
		[FEF(2131427472)]
		protected global::Pelvedor.DWWebView wvHeader { get { return this.headerView; } set { this.headerView = value; } }

		/// <summary>Layout holding the head image and the form</summary>
		[FEF(2131427437)]
		protected global::Android.Widget.LinearLayout linContent { get { return this.contentLayout; } set { this.contentLayout = value; } }

		/// <summary>Layout holding the entry fields</summary>
		[FEF(2131427473)]
		protected global::Android.Widget.LinearLayout linContainer { get { return this.containerLayout; } set { this.containerLayout = value; } }

		/// <summary>
		/// Load a new JNI instance of the fragment
		/// </summary>
		public ContactFormFragment(global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		/// <summary>
		/// Create a new instance of the fragment
		/// </summary>
		public ContactFormFragment()
		{
			this.HS();
		}

		/// <summary>
		/// Used as the top padding of every row and the bottom padding of the Seven row; UF
		/// converts it through Ios before any row is built.
		/// </summary>
		private int fieldSpacing = 10;

		/// <summary>Raised after the fragment is first created. Perform early initialization</summary>
		protected override void UF()
		{
			base.UF();

			this.fieldSpacing = global::Pelvedor.AndroidExtensions.Ios(this.fieldSpacing);

			this.AddHeadImage();
			this.BuildForm();

			// SendData stores IsSending as true when a send fails. In the dialog, button 0 retries
			// Send and any other button discards the stored inputs.
			if (ALL.C(AVL.TVL.D.G("IsSending", false, this.ApplicationItem)))
			{
				this.SL(BEL.D[""], BEL.D["TitleSending"], new string[] { BEL.D["btnCancel"], BEL.D["btnStop"] }, new global::System.Action<int>(this.OnSendingDialogResult));
			}
		}

		private void AddHeadImage()
		{
			global::Pelvedor.DWImageView headImage = this.jga();

			// The head image goes to position 0 of linContent, ahead of the form, only when jkm
			// returns false for both the image and linContent.
			if (!global::Pelvedor.AndroidExtensions.jkm(headImage))
			{
				if (!global::Pelvedor.AndroidExtensions.jkm(this.linContent))
				{
					this.linContent.AddView(headImage, 0);
					if (MB.R)
					{
						global::Pelvedor.AndroidExtensions.NotDestroyed<XQ, global::Android.Views.View>(headImage as XQ, this.AssignHeadImage);
					}
				}
			}
		}

		private void BuildForm()
		{
			List<KeyValuePair<FormField, FieldKind>> totalList = this.GetFields();
			int index = 0;

			bool lockTaken = false;
			// The views are built while the monitor of yv is held; the finally block releases it
			// only if Enter actually took it.
			object __lock = this.yv;
			try
			{
				global::System.Threading.Monitor.Enter(__lock, ref lockTaken);
				{
					if (string.IsNullOrEmpty(this.Description) == true)
					{
						// Hide the header webview
						this.wvHeader.Visibility = global::Android.Views.ViewStates.Gone;
					}
					else
					{
						// Show the header webview
						this.wvHeader.Visibility = global::Android.Views.ViewStates.Visible;
						this.wvHeader.MimeType = "text/html";

						// Load the HTML into the header webview
						this.wvHeader.LoadHtml(this[new[] { "descriptionField", "description" }], !NBL.C(this.ApplicationItem["hideheads"], false));
					}

					// Both arrays get one slot per visible field, so index i in AddField refers to
					// the i-th pair from GetFields.
					this.labelViews = new NX[totalList.Count];
					this.entryViews = new VM[totalList.Count];

					index = 0;
					foreach (KeyValuePair<FormField, FieldKind> pair in totalList)
					{
						this.AddField(index, pair.Key, pair.Value);
						index = index + 1;
					}

					// With no visible fields this yields null; it also yields null when the last slot
					// was never filled, and the cast to MM yields null for a picker entry.
					global::Pelvedor.AndroidExtensions.NotDestroyed<MM>(this.entryViews.LastOrDefault() as MM, this.AttachSendHandler);
				}
			}
			finally
			{
				if (lockTaken)
				{
					global::System.Threading.Monitor.Exit(__lock);
				}
			}

		}

		private void AddField(int index, FormField field, FieldKind kind)
		{
			// Both slots are still null here. They are passed by ref so that the Create methods
			// can fill them, and they are stored back only when a row was built.
			NX label = this.labelViews[index];
			VM entry = this.entryViews[index];

			// The match is by name, ignoring case: field Four looks for ColumnValueFour. With no
			// match the field gets no row and its slots stay null.
			WSInputParameter parameter = this.Parameters.FirstOrDefault(delegate (WSInputParameter J)
			{
				return string.Equals(J.Name, string.Format(ColumnValueFormat, field.ToString()), StringComparison.OrdinalIgnoreCase);
			});

			if (parameter != null)
			{
				QX row = null;
				switch (kind)
				{
					case FieldKind.SingleLine:
						row = this.CreateSingleLineField(ref label, this.GetLabel(field), ref entry, field);
						break;
					case FieldKind.MultiLine:
						row = this.CreateMultiLineField(ref label, this.GetLabel(field), ref entry, field);
						break;
					case FieldKind.Picker:
						row = this.CreatePickerField(ref label, this.GetLabel(field), ref entry, field);
						break;
				}

				if (row != null)
				{
					this.labelViews[index] = label;
					this.entryViews[index] = entry;

					// The stored value from LoadValue is written into the bound parameter before
					// entry.Reset() is called.
					entry.ParameterBinding = parameter;
					parameter.D(this.LoadValue(field), false);
					entry.Reset();

					// Only the Seven row, which comes last in the GetFields order, also gets
					// bottom padding.
					row.SetPadding(0, this.fieldSpacing, 0, field == FormField.Seven ? this.fieldSpacing : 0);
					this.linContainer.AddView(row);
				}
			}
		}

		/// <summary>
		/// Create design with a single line text entry
		/// </summary>
		private QX CreateSingleLineField(ref NX label, string caption, ref VM entry, FormField field)
		{
			this.CreateLabel(out label, caption);

			// The enum value goes into Tag as a Java Integer, for example 4 for Four.
			MM entryView = new MM(this.Context, this.ApplicationItem.Style);

			// Set layout and customs
			entryView.Tag = new global::Java.Lang.Integer((int)field);
			entryView.SetBackgroundColor(global::Android.Graphics.Color.White);
			global::Pelvedor.AndroidExtensions.SetBorder(entryView, this.ApplicationItem.Style.TextEntryColor, 1);
			entry = entryView;

			QX contentView = new QX(this.Context);
			contentView.RS(global::Android.Widget.Orientation.Vertical);
			contentView.AddView(label);
			global::Android.Views.View view = entry as global::Android.Views.View;
			// The entry fills the row width and wraps its height, unlike the fixed height of the
			// multi-line entry.
			view.LayoutParameters = new global::Android.Widget.LinearLayout.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.WrapContent);
			contentView.AddView(view);

			return contentView;
		}

		/// <summary>
		/// Create design with multiple lines text entry
		/// </summary>
		private QX CreateMultiLineField(ref NX label, string caption, ref VM entry, FormField field)
		{
			this.CreateLabel(out label, caption);

			MM contentEdit = new MM(this.Context, this.ApplicationItem.Style);
			contentEdit.TextSize = 16f;
			contentEdit.Tag = new global::Java.Lang.Integer((int)field);

			// Set layout and customs
			contentEdit.SetBackgroundColor(global::Android.Graphics.Color.White);
			contentEdit.SetSingleLine(false);
			// Multi-line entries draw a border of width 2 in the title color, where single-line
			// and picker entries use width 1 in the text-entry color.
			global::Pelvedor.AndroidExtensions.SetBorder(contentEdit, this.ApplicationItem.Style.TitleColor, 2);
			// Text starts at the top-left of the 400-pixel-high box set below.
			contentEdit.Gravity = global::Android.Views.GravityFlags.Top | global::Android.Views.GravityFlags.Left;
			entry = contentEdit;

			QX contentView = new QX(this.Context);
			contentView.RS(global::Android.Widget.Orientation.Vertical);
			contentView.AddView(label);
			global::Android.Views.View view = entry as global::Android.Views.View;
			view.LayoutParameters = new global::Android.Widget.LinearLayout.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, 400);
			contentView.AddView(view);

			return contentView;
		}

		/// <summary>
		/// Create text view for a field caption
		/// </summary>
		private void CreateLabel(out NX label, string caption)
		{
			NX nif = new NX(this.Context);
			// The caption is the configured label text, looked up through BEL.D before it is
			// shown.
			nif.ZR = BEL.D[caption];
			nif.TextSize = 15f;
			label = nif;

			label.SetTextColor(this.ApplicationItem.Style.TitleColor);
			global::Pelvedor.AndroidExtensions.D(label, this.ApplicationItem.Style, global::Android.Graphics.TypefaceStyle.Bold, "");
		}

		/// <summary>
		/// Create design with a picker entry
		/// </summary>
		private QX CreatePickerField(ref NX label, string caption, ref VM entry, FormField field)
		{
			this.CreateLabel(out label, caption);

			LX contentEdit = new LX(this.Context, this.ApplicationItem.Style);
			// Set layout and customs
			contentEdit.Tag = new global::Java.Lang.Integer((int)field);
			contentEdit.SetBackgroundColor(global::Android.Graphics.Color.White);
			global::Pelvedor.AndroidExtensions.SetBorder(contentEdit, this.ApplicationItem.Style.TextEntryColor, 1);
			entry = contentEdit;

			QX contentView = new QX(this.Context);
			contentView.RS(global::Android.Widget.Orientation.Vertical);
			contentView.AddView(label);
			// Unlike the text entries, the picker is added without layout parameters of its own.
			contentView.AddView(contentEdit);

			return contentView;
		}

		/// <summary>
		/// Show the send button and enable widget function
		/// </summary>
		public override void PF()
		{
			// The button is added after base.PF and removed before base.BF, so it exists only
			// between these two calls.
			base.PF();
			this.AddSendButton();
		}

		/// <summary>
		/// Hide the send button and disable widget function
		/// </summary>
		public override void BF()
		{
			this.RemoveSendButton();
			base.BF();
		}

		/// <summary>
		/// Add the send button (or reuse the existing button view)
		/// </summary>
		private void AddSendButton()
		{
			// On later calls the stored view is passed back to AddCustomButtonView, so the view
			// created by the first AddButton, with its Send handler, is reused.
			if (this.sendButton != null)
			{
				this.sendButton = this.AMActionBar.AddCustomButtonView(this.ButtonText, this.sendButton, -1);
			}
			else
			{
				this.sendButton = this.AMActionBar.AddButton(this.ButtonText, this.Send);
			}
		}

		/// <summary>
		/// Remove the send button
		/// </summary>
		private void RemoveSendButton()
		{
			this.AMActionBar.RemoveButton(this.sendButton);
		}

		/// <summary>
		/// Open the details info view
		/// </summary>
		private void ShowDetails()
		{
			OE.C(this.ApplicationItem);
			KL(this.CreateDetailsItem(), true);
		}

		private void ShowMessage(string message)
		{
			OE.C(delegate
			{
				GM.D(this.Context, string.Empty, message);
			});
		}

		#region widget properties

		internal string this[FormField field]
		{
			get
			{
				// Returns the current value of the field's bound parameter through ALL.jvq, or
				// null when Parameters holds no entry for the field.
				WSInputParameter paramBinding = this.Parameters.FirstOrDefault(J => string.Equals(J.Name, string.Format(ColumnValueFormat, field.ToString()), StringComparison.OrdinalIgnoreCase));

				if (paramBinding == null)
				{
					return null;
				}

				return ALL.jvq(paramBinding.jts());
			}
		}

		internal global::System.Collections.ObjectModel.ReadOnlyCollection<WSInputParameter> Parameters
		{
			get
			{
				// Built once and cached, so visibility changes after the first access add or
				// remove no parameters. Each parameter is a required VarChar named after the enum,
				// for example ColumnValueSix.
				if (this.parameters == null)
				{
					List<WSInputParameter> nif = new List<WSInputParameter>();

					List<KeyValuePair<FormField, FieldKind>> inputs = this.GetFields();

					if (inputs.Count > 0)
					{
						foreach (KeyValuePair<FormField, FieldKind> pair in inputs)
						{
							WSInputParameter paramBinding = new WSInputParameter() { DataType = "VarChar", DataTypeId = CG.LL.D, IsRequired = true, IsSearchable = false, Name = string.Format(ColumnValueFormat, pair.Key.ToString()), };
							nif.Add(paramBinding);
						}
					}

					this.parameters = new global::System.Collections.ObjectModel.ReadOnlyCollection<WSInputParameter>(nif);
				}

				return this.parameters;
			}
		}

		internal string ButtonText
		{
			get
			{
				return CKL.C(this[Widget.Info]);
			}
		}

		internal string Description
		{
			get
			{
				var rav = this[new[] { "descriptionField", "description" }];

				return CKL.C(rav);
			}
		}

		internal string ReceiverEmail
		{
			get
			{
				return this[Widget.Edit];
			}
		}

		protected string GetLabel(FormField field)
		{
			return this[string.Format(ColumnLabelFormat, field.ToString())];
		}

		protected bool IsFieldVisible(FormField field)
		{
			// The setting name is built from the enum name, for example ColumnMinimalViewThree for
			// Three, and ALL.C decides the result.
			return ALL.C(this[string.Format("ColumnMinimalView{0}", field.ToString())]);
		}

		#endregion widget properties

		#region private implementation

		/// <summary>
		/// Build the table with the labels and values of the user input
		/// </summary>
		private System.Data.DataTable CreateDataTable()
		{
			// Columns are numbered by position, not by field. With only Two and Four visible, Two
			// fills ColumnLabel1/ColumnValue1 and Four fills ColumnLabel2/ColumnValue2.
			List<KeyValuePair<FormField, FieldKind>> fields = this.GetFields();

			global::System.Data.DataTable table = new global::System.Data.DataTable("ContactTable");

			// Build data table
			int column = 1;
			foreach (KeyValuePair<FormField, FieldKind> pair in fields)
			{
				this.AddColumns(column, table);
				column = column + 1;
			}

			// One extra column carries the receiver address beside the label and value pairs; the
			// table holds a single row.
			table.Columns.Add(new global::System.Data.DataColumn("ReceiverEmail", typeof(string)));

			// Build data row
			global::System.Data.DataRow row = table.NewRow();
			row["ReceiverEmail"] = this.ReceiverEmail;
			column = 1;
			foreach (KeyValuePair<FormField, FieldKind> pair in fields)
			{
				row[string.Format(ColumnLabelFormat, column)] = this.GetLabel(pair.Key);
				row[string.Format(ColumnValueFormat, column)] = this[pair.Key];
				column = column + 1;
			}

			table.Rows.Add(row);

			return table;
		}

		/// <summary>
		/// Generate a list of KeyValuePairs with the visible fields and their kind
		/// </summary>
		/// <returns></returns>
		private List<KeyValuePair<FormField, FieldKind>> GetFields()
		{
			List<KeyValuePair<FormField, FieldKind>> fields = new List<KeyValuePair<FormField, FieldKind>>();

			// NEL.D receives each field's visibility together with its pair. This order sets the
			// row order, the array indexes and the table column numbers: Four and Six are
			// multi-line, and Seven is the picker.
			NEL.D(fields, this.IsFieldVisible(FormField.One), new KeyValuePair<FormField, FieldKind>(FormField.One, FieldKind.SingleLine));
			NEL.D(fields, this.IsFieldVisible(FormField.Two), new KeyValuePair<FormField, FieldKind>(FormField.Two, FieldKind.SingleLine));
			NEL.D(fields, this.IsFieldVisible(FormField.Three), new KeyValuePair<FormField, FieldKind>(FormField.Three, FieldKind.SingleLine));

			NEL.D(fields, this.IsFieldVisible(FormField.Four), new KeyValuePair<FormField, FieldKind>(FormField.Four, FieldKind.MultiLine));
			NEL.D(fields, this.IsFieldVisible(FormField.Five), new KeyValuePair<FormField, FieldKind>(FormField.Five, FieldKind.SingleLine));
			NEL.D(fields, this.IsFieldVisible(FormField.Six), new KeyValuePair<FormField, FieldKind>(FormField.Six, FieldKind.MultiLine));
			NEL.D(fields, this.IsFieldVisible(FormField.Seven), new KeyValuePair<FormField, FieldKind>(FormField.Seven, FieldKind.Picker));

			return fields;
		}

		/// <summary>
		/// Gets the stored value of a field from preferences
		/// </summary>
		/// <param name="field">Field whose value to get</param>
		/// <returns></returns>
		private string LoadValue(FormField field)
		{
			// Reads the same key that SaveInputs writes, because parameter names use this format;
			// a missing value defaults to the empty string.
			return ALL.jvq(AVL.TVL.D.G(string.Format(ColumnValueFormat, field.ToString()), string.Empty, this.ApplicationItem));
		}

		private void SaveValue(FormField field, object value)
		{
			AVL.TVL.D.X(string.Format(ColumnValueFormat, field.ToString()), value, this.ApplicationItem);
		}

		private void AddColumns(int column, global::System.Data.DataTable table)
		{
			table.Columns.Add(new System.Data.DataColumn(string.Format(ColumnLabelFormat, column), typeof(string)));
			table.Columns.Add(new System.Data.DataColumn(string.Format(ColumnValueFormat, column), typeof(string)));
		}

		/// <summary>
		/// Check text entries for values (not all entries may be empty)
		/// </summary>
		private bool HasInput()
		{
			List<KeyValuePair<FormField, FieldKind>> fields = this.GetFields();

			// All returns true for an empty list, so with no visible fields HasInput returns false
			// and Send refuses to send.
			if (fields.All(delegate (KeyValuePair<FormField, FieldKind> J)
			{
				return string.IsNullOrWhiteSpace(this[J.Key]);
			}))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Store the input, start sending it and open the details view
		/// </summary>
		private void Send()
		{
			// Empty entries message
			if (this.HasInput() == false)
			{
				this.ShowMessage(BEL.D["ErrEmptyEntries"]);
				return;
			}

			// The values are stored before the worker starts, so after a failed send they remain
			// for LoadValue and the retry dialog.
			this.SaveInputs();

			// SendData runs on sendWorker with a null state; ShowDetails and ResetForm follow at
			// once without waiting for it.
			this.sendWorker.D(new LWF.DWF(this.SendData), null);

			this.ShowDetails();
			this.ResetForm();
		}

		private void SaveInputs()
		{
			foreach (WSInputParameter RP in this.Parameters)
			{
				AVL.TVL.D.X(RP.Name, RP.jts(), this.ApplicationItem);
			}
		}

		private void ClearInputs()
		{
			foreach (WSInputParameter RP in this.Parameters)
			{
				// Keep the values of the first two inputs
				if (this.Parameters.IndexOf(RP) != 0 && this.Parameters.IndexOf(RP) != 1)
				{
					AVL.TVL.D.X(RP.Name, string.Empty, this.ApplicationItem);
				}
			}

			// Clearing the flag stops UF from offering the retry dialog.
			AVL.TVL.D.X("IsSending", false, this.ApplicationItem);
		}

		private void ResetForm()
		{
			this.RS.Reset();
		}

		private void OnSendCompleted(object sender, CWF args)
		{
			// This method only logs the error message; the IsSending flag is set in SendData.
			if (args.Error != null)
			{
				IIL.D(args.Error.Message, new object[0]);
			}
		}

		private JAF CreateDetailsItem()
		{
			JAF item = this.ApplicationItem;
			// The caption falls back to the item's own caption when the Configuration property is
			// null.
			string caption = this[Widget.Configuration] ?? this.ApplicationItem.Caption;

			JAF details = item.G(caption, typeof(ContactDetailsFragment), new KeyValuePair<string, string>[0]);
			details.CopyProperties(null);

			return details;
		}

		private void OnSendingDialogResult(int button)
		{
			// Button 0 is the first label passed in UF. The flag is cleared before Send, and
			// SendData sets it again only if sending fails.
			if (button == 0)
			{
				AVL.TVL.D.X("IsSending", false, this.ApplicationItem);
				this.Send();
				return;
			}

			this.ClearInputs();
			this.ResetForm();
		}

		private global::Android.Views.View AssignHeadImage(XQ view)
		{
			return view.RS = this.yk;
		}

		private void AttachSendHandler(MM entry)
		{
			// BuildForm registers this only on the last row's entry; the handler calls Send.
			entry.SS(new global::System.EventHandler(this.OnEditorAction));
		}

		private void OnEditorAction(object sender, global::System.EventArgs e)
		{
			this.Send();
		}

		private void SendData(global::Pelvedor.ProgressCallback progress, object state)
		{
			try
			{
				// Guid.Parse throws on a malformed WidgetId, and that exception is caught below
				// like any other failure.
				global::System.Data.DataSet result = AVL.MitaDex.D.R(Guid.Parse(this.ApplicationItem.WidgetId), this.ApplicationItem.Id, Guid.Empty, this.CreateDataTable());
				// A send succeeds only when a non-null DataSet contains the table named by
				// IPC.D(122560); ClearInputs then also resets the flag.
				if (result != null && result.Tables.Contains(IPC.D(122560)))
				{
					this.ClearInputs();
					return;
				}
			}
			catch (Exception ex)
			{
				IIL.D(IPC.D(171632), new object[] { ex.ToString() });
			}

			// Reached on a null result, a missing table or an exception, so the next UF offers the
			// retry dialog.
			AVL.TVL.D.X("IsSending", true, this.ApplicationItem);
		}

		#endregion private implementation

		#region types

		/// <summary>
		/// Identifiers for each entry of the form
		/// </summary>
		internal enum FormField
		{
			/// <summary>
			/// The numeric values serve as the entry Tag, and the names build the keys, for example
			/// ColumnValueOne.
			/// </summary>
			One = 1,
			Two = 2,
			Three = 3,
			Four = 4,
			Five = 5,
			Six = 6,
			Seven = 7
		}

		internal enum FieldKind
		{
			SingleLine,
			MultiLine,
			Picker,
		}

		#endregion types
	}
}

#pragma warning restore 1591
