/*
 * A list cell for a dated entry that shows either a day and month block or a start and end time
 * block. The SR constructor finds all of its child views. ApplyTheme colors them from WOA and
 * loads the calendar image. KOA and OOA fill the title and subtitle. The two HHA overloads pick
 * which block is visible: each one shows its own block, hides the other and fills in its text
 * views.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
namespace A
{
    internal sealed class ZBJ<T> : FX<T>
    {
        private TextView textViewDay;

        private TextView textViewMonth;

        private TextView textViewTitle;

        private TextView textViewSubtitle;

        private TextView textViewDateTime;

        private DWImageView calendar;

        private LinearLayout dateSector;

        private LinearLayout timeSector;

        private TextView textViewStartTime;

        private TextView textViewEndTime;

        private SR view;

        private T dataObject;

        private object tag;

        public ZBJ(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public ZBJ(Style style) : base(style)
        {
        }

        /// <summary>
        /// Only this constructor fills the view properties, whose setters are private. ApplyTheme,
        /// KOA, OOA and both HHA overloads use those properties, so an instance made with either of
        /// the other constructors has them all null.
        /// </summary>
        public ZBJ(SR view, Style style) : base(view, style)
        {
            this.TextViewDay = view.G<TextView>(2131427513);
            this.TextViewMonth = view.G<TextView>(2131427514);
            this.TextViewTitle = view.G<TextView>(2131427518);
            this.TextViewSubtitle = view.G<TextView>(2131427519);
            this.TextViewDateTime = view.G<TextView>(2131427520);
            this.DateSector = view.G<LinearLayout>(2131427512);
            this.TimeSector = view.G<LinearLayout>(2131427515);
            this.TextViewStartTime = view.G<TextView>(2131427516);
            this.TextViewEndTime = view.G<TextView>(2131427517);
            this.Calendar = view.G<DWImageView>(2131427511);
        }

        public TextView TextViewDay
        {
            get
            {
                return textViewDay;
            }

            private set
            {
                textViewDay = value;
            }
        }

        public TextView TextViewMonth
        {
            get
            {
                return textViewMonth;
            }

            private set
            {
                textViewMonth = value;
            }
        }

        public TextView TextViewTitle
        {
            get
            {
                return textViewTitle;
            }

            private set
            {
                textViewTitle = value;
            }
        }

        public TextView TextViewSubtitle
        {
            get
            {
                return textViewSubtitle;
            }

            private set
            {
                textViewSubtitle = value;
            }
        }

        public TextView TextViewDateTime
        {
            get
            {
                return textViewDateTime;
            }

            private set
            {
                textViewDateTime = value;
            }
        }

        internal DWImageView Calendar
        {
            get
            {
                return this.calendar;
            }

            private set
            {
                calendar = value;
            }
        }

        internal LinearLayout DateSector
        {
            get
            {
                return this.dateSector;
            }

            private set
            {
                this.dateSector = value;
            }
        }

        internal LinearLayout TimeSector
        {
            get
            {
                return this.timeSector;
            }

            private set
            {
                this.timeSector = value;
            }
        }

        internal TextView TextViewStartTime
        {
            get
            {
                return textViewStartTime;
            }

            private set
            {
                textViewStartTime = value;
            }
        }

        internal TextView TextViewEndTime
        {
            get
            {
                return textViewEndTime;
            }

            private set
            {
                textViewEndTime = value;
            }
        }

        public override SR View
        {
            get
            {
                return view;
            }

            set
            {
                view = value;
            }
        }

        /// <summary>
        /// View, DataObject and Tag only store what is assigned to them. Setting one does not
        /// redraw the cell.
        /// </summary>
        public override T DataObject
        {
            get
            {
                return dataObject;
            }

            set
            {
                dataObject = value;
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

        /// <summary>
        /// It uses WOA for colors and fonts and also for the calendar image URL. Calling it before
        /// the SR constructor has filled the views would fail.
        /// </summary>
        public override void ApplyTheme()
        {
            this.TextViewDateTime.SetTextColor(this.WOA.SubscriptColor);
            this.TextViewDay.SetTextColor(this.WOA.TitleColor);
            this.TextViewMonth.SetTextColor(this.WOA.TitleColor);
            this.TextViewSubtitle.SetTextColor(this.WOA.BodyColor);
            this.TextViewTitle.SetTextColor(this.WOA.TitleColor);
            this.TextViewStartTime.SetTextColor(this.WOA.TitleColor);
            this.TextViewEndTime.SetTextColor(this.WOA.TitleColor);
            AndroidExtensions.V(this.TextViewSubtitle, this.WOA, "");
            AndroidExtensions.V(this.TextViewMonth, this.WOA, "");
            AndroidExtensions.V(this.TextViewDay, this.WOA, "");
            AndroidExtensions.V(this.TextViewDateTime, this.WOA, "");
            AndroidExtensions.V(this.TextViewTitle, this.WOA, "");
            AndroidExtensions.V(this.TextViewStartTime, this.WOA, "");
            AndroidExtensions.V(this.TextViewEndTime, this.WOA, "");
            this.Calendar.ImageUrl = WOA.V[BIN.N(192264)];
        }

        public override void KOA(string title)
        {
            AndroidExtensions.T(TextViewTitle, title, true);
        }

        public override void OOA(string subtitle)
        {
            // The subtitle goes through ZJN.O before it is shown, while KOA shows the title
            // exactly as given.
            string text = ZJN.O(subtitle);
            AndroidExtensions.T(TextViewSubtitle, text, true);
        }

        /// <summary>
        /// The argument is ignored, so this value never changes anything on screen.
        /// </summary>
        public override void LOA(string value)
        {
        }

        /// <summary>
        /// This shows the date block and hides the time block. A null date blanks both the day and
        /// the month instead of leaving the previous entry's text in a reused cell.
        /// </summary>
        public void HHA(DateTime? date)
        {
            this.TimeSector.Visibility = ViewStates.Gone;
            this.DateSector.Visibility = ViewStates.Visible;
            if (date.HasValue)
            {
                AndroidExtensions.abb(this.TextViewDay, date.Value.ToString(BIN.N(192291)), false);
                // The month text is upper-cased after formatting. The day text is shown as
                // formatted.
                AndroidExtensions.abb(this.TextViewMonth, date.Value.ToString(BIN.N(192296)).ToUpper(), false);
            }
            else
            {
                AndroidExtensions.abb(this.TextViewDay, string.Empty, false);
                AndroidExtensions.abb(this.TextViewMonth, string.Empty, false);
            }
        }

        /// <summary>
        /// This shows the time block and hides the date block. The start time is blank when start
        /// is null, and in that case the end time is blank too, whatever end holds.
        /// </summary>
        public void HHA(DateTime? start, DateTime? end, bool showEnd)
        {
            this.TimeSector.Visibility = ViewStates.Visible;
            this.DateSector.Visibility = ViewStates.Gone;
            if (start.HasValue)
            {
                AndroidExtensions.abb(this.TextViewStartTime, HMA.Y(start.Value), false);
                // The end time appears only when all three conditions hold. For example, with
                // showEnd true, start 09:00 and end 09:00, end is blank. With start 09:00, end
                // 10:30 and showEnd false, end is still blank. With showEnd true, start 09:00 and
                // end 10:30, both times are shown.
                if (showEnd && end.HasValue && start.Value != end.Value)
                {
                    AndroidExtensions.abb(this.TextViewEndTime, HMA.Y(end.Value), false);
                }
                else
                {
                    AndroidExtensions.abb(this.TextViewEndTime, string.Empty, false);
                }
            }
            else
            {
                AndroidExtensions.abb(this.TextViewStartTime, string.Empty, false);
                AndroidExtensions.abb(this.TextViewEndTime, string.Empty, false);
            }
        }
    }
}
