/*
 * Holds an Index and a PlainPath value together; two holders are equal when both values match, and
 * they then share a hash code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace A
{
	internal sealed class FEB<T0, T1>
	{
		/// <summary>
		/// DebuggerBrowsable Never hides both fields from debugger windows, while the properties
		/// stay visible.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 first;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T1 second;

		[DebuggerHidden]
		public FEB(T0 first, T1 second)
		{
			this.first = first;
			this.second = second;
		}

		public T0 Index => this.first;

		public T1 PlainPath => this.second;

		[DebuggerHidden]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// The text is three WEB.U fragments with the two values between them.
			stringBuilder.Append(WEB.U(597374));
			stringBuilder.Append(this.first);
			stringBuilder.Append(WEB.U(597395));
			stringBuilder.Append(this.second);
			stringBuilder.Append(WEB.U(583411));
			return stringBuilder.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			bool result;
			// FEB<int,string>(1, "x") equals another FEB<int,string>(1, "x"), but never a
			// FEB<long,string>, because the type test fails.
			if (value is FEB<T0, T1>)
			{
				FEB<T0, T1> other = (FEB<T0, T1>)value;
				result = (EqualityComparer<T0>.Default.Equals(this.first, other.first) && EqualityComparer<T1>.Default.Equals(this.second, other.second));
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
			// The first hash is multiplied once more than the second, so swapped components
			// usually hash differently.
			int hash = 548938107;
			hash = -1521134295 * hash + EqualityComparer<T0>.Default.GetHashCode(this.first);
			return -1521134295 * hash + EqualityComparer<T1>.Default.GetHashCode(this.second);
		}
	}
}
