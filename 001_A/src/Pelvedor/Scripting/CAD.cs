/*
 * Pairs a row with its row id as an immutable value whose equality and hash cover both parts,
 * using each type's default equality comparer. Two instances are equal only when the other object
 * is the same closed CAD type and both row and row id match.
 */
using A;
namespace Pelvedor.Scripting
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Text;

	internal sealed class CAD<TRow, TRowId>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TRow rowValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TRowId rowIdValue;

		[DebuggerHidden()]
		public CAD(TRow row, TRowId rowId)
		{
			this.rowValue = row;
			this.rowIdValue = rowId;
		}

		public TRow row
		{
			get
			{
				return this.rowValue;
			}
		}

		public TRowId rowId
		{
			get
			{
				return this.rowIdValue;
			}
		}

		[DebuggerHidden()]
		public override string ToString()
		{
			StringBuilder builder1 = new StringBuilder();
			// Labels from WAD.A surround the row and the row id; a null part adds nothing.
			builder1.Append(WAD.A(542441));
			builder1.Append(this.rowValue);
			builder1.Append(WAD.A(542458));
			builder1.Append(this.rowIdValue);
			builder1.Append(WAD.A(533205));
			return builder1.ToString();
		}

		[DebuggerHidden()]
		public override bool Equals(object value)
		{
			CAD<TRow, TRowId> other = value as CAD<TRow, TRowId>;
			if (other != null)
			{
				if (EqualityComparer<TRow>.Default.Equals(this.rowValue, other.rowValue))
				{
					return EqualityComparer<TRowId>.Default.Equals(this.rowIdValue, other.rowIdValue);
				}
			}
			return false;
		}

		[DebuggerHidden()]
		public override int GetHashCode()
		{
			int num1 = -544163439;
			// The row hash is folded in before the row id hash, so the order of the parts affects
			// the result.
			num1 = -1521134295 * num1 + EqualityComparer<TRow>.Default.GetHashCode(this.rowValue);
			num1 = -1521134295 * num1 + EqualityComparer<TRowId>.Default.GetHashCode(this.rowIdValue);
			return num1;
		}
	}
}
