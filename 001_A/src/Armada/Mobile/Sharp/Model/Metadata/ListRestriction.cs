/*
 * Describes one filter on a list column: a column name, a comparison kind and a value. It doubles
 * as the equality comparer that Contents passes to Distinct, so rows collapse when their column
 * values match. Filter turns the restriction into a row predicate. It uses a typed comparison from
 * the DataField when one is set, an integer comparison when the column name carries a type suffix,
 * and case-insensitive text matching otherwise. ToString renders the same restriction as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Scripting.Operators;
using Pelvedor;
using Pelvedor.Scripting.Model;
using A;

namespace Armada.Mobile.Sharp.Model.Metadata
{
	/// <summary>
	/// Build a distinct list, based on a given 'CMSListContent' field.
	/// </summary>
	internal sealed class ListRestriction : SKL, IEqualityComparer<CMSListContent>
	{
		private readonly string _columnName = null;
		private AKL.TKL _operation = 0;
		private object _value = null;

		/// <summary>
		/// Create a restriction from the given restriction.
		/// </summary>
		public ListRestriction(ListRestriction restriction)
		{
			_columnName = restriction._columnName;
			_operation = restriction._operation;
			_value = restriction._value;
			this.DataField = restriction.DataField;
			this.ListDefinition = restriction.ListDefinition;
		}

		/// <summary>
		/// Create a restriction from the given values.
		/// </summary>
		public ListRestriction(string columnName, AKL.TKL op, object value)
		{
			_columnName = columnName;
			_operation = op;
			// Unlike the copy constructor, this leaves DataField and ListDefinition unset.
			this.Value = value;
		}

		public JWF DataField { get; private set; }
		public FDL ListDefinition { get; private set; }

		/// <summary>Column name.</summary>
		public string ColumnName
		{
			get { return _columnName; }
		}

		/// <summary>Restriction operation.</summary>
		public AKL.TKL Operation
		{
			get { return _operation; }
			set { _operation = value; }
		}

		/// <summary>Restriction value.</summary>
		public object Value
		{
			get { return _value; }
			set { SetValue(value); }
		}

		private void SetValue(object restrictionValue)
		{
			_value = restrictionValue;
		}

		/// <summary>
		/// Returns the product of the affected list contents.
		/// </summary>
		public IEnumerable<CMSListContent> Contents
		{
			// Enumerable.Distinct keeps the first row for each key, as defined by Equals and
			// GetHashCode below.
			get { return this.ListDefinition.Distinct(this); }
		}

		public bool Equals(CMSListContent x, CMSListContent y)
		{
			if (this.DataField != null)
			{
				var format = this.DataField.DisplayFunction;
				return
				    String.Equals(format(x.GetValue(_columnName)),
				        format(y.GetValue(_columnName)));
			}
			// Without a DataField, values compare as their ToString text with null mapped to
			// empty, so a null and an empty string count as the same entry.
			return
				String.Equals(
					(x.GetValue(_columnName) ?? String.Empty).ToString(),
					(y.GetValue(_columnName) ?? String.Empty).ToString());
		}

		public int GetHashCode(CMSListContent obj)
		{
			if (this.DataField != null)
			{
				var f = this.DataField.DisplayFunction;
				return f(obj.GetValue(_columnName)).GetHashCode();
			}
			// Must hash the same text that Equals compares, or Distinct would miss duplicates.
			return ((obj.GetValue(_columnName) ?? String.Empty).ToString()).GetHashCode();
		}

		private Func<object, object, int> GetComparer()
		{
			if (this.DataField != null)
				return this.DataField.GetValueCompareFunction();
			else
			{
				var dataType = GetColumnDataType();
				if (String.IsNullOrEmpty(dataType))
					return null;

				// Integer comparison is chosen only when the suffix after the column prefix
				// matches this name case-insensitively; any other suffix gives no comparer.
				if (dataType.ToLower() == IPC.D(257729))
					return CompareAsIntegers;
			}
			return null;
		}

		private object GetComparableValue()
		{
			if (this.DataField != null)
				return this.DataField.ConvertValueToTypedValue(_value);
			else
			{
				var dataType = GetColumnDataType();
				if (String.IsNullOrEmpty(dataType))
					return null;

				// Kept in step with GetComparer, so the value is converted for exactly the
				// comparer that will use it.
				if (dataType.ToLower() == IPC.D(257729))
					return ALL.jvp(_value);
			}
			return null;
		}

		private string GetColumnDataType()
		{
			if (this.ColumnName != null &&
				this.ColumnName.StartsWith(IPC.D(227908)))
			{
				// Trim removes surrounding spaces before the first three characters are cut off;
				// an empty remainder is reported as no type.
				var result = this.ColumnName.Trim().Remove(0, 3);
				if (String.IsNullOrEmpty(result))
					return null;
				return result;
			}
			else
				return null;
		}

		/// <summary>
		/// Returns the restriction as a filter.
		/// </summary>
		public Func<CMSListContent, bool> Filter
		{
			get
			{
				// Computed once per read of Filter and captured by the typed lambdas, whereas the
				// text fallbacks MatchesValue and DiffersFromValue read _value at each call.
				var comparableValue = this.GetComparableValue();
				var format = this.GetComparer();
				switch (_operation)
				{
					case AKL.TKL.C:
						// The search text goes through GKL.D once, and each row's text goes
						// through the same call before a case-insensitive substring search.
						var containsValue = GKL.D(ALL.jvq(_value));
						return row => GKL.D((row.GetValue(_columnName) ?? String.Empty).ToString())
							.IndexOf(containsValue, StringComparison.OrdinalIgnoreCase) >= 0;
					case AKL.TKL.Z:
						var notContainsValue = GKL.D(ALL.jvq(_value));
						return row => GKL.D((row.GetValue(_columnName) ?? String.Empty).ToString())
							.IndexOf(notContainsValue, StringComparison.OrdinalIgnoreCase) < 0;
					case AKL.TKL.G:
						{
							// DateTime fields compare only their Date parts, so two values on the
							// same day but at different times are not counted as different.
							if (format != null && this.DataField != null && JWF.GetDataType(this.DataField.DataTypeId) == typeof(DateTime))
								return row => ALL.jvs(row.GetValue(_columnName)).Date != ((DateTime) comparableValue).Date;
							// Without a comparer, this falls back to case-insensitive text
							// inequality.
							if (format != null)
								return row => format(row.GetValue(_columnName), comparableValue) != 0;
							else
								return DiffersFromValue;
						}
					case AKL.TKL.R:
						{
							if (format != null)
							{
								if (this.DataField != null &&
								    JWF.GetDataType(this.DataField.DataTypeId) == typeof(DateTime))
								{
									var dv = ((DateTime) comparableValue).Date;
									return row => ALL.jvs(row.GetValue(_columnName)).Date > dv;
								}
								else
								{
									// The comparer's sign gives the direction: CompareAsIntegers
									// subtracts the two ALL.jvp results, so if those are 7 and 5,
									// the result 2 > 0 lets the row through.
									return row => format(row.GetValue(_columnName), comparableValue) > 0;
								}
							}
							else
							{
								// With no comparer, an ordering comparison like this one becomes
								// case-insensitive text equality.
								return MatchesValue;
							}
						}
					case AKL.TKL.J:
						{
							if (format != null)
							{
								if (this.DataField != null &&
								    JWF.GetDataType(this.DataField.DataTypeId) == typeof(DateTime))
								{
									var dv = ((DateTime) comparableValue).Date;
									return row => ALL.jvs(row.GetValue(_columnName)).Date >= dv;
								}
								else
								{
									return row => format(row.GetValue(_columnName), comparableValue) >= 0;
								}
							}
							else
							{
								return MatchesValue;
							}
						}
					case AKL.TKL.U:
						{
							if (format != null)
							{
								if (this.DataField != null &&
								    JWF.GetDataType(this.DataField.DataTypeId) == typeof(DateTime))
								{
									var dv = ((DateTime) comparableValue).Date;
									return row => ALL.jvs(row.GetValue(_columnName)).Date < dv;
								}
								else
								{
									return row => format(row.GetValue(_columnName), comparableValue) < 0;
								}
							}
							else
							{
								return MatchesValue;
							}
						}
					case AKL.TKL.V:
						{
							if (format != null)
							{
								if (this.DataField != null &&
								    JWF.GetDataType(this.DataField.DataTypeId) == typeof(DateTime))
								{
									var dv = ((DateTime) comparableValue).Date;
									return row => ALL.jvs(row.GetValue(_columnName)).Date <= dv;
								}
								else
								{
									return row => format(row.GetValue(_columnName), comparableValue) <= 0;
								}
							}
							else
							{
								return MatchesValue;
							}
						}
					// Any other operation, including values outside the listed cases, tests
					// equality.
					default:
						{
							if (format == null)
							{
								return MatchesValue;
							}
							else
							{
								if (this.DataField != null &&
								    JWF.GetDataType(this.DataField.DataTypeId) == typeof(DateTime))
								{
									var dv = ((DateTime) comparableValue).Date;
									return row => ALL.jvs(row.GetValue(_columnName)).Date == dv;
								}
								else
								{
									return row => format(row.GetValue(_columnName), comparableValue) == 0;
								}
							}
						}
				}
			}
		}

		private bool MatchesValue(CMSListContent row)
		{
			// A null column value is compared as an empty string.
			var value = row.GetValue(_columnName) ?? String.Empty;
			return value.ToString().Equals(ALL.jvq(_value), StringComparison.OrdinalIgnoreCase);
		}

		private bool DiffersFromValue(CMSListContent row)
		{
			var value = row.GetValue(_columnName) ?? String.Empty;
			return !value.ToString().Equals(ALL.jvq(_value), StringComparison.OrdinalIgnoreCase);
		}

		private int CompareAsIntegers(object x, object y)
		{
			return ALL.jvp(x) - ALL.jvp(y);
		}

		/// <summary>Restriction value is empty?</summary>
		public bool IsEmpty
		{
			// Only null counts as empty; an empty string is a real value.
			get { return _value == null; }
		}

		public override string ToString()
		{
			// This default operator text covers every operation not listed below.
			var o = IPC.D(136711);
			switch (_operation)
			{
				case AKL.TKL.C:
					o = IPC.D(241102);
					break;
				case AKL.TKL.Z:
					o = IPC.D(462883);
					break;
				case AKL.TKL.G:
					o = IPC.D(462878);
					break;
				case AKL.TKL.R:
					o = IPC.D(462898);
					break;
				case AKL.TKL.J:
					o = IPC.D(462888);
					break;
				case AKL.TKL.U:
					o = IPC.D(462901);
					break;
				case AKL.TKL.V:
					o = IPC.D(462893);
					break;
			}

			// Operation C gets its own format string. The arguments are the column, the value and
			// the operator text, plus a fourth that is non-empty only for Z.
			var result =
				String.Format(
						(_operation == AKL.TKL.C) ? IPC.D(462983) : IPC.D(462956),
						_columnName,
						_value,
						o,
						_operation == AKL.TKL.Z ? IPC.D(463022) : "");

			return result;
		}
	}
}
