/*
 * Plain classes mirroring a Google Calendar events listing: the root object carries calendar-level
 * fields and a list of items, each item an event with creator, organizer, start and end times,
 * attendees and reminders. Property names match the reply's keys as written, and optional flags
 * are nullable bools so an absent value stays null instead of becoming false.
 * GoogleCalendarItem.ToCmsItem turns one event into a CMSListContent, copying summary and
 * description and storing the remaining event details as string extra fields.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor.DataModels
{
    [Serializable]
	class GoogleCalendarDefaultReminder
	{
		public string method { get; set; }
		public int minutes { get; set; }
	}
	[Serializable]
	class GoogleCalendarCreator
	{
		public string email { get; set; }
		public string displayName { get; set; }
		public bool? self { get; set; }
	}
	[Serializable]
	class GoogleCalendarOrganizer
	{
		public string email { get; set; }
		public string displayName { get; set; }
		public bool? self { get; set; }
	}
	[Serializable]
	class GoogleCalendarTime
	{
		public string dateTime { get; set; }
	}
	[Serializable]
	class GoogleCalendarAttendee
	{
		public string email { get; set; }
		public string displayName { get; set; }
		public bool organizer { get; set; }
		public string responseStatus { get; set; }
		public bool? self { get; set; }
	}
	[Serializable]
	class GoogleCalendarOverride
	{
		public string method { get; set; }
		public int minutes { get; set; }
	}
	[Serializable]
	class GoogleCalendarReminders
	{
		public bool useDefault { get; set; }
		public List<GoogleCalendarOverride> overrides { get; set; }
	}
    [Serializable]
	class GoogleCalendarItem
	{
		public string kind { get; set; }
		public string etag { get; set; }
		public string id { get; set; }
		public string status { get; set; }
		public string htmlLink { get; set; }
		public string created { get; set; }
		public string updated { get; set; }
		public string summary { get; set; }
		public string description { get; set; }
        public string location { get; set; }
		public GoogleCalendarCreator creator { get; set; }
		public GoogleCalendarOrganizer organizer { get; set; }
		public GoogleCalendarTime start { get; set; }
		public GoogleCalendarTime end { get; set; }
		public string iCalUID { get; set; }
		public int sequence { get; set; }
		public List<GoogleCalendarAttendee> attendees { get; set; }
        public GoogleCalendarReminders reminders { get; set; }
		public bool? guestsCanInviteOthers { get; set; }
		public bool? privateCopy { get; set; }
		public string colorId { get; set; }
		/// <summary>
		/// Reads start, end and organizer without null checks, so an item must carry all three
		/// before it is converted.
		/// </summary>
		public CMSListContent ToCmsItem()
		{
			// PublishDateTime starts at DateTime.MinValue and is replaced only when the start text
			// parses, so a missing or unparseable start time leaves MinValue in place.
			var cmsItem = new CMSListContent
			{
				Name = this.summary,
				PublishDateTime = DateTime.MinValue,
				Description = this.description
            };
            DateTime tmp;
            if(DateTime.TryParse(this.start.dateTime, out tmp))
                cmsItem.PublishDateTime = tmp;
			// The extra fields keep the raw start and end text, so callers see the original string
			// even when the parse above failed.
			cmsItem.ExtraFields["status"] = this.status;
            cmsItem.ExtraFields["startTime"] = this.start.dateTime;
			cmsItem.ExtraFields["endTime"] = this.end.dateTime;
            // Location is the only extra field forced to empty instead of null when absent.
            cmsItem.ExtraFields["location"] = this.location ?? string.Empty;
			cmsItem.ExtraFields["organizerName"] = this.organizer.displayName;
			cmsItem.ExtraFields["organizerEmail"] = this.organizer.email;
			cmsItem.ExtraFields["iCalUID"] = this.iCalUID;
			return cmsItem;
		}
	}
	[Serializable]
	class GoogleCalendarRootObject
	{
		public string kind { get; set; }
		public string etag { get; set; }
		public string summary { get; set; }
		public string updated { get; set; }
		public string timeZone { get; set; }
		public string accessRole { get; set; }
		public List<GoogleCalendarDefaultReminder> defaultReminders { get; set; }
		public List<GoogleCalendarItem> items { get; set; }
	}
}
