/*
 * Turns event feeds from several sources into sorted CMS lists, and reads begin and end moments
 * back out of the resulting entries. ProcessResult picks a converter by the exact runtime type of
 * a fetched result. Each converter starts from ConstructCMSList and stores times under the
 * extra-field keys "Tijdstip", "einddatum" and "eindtijd". BeginDate, EndDate, IsInFuture and
 * MaxDayDifference later read those same keys. UpdateDetailViewChild builds the field layout that
 * a detail screen uses to show one of these lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.DataModels;
using MitaDex;

namespace Pelvedor
{
	static class EVHelper
	{
		/// <summary>
		/// Returns the end date of the event.
		/// </summary>
		/// <param name="item">The item to retrieve the date from</param>
		/// <param name="hasTime">[out] A boolean that indicates whether the date has a time property</param>
		/// <returns>The date</returns>
		internal static DateTime? EndDate (this CMSListContent item, out bool hasTime)
		{
			// The key must appear exactly once under a case-insensitive match; otherwise the
			// result is null and hasTime stays false. A date whose day equals DateTime.MinValue
			// counts as absent.
			DateTime? returnable = null;
			hasTime = false;

			if (item.ExtraFields.Keys.Count	(x => x != null && x.Equals ("einddatum", StringComparison.OrdinalIgnoreCase)) == 1)
			{
      			DateTime? temp = item ["einddatum"].DBDateTimeNull ();
				
				if (temp.HasValue && temp.Value.Date != DateTime.MinValue.Date) 
				{
					returnable = temp.Value;
					
					DateTime tempDate = temp.Value;

					// If "eindtijd" has a usable value, its clock time is joined to the end day.
					// For example, end day 12 and end time 22:30 give day 12 at 22:30, marked Utc.
					// Otherwise the end date is returned as stored, with hasTime false.
					if (item.ExtraFields.Keys.Contains ("eindtijd")) 
					{
						DateTime? temp2 = item ["eindtijd"].DBDateTimeNull ();

						if (temp2.HasValue && temp2.Value.Date != DateTime.MinValue.Date)
						{
							hasTime = true;
							return new DateTime (tempDate.Year, tempDate.Month, tempDate.Day, temp2.Value.Hour, temp2.Value.Minute, temp2.Value.Second, DateTimeKind.Utc);
						}
					}

					return returnable;
				}

				// When the end day is unusable, the end time is joined to the publish day instead.
				// In that case the result is the event's begin day at the end clock time.
				DateTime? temp3 = item ["eindtijd"].DBDateTimeNull ();

				if (temp3.HasValue && temp3.Value.Date != DateTime.MinValue.Date)
				{
					hasTime = true;
					DateTime tempDate = item.PublishDateTime.Value;
					returnable = new DateTime (tempDate.Year, tempDate.Month, tempDate.Day, temp3.Value.Hour, temp3.Value.Minute, temp3.Value.Second, DateTimeKind.Utc);
				}
			}

			return returnable;
		}

		/// <summary>
		/// Returns the begin date of the event.
		/// </summary>
		/// <param name="item">The item to retrieve the date from</param>
		/// <param name="hasTime">[out] A boolean that indicates whether the date has a time property</param>
		/// <returns>The date</returns>
		internal static DateTime? BeginDate (this CMSListContent item, out bool hasTime)
		{
			// The begin day is PublishDateTime; items without it, or at the MinValue day, give
			// null. "Tijdstip" only adds a clock time and never changes the day. For example,
			// publish day 5 and Tijdstip 20:00 give day 5 at 20:00, marked Utc, with hasTime true.
			DateTime? returnable = null;
			hasTime = false;

			if (item.PublishDateTime.HasValue && item.PublishDateTime.Value.Date != DateTime.MinValue.Date)
			{
				DateTime value = item.PublishDateTime.Value;
				returnable = value;

				if (item.ExtraFields.Keys.Contains ("Tijdstip")) 
				{
					DateTime? temp = item["Tijdstip"].DBDateTimeNull ();

					if (temp.HasValue && temp.Value.Date != DateTime.MinValue.Date)
					{
						hasTime = true;
						returnable = new DateTime (value.Year, value.Month, value.Day, temp.Value.Hour, temp.Value.Minute, 
							temp.Value.Second, DateTimeKind.Utc);
					}
				}
			}

			return returnable;
		}

		/// <summary>
		/// Gets the difference in days between the first item in the list and the last item
		/// </summary>
		/// <param name="list">The list to calculate it over</param>
		/// <returns>The difference in days between the first item in the list and the last item</returns>
		internal static double MaxDayDifference (IList<CMSListContent> list)
		{
			// An empty or null list gives 0, and a single item gives int.MaxValue, so one item
			// reads as spanning more days than any real list.
			if (list == null || list.Count == 0)
				return 0;

			if (list.Count == 1)
				return int.MaxValue;

			// Only the day part of each begin date is compared. An item with no begin date counts
			// as DateTime.MinValue, so it stretches the span to thousands of years. Begin days 1
			// and 11 give 10.
			var dates = list.Select (x =>
				{
					bool temp;
					var date = x.BeginDate(out temp);

					if (date.HasValue)
						return date.Value.Date;
						
					return DateTime.MinValue;
				});

			return (TimeSpan.FromTicks (dates.Max (j => j).Ticks) - TimeSpan.FromTicks (dates.Min (i => i).Ticks)).TotalDays;
		}

		internal static CMSList ProcessResult (object result, ApplicationItem item)
		{
			if (result == null)
				return null;

			var t = result.GetType();

			// Matching uses the exact runtime type, so subclasses of these types fall through to
			// null. A CMSList is passed through unchanged, and any type not listed below also
			// yields null.
			if (t.Equals (typeof (CMSList)))
				return result as CMSList;

			if (t.Equals (typeof (List<BandsInTownRootObject>)))
				return ProcessBandsInTown (result as List<BandsInTownRootObject>, item);

			if (t.Equals (typeof (FacebookModel.RootObject<FacebookModel.Event>)))
				return ProcessFacebookEvents (result as FacebookModel.RootObject<FacebookModel.Event>, item);

			if (t.Equals (typeof(LastFMResult)))
				return ProcessLastFM(result as LastFMResult, item);

			if (t.Equals (typeof (GoogleCalendarRootObject)))
				return ProcessGoogleCalendar (result as GoogleCalendarRootObject, item);
		
			return null;
		}

		static CMSList ProcessFacebookEvents (FacebookModel.RootObject<FacebookModel.Event> result, ApplicationItem item)
		{
			// A null result or null data list still yields an empty, registered list.
			CMSList returnable = ConstructCMSList (item);

			if (result != null && result.data != null)
			{
				result.data.ForEach (x =>
					{
						returnable.Add (x.ToCmsItem ());
					});
			}

			return returnable;
		}

		static CMSList ProcessBandsInTown (List<BandsInTownRootObject> result, ApplicationItem item)
		{
			CMSList returnable = ConstructCMSList (item);

			foreach (var item2 in result)
			{
				// Concerts that have no parsable date (MinValue), or that started more than six
				// months ago, are skipped.
				DateTime itemDate = item2.datetime.DBDateTime ();

				if (itemDate == DateTime.MinValue || itemDate < DateTime.Now.AddMonths (-6))
				{
					continue;
				}

				item2.title = item2.title ?? item2.name ?? string.Empty;

				// The title falls back to the name, then to an empty string. The entry's Name is
				// "city, country" of the venue, which GetTitle rebuilds the same way from the
				// stored venue.
				CMSListContent cc = new CMSListContent
				{
					Name = item2.venue?.city + ", " + item2.venue?.country,
					PublishDateTime = itemDate,
					Description = (item2.description as string) ?? string.Empty,
					Long = item2.venue?.longitude.DBDoubleNull(),
					Lat = item2.venue?.latitude.DBDoubleNull(),
				};

				// The concert moment is stored again as "Tijdstip" so that BeginDate reports a
				// time of day for it.
				cc.ExtraFields ["Tijdstip"] = itemDate.ToString ();

				// A ticket link is added only when the status is exactly "available"
				// (case-sensitive) and the concert has not begun yet.
				if (!string.IsNullOrEmpty(item2.ticket_status) && item2.ticket_status.Equals ("available") && 
					DateTime.Now <= cc.PublishDateTime)
				{
					cc.ExtraFields.Add ("Bands In Town Tix", item2.ticket_url);
				}

				if (item2.venue != null)
				{
					// The venue object itself is stored under "Venue". GetTitle and GetSubTitle
					// read it back from there.
					cc.ExtraFields.Add ("Venue", item2.venue);
					cc.ExtraFields.Add ("Concertinfo", item2.venue.name);
					cc.ExtraFields.Add ("Location", item2.formatted_location ?? item2.venue.city + ", " + item2.venue.country);
				}

				// These three flags are fixed at false for every imported concert.
				cc.ExtraFields.Add ("IsLikable", false);
				cc.ExtraFields.Add ("Comments", false);
				cc.ExtraFields.Add ("ShowAddressBar", false);

				returnable.Add (cc);
			}

			return returnable;
		}

		static CMSList ProcessLastFM (LastFMResult result, ApplicationItem appItem)
		{
			CMSList returnable = ConstructCMSList (appItem);

			result.ResultWrapper.Events.AddRange (result.ResultWrapper.Events.Where (i => !result.ResultWrapper.Events.Contains (i)));

			foreach (var item in result.ResultWrapper.Events)
			{
				// This uses the same rule as the Bands In Town import: concerts that are undated
				// or older than six months are dropped.
				DateTime itemDate = item.StartDate.DBDateTime();

				if (itemDate == DateTime.MinValue || itemDate < DateTime.Now.AddMonths (-6))
				{
                    continue;
				}

				// The description prefers the venue name, then the event description. The URL
				// prefers the event page, then the website, and falls back to an empty string.
				CMSListContent cc = new CMSListContent
				{
					Name = item.Venue?.Location.City + ", " + item.Venue?.Location.Country,
					PublishDateTime = itemDate,
					Description = item.Venue?.VenueName ?? item.Description ?? string.Empty,
					Url = item.Url ?? item.Website ?? string.Empty,
					Long = item.Venue?.Location.GeoLocation.Longitude.DBDoubleNull(),
					Lat = item.Venue?.Location.GeoLocation.Lattitude.DBDoubleNull()
				};

				cc.ExtraFields ["Tijdstip"] = itemDate.ToString ();

				if (!string.IsNullOrEmpty(item.Tickets))
				{
					cc.ExtraFields.Add ("Ticket Url", item.Tickets);
				}

				if (item.Venue != null)
				{
					cc.ExtraFields.Add ("Venue", item.Venue);
					cc.ExtraFields.Add ("Concertinfo", item.Venue.VenueName);
					cc.ExtraFields.Add ("Location", item.Venue.Location.City + ", " + item.Venue.Location.Country);
				}

				cc.ExtraFields.Add ("IsLikable", false);
				cc.ExtraFields.Add ("Comments", false);
				cc.ExtraFields.Add ("ShowAddressBar", false);

				returnable.Add (cc);
			}

			return returnable;
		}

		static CMSList ProcessGoogleCalendar (GoogleCalendarRootObject result, ApplicationItem item)
		{
			CMSList returnable = ConstructCMSList (item);

			foreach (var entry in result.items)
			{
				// PublishDateTime starts at MinValue. An entry whose start cannot be parsed
				// therefore stays there and is removed by the window check below.
				CMSListContent cc = new CMSListContent 
				{ 
					Name = entry.summary ?? string.Empty, 
					PublishDateTime = DateTime.MinValue, 
					Description = entry.description ?? string.Empty, 
					Url = entry.htmlLink ?? string.Empty
				};
				cc ["Adres"] = entry.location;

				DateTime tempDate;
				if (entry.start != null)
				{
					// An all-day start fills only PublishDateTime. A timed start also sets
					// "Tijdstip", so BeginDate then reports a time.
					if (DateTime.TryParse (entry.start.date, out tempDate)) {
						cc.PublishDateTime = tempDate;
					} else if (DateTime.TryParse (entry.start.dateTime, out tempDate)) { 
						cc.ExtraFields ["Tijdstip"] = tempDate;
						cc.PublishDateTime = tempDate;
					}
				}

				if (entry.end != null)
				{
					// Google Calendar all-day end dates are exclusive, so one day is subtracted.
					// An event over days 3 and 4 arrives with end day 5 and is stored as 4. A
					// timed end fills both end keys with the same value.
					if (DateTime.TryParse (entry.end.date, out tempDate)) {
						cc.ExtraFields ["einddatum"] = tempDate.AddDays (-1);
					} else if (DateTime.TryParse (entry.end.dateTime, out tempDate)) { 
						cc.ExtraFields ["einddatum"] = tempDate;
						cc.ExtraFields ["eindtijd"] = tempDate;
					}
				}

				// Only events from six months back to twelve months ahead are kept.
				if (cc.PublishDateTime < DateTime.Now.AddMonths (-6) || cc.PublishDateTime > DateTime.Now.AddMonths (12))
					continue;

				returnable.Add (cc);
			}

			return returnable;
		}

		static CMSList ConstructCMSList (ApplicationItem item)
		{
			// Every converted list uses this sort order: newest begin day first, then by time, end
			// date and end time. The list is also registered with the app before it is filled.
			CMSList returnable = new CMSList(item);
			returnable.SortExpression = "PublishDateTime DESC, Tijdstip DESC, EindDatum DESC, EindTijd DESC";
			AppData.MitaDex.DreamApp.AddCmsList(returnable);
			return returnable;
		}

		/// <summary>
		/// Return title form eventry
		/// </summary>
		/// <param name="item">The eventry for which to return the title form</param>
		/// <returns>The title</returns>
		internal static string GetTitle (CMSListContent item)
		{
			// Bands In Town entries get their title rebuilt from venue city and country; every
			// other entry uses its Name.
			var x = item ["Venue"];

			if (x != null && x.GetType().Equals (typeof (BandsInTownVenue)))
			{
				var y = x as BandsInTownVenue;

				return string.Format ("{0}, {1}", y.city, y.country);
			}

			return item.Name;
		}

		/// <summary>
		/// Returns subtitle form eventry
		/// </summary>
		/// <param name="item">The eventry for which to return the subtitle form</param>
		/// <returns>The subtitle</returns>
		internal static string GetSubTitle (CMSListContent item)
		{
			// For a Bands In Town venue the subtitle is the venue name. Other entries generally
			// fall back to Description.
			var x = item ["Venue"];

			if (x != null)
			{
				var t = x.GetType ();

				if (t.Equals (typeof (BandsInTownVenue)))
				{
					var y = x as BandsInTownVenue;

					return y.name;
				}

				if (t.Equals (typeof (LastFMVenueLocation)))
				{
					var y = x as LastFMArtistVenue;

					return y.VenueName;
				}
			}

			return item.Description;
		}

		internal static ApplicationItem CreateDetailViewChild (ApplicationItem parent, Type controllerType)
		{
			// The child gets the same caption as its parent.
			return parent.CreateChild (parent.Caption, controllerType);
		}

		internal static void UpdateDetailViewChild(ApplicationItem applicationItem, CMSListContent item, List<CMSListContent> data, 
			List<AMDataField> dataFields)
		{
			if (applicationItem == null)
				return;

			// The item id is recorded as the active item, and a new list is built with the same
			// sort order as ConstructCMSList.
			applicationItem.CustomProperties["ActiveItem"] = item.Id.ToString();

			CMSList datasource = new CMSList (applicationItem) { SortExpression = "PublishDateTime DESC, Tijdstip DESC, EindDatum DESC, EindTijd DESC" };

			// The "datasource" property picks the field layout. "1" copies the caller's fields.
			// "2" to "5" use fixed layouts whose names match the keys written by the converters,
			// such as "Bands In Town Tix", "Ticket Url" and "Adres". Any other value keeps the new
			// list's default fields. Each layout adds "__datebegin" at order 1000.
			if (applicationItem["datasource"] == "1")
			{
				datasource.DataFields.Clear(); 
				datasource.DataFields = dataFields.ToList();
				datasource.DataFields.Add(new AMDataField ()
				{
					Name = "__datebegin",
					Order = 1000,
					IsVisible = true
				});
			}
			else if (applicationItem["datasource"] == "2") 
			{
				datasource.DataFields.Clear();
				datasource.DataFields.Add (new AMDataField { Name = "Name", Order = 1, DataTypeId = Environment.DataTypes.String,
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Lat", Order = 5, DataTypeId = Environment.DataTypes.Latitude, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Long", Order = 6, DataTypeId = Environment.DataTypes.Longitude, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "PublishDateTime", Order = 10, IsVisible = true });
				datasource.DataFields.Add(new AMDataField ()
					{
						Name = "__datebegin",
						Order = 1000,
						IsVisible = true
					});
				datasource.DataFields.Add (new AMDataField { Name = "Concertinfo", Order = 15, DataTypeId = Environment.DataTypes.String, 
					IsVisible = true, DisplayName = L.S["Event"] });
				datasource.DataFields.Add (new AMDataField { Name = "Artist Lineup", Order = 25, DataTypeId = Environment.DataTypes.Html, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Description", Order = 45, DataTypeId = Environment.DataTypes.Html, 
					IsVisible = true, DisplayName = L.S["Description"] });
				datasource.DataFields.Add (new AMDataField { Name = "Bands In Town Tix", Order = 71, IsVisible = true,
					DisplayName = L.S["Buy tickets"], DataTypeId = Environment.DataTypes.Uri });
			}
			else if (applicationItem["datasource"] == "3") 
			{
				datasource.DataFields.Clear();
				datasource.DataFields.Add (new AMDataField { Name = "Name", Order = 1, DataTypeId = Environment.DataTypes.String,
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Concertinfo", Order = 2, IsVisible = true,
					DataTypeId = Environment.DataTypes.String, DisplayName = L.S["Event"] });
				datasource.DataFields.Add (new AMDataField { Name = "PublishDateTime", Order = 10, IsVisible = true });
				datasource.DataFields.Add(new AMDataField ()
					{
						Name = "__datebegin",
						Order = 1000,
						IsVisible = true
					});
				datasource.DataFields.Add (new AMDataField { Name = "Artist Lineup", Order = 25, 
					DataTypeId = Environment.DataTypes.String, IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Description", Order = 45, DataTypeId = Environment.DataTypes.Html, 
					IsVisible = true, DisplayName = L.S["Description"] });
				datasource.DataFields.Add (new AMDataField { Name = "Lat", Order = 50, DataTypeId = Environment.DataTypes.Latitude, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Long", Order = 51, DataTypeId = Environment.DataTypes.Longitude, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Url", Order = 60, DataTypeId = Environment.DataTypes.Uri, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Ticket Url", Order = 71, IsVisible = true, DisplayName = 
						L.S["Buy tickets"], DataTypeId = Environment.DataTypes.Uri });
			}
			else if (applicationItem["datasource"] == "4") 
			{
				datasource.DataFields.Clear();
				datasource.DataFields.Add (new AMDataField { Name = "Name", Order = 1, DataTypeId = Environment.DataTypes.String,
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Description", Order = 10, DataTypeId = Environment.DataTypes.Html, 
					IsVisible = true, DisplayName = L.S["Description"] });
				datasource.DataFields.Add (new AMDataField { Name = "PublishDateTime", Order = 20, IsVisible = true });
				datasource.DataFields.Add(new AMDataField ()
					{
						Name = "__datebegin",
						Order = 1000,
						IsVisible = true
					});
				datasource.DataFields.Add (new AMDataField { Name = "Adres", Order = 49, DataTypeId = Environment.DataTypes.String, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Lat", Order = 50, DataTypeId = Environment.DataTypes.Latitude, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Long", Order = 51, DataTypeId = Environment.DataTypes.Longitude, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Url", Order = 60, DataTypeId = Environment.DataTypes.Uri, 
					IsVisible = true });
			}
			else if (applicationItem["datasource"] == "5") 
			{
				datasource.DataFields.Clear();
				datasource.DataFields.Add (new AMDataField { Name = "Name", Order = 1, DataTypeId = Environment.DataTypes.String,
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Description", Order = 10, DataTypeId = Environment.DataTypes.Html, 
					IsVisible = true, DisplayName = L.S["Description"] });
				datasource.DataFields.Add (new AMDataField { Name = "PublishDateTime", Order = 20, IsVisible = true });
				datasource.DataFields.Add(new AMDataField ()
					{
						Name = "__datebegin",
						Order = 1000,
						IsVisible = true
					});
				datasource.DataFields.Add (new AMDataField { Name = "Adres", Order = 49, DataTypeId = Environment.DataTypes.String, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Lat", Order = 50, DataTypeId = Environment.DataTypes.Latitude, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Long", Order = 51, DataTypeId = Environment.DataTypes.Longitude, 
					IsVisible = true });
				datasource.DataFields.Add (new AMDataField { Name = "Url", Order = 60, DataTypeId = Environment.DataTypes.Uri, 
					IsVisible = true });
				// Layout "5" is the same as "4" except that it also sets this argument on the
				// item.
				applicationItem.Arguments["__DisableVisualUrl"] = true;
			}

			// Null data leaves the list empty, but it is still assigned as the item's data object.
			if (data != null)
				datasource.AddRange (data);

			applicationItem.DataObject = datasource != null ? datasource : null;
			applicationItem.Arguments["listtypeguid"] = Environment.CmsTypes.Activiteiten;
			applicationItem ["IsLikable"] = false.ToString();
		}

		internal static bool IsInFuture (CMSListContent entry)
		{
			bool hasTime;
			// The end moment decides first. With a time it is compared to the exact current
			// moment; without one, only the days are compared, so an event ending today still
			// counts. Without an end, the publish day is compared. If neither exists, the result
			// is false.
			DateTime? date = entry.EndDate(out hasTime);
			if (date.HasValue)
			{
				if (hasTime)
					return date.Value >= DateTime.Now;

				return date.Value.Date >= DateTime.Now.Date;
			}

			if (entry.PublishDateTime.HasValue)
			{
				return entry.PublishDateTime.Value.Date >= DateTime.Now.Date;
			}

			return false;
		}
	}
}
