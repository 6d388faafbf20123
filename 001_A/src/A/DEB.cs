/*
 * Immutable pair of two generic values with value semantics: Equals and GetHashCode both go
 * through the default comparers of T0 and T1, so equal pairs always hash alike.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace A
{
	internal sealed class DEB<T0, T1>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 first;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T1 second;

		[DebuggerHidden]
		public DEB(T0 first, T1 second)
		{
			this.first = first;
			this.second = second;
		}

		public T0 Method => this.first;

		public T1 Parameters => this.second;

		[DebuggerHidden]
		public override string ToString()
		{
			// Interleaves fixed WEB.U fragments with the two values; a null value adds nothing to
			// the text.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(WEB.U(595773));
			stringBuilder.Append(this.first);
			stringBuilder.Append(WEB.U(595796));
			stringBuilder.Append(this.second);
			stringBuilder.Append(WEB.U(583411));
			return stringBuilder.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			bool result;
			// Only the same closed type matches, so null or a pair with other type arguments gives
			// false.
			if (value is DEB<T0, T1>)
			{
				DEB<T0, T1> other = (DEB<T0, T1>)value;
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
			// Folds both component hashes into a per-type seed.
			int hash = -3967964;
			hash = -1521134295 * hash + EqualityComparer<T0>.Default.GetHashCode(this.first);
			return -1521134295 * hash + EqualityComparer<T1>.Default.GetHashCode(this.second);
		}
	}
}
