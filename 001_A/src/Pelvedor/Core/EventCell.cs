/*
 * List cell for an event, shown in one of two layouts: a day and month block set by SetDate(date),
 * or start and end times set by SetDate(start, end, showEnd). Each setter shows its own sector and
 * hides the other, so the last call decides the layout. ApplyStyle colours every text view,
 * applies the style's font to each of them and takes the calendar icon from the style's images.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Core
{
	//List cell showing an event with its date or its start and end time
	internal sealed class EventCell<T> : Cell<T>
	{
		public EventCell(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer) { }

		public EventCell(Style style)
			: base(style) { }

		/// <summary>
		/// Only this constructor assigns the child-view properties; the setters are private, so
		/// cells built through the other constructors keep them null and cannot be styled or given
		/// dates.
		/// </summary>
		public EventCell(CellView view, Style style)
			: base(view, style)
		{
			this.TextViewDay = view.Find<TextView>(2131230905);
			this.TextViewMonth = view.Find<TextView>(2131230906);
			this.TextViewTitle = view.Find<TextView>(2131230910);
			this.TextViewSubtitle = view.Find<TextView>(2131230911);
			this.TextViewDateTime = view.Find<TextView>(2131230912);
			this.DateSector = view.Find<LinearLayout>(2131230904);
			this.TimeSector = view.Find<LinearLayout>(2131230907);
			this.TextViewStartTime = view.Find<TextView>(2131230908);
			this.TextViewEndTime = view.Find<TextView>(2131230909);
			this.Calendar = view.Find<DWImageView>(2131230903);
		}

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

		public override CellView View { get; set; }

		public override T DataObject { get; set; }

		public override object Tag { get; set; }

		public override void ApplyStyle()
		{
			this.TextViewDateTime.SetTextColor(this.CellStyle.SubscriptColor);
			this.TextViewDay.SetTextColor(this.CellStyle.TitleColor);
			this.TextViewMonth.SetTextColor(this.CellStyle.TitleColor);
			this.TextViewSubtitle.SetTextColor(this.CellStyle.BodyColor);
			this.TextViewTitle.SetTextColor(this.CellStyle.TitleColor);
			this.TextViewStartTime.SetTextColor(this.CellStyle.TitleColor);
			this.TextViewEndTime.SetTextColor(this.CellStyle.TitleColor);
			AndroidExtensions.ApplyFont(this.TextViewSubtitle, this.CellStyle, "");
			AndroidExtensions.ApplyFont(this.TextViewMonth, this.CellStyle, "");
			AndroidExtensions.ApplyFont(this.TextViewDay, this.CellStyle, "");
			AndroidExtensions.ApplyFont(this.TextViewDateTime, this.CellStyle, "");
			AndroidExtensions.ApplyFont(this.TextViewTitle, this.CellStyle, "");
			AndroidExtensions.ApplyFont(this.TextViewStartTime, this.CellStyle, "");
			AndroidExtensions.ApplyFont(this.TextViewEndTime, this.CellStyle, "");
			// The icon is picked from the style's image map under a key resolved through
			// Strings.Get.
			this.Calendar.ImageUrl = this.CellStyle.Images[Strings.Get(156293)];
		}

		public override void SetTitle(string title)
		{
			AndroidExtensions.SetFormattedText(this.TextViewTitle, title, true);
		}

		public override void SetSubtitle(string subtitle)
		{
			// Unlike the title, the subtitle passes through TextFormatter.Format before display.
			string text = TextFormatter.Format(subtitle);
			AndroidExtensions.SetFormattedText(this.TextViewSubtitle, text, true);
		}

		/// <summary>
		/// Does nothing; the only image this cell shows is the calendar icon set in ApplyStyle.
		/// </summary>
		public override void SetImage(string url)
		{
		}

		/// <summary>
		/// A null date clears both texts, so values from an earlier call do not stay on screen.
		/// </summary>
		public void SetDate(DateTime? date)
		{
			this.TimeSector.Visibility = ViewStates.Gone;
			this.DateSector.Visibility = ViewStates.Visible;
			if (date.HasValue)
			{
				AndroidExtensions.SetTextValue(this.TextViewDay, date.Value.ToString(Strings.Get(156320)), false);
				// The month text is uppercased after formatting.
				AndroidExtensions.SetTextValue(this.TextViewMonth, date.Value.ToString(Strings.Get(156325)).ToUpper(), false);
				return;
			}
			AndroidExtensions.SetTextValue(this.TextViewDay, string.Empty, false);
			AndroidExtensions.SetTextValue(this.TextViewMonth, string.Empty, false);
		}

		/// <summary>
		/// For example, a start of 9:00 and an end of 10:30 with showEnd true fill both times. An
		/// end equal to the start, a missing end or showEnd false clears the end time. A missing
		/// start clears both times, even when an end is given.
		/// </summary>
		public void SetDate(DateTime? start, DateTime? end, bool showEnd)
		{
			this.TimeSector.Visibility = ViewStates.Visible;
			this.DateSector.Visibility = ViewStates.Gone;
			if (start.HasValue)
			{
				AndroidExtensions.SetTextValue(this.TextViewStartTime, DateFormatting.FormatTime(start.Value), false);
				if (showEnd && end.HasValue && start.Value != end.Value)
				{
					AndroidExtensions.SetTextValue(this.TextViewEndTime, DateFormatting.FormatTime(end.Value), false);
					return;
				}
				AndroidExtensions.SetTextValue(this.TextViewEndTime, string.Empty, false);
				return;
			}
			AndroidExtensions.SetTextValue(this.TextViewStartTime, string.Empty, false);
			AndroidExtensions.SetTextValue(this.TextViewEndTime, string.Empty, false);
		}
	}
}
