/*
 * Turns event feeds of several shapes into CJT collections of CMSListContent items, and reads
 * dates and venue text back out of those items. The object-taking C checks the exact runtime type
 * of the data and sends it to one converter per feed shape. Each converter starts from the same
 * CJT factory and drops items outside a time window. Each stores start time, end date and end time
 * in ExtraFields under fixed BWU.J keys. The extension readers C and D rebuild end and start
 * moments from those same keys, and avz, GetStartDate and the day-span calculation rely on them.
 * The four-argument C picks a field layout from a node setting and attaches the filled collection
 * to that node.
 */
using GoogleCalendarRootObject = Pelvedor.GoogleCalendarRootObject;
using Pelvedor;
using Pelvedor.DataModels;
using FacebookModel;
using MRT.MitaDex;
using System;
using System.Collections.Generic;
using System.Linq;
using JD = Pelvedor.Environment;
using MitaDex;

namespace A
{
    /// <summary>
    /// Stateless helpers; every member reads or writes only its arguments, so the writers
    /// (converters) and readers (C, D, avz) agree only through the shared ExtraFields keys.
    /// </summary>
    static class IUU
    {
        /// <summary>
        /// Returns an item's end moment from the end-date key BWU.J(174072) and the end-time key
        /// BWU.J(174055). The date comes from the end-date key and the clock time from the end-time
        /// key, in local kind, with hasTime set true. For example, a timed calendar event ending at
        /// 22:15 on the 9th stores that value under both keys and yields 22:15 on the 9th.
        /// </summary>
        internal static DateTime? C(
            this CMSListContent content,
            out bool hasTime)
        {
            var nullable = (DateTime?)null;
            hasTime = false;
            // Exactly one key must match the end-date key case-insensitively; with zero or several
            // matches the method returns null and hasTime stays false.
            if (content.ExtraFields.Keys.Count(IsEndDateKey) == 1)
            {
                var nullable1 = Global.DBDateTimeNull(content[BWU.J(174072)]);
                var nullable2 = Global.DBDateTimeNull(content[BWU.J(174055)]);
                // A missing end date, or one whose date is DateTime.MinValue's date, falls through
                // to the time-only branch below.
                if (nullable1.HasValue && nullable1.Value.Date != DateTime.MinValue.Date)
                {
                    nullable = (DateTime?)nullable1.Value;
                    DateTime? value = null;
                    if (content.ExtraFields.Keys.Contains(BWU.J(174055)))
                    {
                        value = Global.DBDateTimeNull(content[BWU.J(174055)]);
                        if (value.HasValue)
                        {
                            DateTime date = value.Value.Date;
                            DateTime minValue = DateTime.MinValue;
                            if (date != minValue.Date)
                            {
                                hasTime = true;
                                return (DateTime?)new DateTime(nullable.Value.Year, nullable.Value.Month, nullable.Value.Day, value.Value.Hour, value.Value.Minute, value.Value.Second, DateTimeKind.Local);
                            }
                        }
                    }
                    // An end date with no usable end time is returned as read, with hasTime left
                    // false.
                    return nullable;
                }
                // With no end date but a usable end time, the time is placed on the start day from
                // PublishDateTime. PublishDateTime must have a value here, because .Value on an
                // empty nullable throws.
                if (nullable2.HasValue && nullable2.Value.Date != DateTime.MinValue.Date)
                {
                    hasTime = true;
                    DateTime value1 = content.PublishDateTime.Value;
                    nullable = (DateTime?)new DateTime(value1.Year, value1.Month, value1.Day, nullable2.Value.Hour, nullable2.Value.Minute, nullable2.Value.Second, DateTimeKind.Local);
                }
            }
            return nullable;
        }

