/*
 * Stores a constructorInfo value and a parameterTypes value and treats two instances as equal when
 * both values match, which lets them serve as keys for lookups.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A{
	internal sealed class GOZ<T0, T1>
	{
		/// <summary>
		/// The fields are never reassigned, so a stored pair keeps pointing at the same two values.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T0 constructorInfo;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T1 parameterTypes;

		[System.Diagnostics.DebuggerHidden]
		public GOZ(T0 constructorInfo, T1 parameterTypes)
		{
			this.constructorInfo = constructorInfo;
			this.parameterTypes = parameterTypes;
		}

		public T0 ConstructorInfo
		{
			get
			{
				return this.constructorInfo;
			}
		}

		public T1 ParameterTypes
		{
			get
			{
				return this.parameterTypes;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		public override string ToString()
		{
			var stringBuilder = new System.Text.StringBuilder();
			// The output is the three KOZ.Z results interleaved with both values; null values add
			// no text.
			return stringBuilder.Append(KOZ.Z(596667)).Append(this.constructorInfo).Append(KOZ.Z(596708)).Append(parameterTypes).Append(KOZ.Z(583129)).ToString();
		}

		[System.Diagnostics.DebuggerHidden]
		public override bool Equals(object value)
		{
			var other = value as GOZ<T0, T1>;
			if (other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.constructorInfo, other.constructorInfo))
			{
				return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.parameterTypes, other.parameterTypes);
			}
			return false;
		}

		[System.Diagnostics.DebuggerHidden]
		public override int GetHashCode()
		{
			// The seed and multiplier are fixed, so given component hashes always give the same
			// code; order matters because the first hash is multiplied again.
			int hashCode = -1265929243;
			hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.constructorInfo);
			return (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.parameterTypes);
		}
	}
}
