/*
 * Holds two values, table and foreignColumnValue, in read-only fields and bases equality, hashing
 * and text on exactly those two, so two instances built from equal values act as the same key in a
 * Dictionary or HashSet.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A{
	internal sealed class COZ<T0, T1>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T0 table;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T1 foreignColumnValue;

		[System.Diagnostics.DebuggerHidden]
		public COZ(T0 table, T1 foreignColumnValue)
		{
			this.table = table;
			this.foreignColumnValue = foreignColumnValue;
		}

		public T0 tb
		{
			get
			{
				return this.table;
			}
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
			// The two values sit between the results of three KOZ.Z calls; a null value adds no
			// text.
			return stringBuilder.Append(KOZ.Z(594858)).Append(this.table).Append(KOZ.Z(594821)).Append(foreignColumnValue).Append(KOZ.Z(583129)).ToString();
		}

		[System.Diagnostics.DebuggerHidden]
		public override bool Equals(object value)
		{
			// Null, or anything that is not a COZ with identical type arguments, fails the cast
			// and returns false.
			var other = value as COZ<T0, T1>;

			if (other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.table, other.table))
			{
				return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.foreignColumnValue, other.foreignColumnValue);
			}
			return false;
		}

		[System.Diagnostics.DebuggerHidden]
		public override int GetHashCode()
		{
			int hashCode = -1034583551;
			// The first value is folded in before the second, so a swapped pair usually hashes
			// differently.
			hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.table);
			return (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.foreignColumnValue);
		}
	}
}
