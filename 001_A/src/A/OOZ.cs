/*
 * Holds a constructor value and a parameter values value, exposed as the properties constructor
 * and parameters, with equality and hashing defined on both, so duplicates collapse in sets.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A{
	internal sealed class OOZ<T0, T1>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T0 ctorValue;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T1 parameterValues;

		/// <summary>
		/// No validation: any values, null included, are accepted and kept unchanged.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		public OOZ(T0 ctorValue, T1 parameterValues)
		{
			this.ctorValue = ctorValue;
			this.parameterValues = parameterValues;
		}

		public T0 constructor
		{
			get
			{
				return this.ctorValue;
			}
		}

		public T1 parameters
		{
			get
			{
				return this.parameterValues;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		public override string ToString()
		{
			var stringBuilder = new System.Text.StringBuilder();
			// The same shape as the other pair types: KOZ.Z text, first value, KOZ.Z text, second
			// value, closing KOZ.Z text.
			return stringBuilder.Append(KOZ.Z(596603)).Append(this.ctorValue).Append(KOZ.Z(596636)).Append(parameterValues).Append(KOZ.Z(583129)).ToString();
		}

		[System.Diagnostics.DebuggerHidden]
		public override bool Equals(object value)
		{
			var other = value as OOZ<T0, T1>;
			// Null or a different type fails the cast and yields false; otherwise both components
			// must be equal.
			if (other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.ctorValue, other.ctorValue))
			{
				return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.parameterValues, other.parameterValues);
			}
			return false;
		}

		[System.Diagnostics.DebuggerHidden]
		public override int GetHashCode()
		{
			int hashCode = -1750476964;
			hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.ctorValue);
			return (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.parameterValues);
		}
	}
}
