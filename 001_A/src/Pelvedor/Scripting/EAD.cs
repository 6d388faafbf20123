/*
 * Bundles a row id, a column name and a translated value into one immutable value object. Equality
 * requires the other object to be the same closed EAD type with all three parts equal under their
 * default comparers. The hash combines the same three parts, so equal instances hash alike.
 */
using A;
namespace Pelvedor.Scripting
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Text;

	internal sealed class EAD<TRowId, TColumnName, TTranslatedValue>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TRowId rowId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TColumnName columnName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TTranslatedValue translatedValue;

		[DebuggerHidden()]
		public EAD(TRowId rowId, TColumnName columnName, TTranslatedValue translatedValue)
		{
			this.rowId = rowId;
			this.columnName = columnName;
			this.translatedValue = translatedValue;
		}

		public TRowId RowId
		{
			get
			{
				return this.rowId;
			}
		}

		public TColumnName ColumnName
		{
			get
			{
				return this.columnName;
			}
		}

		public TTranslatedValue TranslatedValue
		{
			get
			{
				return this.translatedValue;
			}
		}

		[DebuggerHidden()]
		public override string ToString()
		{
			StringBuilder builder1 = new StringBuilder();
			// Each part is preceded by a label from WAD.A, and the text ends with a closing label;
			// null parts append nothing.
			builder1.Append(WAD.A(542577));
			builder1.Append(this.rowId);
			builder1.Append(WAD.A(542598));
			builder1.Append(this.columnName);
			builder1.Append(WAD.A(542629));
			builder1.Append(this.translatedValue);
			builder1.Append(WAD.A(533205));
			return builder1.ToString();
		}

		[DebuggerHidden()]
		public override bool Equals(object value)
		{
			// Comparison runs row id, then column name, then translated value, returning false at
			// the first mismatch or when the argument is null or of another type.
			EAD<TRowId, TColumnName, TTranslatedValue> other = value as EAD<TRowId, TColumnName, TTranslatedValue>;
			if (other != null)
			{
				if (EqualityComparer<TRowId>.Default.Equals(this.rowId, other.rowId))
				{
					if (EqualityComparer<TColumnName>.Default.Equals(this.columnName, other.columnName))
					{
						return EqualityComparer<TTranslatedValue>.Default.Equals(this.translatedValue, other.translatedValue);
					}
				}
			}
			return false;
		}

		[DebuggerHidden()]
		public override int GetHashCode()
		{
			int num1 = -1806045374;
			// Hashes are combined in the same field order in which Equals compares them.
			num1 = -1521134295 * num1 + EqualityComparer<TRowId>.Default.GetHashCode(this.rowId);
			num1 = -1521134295 * num1 + EqualityComparer<TColumnName>.Default.GetHashCode(this.columnName);
			num1 = -1521134295 * num1 + EqualityComparer<TTranslatedValue>.Default.GetHashCode(this.translatedValue);
			return num1;
		}
	}
}