        /// <summary>
        /// Returns an item's start moment. The day comes from PublishDateTime; when the key
        /// BWU.J(465377) holds a usable value, only its clock time is taken and its date is ignored
        /// apart from the MinValue check. For example, a publish date of the 5th and a stored value
        /// of 20:30 on any real day give 20:30 on the 5th, with hasTime true.
        /// </summary>
        internal static DateTime? D(
            this CMSListContent content,
            out bool hasTime)
        {
            var nullable = (DateTime?)null;
            hasTime = false;
            // A null PublishDateTime, or one on DateTime.MinValue's date, yields null.
            if (content.PublishDateTime.HasValue && content.PublishDateTime.Value.Date != DateTime.MinValue.Date)
            {
                DateTime value = content.PublishDateTime.Value;
                nullable = (DateTime?)value;
                if (content.ExtraFields.Keys.Contains(BWU.J(465377)))
                {
                    DateTime? nullable1 = Global.DBDateTimeNull(content[BWU.J(465377)]);
                    if (nullable1.HasValue)
                    {
                        DateTime date = nullable1.Value.Date;
                        DateTime minValue = DateTime.MinValue;
                        if (date != minValue.Date)
                        {
                            hasTime = true;
                            return (DateTime?)new DateTime(value.Year, value.Month, value.Day, nullable1.Value.Hour, nullable1.Value.Minute, nullable1.Value.Second, DateTimeKind.Local);
                        }
                    }
                }
            }
            return nullable;
        }

        /// <summary>
        /// Returns how many days separate the earliest and latest start day among the items. For
        /// example, starts on the 1st and the 11th give 10. Null or empty input gives 0, and a
        /// single item gives int.MaxValue.
        /// </summary>
        internal static double C(
            IList<CMSListContent> items)
        {
            if (items == null || items.Count == 0)
            {
                return 0;
            }
            if (items.Count == 1)
            {
                return 2147483647;
            }
            // GetStartDate truncates to the day, so the span is always a whole number of days. An
            // item with no start counts as DateTime.MinValue, which makes the span very large. The
            // query is lazy, so Max and Min each enumerate the items.
            var dateTimes = items.Select(GetStartDate);
            return (dateTimes.Max() - dateTimes.Min()).TotalDays;
        }

        /// <summary>
        /// Converts feed data to a CJT. Null gives null, and a CJT passes through unchanged.
        /// </summary>
        internal static CJT C(
            object data,
            XGT node)
        {
            if (data == null)
            {
                return null;
            }
            Type type = data.GetType();
            // Matching uses exact type equality, so a subclass of any listed type falls through
            // and returns null.
            if (type.Equals(typeof(CJT)))
            {
                return data as CJT;
            }
            if (type.Equals(typeof(List<BandsInTownRootObject>)))
            {
                return IUU.C(data as List<BandsInTownRootObject>, node);
            }
            if (type.Equals(typeof(RootObject<Event>)))
            {
                return IUU.C(data as RootObject<Event>, node);
            }
            if (type.Equals(typeof(LastFMResult)))
            {
                return IUU.C(data as LastFMResult, node);
            }
            if (type.Equals(typeof(GoogleCalendarRootObject)))
            {
                return IUU.C(data as GoogleCalendarRootObject, node);
            }
            return null;
        }

        private static CJT C(
            RootObject<Event> root,
            XGT node)
        {
            // A null root or null data list gives an empty collection that has still passed
            // through the factory.
            var bWT = IUU.C(node);
            root?.data?.ForEach(item => bWT.Add(item.ToCmsItem()));
            return bWT;
        }

