using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Pelvedor.DataModel;
using Pelvedor.Droid;

namespace Pelvedor
{
	/// <summary>
	/// One row of a CMS list. The fixed columns are properties; every other column of the row
	/// lives in ExtraFields under its column name (case matters there). The indexer reads and
	/// writes ExtraFields only; GetValue reads a property of that name first (ignoring case), then
	/// ExtraFields.
	/// </summary>
	internal partial class CMSListContent : AMObject
	{
		/// <summary>
		/// Name of the table that holds content rows in a data set.
		/// </summary>
		internal const string TableName = "CMSListContent";
		/// <summary>
		/// Setting that holds the id of the account a list of content belongs to.
		/// </summary>
		internal const string AccountId = "AccountId";

		internal const string NameFieldName = "Name";
		internal const string OrderFieldName = "Order";
		internal const string CreatedTimestampFieldName = "createdon";
		internal const string ModifiedTimestampFieldName = "modifiedon";
		internal const string ThumbnailImageIdKey = "ThumbnailImageId";
		internal const string ThumbnailUrlKey = "ThumbnailUrl";

		// Extra fields of an album track.
		internal const string ACTOR_NAME = "Artiesten";
		internal const string LINK_TO_ITUNES = "iTunesURL";
		internal const string PURCHASE_URL = "PurchaseURL";
		internal const string OFFSET = "Offset";
		internal const string DURATION = "Lengte";
		internal const string ALBUM_DISC_NUMBER = "DiscNumber";
		internal const string ALBUM_TRACK_NUMBER = "TrackNumber";

		// Extra fields of a calendar item.
		internal const string CMS_START_DATETIME = "PublishDateTime";
		internal const string CMS_END_DATETIME = "einddatum";

