/*
 * Data field that can swap its display function for a range lookup. This happens when its type is
 * MJ.DataTypes.Range and its ExtraProperties hold a list under the OJK.N(201012) key.
 * DisplayFunction then returns a delegate built by GetDiscreteColor. GetDiscreteColor turns each
 * listed record into a From, To and Value range and maps a shown value to the Value of the
 * matching range. GetValue converts both range bounds and shown values to doubles so they can be
 * compared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MJ = Pelvedor.Environment;
using PFN = Pelvedor.DataModel.FieldDisplayFuncDelegate;

namespace A
{
    [DebuggerDisplay("{Name}")]
    internal sealed class ZTN : Pelvedor.DataModel.AMDataField
    {
        public ZTN()
        {
            // ExtraProperties starts empty, so a new field reports IsDiscrete as false and keeps
            // the base DisplayFunction.
            ExtraProperties = new Dictionary<string, List<FOL>>();
        }

        internal string Path { get; set; }

        internal bool IsMultilingual { get; set; }

        internal Dictionary<string, List<FOL>> ExtraProperties { get; private set; }

        #region overrides
        public override bool UseDisplayFunctionInTextTemplate
        {
            get
            {
                // Only fields of data type MJ.DataTypes.Range report UseDisplayFunctionInTextTemplate as true.
                return DataTypeId == MJ.DataTypes.Range;
            }
        }

        /// <summary>
        /// Gets whether this field is numearic, and contains AT LEAST one value defined as discrete.
        /// </summary>
        public bool IsDiscrete
        {
            get
            {
                if (DataTypeId == MJ.DataTypes.Range)
                {
                    // Only the presence of the key counts; an empty list still gives true.
                    return ExtraProperties.ContainsKey(OJK.N(201012));
                }
                return false;
            }
        }

        public override PFN DisplayFunction
        {
            get
            {
                // Only fields of data type MJ.DataTypes.Range with a range list get range mapping; all
                // others use the base DisplayFunction.
                if (DataTypeId == MJ.DataTypes.Range)
                {
                    List<FOL> values;
                    if (ExtraProperties.TryGetValue(OJK.N(201012), out values))
                    {
                        return GetDiscreteColor(values);
                    }
                    return base.DisplayFunction;
                }
                return base.DisplayFunction;
            }
        }

        private double GetValue(object o)
        {
            // Values readable as doubles are used as they are. Other non-empty strings map to
            // their hash code, and null or empty strings map to 0, so a text bound matches a text
            // value with the same hash code.
            var d = global::MitaDex.Global.DBDoubleNull(o);
            if (d != null)
            {
                return d.Value;
            }

            string s = global::MitaDex.Global.DBString(o);
            if (string.IsNullOrEmpty(s))
            {
                return 0;
            }

            return s.GetHashCode();
        }

        private PFN GetDiscreteColor(List<FOL> values)
        {
            // Ranges are sorted by their upper bound, so the lookup below can stop at the first
            // range that contains the value.
            var ranges = values.Select(v => new ValueRange { From = GetValue(v[OJK.N(569892)]), To = GetValue(v[OJK.N(569901)]), Value = global::MitaDex.Global.DBString(v[OJK.N(84679)]) }).OrderBy(r => r.To).ToList();
            Func<object, string> func = delegate (object v)
            {
                var i = 0;
                double num = GetValue(v);
                // Scans the ranges in ascending To order and stops at the first one that contains
                // the value. With ranges 0–10 "low" and 10–20 "high", the value 10 gives "low" and
                // 15 gives "high". The value 25 matches none and falls back to its DBString text.
                while (i < ranges.Count && !ranges[i].Contains(num))
                {
                    i++;
                }
                if (i < ranges.Count && ranges[i].From <= num)
                {
                    return ranges[i].Value;
                }
                return global::MitaDex.Global.DBString(v);
            };
            return new PFN(func);
        }
        #endregion

        private struct ValueRange
        {
            public double From { get; set; }

            public double To { get; set; }

            public string Value { get; set; }

            public bool Contains(double value)
            {
                if (value >= From)
                {
                    // Both bounds are inclusive.
                    return value <= To;
                }
                return false;
            }
        }
    }

}
