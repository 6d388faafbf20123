/*
 * Describes one field of a data table and turns its data type id into behavior. GetDataType
 * resolves the id through a static GUID-to-Type map and falls back to string. ValueFormatter,
 * GetCompareFunction and ConvertValue then branch on that type, with the Range and Time ids tested
 * by id. ConvertValue and GetCompareFunction pick matching branches, so converted values sort
 * correctly with the comparer from GetComparer. FindField searches a list's fields by name, first
 * resolving a dotted name to a child list.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using DRABELIO.MitaDex.UT;
using Pelvedor.DataModel;
using Pelvedor;
using JD = Pelvedor.Environment;
using MitaDex;

namespace A
{
    [DebuggerDisplay("AMDataField[{Id}]{Name}")]
    internal class AMDataField : AMObject
    {
        public Guid DataTableId { get; set; }

        /// <summary>
        /// Ids missing from DataTypes resolve to string in GetDataType, so such a field formats,
        /// compares and converts as text.
        /// </summary>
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
        public int? Order { get; set; }

        /// <summary>
        /// Static initializers run in textual order, so DataTypes is still null while this list is
        /// built, and CreateDefaultFields must not reach GetDataType. All callers share this one
        /// list and its field objects.
        /// </summary>
        internal static List<AMDataField> DefaultFields = CreateDefaultFields();

        #region Public Properties

        /// <summary>
        /// Always false here; because the property is virtual, a derived field type may return
        /// another value.
        /// </summary>
        public virtual bool IsDerived
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Time and non-date types get a new KOJ on every read, while the other DateTime-mapped ids
        /// share the one formatter cached in the static dateFormatter.
        /// </summary>
        public virtual KOJ ValueFormatter
        {
            get
            {
                var type = GetDataType(DataTypeId);
                // The Time type maps to DateTime yet gets its own formatter, so this check must
                // stay ahead of the DateTime branch.
                if(DataTypeId == JD.DataTypes.Time)
                {
                    return new KOJ(Pelvedor.DataExtensions.FormatTime);
                }
                else if(type == typeof(DateTime))
                {
                    if (dateFormatter == null)
                    {
                        dateFormatter = new KOJ(FormatDate);
                    }
                    return dateFormatter;

                }
                return new KOJ(Global.DBString);
            }
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// For example, a Guid id gives "guid", an Int id gives "int32", and the Float id, which
        /// maps to Nullable&lt;double&gt;, gives "nullable`1[double]". A null parameter, a missing
        /// DataTypeId or an unmapped id all yield an empty string.
        /// </summary>
        public static string GetTypeName(WSInputParameter parameter)
        {
            if (null == parameter)
            {
                ;
            }
            else if (!parameter.DataTypeId.HasValue)
            {
                ;
            }
            else if (!AMDataField.DataTypes.ContainsKey(parameter.DataTypeId.Value))
            {
                return string.Empty;
            }
            else
            {
                var type = AMDataField.DataTypes[parameter.DataTypeId.Value];
                if (null != type)
                {
                    return type.ToString().Replace("System.", string.Empty).ToLowerInvariant();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Convert a data type GUID to a .NET type definition.
        /// </summary>
        /// <param name="dataTypeId">Data Type GUID</param>
        internal static Type GetDataType(System.Guid dataTypeId)
        {
            System.Type type;
            if (DataTypes.TryGetValue(dataTypeId, out type))
            {
                return type;
            }
            return typeof(string);
        }

        /// <summary>
        /// Builds the map from data type GUIDs to .NET type definitions.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Guid, Type> CreateDataTypes()
        {
            // Int and AutoIncrementInteger share int, Range and Money share double, and seven date
            // and time ids share DateTime. Add throws on a repeated key, so the ids must be
            // distinct or type initialization fails.
            System.Collections.Generic.Dictionary<Guid, Type> types = new Dictionary<Guid, Type>();
            types.Add(JD.DataTypes.Guid, typeof(System.Guid));
            // Only Float maps to Nullable<double>, which is why the double branches below also
            // test double?.
            types.Add(JD.DataTypes.Float, typeof(System.Nullable <double>));
            types.Add(JD.DataTypes.Bool, typeof(bool));

            types.Add(JD.DataTypes.Range, typeof(double));
            types.Add(JD.DataTypes.Money, typeof(double));

            Guid[] intValues = { JD.DataTypes.Int, JD.DataTypes.AutoIncrementInteger};
            foreach (Guid id in intValues)
                types.Add(id, typeof(int));


            Guid[] dateValues = { JD.DataTypes.DateTime, JD.DataTypes.Date, JD.DataTypes.DateTimeOffset, JD.DataTypes.DateTime2, JD.DataTypes.UnixTimestamp, JD.DataTypes.Time, JD.DataTypes.TimeStamp };
            foreach (Guid id in dateValues)
                types.Add(id, typeof(DateTime));
            
            return types;
        }

        #region Comparers

        /// <summary>
        /// Uses string.Compare with ignoreCase, so the current culture decides the order; this is
        /// the comparer for every id that resolves to string, including unmapped ones.
        /// </summary>
        private static int CompareText(object left, object right)
        {
            string leftValue = Global.DBString(left);
            string rightValue = Global.DBString(right);
            return string.Compare(leftValue, rightValue, true);
        }
        private static int CompareDate(object left, object right)
        {
            System.DateTime leftValue = Global.DBDateTime(left);
            System.DateTime rightValue;
            rightValue = Global.DBDateTime(right);
            return leftValue.CompareTo(rightValue);
        }
        private static int CompareInteger(object left, object right)
        {
            int leftValue = Global.DBInt(left);
            int rightValue = Global.DBInt(right);
            return leftValue.CompareTo(rightValue);
        }
        private static int CompareDouble(object left, object right)
        {
            double leftValue = Global.DBDouble(left);
            double rightValue = Global.DBDouble(right);
            return leftValue.CompareTo(rightValue);
        }

        private static int CompareGuid(object left, object right)
        {
            Guid leftValue = Global.DBGuid(left);
            Guid rightValue = Global.DBGuid(right);
            return leftValue.CompareTo(rightValue);
        }
        private static int CompareBoolean(object left, object right)
        {
            bool leftValue = Global.DBBool(left);
            bool rightValue = Global.DBBool(right);
            return leftValue.CompareTo(rightValue);
        }

        #endregion

        /// <summary>
        /// GetCompareFunction runs once here, so the comparer keeps the branch chosen for
        /// DataTypeId at this moment even if DataTypeId changes later.
        /// </summary>
        public IComparer<object> GetComparer()
        {
            return new DelegateComparer(GetCompareFunction());
        }
        public Func<object, object, int> GetCompareFunction()
        {
            // Range maps to double, so its id test must stay ahead of the double branch, or Range
            // values would only ever compare as numbers.
            var type = GetDataType(DataTypeId);
            if (type == typeof(string))
            {
                // Only exact type matches are tested; the nullable-double type is compared as a
                // double.
                return CompareText;
            }
            else if (type == typeof(DateTime))
            {
                return CompareDate;
            }
            else if (type == typeof(bool))
            {
                return CompareBoolean;
            }
            else if (type == typeof(int))
            {
                return CompareInteger;
            }
            else if (DataTypeId == JD.DataTypes.Range)
            {
                // Read once and captured; for Range this is the Global.DBString formatter, since
                // double is neither Time nor DateTime.
                var formatter = ValueFormatter;
                return (l, r) =>
                {
                    double rightValue;
                    // The doubles are compared only when AZT.U succeeds for both sides. With one
                    // success, that side is formatted and compared as text; for example, left 3.5
                    // and right "n/a" compares formatter(3.5) with "n/a", ignoring case. With no
                    // success, the raw values compare as text.
                    var rightIsNumber = AZT.U(r, out rightValue);

                    double leftValue;
                    var leftIsNumber = AZT.U(l, out leftValue);

                    if (leftIsNumber)
                    {
                        if (rightIsNumber)
                        {
                            return leftValue.CompareTo(rightValue);
                        }
                        var formatted = formatter(leftValue);
                        return CompareText(formatted, r);
                    }
                    else if (rightIsNumber)
                    {
                        var formatted = formatter(rightValue);
                        return CompareText(l, formatted);
                    }
                    else
                    {
                        return CompareText(l, r);
                    }
                };
            }
            else if (type == typeof(double) || type == typeof(double?))
            {
                return CompareDouble;
            }
            else if (type == typeof(Guid))
            {
                return CompareGuid;
            }
            return CompareText;
        }

        /// <summary>
        /// Branches match GetCompareFunction, so each result has the type its comparer expects.
        /// </summary>
        public object ConvertValue(object value)
        {
            var type = GetDataType(DataTypeId);
            if (type == typeof(string))
            {
                string result;
                result = Global.DBString(value);
                return result;
            }
            else if (type == typeof(DateTime))
            {
                System.DateTime result;
                result = Global.DBDateTime(value);

                // Only a value that converts to DateTime.MinValue is tested against
                // Constant.DataFieldValueCurrentDateTime, ordinal and ignoring case. A match
                // returns the local current time; anything else keeps MinValue.
                if(result == DateTime.MinValue)
                {
                    if(string.Equals(Global.DBString(value), Pelvedor.Constant.DataFieldValueCurrentDateTime, StringComparison.OrdinalIgnoreCase))
                    {
                        result = DateTime.Now;
                    }
                }
                return result;
            }
            else if (DataTypeId == JD.DataTypes.Range)
            {
                double result;
                // A value that AZT.U accepts comes back as a double and anything else as its
                // string form, so one Range column can hold both; the Range comparer handles that
                // mix.
                if (AZT.U(value, out result))
                {
                    return result;
                }
                return Global.DBString(value);
            }
            else if (type == typeof(bool))
            {
                bool result;
                result = Global.DBBool(value);
                return result;
            }
            else if (type == typeof(Guid))
            {
                Guid result;
                result = Global.DBGuid(value);
                return result;
            }
            else if (type == typeof(int))
            {
                int result;
                result = Global.DBInt(value);
                return result;
            }
            else if (type == typeof(double) || type == typeof(double?))
            {
                double result;
                result = Global.DBDouble(value);
                return result;
            }

            // Types with no branch here pass through unchanged.
            return value;
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Creates the fundamental fields.
        /// </summary>
        private static System.Collections.Generic.List<AMDataField> CreateDefaultFields()
        {

            // ++T numbers the fields 1 to 7 in the order added, from Id to "Data record Has read".
            int T = 0;
            System.Collections.Generic.List<AMDataField> fields;
            fields = new System.Collections.Generic.List<AMDataField>();
            fields.Add(new AMDataField() { Name = "Id", Order = ++T, DataTypeId = DRABELIO.MitaDex.UT.JD.TT.TJ, IsVisible = true });
            fields.Add(new AMDataField() { Name = "Created", Order = ++T, DataTypeId = DRABELIO.MitaDex.UT.JD.TT.UJ, IsVisible = true });
            fields.Add(new AMDataField() { Name = "Deleted", Order = ++T, DataTypeId = DRABELIO.MitaDex.UT.JD.TT.G, IsVisible = true });
            fields.Add(new AMDataField() { Name = "Date", Order = ++T, DataTypeId = JD.DataTypes.DateTime, IsVisible = true });
            fields.Add(new AMDataField() { Name = "Response#", Order = ++T, DataTypeId = JD.DataTypes.Float, IsVisible = true });
            fields.Add(new AMDataField() { Name = "Code#", Order = ++T, DataTypeId = JD.DataTypes.Float, IsVisible = true });
            fields.Add(new AMDataField() { Name = "Data record Has read", Order = ++T, DataTypeId = DRABELIO.MitaDex.UT.JD.TT.PJ, IsVisible = true });
            return fields;
        }

        /// <summary>
        /// fieldName must not be null, because Contains is called on it. The result is the first
        /// entry of PJ whose Name equals the name, ordinal and ignoring case. It is null when the
        /// list, its PJ or a match is missing.
        /// </summary>
        public static AMDataField FindField(CJT list, string fieldName)
        {
            var path = new System.Collections.Generic.List<FOJ>();
            var childFieldName = string.Empty;
            var segments = new System.Collections.Generic.List<SHT>(); 
            // When EIT.arx returns false, the whole dotted name is matched against the original
            // list unchanged.
            if (fieldName.Contains('.'))
            {
                // the below recursive jumps are required to find child CmsList/Datafield data type (with '.' deliminated DataField name)
                if (EIT.arx(list, fieldName, out path, out childFieldName, out segments))
                {
                    var last = path.Last();
                    // On success, the search moves to the Q of the last path entry and looks for
                    // the child name there.
                    list = last.Q;
                    fieldName = childFieldName;
                }
            }
            if (null != list && null != list.PJ)
            {
                return list.PJ.FirstOrDefault(l => string.Equals(l.Name, fieldName, StringComparison.OrdinalIgnoreCase));
            }
            return null;
        }

        /// <summary>
        /// The lock on DCT.CmsData covers both the lookup by content.CMSListId and the field
        /// search, and the field is returned after the lock is released. content must not be null.
        /// </summary>
        public static AMDataField FindField(Pelvedor.CMSListContent content, string fieldName)
        {
            AMDataField field;
            lock (DRABELIO.MitaDex.UT.DCT.CmsData)
            {
                var list = DRABELIO.MitaDex.UT.DCT.CmsData.D(content.CMSListId);
                field = FindField(list, fieldName);
            }
            return field;
        }

        #endregion
        private static readonly Dictionary<Guid, Type> DataTypes = CreateDataTypes();
        private static KOJ dateFormatter = null;
        private static string FormatDate(object value)
        {
            return Pelvedor.DataExtensions.FormatDatum(Global.DBDateTime(value));
        }
    }
}
