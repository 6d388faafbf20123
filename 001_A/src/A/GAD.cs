/*
 * Holds an immutable triple of three generic values with value semantics. The constructor fixes
 * the three readonly fields, and equality, hashing and text each take the fields in constructor
 * order. Two instances are equal only when all three fields match under their default equality
 * comparers, so equal triples always hash alike and can serve as dictionary keys.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Text;

namespace A
{
	internal sealed class GAD<TRowId, TColumnName, TTranslatedValue>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TRowId _rowId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TColumnName _columnName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TTranslatedValue _translatedValue;

		public TRowId RowId
		{
			get
			{
				return _rowId;
			}
		}

		public TColumnName ColumnName
		{
			get
			{
				return _columnName;
			}
		}

		public TTranslatedValue TranslatedValue
		{
			get
			{
				return _translatedValue;
			}
		}

		[DebuggerHidden]
		public override string ToString()
		{
			// Fixed YAD.A pieces surround the three fields, and a null field leaves an empty gap
			// between its pieces.
			return new StringBuilder().Append(YAD.A(543067)).Append(_rowId).Append(YAD.A(543088))
				.Append(_columnName)
				.Append(YAD.A(543119))
				.Append(_translatedValue)
				.Append(YAD.A(533695))
				.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			GAD<TRowId, TColumnName, TTranslatedValue> other = value as GAD<TRowId, TColumnName, TTranslatedValue>;
			// The as cast rejects null and other types; after that the fields are compared in
			// order, stopping at the first mismatch.
			if (other != null && global::System.Collections.Generic.EqualityComparer<TRowId>.Default.Equals(_rowId, other._rowId) && global::System.Collections.Generic.EqualityComparer<TColumnName>.Default.Equals(_columnName, other._columnName))
			{
				return global::System.Collections.Generic.EqualityComparer<TTranslatedValue>.Default.Equals(_translatedValue, other._translatedValue);
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// The fields fold in as ((seed*m + h1)*m + h2)*m + h3 with m = -1521134295, wrapping
			// on overflow, and null fields add 0.
			int hash = -1806045374;
			hash = -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TRowId>.Default.GetHashCode(_rowId);
			hash = -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TColumnName>.Default.GetHashCode(_columnName);
			return -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TTranslatedValue>.Default.GetHashCode(_translatedValue);
		}

		[DebuggerHidden]
		public GAD(TRowId rowId, TColumnName columnName, TTranslatedValue translatedValue)
		{
			_rowId = rowId;
			_columnName = columnName;
			_translatedValue = translatedValue;
		}
	}
}
