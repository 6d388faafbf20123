/*
 * Describes one column of a CMS list: its list and data type ids, foreign-key links, flags and
 * display order. A static table maps data type ids to .NET types, and ids missing from it count as
 * strings. GetComparer, ValueFormatter and GetFormattedValueForObject each read that table to
 * choose a per-type comparison, formatter or conversion. Static lookups find a column by name on a
 * list, following a dotted relation path to the last foreign list. A shared list of seven default
 * columns is built once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;

using Pelvedor.Helpers;
using Pelvedor.XForms;

namespace Pelvedor.DataModel
{
	[DebuggerDisplay("AMDataField[{Id}]{Name}")]
	internal class CMSColumn : AMObject
    {
        /// <summary>
        /// Seven visible columns, Field1 to Field7, get Order 1 to 7 from the pre-incremented
        /// counter; one list is shared by every caller.
        /// </summary>
        internal static List<CMSColumn> DefaultColumns = CreateDefaultColumns();
        /// <summary>
        /// Filled once and only read afterwards, by GetDataTypeValueFromDataId and GetDataTypeName.
        /// </summary>
        private static readonly Dictionary<Guid, Type> _dataTypeToNetTypeMapping = CreateDataMapping();

        public Guid DataTableId { get; set; }
        public Guid DataTypeId { get; set; }
        public Guid? ForeignDataTableId { get; set; }
        public Guid? ForeignDataFieldId { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool IsNullable { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsVisible { get; set; }
        public bool IsForeign { get; set; }
        public int FilterType { get; set; }
        /// <summary>
        /// 	Order of columns in app
        /// </summary>
        public int? Order { get; set; }

		/// <summary>
		/// Always false here; derived column types can override it.
		/// </summary>
		public virtual bool IsEnabled
		{
			get { return false; }
		}
		/// <summary>
		/// 	Converts a value of this column to text
		/// </summary>
		public virtual ValueToStringConverter ValueFormatter
		{
			get
			{
				var dataType = GetDataTypeValueFromDataId(DataTypeId);

				// A ZonedDateTime column takes the time-zone formatter before the DateTime branch.
				if (DataTypeId == DataTypeConstants.ZonedDateTime)
				    return ValueFormatHelper.FormatTimeZone;
				else if (dataType == typeof(DateTime))
					return value => ValueFormatHelper.FormatDate(ConvertUtility.ConvertToDateTime(value));
				else
					return ConvertUtility.ConvertToString;

			}
		}

		/// <summary>
		/// Returns the lowercased name of the mapped .NET type with the TYPE_PREFIX token removed,
		/// e.g. an id mapped to Guid gives "system.guid". A null parameter, a null id or an
		/// unmapped id gives an empty string, not the string fallback used elsewhere.
		/// </summary>
		public static string GetDataTypeName(WSInputParameter parameter)
		{
			if (parameter != null && parameter.DataTypeId.HasValue)
			{
				if (_dataTypeToNetTypeMapping.ContainsKey(parameter.DataTypeId.Value) == false)
					return string.Empty;

				Type type = _dataTypeToNetTypeMapping[parameter.DataTypeId.Value];
				if (type != null)
					return type.ToString().Replace("TYPE_PREFIX", string.Empty).ToLowerInvariant();
			}
			return string.Empty;
		}

		public IComparer<object> GetColumnComparer()
		{
			return new CMSColumnComparer(GetComparer());
		}

		/// <summary>
		/// Branch order matters: TimeZone also maps to double, so its test must stay ahead of the
		/// double test or it would get the plain numeric compare.
		/// </summary>
		public Func<object, object, int> GetComparer()
		{
			var dataType = GetDataTypeValueFromDataId(DataTypeId);

			if (dataType == typeof(string))
				return CompareWithString;
			else if (dataType == typeof(DateTime))
				return CompareWithDate;
			else if (dataType == typeof(bool))
				return CompareWithBoolean;
			else if (dataType == typeof(int))
				return CompareWithInt;
			if (DataTypeId == DataTypeConstants.TimeZone)
			{
				// For a TimeZone column this resolves to ConvertUtility.ConvertToString, since its
				// mapped type is double and it is not ZonedDateTime; capturing it once avoids
				// re-reading the property on each comparison.
				var formatter = ValueFormatter;
				return new Func<object, object, int>((x, y) => compareWithFloat(formatter, x, y));
			}
			else if (dataType == typeof(double) || dataType == typeof(double?))
				return CompareWithFloat;
			else if (dataType == typeof(Guid))
				return CompareWithGuid;

			// Any type matching none of the tests above sorts as text.
			return CompareWithString;
		}
		/// <summary>
		/// Converts a raw value to the form of the column's mapped type, testing TimeZone before
		/// the generic double branch, as GetComparer does.
		/// </summary>
		public object GetFormattedValueForObject(object value)
		{
			var dataType = GetDataTypeValueFromDataId(DataTypeId);

			if (dataType == typeof(string))
				return ConvertUtility.ConvertToString(value);
			else if (dataType == typeof(DateTime))
			{
                DateTime d = ConvertUtility.ConvertToDateTime(value);
                // Only when conversion gives DateTime.MinValue is the text checked against
                // NowKeyword, case-insensitively, which becomes the current local time; any other
                // value stays MinValue.
                if(d == DateTime.MinValue)
                {
                    if(String.Equals(ConvertUtility.ConvertToString(value), CMSColumnQueryCondition.NowKeyword, StringComparison.OrdinalIgnoreCase))
                    {
                        d = DateTime.Now;
                    }
                }
                return d;
			}
			else if (DataTypeId == DataTypeConstants.TimeZone)
			{
                double timeOffset;
                // A numeric value comes back as a double offset; a non-numeric label is kept as
                // its text.
                if (ScalarHelper.IsNumeric(value, out timeOffset))
                    return timeOffset;
                else
				    return ConvertUtility.ConvertToString(value);
			}
			else if (dataType == typeof(bool))
				return ConvertUtility.ConvertToBoolean(value);
			else if (dataType == typeof(Guid))
				return ConvertUtility.ConvertToGuid(value);
			else if (dataType == typeof(int))
				return ConvertUtility.ConvertToInt(value);
			else if (dataType == typeof(double) || dataType == typeof(double?))
				return ConvertUtility.ConvertToDouble(value);
			return value;
		}

        #region CompareWithObject

        private static int CompareWithBoolean(object x, object y)
        {
            var sourceX = ConvertUtility.ConvertToBoolean(x);
            var sourceY = ConvertUtility.ConvertToBoolean(y);
            return sourceX.CompareTo(sourceY);
        }
        private static int CompareWithInt(object x, object y)
        {
            var sourceX = ConvertUtility.ConvertToInt(x);
            var sourceY = ConvertUtility.ConvertToInt(y);
            return sourceX.CompareTo(sourceY);
        }
        private static int CompareWithFloat(object x, object y)
        {
            var sourceX = ConvertUtility.ConvertToDouble(x);
            var sourceY = ConvertUtility.ConvertToDouble(y);
            return sourceX.CompareTo(sourceY);
        }
        private static int CompareWithDate(object x, object y)
        {
            var sourceX = ConvertUtility.ConvertToDateTime(x);
            var sourceY = ConvertUtility.ConvertToDateTime(y);
            return DateTime.Compare(sourceX, sourceY);
        }
        private static int CompareWithGuid(object x, object y)
        {
            var sourceX = ConvertUtility.ConvertToGuid(x);
            var sourceY = ConvertUtility.ConvertToGuid(y);
            return sourceX.CompareTo(sourceY);
        }
        /// <summary>
        /// Case-insensitive, culture-aware comparison of both values' text; also the fallback for
        /// unmapped types.
        /// </summary>
        private static int CompareWithString(object x, object y)
        {
            var sourceX = ConvertUtility.ConvertToString(x);
            var sourceY = ConvertUtility.ConvertToString(y);
            return string.Compare(sourceX, sourceY, true);
        }
        #endregion CompareWithObject

        #region Helper Methods

		/// <summary>
		/// Integer and LongInteger both map to int and seven date-like ids map to DateTime; adding
		/// an id twice would make Dictionary.Add throw when the class is first used.
		/// </summary>
		private static Dictionary<Guid, Type> CreateDataMapping()
		{
			var mapping = new Dictionary<Guid, Type>();
			mapping.Add(DataTypeConstants.UniqueIdentifier, typeof(Guid));
			// Nullable double on purpose or not, this entry is never equal to typeof(double),
			// so the comparer and formatter branches test for both.
			mapping.Add(DataTypeConstants.Decimal, typeof(double?));
			mapping.Add(DataTypeConstants.Boolean, typeof(bool));
			mapping.Add(DataTypeConstants.TimeZone, typeof(double));
			mapping.Add(DataTypeConstants.Number, typeof(double));
			foreach (Guid intTypeId in new Guid[] { DataTypeConstants.Integer, DataTypeConstants.LongInteger })
			{
				mapping.Add(intTypeId, typeof(int));
			}
			foreach (Guid dateTypeId in new Guid[] { DataTypeConstants.DateTime, DataTypeConstants.Date, DataTypeConstants.Time, DataTypeConstants.CreatedOn, DataTypeConstants.ModifiedOn, DataTypeConstants.ZonedDateTime, DataTypeConstants.UtcDateTime })
			{
				mapping.Add(dateTypeId, typeof(DateTime));
			}
			return mapping;
		}

		private static List<CMSColumn> CreateDefaultColumns()
		{
			int order = 0;
			return new List<CMSColumn>()
			{
				new CMSColumn() { Name = "Field1", Order = ++order, DataTypeId = DataTypeConstants.Text, IsVisible = true },
				new CMSColumn() { Name = "Field2", Order = ++order, DataTypeId = DataTypeConstants.LongText, IsVisible = true },
				new CMSColumn() { Name = "Field3", Order = ++order, DataTypeId = DataTypeConstants.Image, IsVisible = true },
				new CMSColumn() { Name = "Field4", Order = ++order, DataTypeId = DataTypeConstants.DateTime, IsVisible = true },
				new CMSColumn() { Name = "Field5", Order = ++order, DataTypeId = DataTypeConstants.Decimal, IsVisible = true },
				new CMSColumn() { Name = "Field6", Order = ++order, DataTypeId = DataTypeConstants.Decimal, IsVisible = true },
				new CMSColumn() { Name = "Field7", Order = ++order, DataTypeId = DataTypeConstants.GeoLocation, IsVisible = true }
			};
		}

		/// <summary>
		/// Finds the first column whose name matches case-insensitively. For a dotted name that
		/// parses as a relation path, the search moves to the last relation's foreign list using
		/// the trailing field name; otherwise the full name is searched in the given list. Gives
		/// null when the list or its columns are null; name must not be null.
		/// </summary>
		public static CMSColumn GetColumnByName(CMSList cmsList, string name)
		{
			if (name.Contains('.'))
			{
				List<CMSListRelation> relations;
				List<CMSListFilter> filters;
				string fieldName;
				if (CMSRelationParser.TryParseRelationPath(cmsList, name, out relations, out fieldName, out filters))
				{
					cmsList = relations.Last().ForeignCMSList;
					name = fieldName;
				}
			}
			if (cmsList != null && cmsList.Columns != null)
			{
				return cmsList.Columns.FirstOrDefault(column => string.Equals(column.Name, name, StringComparison.OrdinalIgnoreCase));
			}
			return null;
		}

		public static CMSColumn GetColumnByName(CMSListContent content, string name)
		{
			var cmsData = MitaDexApp.CmsData;
			// Both the list lookup and the name lookup run under a lock on the shared CMS data
			// object, so other code that locks it cannot interleave.
			lock (cmsData)
			{
				return GetColumnByName(MitaDexApp.CmsData.GetCMSListById(content.CMSListId), name);
			}
		}

		/// <summary>
		/// Any unmapped id falls back to typeof(string), which is why such columns compare and
		/// format as text.
		/// </summary>
		internal static System.Type GetDataTypeValueFromDataId(System.Guid filterDataId)
		{
			Type colum;
			if (_dataTypeToNetTypeMapping.TryGetValue(filterDataId, out colum))
			{
				return colum;
			}
			return typeof(string);
		}

        #endregion

        #region Private Method
        /// <summary>
        /// Both values numeric: numeric order. Exactly one numeric: that side is turned into text
        /// through the formatter and both are compared as strings, e.g. 3 against "abc" compares
        /// the formatter's text for 3 with "abc". Neither numeric: plain string compare.
        /// </summary>
        private static int compareWithFloat(ValueToStringConverter formatter, object q, object u)
        {
            double y;
            bool b = ScalarHelper.IsNumeric(u, out y);
            double A;
            if (ScalarHelper.IsNumeric(q, out A))
            {
                if (b)
                {
                    var difference = A.CompareTo(y);
                    return difference;
                }
                else
                {
                    var difference = CompareWithString(formatter(A), u);
                    return difference;
                }
            }
            else
            {
                if (b)
                {
                    var difference = CompareWithString(q, formatter(y));
                    return difference;
                }
                else
                {
                    return CompareWithString(q, u);
                }
            }
        }

        #endregion
    }
}
