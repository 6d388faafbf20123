/*
 * Binds a styled list row for an event, showing either a day-and-month block or a start-and-end
 * time block. The constructor that takes a view finds every child view by id and stores it in the
 * properties. ApplyTheme then colours and styles those views from ItemStyle, and the setters fill
 * in their text. The two SetDateTime overloads are alternatives: each one shows its own sector and
 * hides the other, so whichever is called last decides which layout the row displays.
 */
using A;
using System;

using Android.Content;
using Android.Content.Res;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using Pelvedor.StaticResources;

using static Pelvedor.AndroidExtensions;

namespace Pelvedor
{
    internal sealed class DWEventListItemViewHolder<T> : StyledViewHolder<T>
    {
        private TextView m_TextViewDay;
        private TextView m_TextViewMonth;
        private TextView m_TextViewTitle;
        private TextView m_TextViewSubtitle;
        private TextView m_TextViewDateTime;
        private DWImageView m_Calendar;
        private LinearLayout m_DateSector;
        private LinearLayout m_TimeSector;
        private TextView m_TextViewStartTime;
        private TextView m_TextViewEndTime;
        private XC m_View;
        private T m_DataObject;
        private object m_Tag;

        public DWEventListItemViewHolder(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public DWEventListItemViewHolder(Style itemStyle) : base(itemStyle) { }

        public DWEventListItemViewHolder(XC view, Style itemStyle) : base(view, itemStyle)
        {
            // Only this constructor fills the child view references that ApplyTheme and the
            // setters dereference.
            TextViewDay = view.G<TextView>(2131427513);
            TextViewMonth = view.G<TextView>(2131427514);
            TextViewTitle = view.G<TextView>(2131427518);
            TextViewSubtitle = view.G<TextView>(2131427519);
            TextViewDateTime = view.G<TextView>(2131427520);
            DateSector = view.G<LinearLayout>(2131427512);
            TimeSector = view.G<LinearLayout>(2131427515);
            TextViewStartTime = view.G<TextView>(2131427516);
            TextViewEndTime = view.G<TextView>(2131427517);
            Calendar = view.G<DWImageView>(2131427511);
        }

        public TextView TextViewDay { get => m_TextViewDay; private set => m_TextViewDay = value; }
        public TextView TextViewMonth { get => m_TextViewMonth; private set => m_TextViewMonth = value; }
        public TextView TextViewTitle { get => m_TextViewTitle; private set => m_TextViewTitle = value; }
        public TextView TextViewSubtitle { get => m_TextViewSubtitle; private set => m_TextViewSubtitle = value; }
        public TextView TextViewDateTime { get => m_TextViewDateTime; private set => m_TextViewDateTime = value; }
        internal DWImageView Calendar { get => m_Calendar; private set => m_Calendar = value; }
        internal LinearLayout DateSector { get => m_DateSector; private set => m_DateSector = value; }
        internal LinearLayout TimeSector { get => m_TimeSector; private set => m_TimeSector = value; }
        internal TextView TextViewStartTime { get => m_TextViewStartTime; private set => m_TextViewStartTime = value; }
        internal TextView TextViewEndTime { get => m_TextViewEndTime; private set => m_TextViewEndTime = value; }

        public override XC View { get => m_View; set => m_View = value; }
        public override T DataObject { get => m_DataObject; set => m_DataObject = value; }
        public override object Tag { get => m_Tag; set => m_Tag = value; }

        public override void ApplyTheme()
        {
            // The date-time line uses the subscript colour and the subtitle uses the body colour;
            // every other text view uses the title colour.
            TextViewDateTime.SetTextColor(ItemStyle.SubscriptColor);
            TextViewDay.SetTextColor(ItemStyle.TitleColor);
            TextViewMonth.SetTextColor(ItemStyle.TitleColor);
            TextViewSubtitle.SetTextColor(ItemStyle.BodyColor);
            TextViewTitle.SetTextColor(ItemStyle.TitleColor);
            TextViewStartTime.SetTextColor(ItemStyle.TitleColor);
            TextViewEndTime.SetTextColor(ItemStyle.TitleColor);
            TextViewSubtitle.Z(ItemStyle, "");
            TextViewMonth.Z(ItemStyle, "");
            TextViewDay.Z(ItemStyle, "");
            TextViewDateTime.Z(ItemStyle, "");
            TextViewTitle.Z(ItemStyle, "");
            TextViewStartTime.Z(ItemStyle, "");
            TextViewEndTime.Z(ItemStyle, "");
            // The calendar icon's image URL is read from the style's entry under the key
            // EventCalendar.
            Calendar.ImageUrl = ItemStyle.Z["EventCalendar"];
        }

        public override void SetTitle(string text)
        {
            TextView textView = TextViewTitle.Y(text, true);
        }

        public override void SetSubtitle(string text)
        {
            // The subtitle passes through HUB.R before display, while the title is set as given.
            string NuText = HUB.R(text);
            TextView textView = TextViewSubtitle.Y(NuText, true);
        }

        /// <summary>
        /// Setting a type has no effect on this row.
        /// </summary>
        public override void SetType(string text) { }

        public void SetDateTime(DateTime? date)
        {
            // Shows the date block and hides the time block. A null date blanks both labels rather
            // than leaving whatever text they held.
            TimeSector.Visibility = ViewStates.Gone;
            DateSector.Visibility = ViewStates.Visible;
            if (date != null)
            {
                // For 5 March the day label reads "05" and the month label reads "MAR". The month
                // abbreviation follows the current culture, because ToString gets no format
                // provider.
                TextView textView = TextViewDay.abc(date.Value.ToString("dd"), false);
                TextView textView1 = TextViewMonth.abc(date.Value.ToString("MMM").ToUpper(), false);
            }
            else
            {
                TextView textView = TextViewDay.abc(string.Empty, false);
                TextView textView1 = TextViewMonth.abc(string.Empty, false);
            }
        }

        public void SetDateTime(DateTime? startTime, DateTime? endTime, bool showEndtime)
        {
            TimeSector.Visibility = ViewStates.Visible;
            DateSector.Visibility = ViewStates.Gone;
            if (startTime != null)
            {
                TextView textView = TextViewStartTime.abc(WDI.X(startTime.Value), false);
                // The end time appears only when showEndtime is set, endTime has a value and it
                // differs from startTime. An event from 10:00 to 10:00 therefore shows only its
                // start.
                if (showEndtime && endTime != null && startTime.Value != endTime.Value)
                {
                    TextView textView1 = TextViewEndTime.abc(WDI.X(endTime.Value), false);
                }
                else
                {
                    TextView textView2 = TextViewEndTime.abc(string.Empty, false);
                }
            }
            else
            {
                // Without a start time both time labels are blanked, even when an end time was
                // supplied.
                TextView textView = TextViewStartTime.abc(string.Empty, false);
                TextView textView1 = TextViewEndTime.abc(string.Empty, false);
            }
        }
    }
}
