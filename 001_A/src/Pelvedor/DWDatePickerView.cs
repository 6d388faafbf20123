/*
 * Shows a date, time or date-and-time as text and edits it through a dialog holding a
 * DateTimePicker. Tapping the field seeds the picker and opens the dialog. OK pushes the picker's
 * fields through its change handlers, reads CurrentDatetime and stores it through UpdateDate,
 * which also renders Text with Formatter. Mode picks the enabled picker parts, the Formatter and
 * the data type reported to the parameter binding. Only the constructor taking a Style runs Setup
 * and builds the dialog.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Drawing;
using static Android.App.TimePickerDialog;
using Android.Graphics;
using Java.Util;

namespace Pelvedor
{
    internal class DWDatePickerView : DWTextField
    {
        /// <summary>
        /// Null means no value. The Date property maps null to DateTime.MinValue and back, so
        /// MinValue is the empty marker for callers.
        /// </summary>
        private Nullable<DateTime> date = null;

        /// <summary>
        /// Starts as Time, but Setup sets Mode to Date, so a set-up view begins in Date mode.
        /// </summary>
        internal DatePickerMode _mode = DatePickerMode.Time;

        public DateTime Date
        {
            get
            {
                if (date == null)
                {
                    return DateTime.MinValue;
                }
                else
                {
                    return date.Value;
                }
            }
            // Assigning DateTime.MinValue clears both the text and the stored value. Any other
            // value is stored and formatted by UpdateDate.
            set
            {
                if (value == DateTime.MinValue)
                {
                    Text = string.Empty;
                    date = null;
                }
                else
                {
                    UpdateDate(value);
                }
            }
        }

        /// <summary>
        /// UpdateMode overwrites this on every Mode change, so a custom formatter assigned before
        /// Mode is set is lost.
        /// </summary>
        public Func<DateTime, string> Formatter = (date) => { return date.FormatDatum(); };

        global::Android.App.Dialog _dateTimeDialog;
        RelativeLayout _dateTimeDialogView;

        internal Pelvedor.Controls.DateTimePicker DateTimePicker { get; private set; }

        #region DatePickerMode

        public enum DatePickerMode
        {
            Time = 0,
            Date = 1,
            DateAndTime = 2,
            CountDownTimer = 3
        }
        /// <summary>
        /// The setter calls UpdateMode, which writes to DateTimePicker, so Mode can only be set
        /// once Setup has found the picker.
        /// </summary>
        internal DatePickerMode Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
                UpdateMode();
            }
        }

        #endregion

        public string StringFormat
        {
            get;
            set;
        }

        public DWDatePickerView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) :
            base(handle, transfer)
        {
        }

        public DWDatePickerView(Context context) :
            base(context)
        {
        }

        public DWDatePickerView(Context context, Style style) :
            base(context, style)
        {
            Setup();
        }

        /// <summary>
        /// Inflates the dialog layout and finds the picker and its three buttons, then wires them
        /// and the field's Click. Mode is set only after DateTimePicker is assigned, because
        /// UpdateMode writes to it.
        /// </summary>
        private void Setup()
        {
            LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 0.6f
            };

            if (date != null)
            {
                Text = date.Value.FormatDatumTijd();
            }

            _dateTimeDialog = new Dialog(Context);
            _dateTimeDialogView = LayoutInflater.From(Context).Inflate(Resource.Layout.DateTimeDialog, null) as RelativeLayout;
            DateTimePicker = _dateTimeDialogView.FindViewById<Pelvedor.Controls.DateTimePicker>(Resource.Id.datetimePicker);
            Button okButton = _dateTimeDialogView.FindViewById<Button>(Resource.Id.okButton);
            Button cancelButton = _dateTimeDialogView.FindViewById<Button>(Resource.Id.cancelButton);
            Button resetButton = _dateTimeDialogView.FindViewById<Button>(Resource.Id.resetButton);

            okButton.Click += delegate
            {
                // Feeds the fields' current values through the picker's change handlers so that
                // CurrentDatetime matches what is shown before it is stored.
                DateTimePicker.ClearFocus();
                DateTimePicker.OnDateChanged(DateTimePicker.DatePicker, DateTimePicker.DatePicker.Year, DateTimePicker.DatePicker.Month, DateTimePicker.DatePicker.DayOfMonth);
                DateTimePicker.OnTimeChanged(DateTimePicker.TimePicker, DateTimePicker.TimePicker.CurrentHour.IntValue(), DateTimePicker.TimePicker.CurrentMinute.IntValue());

                UpdateDate(DateTimePicker.CurrentDatetime);
                _dateTimeDialog.Dismiss();
            };

            cancelButton.Click += delegate
            {
                // Closes the dialog without touching the stored date.
                _dateTimeDialog.Cancel();
            };

            resetButton.Click += delegate
            {
                // Resets only the picker. The field keeps its value unless OK is pressed.
                DateTimePicker.Reset();
            };

            DateTimePicker.Is24Hour = true;

            _dateTimeDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            _dateTimeDialog.SetContentView(_dateTimeDialogView);

            Click += ClickHandler;

            Mode = DatePickerMode.Date;

            okButton.SetNormalText(L.S["Ok"], false);
            cancelButton.SetNormalText(L.S["Cancel"], false);
            resetButton.SetNormalText(L.S["Reset"], false);
        }

        void ClickHandler(object sender, EventArgs args)
        {
            // For example, an empty field opens the picker at the current time, and a field
            // holding a date opens it at that date.
            DateTimePicker.CurrentDatetime = date != null ? date.Value : DateTime.Now;
            _dateTimeDialog.Show();
        }

        private void UpdateDate(DateTime date)
        {
            this.date = date;

            Text = Formatter(date);
        }

        /// <summary>
        /// Each case pairs a formatter with the enabled picker parts and, when a binding exists,
        /// its data type. CountDownTimer matches no case, so it keeps the previous settings.
        /// </summary>
        void UpdateMode()
        {
            switch (this._mode)
            {
                case DatePickerMode.DateAndTime:
                    Formatter = (date) => { return date.FormatDatumTijd(); };

                    DateTimePicker.DateEnabled = true;
                    DateTimePicker.TimeEnabled = true;

                    if (this.ParameterBinding != null)
                    {
                        this.ParameterBinding.DataTypeId = Environment.DataTypes.DateTime;
                    }
                    break;
                case DatePickerMode.Date:
                    Formatter = (date) => { return date.FormatDatum(); };

                    DateTimePicker.DateEnabled = true;
                    DateTimePicker.TimeEnabled = false;

                    if (this.ParameterBinding != null)
                    {
                        this.ParameterBinding.DataTypeId = Environment.DataTypes.Date;
                    }
                    break;
                case DatePickerMode.Time:
                    Formatter = (date) => { return date.FormatTijd(); };

                    DateTimePicker.DateEnabled = false;
                    DateTimePicker.TimeEnabled = true;

                    if (this.ParameterBinding != null)
                    {
                        this.ParameterBinding.DataTypeId = Environment.DataTypes.Time;
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears the field without going through Formatter. Afterwards Date and GetValue return
        /// DateTime.MinValue.
        /// </summary>
        internal void Reset()
        {
            date = null;
            Text = string.Empty;
        }

        public override object GetValue()
        {
            return Date;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Nulling _dateTimeDialog below makes a repeated call skip the dialog cleanup.
                // Before that, every child of the dialog view is unwired and the view is
                // destroyed.
                Click -= ClickHandler;

                if (_dateTimeDialog != null)
                {
                    _dateTimeDialog.Dispose();

                    _dateTimeDialogView.ForEachChildRecursive((c) =>
                    {
                        c.UnwireEvents();
                    });

                    _dateTimeDialogView.Destroy();
                    _dateTimeDialog = null;
                }
            }

            base.Dispose(disposing);
        }
    }
}
