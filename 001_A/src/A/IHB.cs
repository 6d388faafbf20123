/*
 * Binds one list row to either a single day (a two-digit day over an uppercased short month) or a
 * start/end pair, and keeps references to the row's views. The constructor that takes a view looks
 * up all ten views once. CB then colours each text view, passes it to AndroidExtensions.A with the
 * style held in IE, and sets the calendar image. JE and KE update the title and subtitle, and the
 * PK overloads fill the date or time sector. The two PK overloads switch the same two sectors'
 * visibility in opposite ways, so whichever runs last decides what the row shows.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;

namespace A {
    internal sealed class IHB<T0> : CS<T0> {
        
        #region Private Members

        TextView textView__Day;
        TextView textView__Month;
        TextView textView__Title;
        TextView textView__Subtitle;
        TextView textView__DateTime;
        DWImageView dwImageView__Calendar;
        LinearLayout m__DateSector;
        LinearLayout m__TimeSector;
        TextView textView__StartTime;
        TextView textView__EndTime;

        // Start inherit.
        KT view__;
        T0 dataObject__;
        object tag__;
        // End inherit.

        #endregion

        #region Constructors

        public IHB(Style style__)
            : base(style__) {
        }

        /// <summary>
        /// Each view property is set only here, through view__.A with one numeric id per view. With
        /// the style-only constructor every one stays null, so CB and the PK overloads would throw
        /// on their first dereference.
        /// </summary>
        public IHB(KT view__, Style style__)
            : base(view__, style__) {

            this.TextViewDay = view__.A<TextView>(2131034260);
            this.TextViewMonth = view__.A<TextView>(2131034261);
            this.TextViewTitle = view__.A<TextView>(2131034265);
            this.TextViewSubtitle = view__.A<TextView>(2131034266);
            this.TextViewDateTime = view__.A<TextView>(2131034267);
            this.DateSector = view__.A<LinearLayout>(2131034259);
            this.TimeSector = view__.A<LinearLayout>(2131034262);
            this.TextViewStartTime = view__.A<TextView>(2131034263);
            this.TextViewEndTime = view__.A<TextView>(2131034264);
            this.Calendar = view__.A<DWImageView>(2131034258);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The setters are private and called only from the constructor, so these references stay
        /// fixed for the item's lifetime.
        /// </summary>
        public TextView TextViewDay {
            get {
                return this.textView__Day;
            }
            private set {
                this.textView__Day = value;
            }
        }

        public TextView TextViewMonth {
            get {
                return this.textView__Month;
            }
            private set {
                this.textView__Month = value;
            }
        }

        public TextView TextViewTitle {
            get {
                return this.textView__Title;
            }
            private set {
                this.textView__Title = value;
            }
        }

        public TextView TextViewSubtitle {
            get {
                return this.textView__Subtitle;
            }
            private set {
                this.textView__Subtitle = value;
            }
        }

        public TextView TextViewDateTime {
            get {
                return this.textView__DateTime;
            }
            private set {
                this.textView__DateTime = value;
            }
        }

        internal DWImageView Calendar {
            get {
                return this.dwImageView__Calendar;
            }
            private set {
                this.dwImageView__Calendar = value;
            }
        }

        internal LinearLayout DateSector {
            get {
                return this.m__DateSector;
            }
            private set {
                this.m__DateSector = value;
            }
        }

        internal LinearLayout TimeSector {
            get {
                return this.m__TimeSector;
            }
            private set {
                this.m__TimeSector = value;
            }
        }

        internal TextView TextViewStartTime {
            get {
                return this.textView__StartTime;
            }
            private set {
                this.textView__StartTime = value;
            }
        }

        internal TextView TextViewEndTime {
            get {
                return this.textView__EndTime;
            }
            private set {
                this.textView__EndTime = value;
            }
        }

        /// <summary>
        /// Unlike the view properties above, View, DataObject and Tag have public setters, so
        /// callers can rebind the item to another view or data object.
        /// </summary>
        public override KT View {
            get {
                return this.view__;
            }
            set {
                this.view__ = value;
            }
        }

        public override T0 DataObject {
            get {
                return this.dataObject__;
            }
            set {
                this.dataObject__ = value;
            }
        }

        public override object Tag {
            get {
                return this.tag__;
            }
            set {
                this.tag__ = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Text colours follow one rule: the date-time line takes SubscriptColor, the subtitle
        /// takes BodyColor and every other text view takes TitleColor.
        /// </summary>
        public override void CB() {

            this.TextViewDateTime.SetTextColor(this.IE.SubscriptColor);

            this.TextViewDay.SetTextColor(this.IE.TitleColor);
            this.TextViewMonth.SetTextColor(this.IE.TitleColor);

            this.TextViewSubtitle.SetTextColor(this.IE.BodyColor);

            this.TextViewTitle.SetTextColor(this.IE.TitleColor);

            this.TextViewStartTime.SetTextColor(this.IE.TitleColor);
            this.TextViewEndTime.SetTextColor(this.IE.TitleColor);

            // The colours are set first, then the same seven text views each go through
            // AndroidExtensions.A with IE and an empty string.
            AndroidExtensions.A(this.TextViewSubtitle, this.IE, "");
            AndroidExtensions.A(this.TextViewMonth, this.IE, "");
            AndroidExtensions.A(this.TextViewDay, this.IE, "");
            AndroidExtensions.A(this.TextViewDateTime, this.IE, "");
            AndroidExtensions.A(this.TextViewTitle, this.IE, "");
            AndroidExtensions.A(this.TextViewStartTime, this.IE, "");
            AndroidExtensions.A(this.TextViewEndTime, this.IE, "");

            this.Calendar.ImageUrl = this.IE.A[TYC.A(142332)];
        }

        public override void JE(string newTitle) {
            AndroidExtensions.B(this.TextViewTitle, newTitle, true);
        }

        public override void KE(string newSubtitle) {
            // The subtitle passes through ORC.B before display, while JE hands the title to
            // AndroidExtensions.B unchanged; both pass true as the last argument.
            var text = ORC.B(newSubtitle);
            AndroidExtensions.B(this.TextViewSubtitle, text, true);
        }

        /// <summary>
        /// The calendar image set from IE in CB is never replaced here, so a data item's own image
        /// URL has no effect on this row.
        /// </summary>
        public override void LE(string newImageUrl) {
            // Do nothing.
        }

        /// <summary>
        /// Shows the day form and collapses the time sector with Gone so it takes no space. For 5
        /// March the day reads "05" and the month reads the current culture's short month name in
        /// uppercase, such as "MAR"; null blanks both.
        /// </summary>
        public void PK(DateTime? date) {

            this.TimeSector.Visibility = ViewStates.Gone;
            this.DateSector.Visibility = ViewStates.Visible;

            //get the day of the month from the date
            if (date != null) {

                AndroidExtensions.iln(this.TextViewDay, date.Value.ToString("dd"), false);
                AndroidExtensions.iln(this.TextViewMonth, date.Value.ToString("MMM").ToUpper(), false);

            } else {

                AndroidExtensions.iln(this.TextViewDay, string.Empty, false);
                AndroidExtensions.iln(this.TextViewMonth, string.Empty, false);
            }
        }

        /// <summary>
        /// Shows the start/end form instead, with both times formatted by DBC.G.
        /// </summary>
        public void PK(DateTime? startDate, DateTime? endDate, bool shouldShowTime) {

            this.TimeSector.Visibility = ViewStates.Visible;
            this.DateSector.Visibility = ViewStates.Gone;

            if (startDate != null) {

                AndroidExtensions.iln(this.TextViewStartTime, DBC.G(startDate.Value), false);

                // The end time appears only when time display is requested, an end exists and it
                // differs from the start. A start of 09:00 with an end of 09:00 shows just the
                // start, and a null start blanks both lines whatever the end is.
                if (shouldShowTime && endDate != null && startDate.Value != endDate.Value) {

                    AndroidExtensions.iln(this.TextViewEndTime, DBC.G(endDate.Value), false);

                } else {

                    AndroidExtensions.iln(this.TextViewEndTime, string.Empty, false);
                }

            } else {

                AndroidExtensions.iln(this.TextViewStartTime, string.Empty, false);
                AndroidExtensions.iln(this.TextViewEndTime, string.Empty, false);
            }
        }

        #endregion
    }
}
