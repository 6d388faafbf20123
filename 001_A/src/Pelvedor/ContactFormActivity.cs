/*
 * Presents a configurable contact form whose questions (up to seven, each switched on by a widget
 * setting) are built as labelled text, memo or pick-list views and bound to lazily created output
 * parameters named "Question" plus the enum name. Each answer is seeded from and saved to
 * application state under that same name, so a form reopened after an unsent message keeps its
 * answers. Sending saves state, runs SendData in the background to post a one-row DataTable of
 * labels and values plus the recipient, opens an HtmlViewActivity item and resets the form. A
 * failed send sets "senderFinished", which makes the next layout bind offer to resend.
 */
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using global::Android.App;
    using global::Android.Graphics;
    using global::Android.Views;
    using global::Android.Widget;
    using Pelvedor.Controls.ActionBar;
    using Pelvedor.DataModel;

    [Activity(
        Label = "Contact Form",
        ConfigurationChanges = Consts.ScreenConfigurationChanges)]
    [LayoutResource(Resource.Layout.ContactForm)]
    [ContentViewResource(Resource.Id.svContactForm)]
    [WidgetName("ContactForm")]
    [PelvedorID("875ABE5B-BCF1-4E8C-AD4D-232C5B27D6F0", "Contact Form widget")]
    sealed class ContactFormActivity : WidgetActivity
    {
        /// <summary>
        /// Column-name patterns formatted with the 1-based position of an enabled question, not its
        /// enum number.
        /// </summary>
        const string inputParameterName = "ColumnLabel{0}";
        const string inputParameterValue = "ColumnValue{0}";
        const string recipientParameterName = "recipient";

        /// <summary>
        /// Send button view kept across toolbar rebuilds so it can be re-added instead of created
        /// again.
        /// </summary>
        View barButton;

        /// <summary>
        /// Parallel to questionLabels: index i holds the binding of the i-th enabled question, or
        /// null if no container was built for it.
        /// </summary>
        TextBinding[] questionTextBindings;
        FormLabel[] questionLabels;
        /// <summary>
        /// Runs SendData in the background when Send is pressed; created only by the parameterless
        /// constructor.
        /// </summary>
        InputFieldSettings inputFieldDeserializer;

        ReadOnlyCollection<WSInputParameter> outputParameters;
        [BindLayout(Resource.Id.wvHeader)]
        protected DWWebView wvHeader { get; set; }
        [BindLayout(Resource.Id.linContent)]
        protected LinearLayout linContent { get; set; }
        [BindLayout(Resource.Id.linContainer)]
        protected LinearLayout linContainer { get; set; }

        int defaultMargin = 10;

        /// <summary>
        /// Runtime constructor for wrapping an existing Java instance; unlike the parameterless one
        /// it does not call InitializeInstance.
        /// </summary>
        public ContactFormActivity(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public ContactFormActivity()
        {
            this.InitializeInstance();
        }

        protected override void OnBindLayout()
        {
            base.OnBindLayout();

            // Converts the margin through Ios before any question container uses it for padding.
            this.defaultMargin = this.defaultMargin.Ios();

            this.BindHeaderLayout();
            this.BindQuestionLayouts();

            // "senderFinished" is set to true by SendData when a send fails, so reopening the form
            // asks whether to send the saved message again.
            if (Helpers.ToBoolean(ApplicationState.Current.GetValue("senderFinished", false, this.ApplicationItem)))
            {
                this.ShowQuestion(
                    this.LanguageDictionary["Send"],
                    this.LanguageDictionary["Would you like to send this message?"],
                    new string[] { this.LanguageDictionary["Yes"], this.LanguageDictionary["No"] },
                    this.ResendQuestion_Answered);
            }
        }

        /// <summary>
        /// Inserts the header image at index 0 so it sits above every other view in linContent, and
        /// on Jelly Bean MR1 or later links it to the content scroll view for parallax.
        /// </summary>
        void BindHeaderLayout()
        {
            var headerImage = this.CreateHeaderImage();
            if (!headerImage.IsDestroyed())
            {
                if (!this.linContent.IsDestroyed())
                {
                    this.linContent.AddView(headerImage, 0);
                    if (AndroidBuild.IsJellyBeanMR1OrLater)
                    {
                        var workable = headerImage as IWorkable;
                        workable.NotDestroyed(item => item.ParallaxContainer = this.ContentScrollView);
                    }
                }
            }
        }

        void BindQuestionLayouts()
        {
            // The lock is held for the whole bind, so the header, both arrays and the question
            // views are built together.
            lock (this.SyncRoot)
            {
                var webView = this.wvHeader;

                // Visibility is decided on the decoded header; when it is absent or empty the web
                // view is hidden and nothing is loaded.
                if (string.IsNullOrEmpty(this.WidgetHeader))
                {
                    webView.Visibility = ViewStates.Gone;
                }
                else
                {
                    webView.Visibility = ViewStates.Visible;

                    webView.BaseUrl = this.BaseUrl;
                    var headerHtml = this[new string[] { "WidgetHeader", "Header" }];
                    // Passes the inverse of the HeaderScrollable setting, which defaults to false,
                    // so true is passed when the setting is missing.
                    webView.LoadHtml(headerHtml, !Converters.ToBoolean(this.ApplicationItem["HeaderScrollable"], false));
                }

                var questions = this.CreateQuestionDefinitionList();

                // Arrays are sized to the enabled questions so AddOneQuestion can fill slot i for
                // the i-th question.
                this.questionLabels = new FormLabel[questions.Count];
                this.questionTextBindings = new TextBinding[questions.Count];

                // Lay out the list
                int counter = 0;
                foreach (var question in questions)
                {
                    this.AddOneQuestion(counter, question.Key, question.Value);
                    counter++;
                }

                // The cast yields a view only when the last binding is a TextEntryView; in that
                // case pressing Done on it triggers a send, as the Send button does.
                var lastTextEntry = this.questionTextBindings.LastOrDefault() as TextEntryView;
                lastTextEntry.NotDestroyed(this.AttachSendOnDone);
            }
        }

        /// <summary>
        /// Looks up the output parameter for the question, builds the matching view through a Make
        /// method, stores the label and binding at index, binds the parameter and seeds it from
        /// saved state before adding the container to linContainer.
        /// </summary>
        void AddOneQuestion(int index, AppearingQuestions question, QuestionViewType type)
        {
            // Both slots are still null here; the Make methods replace them through ref.
            var label = this.questionLabels[index];
            var textBinding = this.questionTextBindings[index];

            // Parameter names are "Question" plus the enum name, e.g. AppearingQuestions.Four
            // gives "QuestionFour".
            var parameter = this.OutputParameters.FirstOrDefault(p => string.Equals(p.Name, string.Format("Question{0}", question.ToString()), StringComparison.OrdinalIgnoreCase));
            if (parameter != null)
            {
                FormLayout currContainer = null;
                var question1 = question;
                switch (type)
                {
                    case QuestionViewType.TextEntry:
                        currContainer = this.MakeTextEntry(ref label, this.GetQuestions(question1), ref textBinding, question1);
                        break;
                    case QuestionViewType.Memo:
                        currContainer = this.MakeMemo(ref label, this.GetQuestions(question1), ref textBinding, question1);
                        break;
                    case QuestionViewType.PickListView:
                        currContainer = this.MakePickList(ref label, this.GetQuestions(question1), ref textBinding, question1);
                        break;
                }

                if (currContainer != null)
                {
                    this.questionLabels[index] = label;
                    this.questionTextBindings[index] = textBinding;

                    // Binding is set before the value, so Reset shows the value restored from
                    // application state.
                    textBinding.ParameterBinding = parameter;
                    parameter.SetValue(this.GetStateValue(question1), false);
                    textBinding.Reset();

                    // Every container gets a top margin; only question Seven, the last one, also
                    // gets a bottom margin.
                    currContainer.SetPadding(0, this.defaultMargin, 0, question1 == AppearingQuestions.Seven ? this.defaultMargin : 0);
                    this.linContainer.AddView(currContainer);
                }
            }
        }

        /// <summary>
        /// Single-line entry with a 1-pixel border in TextEntryColor, filling the width (-1) and
        /// wrapping its content height (-2).
        /// </summary>
        FormLayout MakeTextEntry(ref FormLabel textLabel, string labelText, ref TextBinding textBinding, AppearingQuestions question)
        {
            this.TextEntryLabel(out textLabel, labelText);

            // Tag stores the question number, e.g. 3 for AppearingQuestions.Three.
            var textEntry = new TextEntryView(this.WidgetContext, this.ApplicationItem.DP);
            textEntry.Tag = (int)question;
            textEntry.SetBackgroundColor(Color.White);
            textEntry.SetBorder(this.ApplicationItem.DP.TextEntryColor, 1, 0);
            textBinding = textEntry;

            var layout = new FormLayout(this.WidgetContext);
            layout.SetLayoutOrientation(Orientation.Vertical);
            layout.AddView(textLabel);
            
            var childView = textBinding as View;
            childView.LayoutParameters = new LinearLayout.LayoutParams(-1, -2);
            layout.AddView(childView);
            
            return layout;
        }

        /// <summary>
        /// Multi-line entry with larger text, a 2-pixel border in TitleColor, text anchored
        /// top-left and a fixed height of 400 pixels.
        /// </summary>
        FormLayout MakeMemo(ref FormLabel textLabel, string labelText, ref TextBinding textBinding, AppearingQuestions question)
        {
            this.TextEntryLabel(out textLabel, labelText);
            var memo = new TextEntryView(this.WidgetContext, this.ApplicationItem.DP);

            memo.TextSize = 16.0f;
            memo.Tag = (int)question;
            var mutableView = memo;
            mutableView.SetBackgroundColor(Color.White);
            mutableView.SetSingleLine(false);
            mutableView.SetBorder(this.ApplicationItem.DP.TitleColor, 2, 0);
            mutableView.Gravity = GravityFlags.Left | GravityFlags.Top;
            textBinding = memo;

            var layout = new FormLayout(this.WidgetContext);
            layout.SetLayoutOrientation(Orientation.Vertical);
            layout.AddView(textLabel);
            
            var childView = textBinding as View;
            childView.LayoutParameters = new LinearLayout.LayoutParams(-1, 400);
            layout.AddView(childView);
            
            return layout;
        }

        /// <summary>
        /// Creates the bold label shown above each input; the label setting is passed through
        /// LanguageDictionary before display.
        /// </summary>
        void TextEntryLabel(out FormLabel textLabel, string labelText)
        {
            var label = new FormLabel(this.WidgetContext);
            label.LabelText = this.LanguageDictionary[labelText];
            label.TextSize = 15.0f;
            textLabel = label;
            textLabel.SetTextColor(this.ApplicationItem.DP.TitleColor);
            textLabel.SetFontWithWorkaround(this.ApplicationItem.DP, TypefaceStyle.Bold, string.Empty);
        }

        /// <summary>
        /// Pick list used for question Seven, added with default layout parameters.
        /// </summary>
        FormLayout MakePickList(ref FormLabel textLabel, string labelText, ref TextBinding textBinding, AppearingQuestions question)
        {
            this.TextEntryLabel(out textLabel, labelText);

            var spn = new PickListView(this.WidgetContext, this.ApplicationItem.DP);
            spn.Tag = (int)question;
            spn.SetBackgroundColor(Color.White);
            spn.SetBorder(this.ApplicationItem.DP.TextEntryColor, 1, 0);
            textBinding = spn;

            var layout = new FormLayout(this.WidgetContext);
            layout.SetLayoutOrientation(Orientation.Vertical);
            layout.AddView(textLabel);
            layout.AddView((View)textBinding);

            return layout;
        }

        public override void OnRightToolbarButtonsCreated()
        {
            base.OnRightToolbarButtonsCreated();

            this.RebindSendButton();
        }

        /// <summary>
        /// On the first call adds a new button wired to SendButton_Click; later calls re-add the
        /// stored view with the current SendButton text.
        /// </summary>
        void RebindSendButton()
        {
            if (this.barButton != null)
            {
                this.barButton = AMActionBar.AddCustomButtonView(this.SendButton, this.barButton, -1);
            }
            else
            {
                this.barButton = AMActionBar.AddButton(this.SendButton, this.SendButton_Click);
            }
        }

        /// <summary>
        /// barButton stays set after removal, so the next RebindSendButton takes the re-add path.
        /// </summary>
        public override void OnActionButtonsDestroyed()
        {
            int removed = AMActionBar.RemoveButton(this.barButton);

            base.OnActionButtonsDestroyed();
        }

        /// <summary>
        /// Shows an indeterminate progress indicator, then opens the result item built by
        /// CreateWebServiceItem.
        /// </summary>
        void SubmitRequest()
        {
            YieldProgress.LinearIndeterminate(this.ApplicationItem);

            var messageItem = this.CreateWebServiceItem();
            this.OpenItem(messageItem, true);
        }

        void ShowMessage(string message)
        {
            // Marshals the popup to the UI thread, since callers may run in the background.
            YieldProgress.RunOnUiThread(() => Popup.MessageBox(this.WidgetContext, string.Empty, message));
        }

        /// <summary>
        /// Returns the current answer to a question as text, or null when the question is not
        /// enabled and so has no output parameter.
        /// </summary>
        internal string this[AppearingQuestions question]
        {
            get
            {
                var parameter = this.OutputParameters.FirstOrDefault(p => string.Equals(p.Name, string.Format("Question{0}", question.ToString()), StringComparison.OrdinalIgnoreCase));
                if (parameter == null)
                {
                    return null;
                }

                return Helpers.ToText(parameter.GetValue());
            }
        }

        /// <summary>
        /// Built once on first access from the questions enabled at that moment and cached; the set
        /// is not rebuilt if settings change later.
        /// </summary>
        internal ReadOnlyCollection<WSInputParameter> OutputParameters
        {
            get
            {
                if (this.outputParameters == null)
                {
                    var parameters = new List<WSInputParameter>();
                    var list = this.CreateQuestionDefinitionList();
                    // With no enabled question the cached collection is empty, not null.
                    if (list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            // Every enabled question becomes a required string parameter.
                            var inputParameter = new WSInputParameter
                            {
                                DataType = "string",
                                DataTypeId = DataTypeIds.String,
                                IsRequired = true,
                                IsSearchable = false,
                                Name = string.Format("Question{0}", item.Key.ToString())
                            };

                            parameters.Add(inputParameter);
                        }
                    }

                    this.outputParameters = new ReadOnlyCollection<WSInputParameter>(parameters);
                }

                return this.outputParameters;
            }
        }

        internal string RecipientEmail
        {
            get
            {
                return this["Recipient"];
            }
        }

        internal string WidgetHeader
        {
            get
            {
                // Prefers the WidgetHeader setting and falls back to Header, as the string-array
                // indexer is given both names.
                var currentValue = this[new string[] { "WidgetHeader", "Header" }];
                return HtmlHelpers.Decoded(currentValue);
            }
        }

        internal string SendButton
        {
            get
            {
                return HtmlHelpers.Decoded(this["SendButton"]);
            }
        }

        void InitializeInstance()
        {
            this.inputFieldDeserializer = new InputFieldSettings();
            this.inputFieldDeserializer.ReadFinished += this.InputFieldDeserializer_ReadFinished;
        }

        /// <summary>
        /// Reads the configured label setting "QuestionLabel" plus the enum name, e.g.
        /// "QuestionLabelTwo".
        /// </summary>
        protected string GetQuestions(AppearingQuestions question)
        {
            return this[string.Format("QuestionLabel{0}", question.ToString())];
        }

        /// <summary>
        /// A question is enabled when its "QuestionEnabled" setting converts to true.
        /// </summary>
        protected bool GetOption(AppearingQuestions question)
        {
            var questionResource = this[string.Format("QuestionEnabled{0}", question.ToString())];
            return Helpers.ToBoolean(questionResource);
        }

        /// <summary>
        /// Builds a one-row table: two columns per enabled question, then the recipient. With One,
        /// Four and Seven enabled, One fills ColumnLabel1/ColumnValue1, Four fills
        /// ColumnLabel2/ColumnValue2 and Seven fills ColumnLabel3/ColumnValue3.
        /// </summary>
        DataTable CreateQuestionDataTable()
        {
            var questions = this.CreateQuestionDefinitionList();
            var table = new DataTable("Data");

            int counter = 1;
            foreach (var question in questions)
            {
                this.CreateQuestionColumnDefinition(counter, table);
                counter++;
            }

            // Recipient column is added after the question columns; its value comes from the
            // Recipient setting.
            table.Columns.Add(new DataColumn(ContactFormActivity.recipientParameterName, typeof(string)));

            var row = table.NewRow();
            row[ContactFormActivity.recipientParameterName] = this.RecipientEmail;

            // Add data
            counter = 1;
            foreach (var question in questions)
            {
                // The label value is the raw setting, without the LanguageDictionary lookup that
                // the on-screen label uses.
                row[string.Format(ContactFormActivity.inputParameterName, counter)] = this.GetQuestions(question.Key);
                row[string.Format(ContactFormActivity.inputParameterValue, counter)] = this[question.Key];
                counter++;
            }

            table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// Fixed order and view types: One–Three text, Four memo, Five text, Six memo, Seven pick
        /// list; disabled questions are skipped, so list positions shift.
        /// </summary>
        List<KeyValuePair<AppearingQuestions, QuestionViewType>> CreateQuestionDefinitionList()
        {
            var list = new List<KeyValuePair<AppearingQuestions, QuestionViewType>>();

            list.AddIf(this.GetOption(AppearingQuestions.One), new KeyValuePair<AppearingQuestions, QuestionViewType>(AppearingQuestions.One, QuestionViewType.TextEntry));
            list.AddIf(this.GetOption(AppearingQuestions.Two), new KeyValuePair<AppearingQuestions, QuestionViewType>(AppearingQuestions.Two, QuestionViewType.TextEntry));
            list.AddIf(this.GetOption(AppearingQuestions.Three), new KeyValuePair<AppearingQuestions, QuestionViewType>(AppearingQuestions.Three, QuestionViewType.TextEntry));
            list.AddIf(this.GetOption(AppearingQuestions.Four), new KeyValuePair<AppearingQuestions, QuestionViewType>(AppearingQuestions.Four, QuestionViewType.Memo));
            list.AddIf(this.GetOption(AppearingQuestions.Five), new KeyValuePair<AppearingQuestions, QuestionViewType>(AppearingQuestions.Five, QuestionViewType.TextEntry));
            list.AddIf(this.GetOption(AppearingQuestions.Six), new KeyValuePair<AppearingQuestions, QuestionViewType>(AppearingQuestions.Six, QuestionViewType.Memo));
            list.AddIf(this.GetOption(AppearingQuestions.Seven), new KeyValuePair<AppearingQuestions, QuestionViewType>(AppearingQuestions.Seven, QuestionViewType.PickListView));

            return list;
        }

        /// <summary>
        /// Reads the saved answer stored under the same "Question…" name as the output parameter,
        /// defaulting to an empty string.
        /// </summary>
        string GetStateValue(AppearingQuestions question)
        {
            return Helpers.ToText(ApplicationState.Current.GetValue(string.Format("Question{0}", question.ToString()), string.Empty, this.ApplicationItem));
        }

        void SetStateValue(AppearingQuestions question, object value)
        {
            ApplicationState.Current.SetValue(string.Format("Question{0}", question.ToString()), value, this.ApplicationItem);
        }

        void CreateQuestionColumnDefinition(int index, DataTable dataTable)
        {
            dataTable.Columns.Add(new DataColumn(string.Format(ContactFormActivity.inputParameterName, index), typeof(string)));
            dataTable.Columns.Add(new DataColumn(string.Format(ContactFormActivity.inputParameterValue, index), typeof(string)));
        }

        /// <summary>
        /// Returns false when every enabled answer is blank, and also when no question is enabled,
        /// since All is true for an empty list.
        /// </summary>
        bool FinishUp()
        {
            var questions = this.CreateQuestionDefinitionList();
            if (questions.All(this.IsFieldMissing))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Order matters: state is saved before the background send so an unsent answer survives,
        /// and the form is reset only after the send has been started and the result item opened.
        /// </summary>
        void SendButton_Click()
        {
            if (!this.FinishUp())
            {
                this.ShowMessage(this.LanguageDictionary["This widget is not configured yet."]);
                return;
            }

            this.SaveApplicationState();

            var success = this.inputFieldDeserializer.BeginReadFromItem(this.SendData, null);

            this.SubmitRequest();

            this.ResetForm();
        }

        /// <summary>
        /// Writes each parameter's value under its own name, the key GetStateValue reads back.
        /// </summary>
        void SaveApplicationState()
        {
            if (this.OutputParameters != null)
            {
                foreach (var parameter in this.OutputParameters)
                {
                    ApplicationState.Current.SetValue(parameter.Name, parameter.GetValue(), this.ApplicationItem);
                }
            }
        }

        /// <summary>
        /// Clears saved answers except those at positions 0 and 1 of the output parameters, then
        /// clears the resend flag.
        /// </summary>
        void ResetApplicationState()
        {
            if (this.OutputParameters != null)
            {
                foreach (var parameter in this.OutputParameters)
                {
                    if (this.OutputParameters.IndexOf(parameter) != 0 && this.OutputParameters.IndexOf(parameter) != 1)
                    {
                        ApplicationState.Current.SetValue(parameter.Name, string.Empty, this.ApplicationItem);
                    }
                }
            }

            ApplicationState.Current.SetValue("senderFinished", false, this.ApplicationItem);
        }

        void ResetForm()
        {
            this.WidgetContext.Reset();
        }

        /// <summary>
        /// Background read errors are only logged; the resend flag is set in SendData itself.
        /// </summary>
        void InputFieldDeserializer_ReadFinished(object sender, ActionEventArgs e)
        {
            if (e.Error != null)
            {
                Logger.Write(e.Error.Message);
            }
        }

        /// <summary>
        /// Uses the WidgetTitle setting as the result item's title, falling back to the widget
        /// caption when the setting is absent.
        /// </summary>
        WebServiceItem CreateWebServiceItem()
        {
            var widget = this.ApplicationItem;

            var headerText = this["WidgetTitle"];
            if (headerText == null)
            {
                headerText = this.ApplicationItem.Caption;
            }

            var wsItem = widget.CreateWebServiceItem(headerText, typeof(HtmlViewActivity), new KeyValuePair<string, string>[0]);
            wsItem.GetWebWidgetItem(null);

            return wsItem;
        }

        /// <summary>
        /// Button 0 is "Yes": clear the flag and send again. Any other answer discards the saved
        /// answers and resets the form.
        /// </summary>
        void ResendQuestion_Answered(int buttonIndex)
        {
            if (buttonIndex == 0)
            {
                ApplicationState.Current.SetValue("senderFinished", false, this.ApplicationItem);
                this.SendButton_Click();
                return;
            }

            this.ResetApplicationState();
            this.ResetForm();
        }

        void AttachSendOnDone(TextEntryView textEntry)
        {
            textEntry.AddDoneHandler(this.TextEntry_Done);
        }

        void TextEntry_Done(object sender, EventArgs e)
        {
            this.SendButton_Click();
        }

        /// <summary>
        /// A question counts as missing when its answer is null, empty or only whitespace.
        /// </summary>
        bool IsFieldMissing(KeyValuePair<AppearingQuestions, QuestionViewType> question)
        {
            return string.IsNullOrWhiteSpace(this[question.Key]);
        }

        /// <summary>
        /// Posts the question table for this widget; a returned data set with a "SendResults" table
        /// counts as success and clears saved state.
        /// </summary>
        void SendData(ProgressCallback progress, object state)
        {
            try
            {
                var dataSet = App.MitaDex.Connector.DataSetUpdateData(Guid.Parse(this.ApplicationItem.WidgetId), this.ApplicationItem.Id, Guid.Empty, this.CreateQuestionDataTable());
                if (dataSet != null && dataSet.Tables.Contains("SendResults"))
                {
                    this.ResetApplicationState();
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Sending the contact form failed: {0}", ex.ToString());
            }

            // Reached on exceptions and on responses without "SendResults", marking the message
            // for a resend offer on the next bind.
            ApplicationState.Current.SetValue("senderFinished", true, this.ApplicationItem);
        }

        /// <summary>
        /// Selects which Make method builds a question's input view.
        /// </summary>
        internal enum QuestionViewType
        {
            TextEntry = 0,
            Memo = 1,
            PickListView = 2,
        }

        /// <summary>
        /// Numbered from 1; the value is stored as each input view's Tag and the name forms the
        /// parameter and setting keys.
        /// </summary>
        internal enum AppearingQuestions
        {
            One = 1,
            Two = 2,
            Three = 3,
            Four = 4,
            Five = 5,
            Six = 6,
            Seven = 7,
        }
    }

}
