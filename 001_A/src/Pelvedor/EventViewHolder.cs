/*
 * Holds the views of one event row and fills them: the title and subtitle as HTML text, and beside
 * them either a day-and-month badge or a start and end time. The constructor taking a BaseView and
 * a Style finds every child view by resource id, and ApplyTheme then sets their colours, fonts and
 * the calendar image from the style. SetDate and SetTime each show their own sector and hide the
 * other, so whichever was called last for a row decides which one appears.
 */
using System;

using Android.Widget;

using MitaDex;

namespace Pelvedor
{
    class EventViewHolder<TObject> : DWViewHolder<TObject>
    {

        public TextView TextViewDay { get; private set; }
        public TextView TextViewMonth { get; private set; }
        public TextView TextViewTitle { get; private set; }
        public TextView TextViewSubtitle { get; private set; }
        public TextView TextViewDateTime { get; private set; }

        internal DWImageView Calendar { get; private set; }

        internal LinearLayout DateSector { get; private set; }
        internal LinearLayout TimeSector { get; private set; }
        internal TextView TextViewStartTime { get; private set; }
        internal TextView TextViewEndTime { get; private set; }

        public override BaseView View { get; set; }
        public override TObject DataObject { get; set; }

        public override object Tag { get; set; }

        /// <summary>
        /// Neither this constructor nor the Style-only one looks up child views, so the view
        /// properties stay null and ApplyTheme, SetDate and SetTime need a holder built from a
        /// BaseView.
        /// </summary>
        public EventViewHolder (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)  : base (handle, transfer)
        {
        }

        public EventViewHolder(Style style)
            : base(style)
        {
        }

        public EventViewHolder(BaseView instance, Style style)
            : base(instance, style)
        {
            // Each lookup uses an id from the cell layout passed to the list as cellLayout.
            TextViewDay = instance.FindView<TextView>(Resource.Id.textview_day);
            TextViewMonth = instance.FindView<TextView>(Resource.Id.textview_month);
            TextViewTitle = instance.FindView<TextView>(Resource.Id.textview_title);
            TextViewSubtitle = instance.FindView<TextView>(Resource.Id.textview_subtitle);
            TextViewDateTime = instance.FindView<TextView>(Resource.Id.textview_datetime);
            DateSector = instance.FindView<LinearLayout>(Resource.Id.sector_date);
            TimeSector = instance.FindView<LinearLayout>(Resource.Id.sector_time);
            TextViewStartTime = instance.FindView<TextView>(Resource.Id.textview_starttime);
            TextViewEndTime = instance.FindView<TextView>(Resource.Id.textview_endtime);

            Calendar = instance.FindView<DWImageView>(Resource.Id.calendar);
        }

        public override void ApplyTheme()
        {
            TextViewDateTime.SetTextColor(Style.SubscriptColor);
            TextViewDay.SetTextColor(Style.TitleColor);
            TextViewMonth.SetTextColor(Style.TitleColor);
            TextViewSubtitle.SetTextColor(Style.BodyColor);
            TextViewTitle.SetTextColor(Style.TitleColor);

            TextViewStartTime.SetTextColor(Style.TitleColor);
            TextViewEndTime.SetTextColor(Style.TitleColor);
            
            TextViewSubtitle.SetFont(Style);
            TextViewMonth.SetFont(Style);
            TextViewDay.SetFont(Style);
            TextViewDateTime.SetFont(Style);
            TextViewTitle.SetFont(Style);
            TextViewStartTime.SetFont(Style);
            TextViewEndTime.SetFont(Style);

            // The calendar graphic is read from the style's image map under the CalendarImage key.
            Calendar.ImageUrl = Style.Images["CalendarImage"];
        }

        public override void SetTitle(string value)
        {
            this.TextViewTitle.SetHtmlText(value, true);
        }

        public override void SetSubTitle(string value)
        {
            // chars &newLine; (as HTML) cannot be used when calling Html.FromHtml, so replace them by chars \n (Newline)
            var newLine = CMSHelper.GetSubtitleOnNewline(value);
            this.TextViewSubtitle.SetHtmlText(newLine, true);
        }

        /// <summary>
        /// Does nothing, because the row shows no content image.
        /// </summary>
        public override void SetImage(string imageUrl) { }

        public void SetDate(DateTime? date)
        {
            // The time sector is collapsed so that only the day-and-month badge takes up space.
            this.TimeSector.Visibility = global::Android.Views.ViewStates.Gone;
            this.DateSector.Visibility = global::Android.Views.ViewStates.Visible;

            if (date.HasValue)
            {
                // For example, 5 March gives "05" and the current culture's month abbreviation in
                // upper case, such as "MAR" for English.
                TextViewDay.SetNormalText(date.Value.ToString("dd"), false);
                TextViewMonth.SetNormalText(date.Value.ToString("MMM").ToUpper(), false);
            }
            else
            {
                // With no date, both badge fields are cleared so a reused row keeps no earlier
                // date.
                TextViewDay.SetNormalText(string.Empty, false);
                TextViewMonth.SetNormalText(string.Empty, false);
            }
        }

        public void SetTime(DateTime? start, DateTime? end, bool endTimeVisible)
        {
            this.TimeSector.Visibility = global::Android.Views.ViewStates.Visible;
            this.DateSector.Visibility = global::Android.Views.ViewStates.Gone;

            if(start.HasValue)
            {
                this.TextViewStartTime.SetNormalText(start.Value.FormatTijd(), false);
                // The end time shows only when the flag is set, an end exists and it differs from
                // the start; a start and end both at 14:00 leave the end blank.
                if(endTimeVisible && end.HasValue && start.Value != end.Value)
                {
                    this.TextViewEndTime.SetNormalText(end.Value.FormatTijd(), false);
                }
                else
                {
                    this.TextViewEndTime.SetNormalText(string.Empty, false);
                }
            }
            else
            {
                // With no start, both times are cleared so a reused row keeps no earlier values.
                this.TextViewStartTime.SetNormalText(string.Empty, false);
                this.TextViewEndTime.SetNormalText(string.Empty, false);
            }
        }
    }
}