		public CMSListContent()
		{
			ExtraFields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A copy of content: the same id, columns and a copy of its extra fields, so that changes
		/// to the copy's fields leave the original alone.
		/// </summary>
		public CMSListContent(CMSListContent content)
			: this()
		{
			if (content == null)
			{
				throw new ArgumentNullException(nameof(content));
			}
			Id = content.Id;
			CMSListId = content.CMSListId;
			ApplicationItemId = content.ApplicationItemId;
			AMInternalId = content.AMInternalId;
			ExternalDataSourceID = content.ExternalDataSourceID;
			Name = content.Name;
			Description = content.Description;
			Category = content.Category;
			ImageId = content.ImageId;
			Url = content.Url;
			PublishDateTime = content.PublishDateTime;
			Lat = content.Lat;
			Long = content.Long;
			Order = content.Order;
			if (content.ExtraFields != null)
			{
				foreach (var field in content.ExtraFields)
				{
					ExtraFields[field.Key] = field.Value;
				}
			}
		}

		public Guid CMSListId { get; set; }

		public Guid ApplicationItemId { get; set; }

		/// <summary>
		/// The row's own key in an external data source; lists read from web services copy it
		/// into Id.
		/// </summary>
		public Guid AMInternalId { get; set; }

		public string ExternalDataSourceID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string Category { get; set; }

		public string ImageId { get; set; }

		public string Url { get; set; }

		public DateTime? PublishDateTime { get; set; }

		public double? Lat { get; set; }

		public double? Long { get; set; }

		public int Order { get; set; }

		public Dictionary<string, object> ExtraFields { get; set; }

		/// <summary>
		/// Whether the user marked this content as a favourite; stored on the device.
		/// </summary>
		public bool IsFavorite
		{
			get { return FavortieHelper.IsFavorite(this); }
			set { FavortieHelper.SetFavorite(this, value); }
		}

		/// <summary>
		/// The extra field of that name, or null when there is none.
		/// </summary>
		public object this[string name]
		{
			get
			{
				object value;
				return name != null && ExtraFields != null && ExtraFields.TryGetValue(name, out value) ? value : null;
			}
			set
			{
				if (ExtraFields == null)
				{
					ExtraFields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				}
				ExtraFields[name] = value;
			}
		}

		/// <summary>
		/// The value of a column: a property with that name (ignoring case) wins over an extra
		/// field; null when the content has neither.
		/// </summary>
		internal object GetValue(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			var property = ColumnProperties.GetOrAdd(GetType(), type => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToArray())
				.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
			if (property != null)
			{
				return property.GetValue(this, null);
			}
			return this[name];
		}

		static readonly ConcurrentDictionary<Type, PropertyInfo[]> ColumnProperties = new ConcurrentDictionary<Type, PropertyInfo[]>();

		/// <summary>
		/// Keeps a value for this content on the device (e.g. the user's notes on it); an empty
		/// value removes it.
		/// </summary>
		internal void SaveValue(string key, string value)
		{
			DataTagManager.SetTagWithValue(this, key, value);
		}

		/// <summary>
		/// The value kept with SaveValue, or "" when there is none.
		/// </summary>
		internal string LoadValue(string key)
		{
			return DataTagManager.GetTagValue(this, key);
		}

		/// <summary>
		/// The address of the content itself.
		/// </summary>
		internal string ContentUri()
		{
			return Url;
		}

		/// <summary>
		/// The "ThumbnailUrl" extra field when a source supplied one, else the content's Url.
		/// </summary>
		internal string GetThumbnailUrl()
		{
			var thumbnail = this[ThumbnailUrlKey] as string;
			return string.IsNullOrEmpty(thumbnail) ? Url : thumbnail;
		}

		/// <summary>
		/// A hash of the id and every value, so a view can tell whether the content it shows has
		/// changed since it was bound. Equal within one run of the app only.
		/// </summary>
		internal int GetContentHash()
		{
			var hash = new HashCode();
			hash.Add(GetType());
			hash.Add(Id);
			hash.Add(CMSListId);
			hash.Add(ApplicationItemId);
			hash.Add(AMInternalId);
			hash.Add(ExternalDataSourceID);
			hash.Add(Name);
			hash.Add(Description);
			hash.Add(Category);
			hash.Add(ImageId);
			hash.Add(Url);
			hash.Add(PublishDateTime);
			hash.Add(Lat);
			hash.Add(Long);
			hash.Add(Order);
			if (ExtraFields != null)
			{
				foreach (var field in ExtraFields.OrderBy(f => f.Key, StringComparer.Ordinal))
				{
					hash.Add(field.Key);
					hash.Add(field.Value);
				}
			}
			return hash.ToHashCode();
		}

		/// <summary>
		/// The content as a JSON object: the columns under their property names, then the extra
		/// fields. Fields named in excludedFields (ignoring case) are left out.
		/// </summary>
		internal JObject ToJson(params string[] excludedFields)
		{
			var excluded = new HashSet<string>(excludedFields ?? new string[0], StringComparer.OrdinalIgnoreCase);
			var json = new JObject();
			Action<string, object> add = (name, value) =>
			{
				if (!excluded.Contains(name) && json.Property(name, StringComparison.OrdinalIgnoreCase) == null)
				{
					json.Add(name, value == null || value is DBNull ? JValue.CreateNull() : JToken.FromObject(value));
				}
			};
			add(nameof(Id), Id);
			add(nameof(CMSListId), CMSListId);
			add(nameof(ApplicationItemId), ApplicationItemId);
			add(nameof(AMInternalId), AMInternalId);
			add(nameof(ExternalDataSourceID), ExternalDataSourceID);
			add(nameof(Name), Name);
			add(nameof(Description), Description);
			add(nameof(Category), Category);
			add(nameof(ImageId), ImageId);
			add(nameof(Url), Url);
			add(nameof(PublishDateTime), PublishDateTime);
			add(nameof(Lat), Lat);
			add(nameof(Long), Long);
			add(nameof(Order), Order);
			if (ExtraFields != null)
			{
				foreach (var field in ExtraFields)
				{
					add(field.Key, field.Value);
				}
			}
			return json;
		}

		/// <summary>
		/// The day the item is shown on in a calendar: its begin date (EVHelper.BeginDate).
		/// isMultiDate tells whether it ends on a later day.
		/// </summary>
		internal DateTime? GetCalendarDate(out bool isMultiDate)
		{
			bool hasTime;
			var begin = this.BeginDate(out hasTime);
			isMultiDate = IsMultiDate(begin);
			return begin;
		}

		/// <summary>
		/// The item's end date (EVHelper.EndDate); isMultiDate as for GetCalendarDate.
		/// </summary>
		internal DateTime? GetEndDate(out bool isMultiDate)
		{
			bool hasTime;
			var begin = this.BeginDate(out hasTime);
			isMultiDate = IsMultiDate(begin);
			return this.EndDate(out hasTime);
		}

		bool IsMultiDate(DateTime? begin)
		{
			bool hasTime;
			var end = this.EndDate(out hasTime);
			return begin.HasValue && end.HasValue && end.Value.Date > begin.Value.Date;
		}

		/// <summary>
		/// An event has passed once its end (or, without an end, its begin) lies before now; a
		/// date without a time lasts the whole day. Items without any date have not passed.
		/// </summary>
		internal bool IsEventPassed()
		{
			bool hasTime;
			var last = this.EndDate(out hasTime);
			if (!last.HasValue)
			{
				last = this.BeginDate(out hasTime);
			}
			if (!last.HasValue)
			{
				return false;
			}
			return hasTime ? last.Value < DateTime.UtcNow : last.Value.Date < DateTime.Today;
		}

		/// <summary>
		/// The begin date as text in the current culture, with the time when the item has one,
		/// and " - " and the end date when it ends on a later day; "" without a begin date.
		/// </summary>
		internal string DateAsText()
		{
			bool beginHasTime;
			bool endHasTime;
			var begin = this.BeginDate(out beginHasTime);
			if (!begin.HasValue)
			{
				return string.Empty;
			}
			var culture = CultureInfo.CurrentCulture;
			var text = begin.Value.ToString(beginHasTime ? "g" : "d", culture);
			var end = this.EndDate(out endHasTime);
			if (end.HasValue && end.Value.Date > begin.Value.Date)
			{
				text += " - " + end.Value.ToString(endHasTime ? "g" : "d", culture);
			}
			return text;
		}
	}
}
