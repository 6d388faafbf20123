/*
 * A single-line Android text field bound to an input parameter. It turns the parameter's data type
 * into a keyboard, capitalisation and autocorrect setting, and reports validity through the view's
 * Error indicator. Text edits and editor actions copy Text into Value and call Bind, which
 * validates and writes Value to the parameter. Focus changes decide when the error shows: leaving
 * the field validates it, and entering it clears the error. SetText and SetTextInternal change the
 * text without triggering that write-back, and Dispose tears down all events exactly once.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.IoC;
using Pelvedor.Services;
using MitaDex;
using L = System.L;
using Android.Views.InputMethods;

namespace Pelvedor
{
    class DWTextField
		: global::Android.Widget.EditText
        , ILayoutTemplateControl
        , IInputControl
        , IApplyTheme
	{

        #region constructors

        /// <summary>
        /// Used when the runtime wraps an existing Java object; Setup is skipped, so none of the
        /// event handlers below are attached.
        /// </summary>
        public DWTextField(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
		}

		public DWTextField(Context context) : this(context, null)
        {
        }

        public DWTextField(Context context, Style style) : base(context)
        {
            Setup(style);
		}

		/// <summary>
		/// Only this constructor forces a white background, and it stores the binding before Setup
		/// runs.
		/// </summary>
		public DWTextField(Context context, IControlDataBinding dataBinding, Style style) : base(context)
		{
            SetBackgroundColor(global::Android.Graphics.Color.White);
            Binding = dataBinding;
            Setup(style);
		}

        void Setup(Style style)
		{
            Style = style = style ??
                Style.FetchByContext(Context);
            // The left padding of 10 is wider than the 5 used on the other three sides.
            SetPadding(10.Dip(), 5.Dip(), 5.Dip(), 5.Dip());
            // This starting input type is replaced wholesale by UpdateControlFromBinding once a
            // ParameterBinding is set, unless the password bit is present.
            InputType = global::Android.Text.InputTypes.TextFlagNoSuggestions;
            SetSingleLine();
            this.SetFont(style);
            EditorAction += DWTextField_EditorAction;
            TextChanged += DidChangeText;
            FocusChange += DWTextField_FocusChange;
		}

        #endregion

        #region public

        internal Style Style { get; private set; }

        ViewStates _visibility;

        public override ViewStates Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                _visibility = value;
                base.Visibility = value;
            }
        }

        /// <summary>
        /// Setting ImeAction.Done makes the keyboard report Done, which DWTextField_EditorAction
        /// turns into an OnDone dispatch. Removing the handler before adding it means that
        /// registering the same handler twice leaves one subscription, and a null handler makes
        /// both steps no-ops.
        /// </summary>
        internal void RegisterKeyboardDoneAction(EventHandler onDone = null)
        {
            ImeOptions = ImeAction.Done;
            OnDone -= onDone;
            OnDone += onDone;
        }

        #endregion

        #region private

        bool lastValidState = true;
        bool borderless;

        internal event EventHandler OnDone;
        /// <summary>
        /// Set by Dispose so that its teardown runs only once even if Dispose(true) is called
        /// again.
        /// </summary>
        bool _disposed;

        void DWTextField_EditorAction(object sender, EditorActionEventArgs e)
        {
            var id = e.ActionId;

            // Next moves focus to the next focusable view found forward from this one, and Done
            // notifies OnDone with this field as sender.
            if (id == ImeAction.Next)
            {
                // next
                var view1 = this.FocusSearch(FocusSearchDirection.Forward);
                view1.NotDestroyed(v => v.RequestFocus());
            }
            else if (id == ImeAction.Done)
            {
                // done
                OnDone.Dispatch(this);
            }
            else
            {
                // Any other action commits the text. Bind validates again when a ParameterBinding
                // is set, so Validate can run twice here.
                Value = Text;
                Validate();
                Bind();
            }
        }

        void DWTextField_FocusChange(object sender, FocusChangeEventArgs e)
		{
            // Losing focus validates and shows any error. Gaining focus marks the field valid,
            // which hides the error while the user edits.
            if (!e.HasFocus)
            {
                Validate();
                return;
            }

            UpdateControlValidState(true);
        }

        void DidChangeText(object sender, EventArgs e)
        {
            // Bind also runs Validate when a parameter is attached, so the error indicator follows
            // each edit.
            Value = Text;
            Bind();
        }

        public override bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
        {
            // Pressing Back while the keyboard is up drops focus, which fires FocusChange with
            // HasFocus false and so validates the field. The base call still lets the normal Back
            // handling happen.
            if (keyCode == Keycode.Back)
                ClearFocus();
            
            return base.OnKeyPreIme(keyCode, e);
        }

        /// <summary>
        /// A StackOverflowError from drawing a very deep view hierarchy, or any other exception, is
        /// logged instead of escaping the draw pass.
        /// </summary>
        protected override void OnDraw(global::Android.Graphics.Canvas canvas)
        {
            try
            {
                base.OnDraw(canvas);
            }
            catch (Java.Lang.StackOverflowError)
            {
                System.Log.Debug("Warning: View stack to large");
            }
            catch (Exception ex)
            {
                System.Log.Debug("Error: Cannot draw DWTextField");
                ex.Debug(null, true, false);
            }
        }

        #endregion

        /// <summary>
        /// The explicit interface member forwards to the public Binding property, so both names
        /// share one value.
        /// </summary>
        IControlDataBinding ILayoutTemplateControl.Binding { get { return Binding; } set { Binding = value; } }
        /// <summary>
        /// Reads the Hint that SetPlaceholder writes.
        /// </summary>
        public string Placeholder { get { return this.Hint; } }

        public event Action OnDispose;

        protected override void Dispose(bool disposing)
        {
            // OnDone is cleared, OnDispose listeners are notified and cleared, and the view
            // handlers are detached. base.Dispose runs on every call, guarded or not.
            if (disposing && !_disposed)
            {
                OnDone.Unwire();
                OnDone = null;

                OnDispose.Dispatch();
                OnDispose.Unwire();
                OnDispose = null;
                _disposed = true;
                EditorAction -= DWTextField_EditorAction;
                TextChanged -= DidChangeText;
                FocusChange -= DWTextField_FocusChange;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// DataTypeId takes precedence when present; only without it is the DataType string
        /// matched. For example, with no id and a parameter DataType of "xsd:integer", the setter
        /// stores "integer", which yields ClassNumber with NumberFlagDecimal. DataType must be
        /// non-null for ToLower; when called from UpdateControlFromBinding, the ParameterBinding
        /// setter has already assigned it.
        /// </summary>
        static global::Android.Text.InputTypes GetUIKeyBoardTypeForDataType(DWTextField textField)
        {
            if (textField.ParameterBinding != null)
            {
                if (textField.ParameterBinding.DataTypeId.HasValue)
                {
                    var dataTypeId = textField.ParameterBinding.DataTypeId.Value;

                    // An unmatched id, TwitterAccount included, ends at plain ClassText.
                    if (dataTypeId == Environment.DataTypes.Email)
                        return global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextVariationEmailAddress;
                    else if (dataTypeId == Environment.DataTypes.Int)
                        return global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal;
                    else if (dataTypeId == Environment.DataTypes.Float
                        || dataTypeId == Environment.DataTypes.Decimal
                        || dataTypeId == Environment.DataTypes.Latitude
                        || dataTypeId == Environment.DataTypes.Longitude
                        || dataTypeId == Environment.DataTypes.Money)
                        return global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal;
                    else if (dataTypeId == Environment.DataTypes.Phone)
                        return global::Android.Text.InputTypes.ClassPhone | global::Android.Text.InputTypes.TextVariationPhonetic;
                    else if (dataTypeId == Environment.DataTypes.Uri
                        || dataTypeId == Environment.DataTypes.VideoUri
                        || dataTypeId == Environment.DataTypes.ImageUrl
                        || dataTypeId == Environment.DataTypes.AudioUri)
                        return global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextVariationUri;
                    else if (dataTypeId == Environment.DataTypes.TwitterAccount)
                        return global::Android.Text.InputTypes.ClassText;
                    else
                        return global::Android.Text.InputTypes.ClassText;
                }
            }

            // Strings outside these cases fall through to plain ClassText.
            switch (textField.DataType.ToLower())
            {
                case "email":
                    return global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextVariationEmailAddress;
                case "int":
                case "integer":
                case "number":
                    return global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal;

                case "float":
                case "double":
                case "decimal":
                    return global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagDecimal;

                case "phonenumber":
                case "phone":
                    return global::Android.Text.InputTypes.ClassPhone | global::Android.Text.InputTypes.TextVariationPhonetic;

                case "url":
                case "uri":
                case "website":
                    return global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextVariationUri;

                case "string":
                case "text":
                default:
                    return global::Android.Text.InputTypes.ClassText;
            }

        }

        /// <summary>
        /// This builds on the current InputType, so it must run after the keyboard type is set.
        /// Text-like ids and every field without an id add AutoCorrect, while Email removes it.
        /// </summary>
        static global::Android.Text.InputTypes GetUITextAutocorrectionType(DWTextField textField)
        {
            Arg.NotNull("textField", textField);
            if (textField.ParameterBinding != null)
            {
                if (textField.ParameterBinding.DataTypeId.HasValue)
                {
                    var dataTypeId = textField.ParameterBinding.DataTypeId.Value;
                    if (dataTypeId == Environment.DataTypes.String
                            || dataTypeId == Environment.DataTypes.String50
                            || dataTypeId == Environment.DataTypes.Text
                            || dataTypeId == Environment.DataTypes.Html
                            || dataTypeId == Environment.DataTypes.MultiLineText)
                        return textField.InputType | global::Android.Text.InputTypes.TextFlagAutoCorrect;
                    else if (dataTypeId == Environment.DataTypes.Email)
                        return textField.InputType & ~global::Android.Text.InputTypes.TextFlagAutoCorrect;
                }
            }

            return textField.InputType | global::Android.Text.InputTypes.TextFlagAutoCorrect;
        }

        /// <summary>
        /// Text-like ids, and fields without an id, add CapSentences to the current InputType.
        /// Email instead returns a fresh ClassText with EmailAddress, which drops any flags set
        /// earlier.
        /// </summary>
        static global::Android.Text.InputTypes GetUITextAutocapitalizationType(DWTextField textField)
        {
            Arg.NotNull("textField", textField);
            if (textField.ParameterBinding != null)
            {
                if (textField.ParameterBinding.DataTypeId.HasValue)
                {
                    var dataTypeId = textField.ParameterBinding.DataTypeId.Value;
                    if (dataTypeId == Environment.DataTypes.String
                            || dataTypeId == Environment.DataTypes.String50
                            || dataTypeId == Environment.DataTypes.Text
                            || dataTypeId == Environment.DataTypes.Html
                            || dataTypeId == Environment.DataTypes.MultiLineText)
                        return textField.InputType | global::Android.Text.InputTypes.TextFlagCapSentences;
                    else if (dataTypeId == Environment.DataTypes.Email)
                        return global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextVariationEmailAddress;
                }
            }

            return textField.InputType | global::Android.Text.InputTypes.TextFlagCapSentences;
        }

        public IControlDataBinding Binding { get; set; }

        public object Value { get; set; }

        #region IInputControl

        public bool IsRequired { get; set; }

        public string DataType { get; set; }

        Pelvedor.DataModel.WSInputParameter parameterBinding;

        public Pelvedor.DataModel.WSInputParameter ParameterBinding
        {
            get
            {
                return parameterBinding;
            }
            set
            {
                parameterBinding = value;
                DataType = (value.DataType.OrWhenNullOrEmpty(string.Empty)).ToLower().Replace("xsd:", string.Empty);
                UpdateControlFromBinding();
            }
        }

        public void Bind()
        {
            if (ParameterBinding != null)
            {
                Validate();
                ParameterBinding.SetValue(GetValue(), false);
            }
        }

        /// <summary>
        /// The validation service is resolved on each call rather than being stored.
        /// </summary>
        bool InternalValidate()
        {
            return ServiceLocator.Default.Resolve<IValidationService>()
                .IsValid(this);
        }

        /// <summary>
        /// Updates the Error display as a side effect before returning the result.
        /// </summary>
        public virtual bool Validate()
        {
            var valid = InternalValidate();
            UpdateControlValidState(valid);
            return valid;
        }

        public virtual bool Validate(out string errorMessage)
        {
            errorMessage = string.Empty;

            return Validate();
        }

        public virtual object GetValue()
        {
            return GetText();
        }

        /// <summary>
        /// Text is copied into Value only when Text is non-empty and Global.DBString(Value) is null
        /// or empty. Otherwise the existing Value is returned even if Text differs.
        /// </summary>
        object GetText()
        {
            if (!string.IsNullOrEmpty(Text) && string.IsNullOrEmpty(Global.DBString(Value)))
                Value = Text;

            return Value;
        }

        /// <summary>
        /// Value is set directly and the text is written with DidChangeText detached, so a text set
        /// in code is not bound back to the parameter.
        /// </summary>
        internal void SetText(string text)
        {
            Value = text;
            SetTextInternal(text);
        }

        public virtual void Reset()
        {
            ResetInternal();
        }

        public void SetPlaceholder(string placeholder)
        { SetPlaceholderInternal(placeholder); }

        #endregion

        #region internal

        /// <summary>
        /// A valid state clears Error, and an invalid one sets it to the required-field message.
        /// Both also record lastValidState.
        /// </summary>
        void UpdateControlValidState(bool controlIsValid)
        {
            UIManager.Execute(() =>
            {
                lastValidState = controlIsValid;
                Error = controlIsValid ? null : L.S["This field is required"];
            });
        }

        void UpdateControlFromBinding()
        {
            // Value is seeded from the parameter only when empty, so an entered value is kept;
            // Text is not updated here.
            if (Value == null)
                Value = ParameterBinding.GetValue();

            // When the password variation bit is set, the input type is left alone so masking is
            // not replaced.
            if ((InputType & global::Android.Text.InputTypes.TextVariationPassword) != 0)
                return;

            // The order matters because the first call replaces InputType and the next two build
            // on it. For an Email id: ClassText with EmailAddress, then the same value again, then
            // AutoCorrect stripped. For a String id: ClassText, then with CapSentences, then with
            // AutoCorrect added.
            this.InputType = GetUIKeyBoardTypeForDataType(this);
            this.InputType = GetUITextAutocapitalizationType(this);
            this.InputType = GetUITextAutocorrectionType(this);
        }

        void ResetInternal()
        {
            UIManager.Execute(() =>
            {
                Error = null;
                // Unlike SetText, this assignment keeps DidChangeText attached, so the cleared
                // text flows into Value and through Bind.
                Text = string.Empty;
                UpdateControlValidState(true);
            });
        }

        void SetTextInternal(string text)
        {
            // DidChangeText is detached only around this assignment, so later user edits still
            // reach Bind.
            TextChanged -= DidChangeText;
            Text = text;
            TextChanged += DidChangeText;
        }

        void SetPlaceholderInternal(string placeholder)
        {
            // A null placeholder becomes an empty hint.
            Hint = placeholder ?? string.Empty;
        }
        #endregion

        /// <summary>
        /// Does nothing here; being virtual, it can be overridden by subclasses.
        /// </summary>
        public virtual void ApplyTheme()
        {

        }
    }
}
