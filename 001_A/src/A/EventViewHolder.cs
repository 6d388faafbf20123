/*
 * Binds one event row to its child views. The view-taking constructor looks them all up once;
 * ApplyTheme then colours and styles each of the seven text views from KAT and sets the calendar
 * image. ShowDate and ShowTime each make one of two blocks visible and hide the other, so a row
 * shows either a day and month or a start and end time, never both. Missing values blank the
 * matching text.
 */
namespace A {
	using Android.Widget;
	using Pelvedor;
	using System;

	sealed class EventViewHolder<T> : ML<T> {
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
		private VO view;
		private T dataObject;
		private object tag;
		public EventViewHolder(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
		public EventViewHolder(Style style) : base(style) { }
		/// <summary>
		/// Only this constructor fills the child views. The other two leave them null, so
		/// ApplyTheme and the Show methods need an instance built here. The properties have private
		/// setters, so nothing outside can replace them.
		/// </summary>
		public EventViewHolder(VO view, Style style) : base(view, style) {
			TextViewDay = view.FindView<TextView>(2131427513);
			TextViewMonth = view.FindView<TextView>(2131427514);
			TextViewTitle = view.FindView<TextView>(2131427518);
			TextViewSubtitle = view.FindView<TextView>(2131427519);
			TextViewDateTime = view.FindView<TextView>(2131427520);
			DateSector = view.FindView<LinearLayout>(2131427512);
			TimeSector = view.FindView<LinearLayout>(2131427515);
			TextViewStartTime = view.FindView<TextView>(2131427516);
			TextViewEndTime = view.FindView<TextView>(2131427517);
			Calendar = view.FindView<DWImageView>(2131427511);
		}
		public TextView TextViewDay { get => textViewDay; private set => textViewDay = value; }
		public TextView TextViewMonth { get => textViewMonth; private set => textViewMonth = value; }
		public TextView TextViewTitle { get => textViewTitle; private set => textViewTitle = value; }
		public TextView TextViewSubtitle { get => textViewSubtitle; private set => textViewSubtitle = value; }
		public TextView TextViewDateTime { get => textViewDateTime; private set => textViewDateTime = value; }
		internal DWImageView Calendar { get => calendar; private set => calendar = value; }
		internal LinearLayout DateSector { get => dateSector; private set => dateSector = value; }
		internal LinearLayout TimeSector { get => timeSector; private set => timeSector = value; }
		internal TextView TextViewStartTime { get => textViewStartTime; private set => textViewStartTime = value; }
		internal TextView TextViewEndTime { get => textViewEndTime; private set => textViewEndTime = value; }
		public override VO View { get => view; set => view = value; }
		public override T DataObject { get => dataObject; set => dataObject = value; }
		public override object Tag { get => tag; set => tag = value; }
		/// <summary>
		/// The colours are set before H is applied to each text view. The calendar image URL is
		/// read from KAT.H.
		/// </summary>
		public override void ApplyTheme() {
			TextViewDateTime.SetTextColor(KAT.SubscriptColor);
			TextViewDay.SetTextColor(KAT.TitleColor);
			TextViewMonth.SetTextColor(KAT.TitleColor);
			TextViewSubtitle.SetTextColor(KAT.BodyColor);
			TextViewTitle.SetTextColor(KAT.TitleColor);
			TextViewStartTime.SetTextColor(KAT.TitleColor);
			TextViewEndTime.SetTextColor(KAT.TitleColor);
			TextViewSubtitle.H(KAT, "");
			TextViewMonth.H(KAT, "");
			TextViewDay.H(KAT, "");
			TextViewDateTime.H(KAT, "");
			TextViewTitle.H(KAT, "");
			TextViewStartTime.H(KAT, "");
			TextViewEndTime.H(KAT, "");
			Calendar.ImageUrl = KAT.H[BWU.J(192543)];
		}
		public override void MAT(string title) {
			TextViewTitle.N(title, true);
		}
		/// <summary>
		/// The subtitle passes through YJU.U before display, while MAT shows the title as given.
		/// </summary>
		public override void QAT(string subtitle) {
			var text = YJU.U(subtitle);
			TextViewSubtitle.N(text, true);
		}
		public override void XAT(string date) {
		}
		/// <summary>
		/// The time block is hidden first, so a row that last showed times switches cleanly to the
		/// date layout. A null date blanks both day and month.
		/// </summary>
		public void ShowDate(DateTime? date) {
			TimeSector.Visibility = Android.Views.ViewStates.Gone;
			DateSector.Visibility = Android.Views.ViewStates.Visible;
			if (date != null) {
				TextViewDay.abh(date.Value.ToString(BWU.J(192570)), false);
				// Only the month text is uppercased; the day text is shown as formatted.
				TextViewMonth.abh(date.Value.ToString(BWU.J(192575)).ToUpper(), false);
			} else {
				TextViewDay.abh(string.Empty, false);
				TextViewMonth.abh(string.Empty, false);
			}
		}
		/// <summary>
		/// The end time is shown only when hasEndTime is true, end is non-null and end differs from
		/// start. For example, 10:00 to 10:00 shows only 10:00, while 10:00 to 12:00 shows both. A
		/// null start blanks both texts, whatever end holds.
		/// </summary>
		public void ShowTime(DateTime? start, DateTime? end, bool hasEndTime) {
			TimeSector.Visibility = Android.Views.ViewStates.Visible;
			DateSector.Visibility = Android.Views.ViewStates.Gone;
			if (start != null) {
				TextViewStartTime.abh(DataExtensions.FormatTijd(start.Value), false);
				if (hasEndTime) {
					if (end != null) {
						if (start.Value != end.Value) TextViewEndTime.abh(DataExtensions.FormatTijd(end.Value), false);
						else TextViewEndTime.abh(string.Empty, false);
					} else TextViewEndTime.abh(string.Empty, false);
				} else TextViewEndTime.abh(string.Empty, false);
			} else {
				TextViewStartTime.abh(string.Empty, false);
				TextViewEndTime.abh(string.Empty, false);
			}
		}
	}
}
