/*
 * Binds one row of an events list. The view-taking constructor looks up the title, subtitle and
 * date-time text views, a day-and-month date block, a start-and-end time block and a calendar icon
 * by resource id. ApplyTheme colors and fonts every text view from the row's Style and sets the
 * icon's URL from a style entry. SetMeetingDate and SetEventDate are alternatives: each shows its
 * own block and hides the other, so whichever runs last for a row decides what it displays. Title
 * and subtitle go through the formatted-text setter (the subtitle after WikiArticle1.Strip), and
 * SetImage does nothing.
 */
using System;

using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
namespace Pelvedor
{
    sealed class EventViewItem<X> : AppKit2ViewItem<X>
    {
        private global::Android.Widget.TextView _textViewDay;
        private global::Android.Widget.TextView _textViewMonth;
        private global::Android.Widget.TextView _textViewTitle;

        private global::Android.Widget.TextView _textViewSubtitle;

        private global::Android.Widget.TextView _textViewDateTime;


        private Pelvedor.DWImageView _Calendar1;
        private global::Android.Widget.LinearLayout _DateSector1;
        private global::Android.Widget.LinearLayout _TimeSector;
        private global::Android.Widget.TextView _TextViewStartTime;
        private global::Android.Widget.TextView _TextViewEndTime;

