/*
 * Holds an immutable pair of two generic values with value equality and hashing. The first value
 * is read through the method ina, while the second has a property. Both readonly fields are set
 * once by the constructor.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Text;

namespace A
{
	internal sealed class KAD<TColumn, TForeignColumn>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TColumn _column;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TForeignColumn _foreignColumn;

		public TColumn ina()
		{
			return _column;
		}

		public TForeignColumn foreignColumn
		{
			get
			{
				return _foreignColumn;
			}
		}

		[DebuggerHidden]
		public override string ToString()
		{
			// Each field is placed between fixed YAD.A pieces, and a null field contributes
			// nothing.
			return new StringBuilder().Append(YAD.A(543371)).Append(_column).Append(YAD.A(543438))
				.Append(_foreignColumn)
				.Append(YAD.A(533695))
				.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			// A failed as cast (null or a different closed type) returns false before any field
			// comparison.
			KAD<TColumn, TForeignColumn> other = value as KAD<TColumn, TForeignColumn>;
			if (other != null && global::System.Collections.Generic.EqualityComparer<TColumn>.Default.Equals(_column, other._column))
			{
				return global::System.Collections.Generic.EqualityComparer<TForeignColumn>.Default.Equals(_foreignColumn, other._foreignColumn);
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// The result is m*(m*seed + h1) + h2 with m = -1521134295, wrapping on overflow, and a
			// null field adds 0.
			int hash = 85819297;
			hash = -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TColumn>.Default.GetHashCode(_column);
			return -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TForeignColumn>.Default.GetHashCode(_foreignColumn);
		}

		[DebuggerHidden]
		public KAD(TColumn column, TForeignColumn foreignColumn)
		{
			_column = column;
			_foreignColumn = foreignColumn;
		}
	}
}
