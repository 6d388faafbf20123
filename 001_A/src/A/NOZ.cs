/*
 * Pairs an entity value with a video value, read back through the properties e and video, and
 * compares pairs by those contents instead of by reference.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A{
	internal sealed class NOZ<T0, T1>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T0 entity;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly T1 videoValue;

		[System.Diagnostics.DebuggerHidden]
		public NOZ(T0 entity, T1 videoValue)
		{
			this.entity = entity;
			this.videoValue = videoValue;
		}

		public T0 e
		{
			get
			{
				return this.entity;
			}
		}

		public T1 video
		{
			get
			{
				return this.videoValue;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		public override string ToString()
		{
			var stringBuilder = new System.Text.StringBuilder();
			// The values go between three KOZ.Z results; StringBuilder appends nothing for a null
			// value.
			return stringBuilder.Append(KOZ.Z(594996)).Append(this.entity).Append(KOZ.Z(599093)).Append(videoValue).Append(KOZ.Z(583129)).ToString();
		}

		[System.Diagnostics.DebuggerHidden]
		public override bool Equals(object value)
		{
			var other = value as NOZ<T0, T1>;
			// Short-circuits: the second values are compared only if the cast succeeded and the
			// first values match.
			if (other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.entity, other.entity))
			{
				return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.videoValue, other.videoValue);
			}
			return false;
		}

		[System.Diagnostics.DebuggerHidden]
		public override int GetHashCode()
		{
			int hashCode = -1482188473;
			// The default comparers call each component's own GetHashCode, or use 0 for null.
			hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.entity);
			return (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.videoValue);
		}
	}
}
