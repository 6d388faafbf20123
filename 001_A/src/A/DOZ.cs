/*
 * Keeps a constructor value and a parameters value in readonly fields set once by the constructor,
 * and bases ToString, Equals and GetHashCode on exactly those two, giving value semantics.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A{
	internal sealed class DOZ<T0, T1>
	{
		/// <summary>
		/// Hidden from debugger variable views; the Constructor and Parameters properties show the
		/// same values.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T0 constructor;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T1 parameters;

		[System.Diagnostics.DebuggerHidden]
		public DOZ(T0 constructor, T1 parameters)
		{
			this.constructor = constructor;
			this.parameters = parameters;
		}

		public T0 Constructor
		{
			get
			{
				return this.constructor;
			}
		}

		public T1 Parameters
		{
			get
			{
				return this.parameters;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		public override string ToString()
		{
			var stringBuilder = new System.Text.StringBuilder();
			return stringBuilder.Append(KOZ.Z(596747)).Append(this.constructor).Append(KOZ.Z(595391)).Append(parameters).Append(KOZ.Z(583129)).ToString();
		}

		[System.Diagnostics.DebuggerHidden]
		public override bool Equals(object value)
		{
			var other = value as DOZ<T0, T1>;
			// Both values must match under their default equality comparers; two nulls count as
			// equal.
			if (other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.constructor, other.constructor))
			{
				return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.parameters, other.parameters);
			}
			return false;
		}

		[System.Diagnostics.DebuggerHidden]
		public override int GetHashCode()
		{
			int hashCode = 838985494;
			// Equal pairs always produce equal codes, as Equals requires; a null component hashes
			// as 0.
			hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.constructor);
			return (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.parameters);
		}
	}
}
