/*
 * Two-value container exposed as e and field. Equality and hashing cover both values, so a GEB
 * works as a dictionary or set key only while its components' own hash codes stay stable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace A
{
	internal sealed class GEB<T0, T1>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 first;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T1 second;

		[DebuggerHidden]
		public GEB(T0 first, T1 second)
		{
			this.first = first;
			this.second = second;
		}

		public T0 e => this.first;

		public T1 field => this.second;

		[DebuggerHidden]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Starts with the same WEB.U(595401) fragment that MEB uses.
			stringBuilder.Append(WEB.U(595401));
			stringBuilder.Append(this.first);
			stringBuilder.Append(WEB.U(595414));
			stringBuilder.Append(this.second);
			stringBuilder.Append(WEB.U(583411));
			return stringBuilder.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			bool result;
			// A null argument fails the type test and returns false.
			if (value is GEB<T0, T1>)
			{
				GEB<T0, T1> other = (GEB<T0, T1>)value;
				result = EqualityComparer<T0>.Default.Equals(this.first, other.first) && EqualityComparer<T1>.Default.Equals(this.second, other.second);
			}
			else
			{
				result = false;
			}
			return result;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// Starts from a per-type seed, then mixes in each component hash in turn.
			int hash = 751919249;
			hash = -1521134295 * hash + EqualityComparer<T0>.Default.GetHashCode(this.first);
			return -1521134295 * hash + EqualityComparer<T1>.Default.GetHashCode(this.second);
		}
	}
}
