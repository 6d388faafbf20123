/*
 * Binds an event item to a list row: the constructor that takes a view and a style pulls ten child
 * widgets out of that view by numeric id, ApplyTheme colours and fonts them from the style, and
 * HZ, MZ and the RS overloads write text into them. The two RS overloads switch between a date
 * sector (day and month) and a time sector (start and end), so whichever overload ran last decides
 * which sector is visible. The other two constructors fill no widget property, so ApplyTheme and
 * the text setters depend on the view-taking constructor having run.
 */
namespace A {
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Android.Content;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    /// <summary>
    /// Every widget property has a private setter, so outside code can read the widgets but only
    /// the view-taking constructor assigns them.
    /// </summary>
    sealed class CalendarEventView<T> : KW<T>           where T : IHL {
        TextView _TextViewDay;
        public TextView TextViewDay {
            get => _TextViewDay;
            private set => _TextViewDay = value;
        }

        TextView _TextViewMonth;
        public TextView TextViewMonth {
            get => _TextViewMonth;
            private set => _TextViewMonth = value;
        }

        TextView _TextViewTitle;
        public TextView TextViewTitle {
            get => _TextViewTitle;
            private set => _TextViewTitle = value;
        }

        TextView _TextViewSubtitle;
        public TextView TextViewSubtitle {
            get => _TextViewSubtitle;
            private set => _TextViewSubtitle = value;
        }

        TextView _TextViewDateTime;
        public TextView TextViewDateTime {
            get => _TextViewDateTime;
            private set => _TextViewDateTime = value;
        }

        Pelvedor.DWImageView _Calendar;
        internal Pelvedor.DWImageView Calendar {
            get => _Calendar;
            private set => _Calendar = value;
        }

        LinearLayout _DateSector;
        internal LinearLayout DateSector {
            get => _DateSector;
            private set => _DateSector = value;
        }

        LinearLayout _TimeSector;
        internal LinearLayout TimeSector {
            get => _TimeSector;
            private set => _TimeSector = value;
        }

        TextView _TextViewStartTime;
        internal TextView TextViewStartTime {
            get => _TextViewStartTime;
            private set => _TextViewStartTime = value;
        }

        TextView _TextViewEndTime;
        internal TextView TextViewEndTime {
            get => _TextViewEndTime;
            private set => _TextViewEndTime = value;
        }

        /// <summary>
        /// These fields back the overridden View, DataObject and Tag properties; assigning them
        /// stores the value and changes no widget.
        /// </summary>
        OA _View;
        T _DataObject;
        object _Tag;

	    /// <summary>
	    /// Used when the runtime wraps an existing Java instance; it assigns no widget, so theming
	    /// or text calls on such an instance meet null properties.
	    /// </summary>
	    public CalendarEventView(IntPtr handle, JniHandleOwnership transfer)
	        : base(handle, transfer) {
	    }

		public CalendarEventView(Pelvedor.Style style)
            : base(style) {
        }

        public CalendarEventView(OA view, Pelvedor.Style style)
            : base(view, style) {
            // Each widget comes from passing an id to view.D; ApplyTheme and the setters use the
            // results without null checks, so every lookup must succeed.
            TextViewDay = view.D<TextView>(2131427498);
            TextViewMonth = view.D<TextView>(2131427499);
            TextViewTitle = view.D<TextView>(2131427503);
            TextViewSubtitle = view.D<TextView>(2131427504);
            TextViewDateTime = view.D<TextView>(2131427505);
            DateSector = view.D<LinearLayout>(2131427497);
            TimeSector = view.D<LinearLayout>(2131427500);
            TextViewStartTime = view.D<TextView>(2131427501);
            TextViewEndTime = view.D<TextView>(2131427502);
            Calendar = view.D<Pelvedor.DWImageView>(2131427496);
        }

		public override OA View {
			get => _View;
		    set => _View = value;
		}

		public override T DataObject {
			get => _DataObject;
		    set => _DataObject = value;
		}

