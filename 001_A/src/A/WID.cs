using System.Collections.Generic;
using System.Linq;
using A;

namespace A
{
    [System.Diagnostics.DebuggerDisplay("{Name}")]
    sealed class WID : Pelvedor.DataModel.AMDataField
    {
        /// <summary>
        /// A range includes both its From and To bounds.
        /// </summary>
        private struct RangeEntry
        {
            public double From { get; set; }
            public double To { get; set; }
            public string Value { get; set; }

            public bool I(double value)
            {
                return value >= From && value <= To;
            }
        }

        private string path;

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        internal string Path
        {
            get { return path; }
            set { path = value; }
        }

        private bool isMultilingual;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is multilingual.
        /// </summary>
        /// <value><c>true</c> if is multilingual; otherwise, <c>false</c>.</value>
        internal bool IsMultilingual
        {
            get { return isMultilingual; }
            set { isMultilingual = value; }
        }

        private Dictionary<string, List<Pelvedor.PropertyBag>> extraProperties;

        /// <summary>
        /// Gets the extra properties.
        /// </summary>
        /// <value>The extra properties.</value>
        internal Dictionary<string, List<Pelvedor.PropertyBag>> ExtraProperties { get { return extraProperties; } private set { extraProperties = value; } }

        public WID()
            : base
                ()
        {
            ExtraProperties = new Dictionary<string, List<Pelvedor.PropertyBag>>();
        }


        /// <summary>
        /// Gets a value indicating whether this instance is computed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is computed; otherwise, <c>false</c>.
        /// </value>
        public override bool UseDisplayFunctionInTextTemplate
        {
            // Only fields of the Range data type count as computed.
            get { return DataTypeId == Pelvedor.Environment.DataTypes.Range; }
        }

        /// <summary>
        /// Gets the computer.
        /// </summary>
        /// <value>The computer.</value>
        public override Pelvedor.DataModel.FieldDisplayFuncDelegate DisplayFunction
        {
            get
            {
                if (DataTypeId == Pelvedor.Environment.DataTypes.Range)
                {
                    List<Pelvedor.PropertyBag> ranges;
                    // If the ranges property is missing, the base computer is used.
                    if (ExtraProperties.TryGetValue(HNB.D(201584), out ranges))
                    {
                        return CreateRangeComputer(ranges);
                    }

                    return base.DisplayFunction;
                }
                else
                {
                    return base.DisplayFunction;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has value ranges.
        /// </summary>
        /// <value><c>true</c> if it has value ranges; otherwise, <c>false</c>.</value>
        public bool ContainsRange
        {
            get
            {
                return DataTypeId == Pelvedor.Environment.DataTypes.Range
                                        ? ExtraProperties.ContainsKey(HNB.D(201584))
                                        : false;
            }
        }

        /// <summary>
        /// Converts the to number.
        /// </summary>
        /// <returns>The to number.</returns>
        /// <param name="value">Object</param>
        private double ToNumber(object value)
        {
            // Values that cannot be read as numbers map to 0 when their text is empty. Otherwise
            // they map to their string hash code, which can vary between runtimes.
            double? number = global::MitaDex.Global.DBDoubleNull(value);
            if (number.HasValue)
                return number.Value;
            else
            {
                string text = global::MitaDex.Global.DBString(value);
                if (string.IsNullOrEmpty(text))
                    return 0;
                else
                    return text.GetHashCode();
            }
        }

        /// <summary>
        /// Determines the value.
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="rows">The range definitions.</param>
        private Pelvedor.DataModel.FieldDisplayFuncDelegate CreateRangeComputer(IReadOnlyList<Pelvedor.PropertyBag> rows)
        {
            // Ranges are sorted by upper bound so the lookup below can stop at the first range
            // that contains the number.
            var ranges = rows.Select((Pelvedor.PropertyBag v) => new RangeEntry()
            {
                From = ToNumber(v[HNB.D(571228)]),
                To = ToNumber(v[HNB.D(571237)]),
                Value = global::MitaDex.Global.DBString(v[HNB.D(85412)])
            }).OrderBy(c => c.To).ToList();

            System.Func<object, string> compute = (object v) =>
            {
                var number = ToNumber(v);

                int index = 0;
                // Example: with ranges [0,10] and [20,30], 15 is contained in neither range, so
                // no label applies.
                while (index < ranges.Count && !ranges[index].I(number))
                    index++;

                // If ranges overlap, only the first range by upper bound that contains the number
                // is chosen.
                if (index < ranges.Count && ranges[index].From <= number)
                {
                    return ranges[index].Value;
                }
                else
                    return global::MitaDex.Global.DBString(v);
            };

            return new Pelvedor.DataModel.FieldDisplayFuncDelegate(compute);
        }
    }
}
