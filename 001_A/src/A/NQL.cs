/*
 * Holds the views of one event row and fills them for the list in LQL. The constructor taking an
 * MW finds each child view once, and the private setters keep those references fixed afterwards.
 * ApplyTheme colors and styles all seven text views from AQN and sets the calendar image. ShowDate
 * and ShowTimeRange switch between a day-and-month block and a start-and-end time block; each call
 * makes one block visible and hides the other.
 */
using Android.Runtime;
using Android.Widget;
using Pelvedor;
using System;

namespace A
{
    /// <summary>
    /// Generic over the row's data type; View, DataObject and Tag are plain stored values set by
    /// whoever binds the row.
    /// </summary>
    internal sealed class NQL<T> : A.RR<T>
    {
        TextView textViewDay;
        TextView textViewMonth;
        TextView textViewTitle;
        TextView textViewSubtitle;
        TextView textViewDateTime;
        DWImageView imageViewCalendarMonth;
        LinearLayout sectorDate;
        LinearLayout sectorTime;
        TextView textViewStartTime;
        TextView textViewEndTime;

        /// <summary>
        /// Backing fields for the overridden View, DataObject and Tag properties.
        /// </summary>
        MW view;
        T dataObject;
        object tag;

        /// <summary>
        /// This constructor and the next one look up no child views, so the view properties stay
        /// null after them.
        /// </summary>
        public NQL(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public NQL(Style itemStyle) : base(itemStyle) { }
        /// <summary>
        /// Each child is looked up by its layout resource id, so the inflated view must contain all
        /// ten.
        /// </summary>
        public NQL(MW view, Style itemStyle) : base(view, itemStyle)
        {
            this.TextViewDay = view.FindView<TextView>(2131493067); // day
            this.TextViewMonth = view.FindView<TextView>(2131493068); // month
            this.TextViewTitle = view.FindView<TextView>(2131493072); // title
            this.TextViewSubtitle = view.FindView<TextView>(2131493073); // Subtitle
            this.TextViewDateTime = view.FindView<TextView>(2131493074); //date and time
            this.DateSector = view.FindView<LinearLayout>(2131493066);
            this.TimeSector = view.FindView<LinearLayout>(2131493069);
            this.TextViewStartTime = view.FindView<TextView>(2131493070);
            this.TextViewEndTime = view.FindView<TextView>(2131493071);
            this.Calendar = view.FindView<DWImageView>(2131493065);
            
        }
        public TextView TextViewDay { get => textViewDay; private set => textViewDay = value; }
        public TextView TextViewMonth { get => textViewMonth; private set => textViewMonth = value; }
        public TextView TextViewTitle { get => textViewTitle; private set => textViewTitle = value; }
        public TextView TextViewSubtitle { get => textViewSubtitle; private set => textViewSubtitle = value; }
        public TextView TextViewDateTime { get => textViewDateTime; private set => textViewDateTime = value; }
        internal DWImageView Calendar
        {
            get => imageViewCalendarMonth;
            private set => imageViewCalendarMonth = value;
        }
        internal LinearLayout DateSector { get => sectorDate; private set => sectorDate = value; }
        internal LinearLayout TimeSector { get => sectorTime; private set => sectorTime = value; }
        internal TextView TextViewStartTime { get => textViewStartTime; private set => textViewStartTime = value; }
        internal TextView TextViewEndTime { get => textViewEndTime; private set => textViewEndTime = value; }
        public override MW View
        {
            get { return view; }
            set { view = value; }
        }
        public override T DataObject
        {
            get { return dataObject; }
            set { dataObject = value; }
        }
        public override object Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        /// <summary>
        /// Colors are applied first, then AndroidExtensions.T runs with AQN and an empty string on
        /// each text view; the calendar image URL comes from AQN.C under a fixed key.
        /// </summary>
        public override void ApplyTheme()
        {
            TextViewDateTime.SetTextColor(AQN.SubscriptColor);
            TextViewDay.SetTextColor(AQN.TitleColor);
            TextViewMonth.SetTextColor(AQN.TitleColor);
            TextViewSubtitle.SetTextColor(AQN.BodyColor);
            TextViewTitle.SetTextColor(AQN.TitleColor);
            TextViewStartTime.SetTextColor(AQN.TitleColor);
            TextViewEndTime.SetTextColor(AQN.TitleColor);
            AndroidExtensions.T(TextViewSubtitle, AQN, "");
            AndroidExtensions.T(TextViewMonth, AQN, "");
            AndroidExtensions.T(TextViewDay, AQN, "");
            AndroidExtensions.T(TextViewDateTime, AQN, "");
            AndroidExtensions.T(TextViewTitle, AQN, "");
            AndroidExtensions.T(TextViewStartTime, AQN, "");
            AndroidExtensions.T(TextViewEndTime, AQN, "");
            Calendar.ImageUrl = AQN.C[OJK.N(64888)];
        }
        public override void FQN(string title)
        { // Title
            // The title text is set as given, while NQN first passes the subtitle through DUL.N.
            TextView titleTemp = AndroidExtensions.J(TextViewTitle, title, true);
        }
        public override void NQN(string subtitle)
        {                      
            var subTitle = DUL.N(subtitle);
            TextView subtitleTemp = AndroidExtensions.J(TextViewSubtitle, subTitle, true);
        }
        public override void TQN(string ImageUrl)
        {
            
        }
        /// <summary>
        /// Hides the time block and shows the date block. With a date, the day and month are
        /// formatted from it; with null, both are cleared.
        /// </summary>
        public void ShowDate(DateTime? fromDate)
        {
            TimeSector.Visibility = Android.Views.ViewStates.Gone;
            DateSector.Visibility = Android.Views.ViewStates.Visible;

            if (fromDate != null)
            {
                TextView dayView = AndroidExtensions.ajh(TextViewDay, fromDate.Value.ToString(OJK.N(64915)), false);
                // ToUpper uses the current culture when upper-casing the month text.
                TextView monthView = AndroidExtensions.ajh(TextViewMonth, fromDate.Value.ToString(OJK.N(64920)).ToUpper(), false);
            }
            else
            {
                TextView dayView = AndroidExtensions.ajh(TextViewDay, string.Empty, false);
                TextView monthView = AndroidExtensions.ajh(TextViewMonth, string.Empty, false);
            }
        }
        /// <summary>
        /// Shows the time block instead of the date block. The start time is shown whenever
        /// fromDate has a value, but the end time only in one case.
        /// </summary>
        public void ShowTimeRange(DateTime? fromDate, DateTime? toDate,bool onlyTime)
        {
            TimeSector.Visibility = Android.Views.ViewStates.Visible;
            DateSector.Visibility = Android.Views.ViewStates.Gone;
            if (fromDate != null)
            {
                TextView startTimeView = AndroidExtensions.ajh(TextViewStartTime, NDL.R(fromDate.Value), false);

                if (onlyTime)
                {
                    if (toDate != null)
                    {
                        // Example: from 09:00 to 11:00 with onlyTime true shows 11:00 as the end.
                        // If both are 09:00, onlyTime is false or toDate is null, control falls
                        // through and the end text is cleared.
                        if (fromDate.Value != toDate.Value)
                        {
                            TextView endTimeView = AndroidExtensions.ajh(TextViewEndTime, NDL.R(toDate.Value), false);
                            // Returning here skips the clearing of the end time below.
                            return;
                        }
                    }
                }
                TextView emptyEndTimeView = AndroidExtensions.ajh(TextViewEndTime, string.Empty, false);
            }
            else
            {
                // With no start date both time texts are cleared.
                TextView startTimeView = AndroidExtensions.ajh(TextViewStartTime, string.Empty, false);
                TextView endTimeView = AndroidExtensions.ajh(TextViewEndTime, string.Empty, false);
            }
        }
    }
}
