/*
 * Helpers for event-style CMSListContent items. Converters turn Bands in Town, Facebook, Last.fm
 * and Google Calendar results into LJL lists built by CreateList. They store start times, end
 * dates and venues in ExtraFields under shared keys, which the date helpers read back to find
 * start and end times. arg uses the end to decide whether an event is still current. The
 * four-argument Q attaches a list to a GPL with a field layout chosen by the GPL's mode, and the
 * venue helpers pick texts for display.
 */
using GoogleCalendarRootObject = Pelvedor.GoogleCalendarRootObject;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;
using Pelvedor.DataModels;
using MJ = Pelvedor.Environment;

namespace A
{
	internal static class VHL
	{
		/// <summary>
		/// Returns the end of the event, and applies only when exactly one ExtraFields key matches
		/// the end-date key case-insensitively. A valid end date is returned as it is. When the
		/// time key also holds a valid value, the result is that day with the time's hour, minute
		/// and second, marked UTC: end day D with time 21:30 gives D 21:30:00 UTC and hasTime true.
		/// With no valid end date but a valid time, the time is put on the publish date. A value
		/// whose date part is DateTime.MinValue's day counts as missing.
		/// </summary>
		internal static DateTime? Q(this CMSListContent cmsitem, out bool hasTime)
		{
			DateTime? result = null;
			hasTime = false;
			// This check ignores case, while the Contains calls below do not. Two keys that differ
			// only in case make the count 2 and skip the whole lookup.
			if (cmsitem.ExtraFields.Keys.Count((string k) => k != null && k.Equals(OJK.N(62097), StringComparison.OrdinalIgnoreCase)) == 1)
			{
				DateTime? dateTime = BN.aex(cmsitem[OJK.N(62097)]);
				DateTime? dateTime2 = BN.aex(cmsitem[OJK.N(62080)]);
				if (dateTime != null && dateTime.Value.Date != DateTime.MinValue.Date)
				{
					result = new DateTime?(dateTime.Value);
					DateTime day = dateTime.Value;
					if (cmsitem.ExtraFields.Keys.Contains(OJK.N(62080)))
					{
						DateTime? time = BN.aex(cmsitem[OJK.N(62080)]);
						if (time != null && time.Value.Date != DateTime.MinValue.Date)
						{
							hasTime = true;
							return new DateTime?(new DateTime(day.Year, day.Month, day.Day, time.Value.Hour, time.Value.Minute, time.Value.Second, DateTimeKind.Utc));
						}
					}
					return result;
				}
				if (dateTime2 != null && dateTime2.Value.Date != DateTime.MinValue.Date)
				{
					hasTime = true;
					DateTime publishDate = cmsitem.PublishDateTime.Value;
					result = new DateTime?(new DateTime(publishDate.Year, publishDate.Month, publishDate.Day, dateTime2.Value.Hour, dateTime2.Value.Minute, dateTime2.Value.Second, DateTimeKind.Utc));
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the start: the publish date, or, when the start-time key the converters fill
		/// holds a valid value, the publish day combined with that time's hour, minute and second
		/// as UTC, with hasTime true. A missing publish date, or one on DateTime.MinValue's day,
		/// gives null.
		/// </summary>
		internal static DateTime? N(this CMSListContent cmsitem, out bool hasTime)
		{
			DateTime? result = null;
			hasTime = false;
			if (cmsitem.PublishDateTime != null && cmsitem.PublishDateTime.Value.Date != DateTime.MinValue.Date)
			{
				DateTime publishDate = cmsitem.PublishDateTime.Value;
				result = new DateTime?(publishDate);
				if (cmsitem.ExtraFields.Keys.Contains(OJK.N(2770)))
				{
					DateTime? time = BN.aex(cmsitem[OJK.N(2770)]);
					if (time != null && time.Value.Date != DateTime.MinValue.Date)
					{
						hasTime = true;
						result = new DateTime?(new DateTime(publishDate.Year, publishDate.Month, publishDate.Day, time.Value.Hour, time.Value.Minute, time.Value.Second, DateTimeKind.Utc));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Gives the span in whole days between the earliest and latest start day of the items,
		/// using N with the time dropped: days D, D+2 and D+5 give 5.0. Null or empty input gives 0
		/// and one item gives a fixed large value. An item without a start counts as
		/// DateTime.MinValue.
		/// </summary>
		internal static double Q(IList<CMSListContent> source)
		{
			if (source == null || source.Count == 0)
			{
				return 0.0;
			}
			if (source.Count == 1)
			{
				return 2.147483647E+09;
			}
			IEnumerable<DateTime> total = source.Select((CMSListContent x) =>
			{
				bool hasTime;
				DateTime? date = VHL.N(x, out hasTime);
				return date != null ? date.Value.Date : DateTime.MinValue;
			});
			// total is a deferred query, so Max and Min each enumerate the source and call N
			// again.
			return (TimeSpan.FromTicks(total.Max((DateTime date) => date).Ticks) - TimeSpan.FromTicks(total.Min((DateTime date) => date).Ticks)).TotalDays;
		}

		/// <summary>
		/// Dispatches on the exact runtime type, so a subclass of a listed type falls through to
		/// null. An LJL comes back unchanged.
		/// </summary>
		internal static LJL Q(object result, GPL sender)
		{
			if (result == null)
			{
				return null;
			}
			Type type = result.GetType();
			if (type.Equals(typeof(LJL)))
			{
				return result as LJL;
			}
			if (type.Equals(typeof(List<BandsInTownRootObject>)))
			{
				return VHL.FromBandsInTown(result as List<BandsInTownRootObject>, sender);
			}
			if (type.Equals(typeof(FacebookModel.RootObject<FacebookModel.Event>)))
			{
				return VHL.FromFacebook(result as FacebookModel.RootObject<FacebookModel.Event>, sender);
			}
			if (type.Equals(typeof(LastFMResult)))
			{
				return VHL.FromLastFm(result as LastFMResult, sender);
			}
			if (type.Equals(typeof(GoogleCalendarRootObject)))
			{
				return VHL.FromGoogleCalendar(result as GoogleCalendarRootObject, sender);
			}
			return null;
		}

		private static LJL FromFacebook(FacebookModel.RootObject<FacebookModel.Event> result, GPL sender)
		{
			// A null result or null data yields an empty list, not null. Each event is converted
			// by its own ToCmsItem.
			LJL placeholder = VHL.CreateList(sender);
			if (result != null)
			{
				if (result.data != null)
				{
					result.data.ForEach((FacebookModel.Event facebookEvent) => placeholder.Add(facebookEvent.ToCmsItem()));
				}
			}
			return placeholder;
		}

		private static LJL FromBandsInTown(List<BandsInTownRootObject> result, GPL sender)
		{
			LJL placeholder = VHL.CreateList(sender);
			foreach (BandsInTownRootObject bandsInTownRootObject in result)
			{
				// Entries whose parsed datetime is DateTime.MinValue, and entries older than six
				// months before now, are skipped.
				DateTime dateTime = BN.aeq(bandsInTownRootObject.datetime);
				if (dateTime != DateTime.MinValue)
				{
					if (dateTime >= DateTime.Now.AddMonths(-6))
					{
						bandsInTownRootObject.title = bandsInTownRootObject.title ?? (bandsInTownRootObject.name ?? string.Empty);
						// Name is city, separator and country. With no venue, both parts are null
						// and only the separator remains.
						CMSListContent cmslistContent = new CMSListContent
						{
							Name = bandsInTownRootObject.venue?.city + OJK.N(7348) + bandsInTownRootObject.venue?.country,
							PublishDateTime = new DateTime?(dateTime),
							Description = (bandsInTownRootObject.description as string) ?? string.Empty,
							Long = BN.aeu(bandsInTownRootObject.venue?.longitude),
							Lat = BN.aeu(bandsInTownRootObject.venue?.latitude)
						};
						// The start is kept as text under the key N reads, so the time of day can
						// be recovered later.
						cmslistContent.ExtraFields[OJK.N(2770)] = dateTime.ToString();
						if (!string.IsNullOrEmpty(bandsInTownRootObject.ticket_status))
						{
							// The ticket URL is added only for one specific status, and only while
							// the start is not yet past.
							if (bandsInTownRootObject.ticket_status.Equals(OJK.N(177356)) && cmslistContent.PublishDateTime >= DateTime.Now)
							{
								cmslistContent.ExtraFields.Add(OJK.N(177375), bandsInTownRootObject.ticket_url);
							}
						}
						if (bandsInTownRootObject.venue != null)
						{
							cmslistContent.ExtraFields.Add(OJK.N(177410), bandsInTownRootObject.venue);
							cmslistContent.ExtraFields.Add(OJK.N(177421), bandsInTownRootObject.venue.name);
							// The location prefers formatted_location and otherwise repeats the
							// city-separator-country form used for Name.
							cmslistContent.ExtraFields.Add(OJK.N(28348), bandsInTownRootObject.formatted_location ?? (bandsInTownRootObject.venue.city + OJK.N(7348) + bandsInTownRootObject.venue.country));
						}
						// Every item gets the same three flags set to false. The first uses the
						// key that the four-argument Q also sets on the GPL.
						cmslistContent.ExtraFields.Add(OJK.N(71353), false);
						cmslistContent.ExtraFields.Add(OJK.N(64927), false);
						cmslistContent.ExtraFields.Add(OJK.N(177444), false);
						placeholder.Add(cmslistContent);
					}
				}
			}
			return placeholder;
		}

		private static LJL FromLastFm(LastFMResult result, GPL sender)
		{
			LJL placeholder = VHL.CreateList(sender);
			result.ResultWrapper.Events.AddRange(from x in result.ResultWrapper.Events
												 where !result.ResultWrapper.Events.Contains(x)
												 select x);
			foreach (LastFMEventData lastFMEventData in result.ResultWrapper.Events)
			{
				// The same DateTime.MinValue skip and six-month cutoff as in the Bands in Town
				// converter.
				DateTime dateTime = BN.aeq(lastFMEventData.StartDate);
				if (dateTime != DateTime.MinValue)
				{
					if (dateTime >= DateTime.Now.AddMonths(-6))
					{
						CMSListContent cmslistContent = new CMSListContent();
						cmslistContent.Name = lastFMEventData.Venue?.Location.City + OJK.N(7348) + lastFMEventData.Venue?.Location.Country;
						cmslistContent.PublishDateTime = new DateTime?(dateTime);
						// Description takes the venue name when there is one, otherwise the event
						// description.
						cmslistContent.Description = (lastFMEventData.Venue?.VenueName ?? lastFMEventData.Description) ?? string.Empty;
						cmslistContent.Url = (lastFMEventData.Url ?? lastFMEventData.Website) ?? string.Empty;
						cmslistContent.Long = BN.aeu(lastFMEventData.Venue?.Location.GeoLocation.Longitude);
						cmslistContent.Lat = BN.aeu(lastFMEventData.Venue?.Location.GeoLocation.Lattitude);
						CMSListContent cmslistContent2 = cmslistContent;
						cmslistContent2.ExtraFields[OJK.N(2770)] = dateTime.ToString();
						if (!string.IsNullOrEmpty(lastFMEventData.Tickets))
						{
							// Last.fm tickets use a different key from the Bands in Town ticket
							// URL. The layouts in the four-argument Q list each key under its own
							// mode.
							cmslistContent2.ExtraFields.Add(OJK.N(177473), lastFMEventData.Tickets);
						}
						if (lastFMEventData.Venue != null)
						{
							cmslistContent2.ExtraFields.Add(OJK.N(177410), lastFMEventData.Venue);
							cmslistContent2.ExtraFields.Add(OJK.N(177421), lastFMEventData.Venue.VenueName);
							cmslistContent2.ExtraFields.Add(OJK.N(28348), lastFMEventData.Venue.Location.City + OJK.N(7348) + lastFMEventData.Venue.Location.Country);
						}
						cmslistContent2.ExtraFields.Add(OJK.N(71353), false);
						cmslistContent2.ExtraFields.Add(OJK.N(64927), false);
						cmslistContent2.ExtraFields.Add(OJK.N(177444), false);
						placeholder.Add(cmslistContent2);
					}
				}
			}
			return placeholder;
		}

		private static LJL FromGoogleCalendar(GoogleCalendarRootObject result, GPL sender)
		{
			LJL placeholder = VHL.CreateList(sender);
			foreach (Item item in result.items)
			{
				// PublishDateTime starts at DateTime.MinValue, so an item with no parseable start
				// is dropped by the six-month filter below.
				CMSListContent cmslistContent = new CMSListContent
				{
					Name = item.summary ?? string.Empty,
					PublishDateTime = new DateTime?(DateTime.MinValue),
					Description = item.description ?? string.Empty,
					Url = item.htmlLink ?? string.Empty
				};
				CMSListContent cmslistContent2 = cmslistContent;
				cmslistContent2[OJK.N(2743)] = item.location;
				DateTime value = default(DateTime);
				if (item.start != null)
				{
					// An all-day start date sets only the day. A timed start is also stored under
					// the start-time key, so N reports hasTime.
					if (DateTime.TryParse(item.start.date, out value))
					{
						cmslistContent2.PublishDateTime = new DateTime?(value);
					}
					else if (DateTime.TryParse(item.start.dateTime, out value))
					{
						cmslistContent2.ExtraFields[OJK.N(2770)] = value;
						cmslistContent2.PublishDateTime = new DateTime?(value);
					}
				}
				if (item.end != null)
				{
					if (DateTime.TryParse(item.end.date, out value))
					{
						// An all-day end date is stored one day earlier: an end of day 5 becomes
						// day 4. A timed end fills both end keys, so Q returns the end with its
						// time.
						cmslistContent2.ExtraFields[OJK.N(62097)] = value.AddDays(-1.0);
					}
					else if (DateTime.TryParse(item.end.dateTime, out value))
					{
						cmslistContent2.ExtraFields[OJK.N(62097)] = value;
						cmslistContent2.ExtraFields[OJK.N(62080)] = value;
					}
				}
				// Keeps items that start from six months ago up to twelve months ahead, both
				// limits included.
				if (!(cmslistContent2.PublishDateTime < DateTime.Now.AddMonths(-6)))
				{
					if (!(cmslistContent2.PublishDateTime > DateTime.Now.AddMonths(12)))
					{
						placeholder.Add(cmslistContent2);
					}
				}
			}
			return placeholder;
		}

		/// <summary>
		/// Every converter starts from this list, so all share the same sort expression and pass
		/// through UBL.MitaDex.QN.OT before any items are added.
		/// </summary>
		private static LJL CreateList(GPL sender)
		{
			LJL placeholder = new LJL(sender)
			{
				SortExpression = OJK.N(87802)
			};
			UBL.MitaDex.QN.OT(placeholder);
			return placeholder;
		}

		/// <summary>
		/// For a stored Bands in Town venue, city and country are put through a format string.
		/// Every other item returns Name.
		/// </summary>
		internal static string Q(CMSListContent obj)
		{
			object venue = obj[OJK.N(177410)];
			if (venue != null)
			{
				if (venue.GetType().Equals(typeof(BandsInTownVenue)))
				{
					BandsInTownVenue bandsInTownVenue = venue as BandsInTownVenue;
					return string.Format(OJK.N(177494), bandsInTownVenue.city, bandsInTownVenue.country);
				}
			}
			return obj.Name;
		}

		/// <summary>
		/// A stored Bands in Town venue gives its name. With no venue stored, Description is
		/// returned.
		/// </summary>
		internal static string N(CMSListContent obj)
		{
			object venue = obj[OJK.N(177410)];
			if (venue != null)
			{
				Type type = venue.GetType();
				if (type.Equals(typeof(BandsInTownVenue)))
				{
					return (venue as BandsInTownVenue).name;
				}
				if (type.Equals(typeof(LastFMVenueLocation)))
				{
					return (venue as LastFMArtistVenue).VenueName;
				}
			}
			return obj.Description;
		}

		/// <summary>
		/// Calls BT with the sender's caption, the given controller type and no extra arguments.
		/// </summary>
		internal static GPL Q(GPL sender, Type controllerType)
		{
			return sender.BT(sender.Caption, controllerType, Array.Empty<KeyValuePair<string, string>>());
		}

		/// <summary>
		/// Prepares a GPL to show an event list. It stores the item's Id, builds an LJL sorted like
		/// CreateList's and picks a field layout from the sender's mode value. It then appends the
		/// items and sets the list as DataObject. A null sender does nothing.
		/// </summary>
		internal static void Q(GPL sender, CMSListContent cmsitem, List<CMSListContent> items, List<Pelvedor.DataModel.AMDataField> fields)
		{
			if (sender == null)
			{
				return;
			}
			sender.CustomProperties[OJK.N(62139)] = cmsitem.Id.ToString();
			LJL placeholder = new LJL(sender);
			placeholder.SortExpression = OJK.N(87802);
			// Each mode matches the keys one converter writes. The first mode takes the caller's
			// fields, the next uses the Bands in Town ticket URL key, the third the Last.fm
			// tickets key, and the last two the Google Calendar location key. An unmatched mode
			// keeps PL as constructed.
			if (sender[OJK.N(42799)] == OJK.N(3026))
			{
				placeholder.PL.Clear();
				// ToList copies the caller's fields, so the field added next leaves the caller's
				// list unchanged.
				placeholder.PL = fields.ToList();
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(34020), Order = new int?(1000), IsVisible = true });
			}
			else if (sender[OJK.N(42799)] == OJK.N(15786))
			{
				placeholder.PL.Clear();
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(88753), Order = new int?(1), DataTypeId = MJ.DataTypes.String, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(94821), Order = new int?(5), DataTypeId = MJ.DataTypes.Latitude, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(94812), Order = new int?(6), DataTypeId = MJ.DataTypes.Longitude, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(177511), Order = new int?(10), IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(34020), Order = new int?(1000), IsVisible = true });
				// Order values do not follow the order in which fields are added: 1000 is added
				// before 15 and 25.
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(177421), Order = new int?(15), DataTypeId = MJ.DataTypes.String, IsVisible = true, DisplayName = AK.J[OJK.N(177542)] });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(177553), Order = new int?(25), DataTypeId = MJ.DataTypes.Html, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(95162), Order = new int?(45), DataTypeId = MJ.DataTypes.Html, IsVisible = true, DisplayName = AK.J[OJK.N(95162)] });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(177375), Order = new int?(71), IsVisible = true, DisplayName = AK.J[OJK.N(177580)], DataTypeId = MJ.DataTypes.Uri });
			}
			else if (sender[OJK.N(42799)] == OJK.N(71183))
			{
				placeholder.PL.Clear();
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(88753), Order = new int?(1), DataTypeId = MJ.DataTypes.String, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(177421), Order = new int?(2), IsVisible = true, DataTypeId = MJ.DataTypes.String, DisplayName = AK.J[OJK.N(177542)] });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(177511), Order = new int?(10), IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(34020), Order = new int?(1000), IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(177553), Order = new int?(25), DataTypeId = MJ.DataTypes.String, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(95162), Order = new int?(45), DataTypeId = MJ.DataTypes.Html, IsVisible = true, DisplayName = AK.J[OJK.N(95162)] });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(94821), Order = new int?(50), DataTypeId = MJ.DataTypes.Latitude, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(94812), Order = new int?(51), DataTypeId = MJ.DataTypes.Longitude, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(120425), Order = new int?(60), DataTypeId = MJ.DataTypes.Uri, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(177473), Order = new int?(71), IsVisible = true, DisplayName = AK.J[OJK.N(177580)], DataTypeId = MJ.DataTypes.Uri });
			}
			else if (sender[OJK.N(42799)] == OJK.N(71186))
			{
				placeholder.PL.Clear();
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(88753), Order = new int?(1), DataTypeId = MJ.DataTypes.String, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(95162), Order = new int?(10), DataTypeId = MJ.DataTypes.Html, IsVisible = true, DisplayName = AK.J[OJK.N(95162)] });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(177511), Order = new int?(20), IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(34020), Order = new int?(1000), IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(2743), Order = new int?(49), DataTypeId = MJ.DataTypes.String, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(94821), Order = new int?(50), DataTypeId = MJ.DataTypes.Latitude, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(94812), Order = new int?(51), DataTypeId = MJ.DataTypes.Longitude, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(120425), Order = new int?(60), DataTypeId = MJ.DataTypes.Uri, IsVisible = true });
			}
			else if (sender[OJK.N(42799)] == OJK.N(17722))
			{
				placeholder.PL.Clear();
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(88753), Order = new int?(1), DataTypeId = MJ.DataTypes.String, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(95162), Order = new int?(10), DataTypeId = MJ.DataTypes.Html, IsVisible = true, DisplayName = AK.J[OJK.N(95162)] });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(177511), Order = new int?(20), IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(34020), Order = new int?(1000), IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(2743), Order = new int?(49), DataTypeId = MJ.DataTypes.String, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(94821), Order = new int?(50), DataTypeId = MJ.DataTypes.Latitude, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(94812), Order = new int?(51), DataTypeId = MJ.DataTypes.Longitude, IsVisible = true });
				placeholder.PL.Add(new Pelvedor.DataModel.AMDataField { Name = OJK.N(120425), Order = new int?(60), DataTypeId = MJ.DataTypes.Uri, IsVisible = true });
				// This layout matches the previous one field for field; the only difference is
				// that this argument is set to true.
				sender.Arguments[OJK.N(34064)] = true;
			}
			if (items != null)
			{
				// Items are added after the layout is set; a null list leaves the placeholder
				// empty.
				placeholder.AddRange(items);
			}
			sender.DataObject = placeholder;
			sender.Arguments[OJK.N(61616)] = MJ.CmsTypes.Activiteiten;
			// Stored as the text "False", under the same key that every converted item carries as
			// false.
			sender[OJK.N(71353)] = false.ToString();
		}

		/// <summary>
		/// An item counts as current when its end, from Q, is not yet past. With a time, the full
		/// moment is compared with now; otherwise only the day is compared, so an event ending
		/// today stays current all day. Without an end, the publish day is compared, and with
		/// neither the result is false.
		/// </summary>
		internal static bool arg(CMSListContent cmsitem)
		{
			bool hasTime;
			DateTime? dateTime = VHL.Q(cmsitem, out hasTime);
			if (dateTime != null)
			{
				if (hasTime)
				{
					return dateTime.Value >= DateTime.Now;
				}
				return dateTime.Value.Date >= DateTime.Now.Date;
			}
			if (cmsitem.PublishDateTime != null)
			{
				return cmsitem.PublishDateTime.Value.Date >= DateTime.Now.Date;
			}
			return false;
		}
	}
}
