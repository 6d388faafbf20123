/*
 * Holds an immutable pair of two generic values with value equality. Equality, hashing and text
 * all read the same two readonly fields fixed at construction, so an instance's hash never changes
 * while it sits in a dictionary.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Text;

namespace A
{
	internal sealed class BAD<TKey, TOriginal>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TKey _key;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TOriginal _original;

		public TKey Key
		{
			get
			{
				return _key;
			}
		}

		public TOriginal Original
		{
			get
			{
				return _original;
			}
		}

		[DebuggerHidden]
		public override string ToString()
		{
			return new StringBuilder().Append(YAD.A(540769)).Append(_key).Append(YAD.A(540786))
				.Append(_original)
				.Append(YAD.A(533695))
				.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			// Anything that is not this exact closed type, including null, fails the as cast and
			// compares unequal.
			BAD<TKey, TOriginal> other = value as BAD<TKey, TOriginal>;
			if (other != null && global::System.Collections.Generic.EqualityComparer<TKey>.Default.Equals(_key, other._key))
			{
				return global::System.Collections.Generic.EqualityComparer<TOriginal>.Default.Equals(_original, other._original);
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// The result is m*(m*seed + h1) + h2 with m = -1521134295, wrapping on overflow, and
			// null fields add 0.
			int hash = 1271107722;
			hash = -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TKey>.Default.GetHashCode(_key);
			return -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TOriginal>.Default.GetHashCode(_original);
		}

		[DebuggerHidden]
		public BAD(TKey key, TOriginal original)
		{
			_key = key;
			_original = original;
		}
	}
}
