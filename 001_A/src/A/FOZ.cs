/*
 * Pairs a column value with a foreign column value and compares instances by content; the first
 * value is read through the method sz and the second through the property foreignColumn.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A{
	internal sealed class FOZ<T0, T1>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T0 column;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T1 foreignColumnValue;

		[System.Diagnostics.DebuggerHidden]
		public FOZ(T0 column, T1 foreignColumnValue)
		{
			this.column = column;
			this.foreignColumnValue = foreignColumnValue;
		}

		/// <summary>
		/// Returns the first value as a plain method, so callers write sz() with parentheses,
		/// unlike the other accessor.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public T0 sz()
		{
			return this.column;
		}

		public T1 foreignColumn
		{
			get
			{
				return this.foreignColumnValue;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		public override string ToString()
		{
			var stringBuilder = new System.Text.StringBuilder();
			// A null value appends nothing, so the output keeps only the KOZ.Z pieces around it.
			return stringBuilder.Append(KOZ.Z(594754)).Append(this.column).Append(KOZ.Z(594821)).Append(foreignColumnValue).Append(KOZ.Z(583129)).ToString();
		}

		[System.Diagnostics.DebuggerHidden]
		public override bool Equals(object value)
		{
			// An exact type match is needed: a FOZ with other type arguments is a different class
			// and yields false.
			var other = value as FOZ<T0, T1>;
			if (other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.column, other.column))
			{
				return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.foreignColumnValue, other.foreignColumnValue);
			}
			return false;
		}

		[System.Diagnostics.DebuggerHidden]
		public override int GetHashCode()
		{
			int hashCode = 85819297;
			hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.column);
			return (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.foreignColumnValue);
		}
	}
}
