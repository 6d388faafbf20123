/*
 * Keeps a current item with ready-built previous and next items, taken from the DPT list and APT
 * selection of an MJJ. Setting H to a neighbour shifts this window, and the displaced far item is
 * kept for reuse. PrepareNeighbours fills empty neighbour slots through CreateOrReuse. X must run
 * before W or Z.
 */
using System;
using System.Collections;
using Pelvedor.Expressions;
using BWU = A.BWU;
namespace Pelvedor
{
	internal abstract class KET<T0> : NET<T0>
	{
		MJJ source;
		bool isPrepared;
		T0 current;
		T0 previous = default(T0);
		T0 next = default(T0);
		T0 recycled = default(T0);
		protected abstract T0 R(XGT G);
		public KET(T0 G, MJJ J) : this(G)
		{
			this.source = J;
		}
		public KET(T0 G)
		{
			// The item must itself be an MJJ, even when a separate source is passed.
			if (!(G is MJJ))
			{
				throw new InvalidOperationException(BWU.J(491453));
			}
			this.current = G;
		}
		public int N
		{
			get
			{
				MJJ expect = this.source ?? (this.current as MJJ);
				LST.G(expect);
				IList expect2 = expect.DPT;
				LST.G(expect2);
				if (expect.APT == null)
				{
					return -1;
				}
				return expect2.IndexOf(expect.APT);
			}
		}
		public int Q
		{
			get
			{
				MJJ expect = this.source ?? (this.current as MJJ);
				LST.G(expect);
				IList expect2 = expect.DPT;
				LST.G(expect2);
				return expect2.Count;
			}
		}
		public T0 W(T0 G)
		{
			if (!this.isPrepared)
			{
				PET pET = PET.O(BWU.J(491382), new object[0]);
			}
			this.H = G;
			return this.previous;
		}
		public T0 Z(T0 G)
		{
			if (!this.isPrepared)
			{
				PET pET = PET.O(BWU.J(491382), new object[0]);
			}
			this.H = G;
			return this.next;
		}
		public T0 H
		{
			get
			{
				return this.current;
			}
			set
			{
				// With previous P, current C and next N, setting N stores P in recycled, moves C
				// to previous and clears next. PrepareNeighbours then builds a new next, possibly
				// reloading P. An unrelated value clears both neighbours without recycling them.
				if (!object.Equals(this.current, value))
				{
					if (object.Equals(value, this.next))
					{
						if (!object.Equals(this.previous, default(T0)))
						{
							this.recycled = this.previous;
						}
						this.previous = this.current;
						this.next = default(T0);
					}
					else
					{
						if (object.Equals(value, this.previous))
						{
							if (!object.Equals(this.next, default(T0)))
							{
								this.recycled = this.next;
							}
							this.next = this.current;
							this.previous = default(T0);
						}
						else
						{
							this.previous = default(T0);
							this.next = default(T0);
						}
					}
					this.current = value;
					this.PrepareNeighbours();
				}
			}
		}
		T0 CreateOrReuse(XGT G)
		{
			// A recycled item that is not an LE stays in the slot, and R makes a fresh one.
			if (this.recycled != null)
			{
				if (this.recycled is LE)
				{
					T0 result = this.recycled;
					(this.recycled as LE).SCT(G);
					this.recycled = default(T0);
					return result;
				}
			}
			return this.R(G);
		}
		void PrepareNeighbours()
		{
			MJJ expect = this.source ?? (this.current as MJJ);
			LST.G(expect);
			IList expect2 = expect.DPT;
			LST.G(expect2);
			if (expect.APT == null)
			{
				return;
			}
			// Only empty slots are filled, and only where a neighbour exists. With 5 entries and
			// index 0, just the next slot is built, from entry 1.
			int num = expect2.IndexOf(expect.APT);
			if (num < 0)
			{
				return;
			}
			if (num < expect2.Count - 1)
			{
				if (object.Equals(this.next, default(T0)))
				{
					this.next = this.CreateOrReuse(expect.PPT(expect2[num + 1]));
				}
			}
			if (num > 0)
			{
				if (object.Equals(this.previous, default(T0)))
				{
					this.previous = this.CreateOrReuse(expect.PPT(expect2[num - 1]));
				}
			}
		}
		public void X()
		{
			this.PrepareNeighbours();
			this.isPrepared = true;
		}
	}
}
