/*
 * Builds a contact form of up to seven fields, sends it in the background and opens a result
 * screen. ColumnDisplay keys decide which fields show. GetVisibleFields drives the layout, the
 * cached InputParameters, the send table and the empty check, so all of them share one field
 * order. SendForm stores each parameter value, starts SendFormWork, opens the result screen and
 * resets the form. SendFormWork sets a stored Pending value to true unless the reply has an Error
 * table; CG checks that value and shows a dialog whose answer either re-sends the form or clears
 * the stored values.
 */
using System.Collections.ObjectModel;

using Android.Graphics;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.Controls.ActionBar;
using Pelvedor.DataModel;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;

namespace A
{
  [ PZG("ContactForm") ]
  [ XZG("875ABE5B-BCF1-4E8C-AD4D-232C5B27D6F0", "Contact Form widget") ]  
  [ TMG(2130903076) ]
  [ KMG(2131427436) ]
  internal sealed class ContactFormScreen : LY
  {
    private const string ColumnLabelFormat = "ColumnLabel{0}";
    private const string ColumnValueFormat = "ColumnValue{0}";
    private const string RecipientColumn = "recipient";
    [ GMG(2131427472) ]
    protected DWWebView wvHeader { get; set; }
    [ GMG(2131427437) ]
    protected LinearLayout linContent { get; set; }
    [ GMG(2131427473) ]
    protected LinearLayout linContainer { get; set; }
    private View sendButton;
    private WU[] inputs;
    private AF[] labels;
    private TRG sendTask;
    private ReadOnlyCollection<WSInputParameter> inputParameters;
    /// <summary>
    /// Starts in raw units, and CG converts it through AndroidExtensions.Ios before any field is
    /// built, since AddField uses it for each row's top padding and for field Seven's bottom
    /// padding.
    /// </summary>
    private int spacing = 10;
    /// <summary>
    /// Formatting a value with {0} yields its name, so keys read like ColumnValueOne, not
    /// ColumnValue1.
    /// </summary>
    internal enum FieldNumber : int
    {
       One  = 1, 
       Two, 
       Three, 
       Four, 
       Five, 
       Six, 
       Seven
    }
    internal enum FieldType : int
    {
      Text, 
      TextArea, 
      Custom
    }
    public ContactFormScreen(nint handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
    {
    }
    public ContactFormScreen()
    {
      UY();
    }
    protected override void CG()
    {
      base.CG();
      // Must run before BuildForm, which pads every field row with this value.
      spacing = AndroidExtensions.Ios(spacing);
      AddHeaderImage();
      BuildForm();
      // After a pending send, OnPendingDialogResult decides between re-sending and clearing.
      if (JKK.G(RPK.EPK.T.O("Pending", false, ApplicationItem)))
      {
        DK(MMK.T["FormSentSuccessTitle"], MMK.T["FormSentSuccessMessage"], new string[]{MMK.T["Ok"], MMK.T["View"]}, OnPendingDialogResult);
      }
    }
    private void AddHeaderImage()
    {
      DWImageView headerImage = jgb();
      // The header image goes in at position 0 of linContent only when AndroidExtensions.jkn is
      // false for both the image and linContent.
      if (!AndroidExtensions.jkn(headerImage) && !AndroidExtensions.jkn(linContent))
      {
        linContent.AddView(headerImage, 0);
        if (PL.H)
        {
          NZ styledHeader = headerImage as NZ;
          AndroidExtensions.NotDestroyed<NZ, View>(styledHeader, ApplyHeaderStyle);
        }
      }
    }
    private void BuildForm()
    {
      lock (yv)
      {
        // An empty header hides wvHeader; otherwise it is loaded from the same key pair
        // HeaderContent reads, passing the negation of ALK.G for transparentBGWriteUp.
        if (string.IsNullOrEmpty(HeaderContent))
        {
          wvHeader.Visibility = ViewStates.Gone;
        }
        else
        {
          wvHeader.Visibility = ViewStates.Visible;
          this.wvHeader.YY = "text/html";
          this.wvHeader.YY(this[new string[]{ IVQ.T(165410), "contentWriteUp" }], !ALK.G(ApplicationItem["transparentBGWriteUp"], false));
        }
        // The arrays are sized to the visible count, and num is the slot, not the field number:
        // with fields Two and Four shown, Two fills slot 0 and Four fills slot 1.
        List<KeyValuePair<FieldNumber, FieldType>> list = GetVisibleFields();
        this.labels = new AF[list.Count];
        this.inputs = new WU[list.Count];
        int num = 0;
        foreach (KeyValuePair<FieldNumber, FieldType> current in list)
        {
          AddField(num, current.Key, current.Value);
          num++;
        }
        // Only the last input gets the submit handler, and only when it is an FU. Field Seven is a
        // QF, so it never takes the handler. If no field is visible, no input takes the handler.
        FU lastInput = this.inputs.LastOrDefault() as FU;
        AndroidExtensions.NotDestroyed<FU>(lastInput, AttachSubmitHandler);
      }
    }
    private void AddField(int index, FieldNumber field, FieldType type)
    {
      AF label = this.labels[index];
      WU input = this.inputs[index];
      // The parameter is matched by enum name, ignoring case; if none matches, the field is
      // skipped and its label and input slots stay null.
      WSInputParameter wSInputParameter = (from a in this.InputParameters
      where string.Equals(a.Name, string.Format("ColumnValue{0}", field), StringComparison.OrdinalIgnoreCase)
      select a).FirstOrDefault<WSInputParameter>();
      if (wSInputParameter != null)
      {
        RF rF = null;
        switch (type)
        {
        case FieldType.Text:
          rF = this.CreateTextField(ref label, this.GetFieldLabel(field), ref input, field);
          break;
        case FieldType.TextArea:
          rF = this.CreateTextAreaField(ref label, this.GetFieldLabel(field), ref input, field);
          break;
        case FieldType.Custom:
          rF = this.CreateCustomField(ref label, this.GetFieldLabel(field), ref input, field);
          break;
        }
        // Only a row that was built is recorded and shown. The parameter is bound to the input and
        // handed the value stored under its ColumnValue key before the input resets.
        if (rF != null)
        {
          this.labels[index] = label;
          this.inputs[index] = input;
          input.ParameterBinding = wSInputParameter;
          wSInputParameter.T(this.LoadStoredValue(field), false);
          input.Reset();
          // Every row gets top padding; only field Seven, the last possible field, also gets
          // bottom padding.
          rF.SetPadding(0, this.spacing, 0, (field == FieldNumber.Seven) ? this.spacing : 0);
          this.linContainer.AddView(rF);
        }
      }
    }
    private RF CreateTextField(ref AF label, string labelText, ref WU input, FieldNumber field)
    {
      this.CreateLabel(out label, labelText);
      FU fU = new FU(YY, this.ApplicationItem.H);
      fU.Tag = (int)field;
      fU.SetBackgroundColor(Color.White);
      fU.SetBorder(this.ApplicationItem.H.TextEntryColor, 1);
      input = fU;
      RF rF = new RF(YY);
      rF.YY(Android.Widget.Orientation.Vertical);
      rF.AddView(label);
      View inputView = input as View;
      // -1 and -2 are MATCH_PARENT and WRAP_CONTENT, so the input takes full width and a height
      // that fits its content.
      LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(-1, -2);
      inputView.LayoutParameters = layoutParams;
      rF.AddView(inputView);
      return rF;
    }
    private RF CreateTextAreaField(ref AF label, string labelText, ref WU input, FieldNumber field)
    {
      this.CreateLabel(out label, labelText);
      FU fU = new FU(YY, this.ApplicationItem.H);
      // Multi-line entry with text at the top left and a fixed height of 400 in the layout below;
      // its border uses TitleColor at width 2, where text fields use TextEntryColor at width 1.
      fU.TextSize = 16f;
      fU.Tag = (int)field;
      fU.SetBackgroundColor(Color.White);
      fU.SetSingleLine(false);
      fU.SetBorder(this.ApplicationItem.H.TitleColor, 2);
      fU.Gravity = (Android.Views.GravityFlags.Left | Android.Views.GravityFlags.Top);
      input = fU;
      RF rF = new RF(YY);
      rF.YY(Android.Widget.Orientation.Vertical);
      rF.AddView(label);
      View inputView = input as View;
      LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(-1, 400);
      inputView.LayoutParameters = layoutParams;
      rF.AddView(inputView);
      return rF;
    }
    private void CreateLabel(out AF label, string labelText)
    {
      AF aF = new AF(YY)
      {
        QS = MMK.T[labelText], 
        TextSize = 15f
      };
      label = aF;
      label.SetTextColor(this.ApplicationItem.H.TitleColor);
      AndroidExtensions.T(label, this.ApplicationItem.H, TypefaceStyle.Bold, "");
    }
    /// <summary>
    /// Builds field Seven's row with a QF input; unlike the other rows, no layout parameters are
    /// set on the input.
    /// </summary>
    private RF CreateCustomField(ref AF label, string labelText, ref WU input, FieldNumber field)
    {
      this.CreateLabel(out label, labelText);
      QF qF = new QF(YY, this.ApplicationItem.H);
      qF.Tag = (int)field;
      qF.SetBackgroundColor(Color.White);
      qF.SetBorder(this.ApplicationItem.H.TextEntryColor, 1);
      input = qF;
      RF rF = new RF(YY);
      rF.YY(Android.Widget.Orientation.Vertical);
      rF.AddView(label);
      rF.AddView((View)input);
      return rF;
    }
    public override void VG()
    {
      base.VG();
      this.ShowSendButton();
    }
    public override void LG()
    {
      this.HideSendButton();
      base.LG();
    }
    /// <summary>
    /// The first call creates the button bound to SendForm; later calls add the same view back,
    /// since HideSendButton removes it each time LG runs.
    /// </summary>
    private void ShowSendButton()
    {
      if (sendButton != null)
      {
        sendButton = AMActionBar.AddCustomButtonView(YY, sendButton, -1);
        return;
      }
      sendButton = AMActionBar.AddButton(YY, new Action(this.SendForm));
    }
    private void HideSendButton()
    {
      AMActionBar.RemoveButton(sendButton);
    }
    private void OpenResultScreen()
    {
      NM.G(ApplicationItem);
      this.SK(CreateResultItem(), true);
    }
    private void ShowMessage(string message)
    {
      NM.G(delegate
      {
        VU.T(YY, string.Empty, message);
      });
    }
    [IndexerName("FieldValue")]
    internal string this[FieldNumber field]
    {
      get
      {
        // Returns null when the field has no parameter, so IsFieldEmpty treats such a field as
        // empty.
        WSInputParameter wSInputParameter = (from a in this.InputParameters
        where string.Equals(a.Name, string.Format("ColumnValue{0}", field), StringComparison.OrdinalIgnoreCase)
        select a).FirstOrDefault<WSInputParameter>();
        if (wSInputParameter == null)
        {
          return null;
        }
        return JKK.jvr(wSInputParameter.jtt());
      }
    }
    internal ReadOnlyCollection<WSInputParameter> InputParameters
    {
      get
      {
        // Built once from the fields visible at first access and then cached, so later changes to
        // the display flags do not alter it. Each parameter is required, non-searchable text named
        // like ColumnValueFour.
        if (this.inputParameters == null)
        {
          List<WSInputParameter> list = new List<WSInputParameter>();
          List<KeyValuePair<FieldNumber, FieldType>> list2 = GetVisibleFields();
          if (list2.Count > 0)
          {
            foreach (KeyValuePair<FieldNumber, FieldType> current in list2)
            {
              WSInputParameter wSInputParameter = new WSInputParameter
              {
                DataType = "Text", 
                DataTypeId = new Guid?(QH.KK.T), 
                IsRequired = true, 
                IsSearchable = false, 
                Name = string.Format("ColumnValue{0}", current.Key.ToString())
              };
              list.Add(wSInputParameter);
            }
          }
          this.inputParameters = new ReadOnlyCollection<WSInputParameter>(list);
        }
        return this.inputParameters;
      }
    }
    internal string Recipient
    {
      get
      {
        // Read from the key Recipient and written into the send table's lowercase recipient
        // column.
        return OBK.G(this["Recipient"]);
      }
    }
    internal string HeaderContent
    {
      get
      {
        return OBK.G(this[new string[]{ IVQ.T(165410), "contentWriteUp" }]);
      }
    }
    internal string MessageSubject
    {
      get
      {
        return this["messageSubject"];
      }
    }
    protected string GetFieldLabel(FieldNumber field)
    {
      return this[string.Format("ColumnLabel{0}", field.ToString())];
    }
    protected bool IsFieldDisplayed(FieldNumber field)
    {
      return JKK.G(base[string.Format("ColumnDisplay{0}", field.ToString())]);
    }
    /// <summary>
    /// Columns are numbered by position, while values are read by field. With Two and Four visible,
    /// ColumnLabel1 and ColumnValue1 hold Two's label and value, and ColumnLabel2 and ColumnValue2
    /// hold Four's, plus one recipient column, all in a single row.
    /// </summary>
    private DataTable BuildFormTable()
    {
      List<KeyValuePair<FieldNumber, FieldType>> list = GetVisibleFields();
      DataTable dataTable = new DataTable("XML");
      int num = 1;
      foreach (KeyValuePair<FieldNumber, FieldType> current in list)
      {
        this.AddColumns(num, dataTable);
        num++;
      }
      dataTable.Columns.Add(new DataColumn("recipient", typeof(string)));
      DataRow dataRow = dataTable.NewRow();
      dataRow["recipient"] = this.Recipient;
      num = 1;
      foreach (KeyValuePair<FieldNumber, FieldType> current2 in list)
      {
        dataRow[string.Format("ColumnLabel{0}", num)] = this.GetFieldLabel(current2.Key);
        dataRow[string.Format("ColumnValue{0}", num)] = this[current2.Key];
        num++;
      }
      dataTable.Rows.Add(dataRow);
      return dataTable;
    }
    private List<KeyValuePair<FieldNumber, FieldType>> GetVisibleFields()
    {
      List<KeyValuePair<FieldNumber, FieldType>> list = new List<KeyValuePair<FieldNumber, FieldType>>();
      AMK.T(list, this.IsFieldDisplayed(FieldNumber.One), new KeyValuePair<FieldNumber, FieldType>(FieldNumber.One, FieldType.Text));
      AMK.T(list, this.IsFieldDisplayed(FieldNumber.Two), new KeyValuePair<FieldNumber, FieldType>(FieldNumber.Two, FieldType.Text));
      AMK.T(list, this.IsFieldDisplayed(FieldNumber.Three), new KeyValuePair<FieldNumber, FieldType>(FieldNumber.Three, FieldType.Text));
      AMK.T(list, this.IsFieldDisplayed(FieldNumber.Four), new KeyValuePair<FieldNumber, FieldType>(FieldNumber.Four, FieldType.TextArea));
      AMK.T(list, this.IsFieldDisplayed(FieldNumber.Five), new KeyValuePair<FieldNumber, FieldType>(FieldNumber.Five, FieldType.Text));
      AMK.T(list, this.IsFieldDisplayed(FieldNumber.Six), new KeyValuePair<FieldNumber, FieldType>(FieldNumber.Six, FieldType.TextArea));
      AMK.T(list, this.IsFieldDisplayed(FieldNumber.Seven), new KeyValuePair<FieldNumber, FieldType>(FieldNumber.Seven, FieldType.Custom));
      return list;
    }
    /// <summary>
    /// Uses the same ColumnValueOne-style key as the parameter names, so what StoreInputs writes by
    /// parameter name is what this reads back.
    /// </summary>
    private string LoadStoredValue(FieldNumber field)
    {
      return JKK.jvr(RPK.EPK.T.O(string.Format("ColumnValue{0}", field.ToString()), string.Empty, ApplicationItem));
    }
    private void StoreValue(FieldNumber field, object value)
    {
      RPK.EPK.T.W(string.Format("ColumnValue{0}", field.ToString()), value, ApplicationItem);
    }
    private void AddColumns(int number, DataTable table)
    {
      table.Columns.Add(new DataColumn(string.Format("ColumnLabel{0}", number), typeof(string)));
      table.Columns.Add(new DataColumn(string.Format("ColumnValue{0}", number), typeof(string)));
    }
    /// <summary>
    /// All returns true on an empty list, so with no visible field this is false and SendForm
    /// reports FormIncomplete.
    /// </summary>
    private bool HasAnyValue()
    {
      List<KeyValuePair<FieldNumber, FieldType>> list = GetVisibleFields();
      return !list.All(this.IsFieldEmpty);
    }
    private void SendForm()
    {
      // The form is refused only when every visible field is blank or whitespace; one filled field
      // is enough.
      if (!HasAnyValue())
      {
        this.ShowMessage(MMK.T["FormIncomplete"]);
        return;
      }
      // Values are stored before the background send starts and before ResetForm runs, so AddField
      // reloads them on the next build and a Pending dialog can send them again.
      this.StoreInputs();
      sendTask.T(new TRG.RZG(this.SendFormWork), null);
      this.OpenResultScreen();
      this.ResetForm();
    }
    private void StoreInputs()
    {
      if (this.InputParameters != null)
      {
        foreach (WSInputParameter current in this.InputParameters)
        {
          RPK.EPK.T.W(current.Name, current.jtt(), ApplicationItem);
        }
      }
    }
    /// <summary>
    /// Blanks the stored values of every parameter except the first two in visible order, then
    /// clears Pending. With One, Two and Four visible, only Four is blanked; with Three, Five and
    /// Six visible, only Six is blanked.
    /// </summary>
    private void ClearInputs()
    {
      if (this.InputParameters != null)
      {
        foreach (WSInputParameter current in this.InputParameters)
        {
          if (this.InputParameters.IndexOf(current) != 0)
          {
            if (this.InputParameters.IndexOf(current) != 1)
            {
              RPK.EPK.T.W(current.Name, string.Empty, ApplicationItem);
            }
          }
        }
      }
      RPK.EPK.T.W("Pending", false, ApplicationItem);
    }
    private void ResetForm()
    {
      YY.Reset();
    }
    private void OnSendCompleted(object sender, GRG e)
    {
      if (e.Error != null)
      {
        FNK.T(e.Error.Message, new object[0]);
      }
    }
    /// <summary>
    /// The caption falls back to ApplicationItem.Caption when titleModel is null.
    /// </summary>
    private YJG CreateResultItem()
    {
      string caption = this["titleModel"];
      if (caption == null)
      {
        caption = this.ApplicationItem.Caption;
      }
      YJG yJG = this.ApplicationItem.O(caption, typeof(ContactFormResultScreen), new KeyValuePair<string, string>[0]);
      yJG.V((YJG)null);
      return yJG;
    }
    /// <summary>
    /// Button 0 clears Pending and runs SendForm again; any other button clears the stored values
    /// and resets the form.
    /// </summary>
    private void OnPendingDialogResult(int button)
    {
      if (button == 0)
      {
        RPK.EPK.T.W("Pending", false, ApplicationItem);
        this.SendForm();
        return;
      }
      this.ClearInputs();
      this.ResetForm();
    }
    private View ApplyHeaderStyle(NZ header)
    {
      return header.YY = yk;
    }
    private void AttachSubmitHandler(FU input)
    {
      input.DY(new System.EventHandler(this.OnSubmit));
    }
    /// <summary>
    /// Goes through SendForm, the same path the action-bar button uses.
    /// </summary>
    private void OnSubmit(object sender, EventArgs e)
    {
      this.SendForm();
    }
    private bool IsFieldEmpty(KeyValuePair<FieldNumber, FieldType> field)
    {
      return string.IsNullOrWhiteSpace(this[field.Key]);
    }
    /// <summary>
    /// Work for sendTask: posts the form table with the widget and item ids. A reply with an Error
    /// table clears the stored inputs and returns without setting Pending. On success, or after an
    /// exception is logged through FNK.T, Pending is set to true.
    /// </summary>
    private void SendFormWork(ProgressCallback progress, object state)
    {
      try
      {
        DataSet dataSet = RPK.MitaDex.T.H(System.Guid.Parse(this.ApplicationItem.WidgetId), this.ApplicationItem.Id, System.Guid.Empty, this.BuildFormTable());
        if (dataSet != null && dataSet.Tables.Contains("Error"))
        {
          this.ClearInputs();
          return;
        }
      }
      catch (System.Exception ex)
      {
        FNK.T("PleaseEmail", new object[]
        {
          ex.ToString()
        });
      }
      RPK.EPK.T.W("Pending", true, ApplicationItem);
    }
  }
}
