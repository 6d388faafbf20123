/*
 * Holds an immutable triple of three generic values with value semantics. The constructor sets all
 * three readonly fields once, and ToString, Equals and GetHashCode each walk the fields in the
 * same order. Two instances are equal only when all three fields match under the default
 * comparers, which keeps hashing consistent for use as keys.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Text;

namespace A
{
	internal sealed class CAD<TApplicationItemId, TKey, TValue>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TApplicationItemId _applicationItemId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TKey _key;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TValue _value;

		public TApplicationItemId ApplicationItemId
		{
			get
			{
				return _applicationItemId;
			}
		}

		public TKey Key
		{
			get
			{
				return _key;
			}
		}

		public TValue Value
		{
			get
			{
				return _value;
			}
		}

		[DebuggerHidden]
		public override string ToString()
		{
			// Each field is framed by fixed YAD.A pieces, and the closing piece is shared with the
			// other tuple types here.
			return new StringBuilder().Append(YAD.A(542400)).Append(_applicationItemId).Append(YAD.A(542445))
				.Append(_key)
				.Append(YAD.A(542462))
				.Append(_value)
				.Append(YAD.A(533695))
				.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			CAD<TApplicationItemId, TKey, TValue> other = value as CAD<TApplicationItemId, TKey, TValue>;
			// Checks stop at the first field that differs, so the third field is compared only
			// when the first two already match.
			if (other != null && global::System.Collections.Generic.EqualityComparer<TApplicationItemId>.Default.Equals(_applicationItemId, other._applicationItemId) && global::System.Collections.Generic.EqualityComparer<TKey>.Default.Equals(_key, other._key))
			{
				return global::System.Collections.Generic.EqualityComparer<TValue>.Default.Equals(_value, other._value);
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// The fields fold in as ((seed*m + h1)*m + h2)*m + h3 with m = -1521134295, so
			// swapping two field values usually changes the hash.
			int hash = -353447499;
			hash = -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TApplicationItemId>.Default.GetHashCode(_applicationItemId);
			hash = -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TKey>.Default.GetHashCode(_key);
			return -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TValue>.Default.GetHashCode(_value);
		}

		[DebuggerHidden]
		public CAD(TApplicationItemId applicationItemId, TKey key, TValue value)
		{
			_applicationItemId = applicationItemId;
			_key = key;
			_value = value;
		}
	}
}