        private AppKit2View _view;
        private X _dataObject;
        private object tag;
        public EventViewItem(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
        public EventViewItem(Style style) : base(style)
        {
        }
        /// <summary>
        /// Only this constructor fills the view properties. Rows made with the other constructors
        /// keep them null, so ApplyTheme and the date setters would throw on them.
        /// </summary>
        public EventViewItem(AppKit2View view, Style style) : base(view, style)
        {
            TextViewDay = view.FindViewById<TextView>(Resource.Id.textViewDay);
            TextViewMonth = view.FindViewById<TextView>(Resource.Id.textViewMonth);
            TextViewTitle = view.FindViewById<TextView>(Resource.Id.textViewTitle);
            TextViewSubtitle = view.FindViewById<TextView>(Resource.Id.textViewSubtitle);
            TextViewDateTime = view.FindViewById<TextView>(Resource.Id.textViewDateTime);

            DateSector = view.FindViewById<LinearLayout>(Resource.Id.dateSector);
            TimeSector = view.FindViewById<LinearLayout>(Resource.Id.timeSector);
            TextViewStartTime = view.FindViewById<TextView>(Resource.Id.textViewStartTime);
            TextViewEndTime = view.FindViewById<TextView>(Resource.Id.textViewEndTime);
            Calendar = view.FindViewById<DWImageView>(Resource.Id.calendar);
        }
        public TextView TextViewDay
        {
            get
            {
                return _textViewDay;
            }

            private set
            {
                _textViewDay = value;
            }
        }
        public TextView TextViewMonth
        {
            get
            {
                return _textViewMonth;
            }

            private set
            {
                _textViewMonth = value;
            }
        }
        public TextView TextViewTitle
        {
            get
            {
                return _textViewTitle;
            }

            private set
            {
                _textViewTitle = value;
            }
        }
        public TextView TextViewSubtitle
        {
            get
            {
                return _textViewSubtitle;
            }

            private set
            {
                _textViewSubtitle = value;
            }
        }
        public TextView TextViewDateTime
        {
            get
            {
                return _textViewDateTime;
            }

            private set
            {
                _textViewDateTime = value;
            }
        }
        internal Pelvedor.DWImageView Calendar
        {
            get
            {
                return _Calendar1;
            }

            private set
            {
                _Calendar1 = value;
            }
        }
        internal global::Android.Widget.LinearLayout DateSector
        {
            get
            {
                return _DateSector1;
            }

            private set
            {
                _DateSector1 = value;
            }
        }
        internal global::Android.Widget.LinearLayout TimeSector
        {
            get
            {
                return _TimeSector;
            }

            private set
            {
                _TimeSector = value;
            }
        }
        internal global::Android.Widget.TextView TextViewStartTime
        {
            get
            {
                return _TextViewStartTime;
            }

            private set
            {
                _TextViewStartTime = value;
            }
        }
        internal global::Android.Widget.TextView TextViewEndTime
        {
            get
            {
                return _TextViewEndTime;
            }

            private set
            {
                _TextViewEndTime = value;
            }
        }
        /// <summary>
        /// View, DataObject and Tag are plain stored values held for the base class.
        /// </summary>
        public override AppKit2View View
        {
            get
            {
                return _view;
            }

            set
            {
                _view = value;
            }
        }
        public override X DataObject
        {
            get
            {
                return _dataObject;
            }

            set
            {
                _dataObject = value;
            }
        }
        public override object Tag
        {
            get
            {
                return tag;
            }

            set
            {
                tag = value;
            }
        }
        public override void ApplyTheme()
        {
            // Title, day, month, start time and end time share TitleColor. The subtitle uses
            // BodyColor and the date-time line uses SubscriptColor.
            TextViewDateTime.SetTextColor(Style.SubscriptColor);
            TextViewDay.SetTextColor(Style.TitleColor);
            TextViewMonth.SetTextColor(Style.TitleColor);
            TextViewSubtitle.SetTextColor(Style.BodyColor);
            TextViewTitle.SetTextColor(Style.TitleColor);
            TextViewStartTime.SetTextColor(Style.TitleColor);
            TextViewEndTime.SetTextColor(Style.TitleColor);

            TextViewSubtitle.SetPelvedorFontFamilyFor(Style, "");
            TextViewMonth.SetPelvedorFontFamilyFor(Style, "");
            TextViewDay.SetPelvedorFontFamilyFor(Style, "");
            TextViewDateTime.SetPelvedorFontFamilyFor(Style, "");
            TextViewTitle.SetPelvedorFontFamilyFor(Style, "");
            TextViewStartTime.SetPelvedorFontFamilyFor(Style, "");
            TextViewEndTime.SetPelvedorFontFamilyFor(Style, "");

            // The calendar icon comes from the style, not from the row's data, and its URL is set
            // again on every ApplyTheme call.
            Calendar.ImageUrl = Style[Strings1.CalendarIconPath];
        }

        public override void SetTitle(string text)
        {
            var titleView = TextViewTitle.SetFormattedTextIfChanged(text, true);
        }
        public override void SetSubTitle(string text)
        {
            // Only the stripped text reaches the view; the raw subtitle is discarded.
            var body = WikiArticle1.Strip(text);
            var subtitleView = TextViewSubtitle.SetFormattedTextIfChanged(body, true);
        }
        /// <summary>
        /// Left empty; the only image in this row, the calendar icon, is set from the style in
        /// ApplyTheme.
        /// </summary>
        public override void SetImage(string imagePath)
        {
        }

        /// <summary>
        /// Shows the date block and hides the time block, then fills the day and month from the
        /// date or clears both.
        /// </summary>
        public void SetMeetingDate(DateTime? calendarDate)
        {
            TimeSector.Visibility = ViewStates.Gone;
            DateSector.Visibility = ViewStates.Visible;

            if (calendarDate != null)
            {
                // The day is two digits and the month is the abbreviated month name in upper case,
                // both in the current culture. Day 5 gives "05", and an abbreviation such as "Mar"
                // becomes "MAR".
                TextViewDay.SetTextIfChanged(calendarDate.Value.ToString("dd"),hideIfEmpty:false);
                TextViewMonth.SetTextIfChanged(calendarDate.Value.ToString("MMM").ToUpper(), hideIfEmpty: false);
            }
            else
            {
                // With no date, the date block stays visible but empty.
                TextViewDay.SetTextIfChanged(string.Empty, hideIfEmpty: false);
                TextViewMonth.SetTextIfChanged(string.Empty, hideIfEmpty: false);
            }
        }
        /// <summary>
        /// Shows the time block and hides the date block. The start time is written whenever a
        /// start date exists; the end time only under the conditions below.
        /// </summary>
        public void SetEventDate(DateTime? calendarDate, DateTime? endDate, bool returnMultiDateEvent)
        {
            //HANDLE MULTI-DATE EVENT
            TimeSector.Visibility = ViewStates.Visible;
            DateSector.Visibility = ViewStates.Gone;

            if (calendarDate != null)
            {
                TextViewStartTime.SetTextIfChanged(calendarDate.Value.StringStartTime(),hideIfEmpty:false);
                // The end time appears only when the multi-date flag is set, an end date exists
                // and it differs from the start. The comparison covers both date and time, so
                // 10:00 and 12:00 on the same day still fill both views, while equal values clear
                // the end.
                if (returnMultiDateEvent && endDate != null && calendarDate.Value != endDate.Value)
                {
                    TextViewEndTime.SetTextIfChanged(endDate.Value.StringStartTime(),hideIfEmpty:false);
                }
                else
                {
                    TextViewEndTime.SetTextIfChanged(string.Empty, hideIfEmpty: false);
                }
            }
            else
            {
                // A missing start clears both texts, even when an end date is supplied.
                TextViewStartTime.SetTextIfChanged(string.Empty, hideIfEmpty: false);
                TextViewEndTime.SetTextIfChanged(string.Empty, hideIfEmpty: false);
            }
        }
    }
}
