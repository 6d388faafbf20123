using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Pelvedor.IoC;
using Pelvedor.Services;
using MitaDex;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// A field described by a web service. Only fields of the Range data type get the
	/// image-by-range display function.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Name}")]
	internal class WSDataField : AMDataField
	{
		#region Properties

		internal string Path { get; set; }
		internal bool IsMultilingual { get; set; }
		internal Dictionary<string, List<PropertyBag>> ExtraProperties { get; private set; }

		#endregion

		#region Constructors

		public WSDataField()
			: base()
		{
			this.ExtraProperties = new Dictionary<string, List<PropertyBag>>();
		}

		#endregion

		#region Display functions

		public override bool UseDisplayFunctionInTextTemplate
		{
			get
			{
				return this.DataTypeId == Environment.DataTypes.Range;
			}
		}

		public override FieldDisplayFuncDelegate DisplayFunction
		{
			get
			{
				if (this.DataTypeId == Environment.DataTypes.Range)
				{
					List<PropertyBag> rangeList;

					// Without a "ranges" entry, a Range field falls back to the base display
					// function.
					if (this.ExtraProperties.TryGetValue("ranges", out rangeList))
						return CreateRangeConverter(rangeList);
					else
						return base.DisplayFunction;
				}
				else
					return base.DisplayFunction;
			}
		}

		public bool ContainsRange
		{
			get { return this.DataTypeId == Environment.DataTypes.Range && this.ExtraProperties.ContainsKey("ranges"); }
		}

		private double ConvertToDouble(object value)
		{
			// Numeric input is used as is. Other text maps to its string hash code, and null or
			// empty maps to 0.
			var result = value.DBDoubleNull();

			if (result.HasValue)
				return result.Value;
			else
			{
				var input = value.DBString();

				if (string.IsNullOrEmpty(input))
					return 0;
				else
					return input.GetHashCode();
			}
		}

		private struct DoubleRange
		{
			public double From { get; set; }
			public double To { get; set; }
			public string Value { get; set; }

			public bool IsInRange(double value)
			{
				return From <= value && value <= To;
			}
		}

		private FieldDisplayFuncDelegate CreateRangeConverter(List<PropertyBag> ranges)
		{
			// The ranges are sorted by their upper bound so the scan below can stop at the first
			// range that contains the value.
			var converter = ranges.Select(range => new DoubleRange
			{
				From = ConvertToDouble(range["from"]),
				To = ConvertToDouble(range["to"]),
				Value = range["imageId"].DBString()
			})
				.OrderBy(range => range.To)
				.ToList();

			return (input) =>
		{
			var value = ConvertToDouble(input);

			int index = 0;

			// Say the ranges are [0,10]->a and [20,30]->b. Then 5 stops at the first range and 15,
			// in neither, passes both.
			while (index < converter.Count && !converter[index].IsInRange(value))
				index++;

			// When the value is past every range, or falls in a gap (15 in the example), the raw
			// input text is shown instead of an image id.
			if (index >= converter.Count || converter[index].From > value)
				return input.DBString();
			else
				return converter[index].Value;
		};
	}

	#endregion
}

}