        /// <summary>
        /// Converts concert listings, keeping events dated no more than six months back and
        /// dropping those whose date could not be parsed (Global.DBDateTime gives DateTime.MinValue).
        /// </summary>
        private static CJT C(
            List<BandsInTownRootObject> events,
            XGT node)
        {
            BandsInTownRootObject bandsInTownRootObject;
            DateTime dateTime;
            CMSListContent cMSListContent;
            CJT bWT = IUU.C(node);
            List<BandsInTownRootObject>.Enumerator enumerator = events.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    bandsInTownRootObject = enumerator.Current;
                    // An unparsable date comes back as DateTime.MinValue and is skipped by the
                    // next test.
                    dateTime = Global.DBDateTime(bandsInTownRootObject.datetime);
                    if (!(dateTime == DateTime.MinValue))
                    {

                        // Events older than six months before now are dropped. For example, if now
                        // is mid-July, an event from early January is dropped and one from late
                        // January is kept.
                        if (!(dateTime < DateTime.Now.AddMonths(-6)))
                        {
                            // The title falls back to name, then to an empty string, before the
                            // item is built.
                            bandsInTownRootObject.title = bandsInTownRootObject.title ?? bandsInTownRootObject.name ?? String.Empty;
                            CMSListContent cMSListContent1 = new CMSListContent
                            {
                                Name = bandsInTownRootObject.venue?.city + BWU.J(97861) + bandsInTownRootObject.venue?.country,
                                PublishDateTime = new DateTime?(dateTime),
                                Description = (bandsInTownRootObject.description as String) ?? String.Empty,
                                Long = Global.DBDoubleNull(bandsInTownRootObject.venue?.longitude),
                                Lat = Global.DBDoubleNull(bandsInTownRootObject.venue?.latitude)
                            };
                            cMSListContent = cMSListContent1;
                            // The start is written as text under the start-time key, so D later
                            // returns this date with its time and hasTime true.
                            cMSListContent.ExtraFields[BWU.J(465377)] = dateTime.ToString();
                            if (!String.IsNullOrEmpty(bandsInTownRootObject.ticket_status))
                            {
                                // The ticket URL is stored only when ticket_status equals
                                // BWU.J(563933) and the event has not yet started.
                                if (bandsInTownRootObject.ticket_status.Equals(BWU.J(563933)) && cMSListContent.PublishDateTime >= DateTime.Now)
                                {
                                    cMSListContent.ExtraFields.Add(BWU.J(563952), bandsInTownRootObject.ticket_url);
                                }
                            }
                            if (bandsInTownRootObject.venue != null)
                            {
                                // The venue object is stored itself so that the content readers
                                // below can recognise it by type. Its name under BWU.J(563998)
                                // matches a field in the layout chosen for BWU.J(83828).
                                cMSListContent.ExtraFields.Add(BWU.J(563987), bandsInTownRootObject.venue);
                                cMSListContent.ExtraFields.Add(BWU.J(563998), bandsInTownRootObject.venue.name);
                                // formatted_location is preferred; otherwise city and country are
                                // joined with the same separator used for Name.
                                cMSListContent.ExtraFields.Add(BWU.J(114605), bandsInTownRootObject.formatted_location ?? bandsInTownRootObject.venue.city + BWU.J(97861) + bandsInTownRootObject.venue.country);
                            }
                            // Three flags are set false on every converted concert item; the
                            // node-level writer also sets BWU.J(207757) to false on the node.
                            cMSListContent.ExtraFields.Add(BWU.J(207757), false);
                            cMSListContent.ExtraFields.Add(BWU.J(192642), false);
                            cMSListContent.ExtraFields.Add(BWU.J(564021), false);
                            bWT.Add(cMSListContent);
                        }
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            return bWT;
        }

        private static CJT C(
            LastFMResult result,
            XGT node)
        {
            LastFMEventData lastFMEventDatum;
            DateTime dateTime;
            CMSListContent cMSListContent;
            CJT bWT1 = IUU.C(node);
            result.ResultWrapper.Events.AddRange(
                from t in result.ResultWrapper.Events
                where !result.ResultWrapper.Events.Contains(t)
                select t);
            List<LastFMEventData>.Enumerator enumerator = result.ResultWrapper.Events.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    lastFMEventDatum = enumerator.Current;
                    // Same date rule as the concert converter: unparsable dates give
                    // DateTime.MinValue and are skipped, and starts more than six months back are
                    // dropped.
                    dateTime = Global.DBDateTime(lastFMEventDatum.StartDate);
                    if (!(dateTime == DateTime.MinValue))
                    {

                        if (!(dateTime < DateTime.Now.AddMonths(-6)))
                        {
                            CMSListContent cMSListContent1 = new CMSListContent
                            {
                                Name = lastFMEventDatum.Venue?.Location.City + BWU.J(97861) + lastFMEventDatum.Venue?.Location.Country ?? String.Empty,
                                PublishDateTime = new DateTime?(dateTime),
                                Description = lastFMEventDatum.Venue?.VenueName ?? lastFMEventDatum.Description ?? String.Empty,
                                Url = lastFMEventDatum.Url ?? lastFMEventDatum.Website ?? String.Empty,
                                Long = Global.DBDoubleNull(lastFMEventDatum.Venue?.Location.GeoLocation.Longitude),
                                Lat = Global.DBDoubleNull(lastFMEventDatum.Venue?.Location.GeoLocation.Lattitude)
                            };
                            cMSListContent = cMSListContent1;
                            // The start is written as text under the start-time key, which D reads
                            // back for the time of day.
                            cMSListContent.ExtraFields[BWU.J(465377)] = dateTime.ToString();
                            if (!String.IsNullOrEmpty(lastFMEventDatum.Tickets))
                            {
                                // The tickets value goes under BWU.J(564050), which the layout for
                                // BWU.J(145808) lists as a Uri field.
                                cMSListContent.ExtraFields.Add(BWU.J(564050), lastFMEventDatum.Tickets);
                            }
                            if (lastFMEventDatum.Venue != null)
                            {
                                cMSListContent.ExtraFields.Add(BWU.J(563987), lastFMEventDatum.Venue);
                                cMSListContent.ExtraFields.Add(BWU.J(563998), lastFMEventDatum.Venue.VenueName);
                                // Location here is always built from city and country, as there is
                                // no formatted-location fallback.
                                cMSListContent.ExtraFields.Add(BWU.J(114605), lastFMEventDatum.Venue.Location.City + BWU.J(97861) + lastFMEventDatum.Venue.Location.Country);
                            }
                            // The same three false flags as the concert converter.
                            cMSListContent.ExtraFields.Add(BWU.J(207757), false);
                            cMSListContent.ExtraFields.Add(BWU.J(192642), false);
                            cMSListContent.ExtraFields.Add(BWU.J(564021), false);
                            bWT1.Add(cMSListContent);
                        }
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            return bWT1;
        }

        private static CJT C(
            GoogleCalendarRootObject calendar,
            XGT node)
        {
            CJT bWT = IUU.C(node);
            Item item;
            DateTime dateTime;
            CMSListContent cMSListContent1;
            List<Item>.Enumerator enumerator = calendar.items.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    item = enumerator.Current;
                    // PublishDateTime starts at DateTime.MinValue, so an event whose start cannot
                    // be parsed is rejected by the window test below.
                    CMSListContent cMSListContent2 = new CMSListContent
                    {
                        Name = (item.summary ?? String.Empty),
                        PublishDateTime = new DateTime?(DateTime.MinValue),
                        Description = item.description ?? String.Empty,
                        Url = item.htmlLink ?? String.Empty
                    };
                    cMSListContent1 = cMSListContent2;
                    // The calendar location goes under BWU.J(125353), which the layouts for
                    // BWU.J(207441) and BWU.J(85782) list.
                    cMSListContent1[BWU.J(125353)] = item.location;
                    if (item.start != null)
                    {
                        // A date-only start is tried first and writes no start-time key, so D
                        // reports hasTime false for all-day events.
                        if (DateTime.TryParse(item.start.date, out dateTime))
                        {
                            cMSListContent1.PublishDateTime = new DateTime?(dateTime);
                        }
                        else if (DateTime.TryParse(item.start.dateTime, out dateTime))
                        {
                            // A timed start stores the DateTime itself, not text, under the
                            // start-time key, and D reads it back through Global.DBDateTimeNull.
                            cMSListContent1.ExtraFields[BWU.J(465377)] = dateTime;
                            cMSListContent1.PublishDateTime = new DateTime?(dateTime);
                        }
                    }
                    if (item.end != null)
                    {
                        if (DateTime.TryParse(item.end.date, out dateTime))
                        {
                            // A date-only end is moved back one day, so an end date of the 10th
                            // becomes the 9th. Only the end-date key is set, so C later reports
                            // hasTime false.
                            cMSListContent1.ExtraFields[BWU.J(174072)] = dateTime.AddDays(-1);
                        }
                        else if (DateTime.TryParse(item.end.dateTime, out dateTime))
                        {
                            // A timed end fills both the end-date and end-time keys with the same
                            // value, so C returns it with its time.
                            cMSListContent1.ExtraFields[BWU.J(174072)] = dateTime;
                            cMSListContent1.ExtraFields[BWU.J(174055)] = dateTime;
                        }
                    }
                    // Keeps an item only if its start falls between six months before now and
                    // twelve months after now, both bounds inclusive. DateTime.MinValue is always
                    // below the lower bound.
                    if (!(cMSListContent1.PublishDateTime < DateTime.Now.AddMonths(-6)) && !(cMSListContent1.PublishDateTime > DateTime.Now.AddMonths(12)))
                    {
                        bWT.Add(cMSListContent1);
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            return bWT;
        }

        /// <summary>
        /// The shared factory for every converter: a new CJT for the node with sort expression
        /// BWU.J(232509), passed to UT.DP before any item is added.
        /// </summary>
        private static CJT C(
            XGT node)
        {
            CJT bWT = new CJT(node)
            {
                SortExpression = BWU.J(232509)
            };
            UT.DP(bWT);
            return bWT;
        }

        /// <summary>
        /// Returns the venue's city and country, formatted through BWU.J(564071), for items
        /// carrying a BandsInTownVenue; any other item returns its Name.
        /// </summary>
        internal static String C(
            CMSListContent content)
        {
            // The venue object is the one the converters stored under BWU.J(563987).
            object item = content[BWU.J(563987)];
            if (item != null)
            {
                Type type = item.GetType();
                if (type.Equals(typeof(BandsInTownVenue)))
                {
                    BandsInTownVenue bandsInTownVenue = item as BandsInTownVenue;
                    return String.Format(BWU.J(564071), bandsInTownVenue.city, bandsInTownVenue.country);
                }
            }
            return content.Name;
        }

        /// <summary>
        /// Returns the venue name for items carrying a BandsInTownVenue, and otherwise falls back
        /// to the item's Description.
        /// </summary>
        internal static String D(
            CMSListContent content)
        {
            object item = content[BWU.J(563987)];
            if (item != null)
            {
                Type type = item.GetType();
                if (type.Equals(typeof(BandsInTownVenue)))
                {
                    BandsInTownVenue bandsInTownVenue = item as BandsInTownVenue;
                    return bandsInTownVenue.name;
                }
                if (type.Equals(typeof(LastFMVenueLocation)))
                {
                    LastFMArtistVenue lastFMArtistVenue = item as LastFMArtistVenue;
                    return lastFMArtistVenue.VenueName;
                }
            }
            return content.Description;
        }

        /// <summary>
        /// Creates a child of node that has the same caption and the given type, and passes an
        /// empty argument array.
        /// </summary>
        internal static XGT C(
            XGT node,
            Type type)
        {
            XGT xGT;
            xGT = node.CreateChild(node.Caption, type, new KeyValuePair<String, String>[0]);
            return xGT;
        }

        /// <summary>
        /// Fills node with a new collection of items. It stores content's Id on the node and picks
        /// the field list from the value of node[BWU.J(105034)]. It also sets a fixed CMS type
        /// argument on the node. A null node makes the call do nothing.
        /// </summary>
        internal static void C(
            XGT node,
            CMSListContent content,
            List<CMSListContent> items,
            List<Pelvedor.DataModel.AMDataField> fields)
        {
            if (node != null)
            {
                node.CustomProperties[BWU.J(174114)] = content.Id.ToString();
                // Unlike the converters, this collection is built directly and does not pass
                // through UT.DP; it uses the same sort expression.
                CJT bWT = new CJT(node)
                {
                    SortExpression = BWU.J(232509)
                };
                // When the setting matches none of the branches, PJ keeps whatever the CJT
                // constructor gave it.
                if (node[BWU.J(105034)] == BWU.J(84734))
                {
                    bWT.PJ.Clear();
                    // ToList copies the caller's fields, so the field appended next does not
                    // change the caller's list. fields must not be null on this branch.
                    bWT.PJ = fields.ToList();
                    // Every branch ends up with the BWU.J(124361) field at Order 1000.
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(124361),
                        Order = new Int32?(1000),
                        IsVisible = true
                    });
                }
                else if (node[BWU.J(105034)] == BWU.J(83828))
                {
                    // This layout lists BWU.J(563998) and BWU.J(563952), keys written by the
                    // concert converter.
                    bWT.PJ.Clear();
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(159161),
                        Order = new Int32?(1),
                        DataTypeId = JD.DataTypes.String,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(189358),
                        Order = new Int32?(5),
                        DataTypeId = JD.DataTypes.Latitude,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(225062),
                        Order = new Int32?(6),
                        DataTypeId = JD.DataTypes.Longitude,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(225031),
                        Order = new Int32?(10),
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(124361),
                        Order = new Int32?(1000),
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(563998),
                        Order = new Int32?(15),
                        DataTypeId = JD.DataTypes.String,
                        IsVisible = true,
                        DisplayName = IZT.U[BWU.J(189922)]
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(564088),
                        Order = new Int32?(25),
                        DataTypeId = JD.DataTypes.Html,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(189762),
                        Order = new Int32?(45),
                        DataTypeId = JD.DataTypes.Html,
                        IsVisible = true,
                        DisplayName = IZT.U[BWU.J(189762)]
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(563952),
                        Order = new Int32?(71),
                        IsVisible = true,
                        DisplayName = IZT.U[BWU.J(269841)],
                        DataTypeId = JD.DataTypes.Uri
                    });
                }
                else if (node[BWU.J(105034)] == BWU.J(145808))
                {
                    // This layout lists BWU.J(563998) and BWU.J(564050), keys written by the
                    // LastFMResult converter.
                    bWT.PJ.Clear();
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(159161),
                        Order = new Int32?(1),
                        DataTypeId = JD.DataTypes.String,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(563998),
                        Order = new Int32?(2),
                        IsVisible = true,
                        DataTypeId = JD.DataTypes.String,
                        DisplayName = IZT.U[BWU.J(189922)]
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(225031),
                        Order = new Int32?(10),
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(124361),
                        Order = new Int32?(1000),
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(564088),
                        Order = new Int32?(25),
                        DataTypeId = JD.DataTypes.String,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(189762),
                        Order = new Int32?(45),
                        DataTypeId = JD.DataTypes.Html,
                        IsVisible = true,
                        DisplayName = IZT.U[BWU.J(189762)]
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(189358),
                        Order = new Int32?(50),
                        DataTypeId = JD.DataTypes.Latitude,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(225062),
                        Order = new Int32?(51),
                        DataTypeId = JD.DataTypes.Longitude,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(193516),
                        Order = new Int32?(60),
                        DataTypeId = JD.DataTypes.Uri,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(564050),
                        Order = new Int32?(71),
                        IsVisible = true,
                        DisplayName = IZT.U[BWU.J(269841)],
                        DataTypeId = JD.DataTypes.Uri
                    });
                }
                else if (node[BWU.J(105034)] == BWU.J(207441))
                {
                    // This field list is the same as the one in the BWU.J(85782) branch; only that
                    // branch also sets the BWU.J(124405) argument.
                    bWT.PJ.Clear();
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(159161),
                        Order = new Int32?(1),
                        DataTypeId = JD.DataTypes.String,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(189762),
                        Order = new Int32?(10),
                        DataTypeId = JD.DataTypes.Html,
                        IsVisible = true,
                        DisplayName = IZT.U[BWU.J(189762)]
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(225031),
                        Order = new Int32?(20),
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(124361),
                        Order = new Int32?(1000),
                        IsVisible = true
                    });
                    // BWU.J(125353) is the key the calendar converter fills with the event
                    // location.
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(125353),
                        Order = new Int32?(49),
                        DataTypeId = JD.DataTypes.String,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(189358),
                        Order = new Int32?(50),
                        DataTypeId = JD.DataTypes.Latitude,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(225062),
                        Order = new Int32?(51),
                        DataTypeId = JD.DataTypes.Longitude,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(193516),
                        Order = new Int32?(60),
                        DataTypeId = JD.DataTypes.Uri,
                        IsVisible = true
                    });
                }
                else if (node[BWU.J(105034)] == BWU.J(85782))
                {
                    bWT.PJ.Clear();
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(159161),
                        Order = new Int32?(1),
                        DataTypeId = JD.DataTypes.String,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(189762),
                        Order = new Int32?(10),
                        DataTypeId = JD.DataTypes.Html,
                        IsVisible = true,
                        DisplayName = IZT.U[BWU.J(189762)]
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(225031),
                        Order = new Int32?(20),
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField
                    {
                        Name = BWU.J(124361),
                        Order = new Int32?(1000),
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(125353),
                        Order = new Int32?(49),
                        DataTypeId = JD.DataTypes.String,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(189358),
                        Order = new Int32?(50),
                        DataTypeId = JD.DataTypes.Latitude,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(225062),
                        Order = new Int32?(51),
                        DataTypeId = JD.DataTypes.Longitude,
                        IsVisible = true
                    });
                    bWT.PJ.Add(new Pelvedor.DataModel.AMDataField()
                    {
                        Name = BWU.J(193516),
                        Order = new Int32?(60),
                        DataTypeId = JD.DataTypes.Uri,
                        IsVisible = true
                    });
                    // Only the BWU.J(85782) branch sets this argument.
                    node.Arguments[BWU.J(124405)] = true;
                }
                if (items != null)
                {
                    // Items are added after the layout is chosen; a null list adds nothing.
                    bWT.AddRange(items);
                }
                // bWT was just constructed, so DataObject always receives the new collection.
                node.DataObject = bWT == null ? null : (object)bWT;
                node.Arguments[BWU.J(173591)] = JD.CmsTypes.Activiteiten;
                // bool.ToString gives "False", so the node stores the text form while converted
                // items store the boolean.
                node[BWU.J(207757)] = false.ToString();
            }
        }

        /// <summary>
        /// Tells whether an item has not yet ended. A timed end is compared with the current
        /// moment. A date-only end, or the start day when there is no end, is compared by calendar
        /// day. An item with neither returns false.
        /// </summary>
        internal static bool avz(
            CMSListContent content)
        {
            bool hasTime;
            DateTime? endDate = content.C(out hasTime);
            if (endDate.HasValue)
            {
                if (hasTime)
                {
                    return endDate.Value >= DateTime.Now;
                }
                // For example, an item ending today without a time stays true until midnight.
                return endDate.Value.Date >= DateTime.Now.Date;
            }
            if (content.PublishDateTime.HasValue)
            {
                return content.PublishDateTime.Value.Date >= DateTime.Now.Date;
            }
            return false;
        }

        /// <summary>
        /// A null-safe predicate for the end-date key, matched ordinal and case-insensitively; C
        /// counts keys with it.
        /// </summary>
        private static bool IsEndDateKey(
            String key)
        {
            if (key == null)
            {
                return false;
            }
            return key.Equals(BWU.J(174072), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the midnight of an item's start day, or DateTime.MinValue when D finds no start.
        /// The span calculation uses it for each item.
        /// </summary>
        private static DateTime GetStartDate(
            CMSListContent content)
        {
            DateTime? nullable = content.D(out bool hasTime);
            if (!nullable.HasValue)
            {
                return DateTime.MinValue;
            }
            return nullable.Value.Date;
        }
    }
}
