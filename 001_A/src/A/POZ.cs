/*
 * Pairs a handler library value with a method value, exposed as commandHandlerLib and
 * commandMethod, and treats two pairs as equal when both values are equal under default comparers.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A{
	internal sealed class POZ<T0, T1>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T0 handlerLib;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T1 method;

		[System.Diagnostics.DebuggerHidden]
		public POZ(T0 handlerLib, T1 method)
		{
			this.handlerLib = handlerLib;
			this.method = method;
		}

		public T0 commandHandlerLib
		{
			get
			{
				return this.handlerLib;
			}
		}

		public T1 commandMethod
		{
			get
			{
				return this.method;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		public override string ToString()
		{
			var stringBuilder = new System.Text.StringBuilder();
			// The handler value comes first, then the method, each between KOZ.Z results.
			return stringBuilder.Append(KOZ.Z(596256)).Append(this.handlerLib).Append(KOZ.Z(596301)).Append(method).Append(KOZ.Z(583129)).ToString();
		}

		[System.Diagnostics.DebuggerHidden]
		public override bool Equals(object value)
		{
			var other = value as POZ<T0, T1>;
			// Classes in either slot are compared with their own Equals, which without an override
			// means reference identity.
			if (other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.handlerLib, other.handlerLib))
			{
				return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.method, other.method);
			}
			return false;
		}

		[System.Diagnostics.DebuggerHidden]
		public override int GetHashCode()
		{
			int hashCode = 1487197059;
			// Any change to Equals needs a matching change here, since equal pairs must hash
			// alike.
			hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.handlerLib);
			return (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.method);
		}
	}
}