        public override object Tag {
            get => _Tag;
		    set => _Tag = value;
		}

		/// <summary>
		/// Date/time text takes SubscriptColor, the subtitle BodyColor and all other text
		/// TitleColor; fonts are applied after the colours, and the calendar icon's URL is read
		/// from the style by its file-name key.
		/// </summary>
		public override void ApplyTheme() {
			TextViewDateTime.SetTextColor(Style.SubscriptColor);
			TextViewDay.SetTextColor(Style.TitleColor);
			TextViewMonth.SetTextColor(Style.TitleColor);
			TextViewSubtitle.SetTextColor(Style.BodyColor);
			TextViewTitle.SetTextColor(Style.TitleColor);
			TextViewStartTime.SetTextColor(Style.TitleColor);
			TextViewEndTime.SetTextColor(Style.TitleColor);
            TextViewSubtitle.SetFonts(Style);
            TextViewMonth.SetFonts(Style);
            TextViewDay.SetFonts(Style);
            TextViewDateTime.SetFonts(Style);
            TextViewTitle.SetFonts(Style);
            TextViewStartTime.SetFonts(Style);
            TextViewEndTime.SetFonts(Style);
            Calendar.ImageUrl = Style[@"CalendarEvent.png"];
        }

		/// <summary>
		/// Writes the title through FixEmptyText with its flag set to true; unlike MZ, no HTML
		/// conversion is done first.
		/// </summary>
		public override void HZ(string title) {
			var textview = TextViewTitle.FixEmptyText(title, true);
		}

        public override void MZ(string subtitle) {
			// The subtitle is run through HtmlToString before display, so the TextView gets the
			// converted text rather than the raw string.
			var content = subtitle.HtmlToString();
			var textview = TextViewSubtitle.FixEmptyText (content, true);
		}

		/// <summary>
		/// The argument is discarded, so calling XZ on this row has no visible effect.
		/// </summary>
		public override void XZ(string from) {
		}

		/// <summary>
		/// Date-only mode hides the time sector and shows the date sector. A date of 5 March gives
		/// day "05" and, in an English culture, month "MAR" (abbreviated name upper-cased); a null
		/// date blanks both fields so a reused row keeps no earlier date.
		/// </summary>
		public void RS(DateTime? eventDateTime) {
            TimeSector.Visibility = ViewStates.Gone;
			DateSector.Visibility = ViewStates.Visible;

			if (eventDateTime.HasValue) {
				TextViewDay.FixEmptyText (eventDateTime.Value.ToString (@"dd"));
				TextViewMonth.FixEmptyText (eventDateTime.Value.ToString (@"MMM").ToUpper ());
			} else {
				TextViewDay.FixEmptyText (String.Empty);
				TextViewMonth.FixEmptyText (String.Empty);
			}
		}

		/// <summary>
		/// Time mode shows only the time sector. A null start blanks both fields, even when an end
		/// time is given.
		/// </summary>
		public void RS(DateTime? startDateTime, DateTime? endDateTime, bool shouldDisplayEndTime) {
            TimeSector.Visibility = ViewStates.Visible;
			DateSector.Visibility = ViewStates.Gone;
            if (startDateTime.HasValue) {
                TextViewStartTime.FixEmptyText (startDateTime.Value.ToTimeString());
				// The end time appears only when requested, present and unequal to the start; the
				// comparison covers date and time, so a start and an end both at 09:00 on the same
				// day leave the end field blank.
				if (shouldDisplayEndTime && endDateTime.HasValue && (startDateTime.Value != endDateTime.Value)) {
                    TextViewEndTime.FixEmptyText (endDateTime.Value.ToTimeString());
				} else {
                    TextViewEndTime.FixEmptyText (String.Empty);
				}
			} else {
                TextViewStartTime.FixEmptyText (String.Empty);
                TextViewEndTime.FixEmptyText (String.Empty);
			}
		}

	}
}
