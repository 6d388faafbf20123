/*
 * Holds an immutable pair of two generic values with value equality and hashing. Both readonly
 * fields are set once by the constructor and read by every override.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Text;

namespace A
{
	internal sealed class DAD<TId, TColumns>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TId _id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TColumns _columns;

		public TId Id
		{
			get
			{
				return _id;
			}
		}

		public TColumns Columns
		{
			get
			{
				return _columns;
			}
		}

		[DebuggerHidden]
		public override string ToString()
		{
			return new StringBuilder().Append(YAD.A(542891)).Append(_id).Append(YAD.A(542906))
				.Append(_columns)
				.Append(YAD.A(533695))
				.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			DAD<TId, TColumns> other = value as DAD<TId, TColumns>;
			// A failed as cast (null or a different closed type) short-circuits to false before
			// any field is compared.
			if (other != null && global::System.Collections.Generic.EqualityComparer<TId>.Default.Equals(_id, other._id))
			{
				return global::System.Collections.Generic.EqualityComparer<TColumns>.Default.Equals(_columns, other._columns);
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// The result is m*(m*seed + h1) + h2 with m = -1521134295, wrapping on overflow, and a
			// null field gives 0.
			int hash = -73748340;
			hash = -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TId>.Default.GetHashCode(_id);
			return -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TColumns>.Default.GetHashCode(_columns);
		}

		[DebuggerHidden]
		public DAD(TId id, TColumns columns)
		{
			_id = id;
			_columns = columns;
		}
	}
}
