/*
 * Describes a field whose values can be shown through a range converter. This applies when the
 * data type is BB.MB and ExtraProperties holds a DETECT_LIST entry. Each list entry becomes a
 * ValueRange with inclusive bounds and a label. A value is converted to a number and then replaced
 * by the label of the range it falls in. Otherwise it falls back to its plain text, and other
 * fields use the base converter.
 */
namespace A
{
	using static Pelvedor.Environment;
	
	using Pelvedor.DataModel;
	using System.Collections.Generic;
	using System.Linq;

	[System.Diagnostics.DebuggerDisplay("{Name}")]
	internal sealed class SCB : SRC
	{
		private struct ValueRange
		{
			public double From { get; set; }
			public double To { get; set; }
			public string Value { get; set; }

			public bool Contains(double value)
			{
				// Both bounds are inclusive, so a range 0–10 contains 0 and 10.
				if (value < this.From)
					return false;
				return value <= To;
			}
		}

		public SCB() {
			// ExtraProperties starts empty, so HasDetectList and the range converter stay off
			// until a DETECT_LIST entry is added.
			this.ExtraProperties = new Dictionary<string, List<KJB>>();
		}

		internal string Path { get; set; }

		internal bool IsMultilingual { get; set; }

		internal Dictionary<string, List<KJB>> ExtraProperties { get; private set; }

		public override bool RY { get { return this.DataTypeId == BB.MB; } }

		/// <summary>
		/// A new converter, with its ranges rebuilt from the entries, is created on every read of
		/// FM.
		/// </summary>
		public override QRC FM { get { if (this.DataTypeId == BB.MB) { List<KJB> col; if (this.ExtraProperties.TryGetValue("DETECT_LIST", out col)) { return this.CreateDetectListConverter(col); } return base.FM; } return base.FM; } }

		public bool HasDetectList { get { if (this.DataTypeId == BB.MB) { return this.ExtraProperties.ContainsKey("DETECT_LIST"); } return false; } }

		private double ToNumber(object value)
		{
			double? num = PHB.ana(value);
			if (num.HasValue)
			{
				return num.Value;
			}
			string text = PHB.amu(value);
			// Null or empty text counts as 0, so it falls in any range covering 0.
			if (string.IsNullOrEmpty(text))
			{
				return 0.0;
			}
			// Other non-numeric text becomes its string hash code and is matched against the
			// ranges like any number.
			return ((object)text).GetHashCode();
		}

		private QRC CreateDetectListConverter(List<KJB> entries)
		{
			// Sorted by upper bound, so the first range that contains the number is the
			// candidate.
			List<ValueRange> ranges = (from entry in entries select this.ToRange(entry)).OrderBy(range => range.To).ToList<ValueRange>();
			// The sorted ranges are built once here and captured by the converter, which scans
			// them on every call.
			return new QRC(value =>
			{
				double number = this.ToNumber(value);
				int index = 0;
				while (index < ranges.Count && !ranges[index].Contains(number))
				{
					index++;
				}
				// With ranges 0–10 "Low" and 10–20 "High", 10 gives "Low", 15 gives "High" and 25
				// gives "25". A number in no range also gives the plain text.
				if (index < ranges.Count && ranges[index].From <= number)
				{
					return ranges[index].Value;
				}
				return PHB.amu(value);
			});
		}

		/// <summary>
		/// Both bounds go through ToNumber, so missing bounds read as 0 and numeric text is parsed.
		/// </summary>
		private ValueRange ToRange(KJB entry)
		{
			return new ValueRange
			{
				From = this.ToNumber(entry["LINE_OR_ZERO"]),
				To = this.ToNumber(entry["LINEOR_ZERO"]),
				Value = PHB.amu(entry["LNEOR_ZERO"])
			};
		}
	}
}
