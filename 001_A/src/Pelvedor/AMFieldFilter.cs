/*
 * Tests one field of list rows against one operator and value, and hands the test out as a
 * predicate through Function. When built with a list definition, it finds that list's data field
 * by name, ignoring case, and that field's display, compare and conversion functions drive
 * equality, hashing and ordered comparisons. Without a matching data field, a name starting with
 * "am_" followed by "distance" gets integer comparison, and every other field falls back to
 * case-insensitive text matching. The instance is also its own equality comparer, which Lookup
 * uses to reduce the list to rows with distinct values in this field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MitaDex;

namespace Pelvedor
{
    class AMFieldFilter : IAMFilter, IEqualityComparer<CMSListContent>
    {
        /// <summary>
        /// Column name read from every row through GetValue; it is also the name matched against
        /// the list's data fields.
        /// </summary>
        string field;
        AMFilter.Operator filterType;
        /// <summary>
        /// Raw filter value as given. It is converted on each read of Function, and null makes
        /// IsEmpty true.
        /// </summary>
        object originalValue;

        /// <summary>
        /// Null when no list definition was given or no data field name matched; null sends all
        /// comparisons down the special-name or plain-text paths.
        /// </summary>
        public DataModel.AMDataField DataField
        {
            get;
            private set;
        }

        public CMSList ListDefinition
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the field.
        /// </summary>
        /// <value>the name of the field.</value>
        public string FieldName
        {
            get { return this.field; }
        }

        public AMFilter.Operator FilterType
        {
            get { return filterType; }
            set { filterType = value; }
        }

        public object Value
        {
            get { return originalValue; }
            // Delegates already taken from Function keep the converted value they captured, except
            // the plain-text equality ones, which read the stored value on every call and so see
            // the new one.
            set { Update(value); }
        }

        /// <summary>
        /// Copies references only, so the copy shares the same data field and list definition
        /// objects.
        /// </summary>
        public AMFieldFilter(AMFieldFilter copy)
        {
            this.field = copy.field;
            this.filterType = copy.filterType;
            this.originalValue = copy.originalValue;
            this.DataField = copy.DataField;
            this.ListDefinition = copy.ListDefinition;
        }

        /// <summary>
        /// Initializes a new instance of the AMFieldFilter class.
        /// </summary>
        /// <param name="listDef">CMSList</param>
        /// <param name="field">FieldName</param>
        /// <param name="filterType">FilterType OperatoR</param>
        /// <param name="value">FilterValue</param>
		public AMFieldFilter(CMSList listDef, string field, AMFilter.Operator filterType, object value)
            : this(field, filterType, value)
        {
            // With a null list, both properties stay null and the filter acts like one built
            // without a list.
            if (listDef != null)
            {
                this.ListDefinition = listDef;
                // The first field whose name matches, ignoring case, wins; no match leaves
                // DataField null.
                this.DataField =
                    listDef.DataFields.FirstOrDefault(i => i.Name.Equals(field, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Initializes a new instance of the AMFieldFilter class.
        /// </summary>
        /// <param name="field">the Fieldname</param>
        /// <param name="filterType">the filter type</param>
        /// <param name="value">the filter value</param>
        public AMFieldFilter(string field, AMFilter.Operator filterType, object value)
        {
            this.field = field;
            this.filterType = filterType;
            Update(value);
        }

        /// <summary>
        /// Updates the filter value.
        /// </summary>
        /// <param name="filterValue">the filter value</param>
        private void Update(object filterValue)
        {
            this.originalValue = filterValue;
        }

        public IEnumerable<CMSListContent> Lookup
        {
            get
            {
                // Needs an instance built with a list definition. Rows count as duplicates when
                // Equals below says their field values match, and the first row of each group is
                // kept.
                return this.ListDefinition.Distinct(this);
            }
        }

        /// <summary>
        /// Compare if the  var content are the same in twe different datasets.
        /// </summary>
        /// <param name="x">the first dataset</param>
        /// <param name="y">the secend dataset</param>
        /// <returns>true - if fieldvalue are matching, false - if not</returns>
        public bool Equals(CMSListContent x, CMSListContent y)
        {
            // Through the display function, two different raw values that display the same text
            // count as equal.
            if (DataField != null)
            {
                DataModel.FieldDisplayFuncDelegate displayFunc = this.DataField.DisplayFunction;
                return string.Equals(displayFunc(x.GetValue(field)), displayFunc(y.GetValue(field)));
            }

            // Null turns into the empty string, so a missing value and "" are equal; the text
            // comparison is ordinal and case-sensitive.
            return string.Equals(
                (x.GetValue(field) ?? string.Empty).ToString(),
                (y.GetValue(field) ?? string.Empty).ToString());
        }

        /// <summary>
        /// Gets the has code.
        /// </summary>
        /// <param name="obj">the dataset</param>
        /// <returns>the hascode</returns>
        public int GetHashCode(CMSListContent obj)
        {
            // Uses the same projection as Equals, so rows that Equals calls equal get the same
            // hash, as Distinct requires.
            if (DataField != null)
            {
                DataModel.FieldDisplayFuncDelegate displayFunc = this.DataField.DisplayFunction;
                return displayFunc(obj.GetValue(field)).GetHashCode();
            }

            return (obj.GetValue(field) ?? string.Empty).ToString().GetHashCode();
        }

        /// <summary>
        /// Picks how a row value and the converted filter value are ordered. Null means no ordering
        /// is known, and Function then uses the plain-text tests.
        /// </summary>
        private Func<object, object, int> GetComparer()
        {
            if (DataField != null)
            {
                return DataField.GetValueCompareFunction();
            }

            var fieldName = GetSpecialFieldName();

            if (string.IsNullOrEmpty(fieldName)) return null;

            // ToLower makes the suffix match regardless of case, so "am_Distance" also selects
            // integer comparison.
            if (fieldName.ToLower() == "distance")
            {
                return CompareInt;
            }

            return null;
        }

        /// <summary>
        /// Follows the same branches as GetComparer, so the converted value always has the type its
        /// comparer expects. Where this returns null, GetComparer also returns null and the value
        /// goes unused.
        /// </summary>
        private object ConvertValueToTypedValue()
        {
            if (DataField != null)
            {
                return DataField.ConvertValueToTypedValue(this.originalValue);
            }

            var fieldName = GetSpecialFieldName();

            if (string.IsNullOrEmpty(fieldName)) return null;

            if (fieldName.ToLower() == "distance")
            {
                // Uses the same Global.DBInt as CompareInt, so both sides of the comparison go
                // through one conversion.
                return Global.DBInt(this.originalValue);
            }

            return null;
        }

        /// <summary>
        /// For example, "am_distance" yields "distance", while "am_" alone and "x_distance" both
        /// yield null.
        /// </summary>
        private string GetSpecialFieldName()
        {
            if (this.FieldName == null || !this.FieldName.StartsWith("am_"))
                return null;

            // Trim runs after the prefix test, so trailing spaces are dropped: "am_distance "
            // still yields "distance".
            string fieldName = this.FieldName.Trim().Remove(0, 3); // remove am_ 

            if (string.IsNullOrEmpty(fieldName)) return null;

            return fieldName;
        }

        /// <summary>
        /// Gets the function delegate which returns true if the given active dataset pass the filter, else false.
        /// </summary>
        /// <value>the function delegate</value>
        public System.Func<CMSListContent, bool> Function
        {
            get
            {
                // Computed once for each read of Function; the lambdas below capture these locals
                // instead of converting again for each row.
                object value = ConvertValueToTypedValue();
                Func<object, object, int> comparer = GetComparer();

                switch (this.filterType)
                {
                    case AMFilter.Operator.Contains:
                        // Contains ignores the typed value and comparer. Both sides lose their
                        // diacritics and are searched case-insensitively, so "Cafe" matches "CAFÉ
                        // au lait". An empty filter value is found at position 0, so it matches
                        // every row.
                        value = Global.DBString(this.originalValue).NormalizeString();
                        return (CMSListContent item) =>
                        {
                            var input = (item.GetValue(field) ?? string.Empty).ToString();
                            var text = input.NormalizeString();
                            return text.IndexOf((string)value, StringComparison.CurrentCultureIgnoreCase) >= 0;
                        };
                    case AMFilter.Operator.NotContains:
                        // Same preparation as Contains, with the result inverted.
                        value = Global.DBString(this.originalValue).NormalizeString();
                        return (CMSListContent item) =>
                        {
                            var input = (item.GetValue(field) ?? string.Empty).ToString();
                            var text = input.NormalizeString();
                            return text.IndexOf((string)value, StringComparison.CurrentCultureIgnoreCase) < 0;
                        };

                    case AMFilter.Operator.NotEquals:
                        if (comparer != null)
                        {
                            // For date fields only the calendar day is compared, so a row stamped
                            // at 23:59 still equals a filter value at 00:00 on the same day. The
                            // cast expects the conversion to have produced a DateTime.
                            if (DataField != null && DataModel.AMDataField.GetDataType(DataField.DataTypeId) == typeof(DateTime))
                            {
                                DateTime dt = ((DateTime)value).Date;
                                return (CMSListContent item) =>
                                {
                                    return Global.DBDateTime(item.GetValue(field)).Date != dt;
                                };
                            }

                            return (CMSListContent item) =>
                            {
                                return comparer(item.GetValue(field), value) != 0;
                            };
                        }
                        else
                        {
                            // Without a comparer, inequality is case-insensitive text comparison
                            // against the raw filter value.
                            return StringNotEquals;
                        }

                    case AMFilter.Operator.Greater:
                        {
                            // Without a comparer, this and the other ordering operators return the
                            // same case-insensitive text equality that the default case uses.
                            if (comparer == null)
                                return StringEquals;

                            if (DataField != null && DataModel.AMDataField.GetDataType(DataField.DataTypeId) == typeof(DateTime))
                            {
                                DateTime dt = ((DateTime)value).Date;
                                return (CMSListContent item) =>
                                {
                                    return Global.DBDateTime(item.GetValue(field)).Date > dt;
                                };
                            }

                            return (CMSListContent item) =>
                            {
                                // The row value is the first argument, so a positive result means
                                // the row value is greater than the filter value.
                                return comparer(item.GetValue(field), value) > 0;
                            };
                        }


                    case AMFilter.Operator.GreaterOrEqual:
                        {
                            if (comparer == null)
                                return StringEquals;

                            if (DataField != null && DataModel.AMDataField.GetDataType(DataField.DataTypeId) == typeof(DateTime))
                            {
                                DateTime dt = ((DateTime)value).Date;
                                return (CMSListContent item) =>
                                {
                                    return Global.DBDateTime(item.GetValue(field)).Date >= dt;
                                };
                            }

                            return (CMSListContent item) =>
                            {
                                return comparer(item.GetValue(field), value) >= 0;
                            };
                        }

                    case AMFilter.Operator.Smaller:
                        {
                            if (comparer == null)
                                return StringEquals;

                            if (DataField != null && DataModel.AMDataField.GetDataType(DataField.DataTypeId) == typeof(DateTime))
                            {
                                DateTime dt = ((DateTime)value).Date;
                                return (CMSListContent item) =>
                                {
                                    return Global.DBDateTime(item.GetValue(field)).Date < dt;
                                };
                            }

                            return (CMSListContent item) =>
                            {
                                return comparer(item.GetValue(field), value) < 0;
                            };
                        }

                    case AMFilter.Operator.SmallerOrEqual:
                        {
                            if (comparer == null)
                                return StringEquals;

                            if (DataField != null && DataModel.AMDataField.GetDataType(DataField.DataTypeId) == typeof(DateTime))
                            {
                                DateTime dt = ((DateTime)value).Date;
                                return (CMSListContent item) =>
                                {
                                    return Global.DBDateTime(item.GetValue(field)).Date <= dt;
                                };
                            }

                            return (CMSListContent item) =>
                            {
                                return comparer(item.GetValue(field), value) <= 0;
                            };
                        }

                    // Covers Equals and any other operator value not listed above.
                    default: // default same as equals        
                        {
                            if (comparer == null)
                                return StringEquals;

                            if (DataField != null && DataModel.AMDataField.GetDataType(DataField.DataTypeId) == typeof(DateTime))
                            {
                                DateTime dt = ((DateTime)value).Date;
                                return (CMSListContent item) =>
                                {
                                    return Global.DBDateTime(item.GetValue(field)).Date == dt;
                                };
                            }

                            return (CMSListContent item) =>
                            {
                                return comparer(item.GetValue(field), value) == 0;
                            };
                        }
                }
            }
        }

        /// <summary>
        /// Reads the stored value on every call, so a later change to Value is seen; a null row
        /// value compares as "".
        /// </summary>
        private bool StringEquals(CMSListContent item)
        {
            return (item.GetValue(field) ?? string.Empty).ToString().Equals(Global.DBString(this.originalValue), System.StringComparison.CurrentCultureIgnoreCase);
        }

        private bool StringNotEquals(CMSListContent item)
        {
            return !(item.GetValue(field) ?? string.Empty).ToString().Equals(Global.DBString(this.originalValue), System.StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// The sign of the difference gives the order: 12 against 5 gives 7, which is above 0, so
        /// Greater passes.
        /// </summary>
        private int CompareInt(object obj1, object obj2)
        {
            return Global.DBInt(obj1) - Global.DBInt(obj2);
        }

        /// <summary>
        /// Gets a value indicating whether filterstring is empty..
        /// </summary>
        /// <value>true - if empty, false - not empty</value>
        public bool IsEmpty
        {
            get
            {
                // Only null counts as empty; an empty string is still a filter value.
                return this.originalValue == null;
            }
        }

        /// <summary>
        /// Gets the filter as string.
        /// </summary>
        /// <returns>the filter as string</returns>
        public override string ToString()
        {
            string oppString;
            switch (this.filterType)
            {
                case AMFilter.Operator.Contains:
                    oppString = "%";
                    break;
                case AMFilter.Operator.NotContains:
                    oppString = "!%";
                    break;
                case AMFilter.Operator.NotEquals:
                    oppString = "!=";
                    break;
                case AMFilter.Operator.Greater:
                    oppString = ">";
                    break;
                case AMFilter.Operator.GreaterOrEqual:
                    oppString = ">=";
                    break;
                case AMFilter.Operator.Smaller:
                    oppString = "<";
                    break;
                case AMFilter.Operator.SmallerOrEqual:
                    oppString = "<=";
                    break;
                default:
                    oppString = "=";
                    break;
            }

            // For example, Contains on name with abc gives "name like '%abc%'", Greater on size
            // with 5 gives "size > '5'", and NotContains gives "name !% 'abc'". The value is
            // inserted as it is.
            return string.Format(
                filterType == AMFilter.Operator.Contains ? "{0}{3} like '%{1}%'" : "{0} {2} '{1}'",
                this.field,
                this.originalValue,
                oppString,
                filterType == AMFilter.Operator.NotContains ? " not" : "");
        }
    }
}
