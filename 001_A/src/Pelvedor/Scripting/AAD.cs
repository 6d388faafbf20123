/*
 * Holds an immutable triple of application item id, key and value, with value-based equality,
 * hashing and a readable text form. All three fields are assigned only in the constructor.
 * Equality and hashing use each type argument's default equality comparer.
 */
using A;
namespace Pelvedor.Scripting
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Text;

	internal sealed class AAD<TApplicationItemId, TKey, TValue>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TApplicationItemId applicationItemId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TKey key;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TValue itemValue;

		[DebuggerHidden()]
		public AAD(TApplicationItemId applicationItemId, TKey key, TValue value)
		{
			this.applicationItemId = applicationItemId;
			this.key = key;
			this.itemValue = value;
		}

		public TApplicationItemId ApplicationItemId
		{
			get
			{
				return this.applicationItemId;
			}
		}

		public TKey Key
		{
			get
			{
				return this.key;
			}
		}

		public TValue Value
		{
			get
			{
				return this.itemValue;
			}
		}

		[DebuggerHidden()]
		public override string ToString()
		{
			StringBuilder builder1 = new StringBuilder();
			// Fields are interleaved with fixed labels from WAD.A, and the text ends with a
			// closing label; a null field appends nothing, leaving its labels adjacent.
			builder1.Append(WAD.A(541910));
			builder1.Append(this.applicationItemId);
			builder1.Append(WAD.A(541955));
			builder1.Append(this.key);
			builder1.Append(WAD.A(541972));
			builder1.Append(this.itemValue);
			builder1.Append(WAD.A(533205));
			return builder1.ToString();
		}

		[DebuggerHidden()]
		public override bool Equals(object value)
		{
			// A null argument or an instance with other type arguments fails the cast and yields
			// false. Fields are compared in order, and the first mismatch ends the comparison.
			AAD<TApplicationItemId, TKey, TValue> other = value as AAD<TApplicationItemId, TKey, TValue>;
			if (other != null)
			{
				if (EqualityComparer<TApplicationItemId>.Default.Equals(this.applicationItemId, other.applicationItemId))
				{
					if (EqualityComparer<TKey>.Default.Equals(this.key, other.key))
					{
						return EqualityComparer<TValue>.Default.Equals(this.itemValue, other.itemValue);
					}
				}
			}
			return false;
		}

		[DebuggerHidden()]
		public override int GetHashCode()
		{
			int num1 = -353447499;
			// Each field's hash is folded into the running total by multiply-then-add, so field
			// order affects the result; the default comparer hashes a null field as zero.
			num1 = -1521134295 * num1 + EqualityComparer<TApplicationItemId>.Default.GetHashCode(this.applicationItemId);
			num1 = -1521134295 * num1 + EqualityComparer<TKey>.Default.GetHashCode(this.key);
			num1 = -1521134295 * num1 + EqualityComparer<TValue>.Default.GetHashCode(this.itemValue);
			return num1;
		}
	}
}
