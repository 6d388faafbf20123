/*
 * Pairs an entity value with a field value, read through e and field, and supplies content-based
 * equality, hashing and a text form for the pair.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A{
	internal sealed class ZOZ<T0, T1>
	{
		/// <summary>
		/// Hidden from debugger displays; the e and field properties expose these values.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T0 entity;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T1 fieldValue;

		[System.Diagnostics.DebuggerHidden]
		public ZOZ(T0 entity, T1 fieldValue)
		{
			this.entity = entity;
			this.fieldValue = fieldValue;
		}

		public T0 e
		{
			get
			{
				return this.entity;
			}
		}

		public T1 field
		{
			get
			{
				return this.fieldValue;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		public override string ToString()
		{
			var stringBuilder = new System.Text.StringBuilder();
			// A null entity or field adds no characters between the KOZ.Z pieces.
			return stringBuilder.Append(KOZ.Z(594996)).Append(this.entity).Append(KOZ.Z(595009)).Append(fieldValue).Append(KOZ.Z(583129)).ToString();
		}

		[System.Diagnostics.DebuggerHidden]
		public override bool Equals(object value)
		{
			var other = value as ZOZ<T0, T1>;
			// Two nulls in matching slots count as equal through the default comparers.
			if (other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.entity, other.entity))
			{
				return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.fieldValue, other.fieldValue);
			}
			return false;
		}

		[System.Diagnostics.DebuggerHidden]
		public override int GetHashCode()
		{
			int hashCode = 751919249;
			// The entity's hash is folded in first, then the field's; each null contributes 0.
			hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.entity);
			return (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.fieldValue);
		}
	}
}
