/*
 * Couples a type value with an attribute instance value and gives the pair value equality, so the
 * same combination found twice compares equal and hashes alike.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A{
	internal sealed class MOZ<T0, T1>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T0 type;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T1 attributeInstance;

		/// <summary>
		/// Stores both arguments as given, without null checks; null is a valid component
		/// throughout.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		public MOZ(T0 type, T1 attributeInstance)
		{
			this.type = type;
			this.attributeInstance = attributeInstance;
		}

		public T0 Type
		{
			get
			{
				return this.type;
			}
		}

		public T1 AttributeInstance
		{
			get
			{
				return this.attributeInstance;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		public override string ToString()
		{
			var stringBuilder = new System.Text.StringBuilder();
			// Three KOZ.Z results frame the two values.
			return stringBuilder.Append(KOZ.Z(596376)).Append(this.type).Append(KOZ.Z(596395)).Append(attributeInstance).Append(KOZ.Z(583129)).ToString();
		}

		[System.Diagnostics.DebuggerHidden]
		public override bool Equals(object value)
		{
			var other = value as MOZ<T0, T1>;
			// The cast gives null for foreign types, ending in false before any comparer runs.
			if (other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.type, other.type))
			{
				return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.attributeInstance, other.attributeInstance);
			}
			return false;
		}

		[System.Diagnostics.DebuggerHidden]
		public override int GetHashCode()
		{
			int hashCode = 370334698;
			// Each step multiplies the running value and adds one component's default-comparer
			// hash.
			hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.type);
			return (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.attributeInstance);
		}
	}
}
