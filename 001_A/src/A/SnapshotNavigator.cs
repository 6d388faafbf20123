/*
 * Keeps the current item of a snapshot together with its previous and next neighbours, so a step
 * of one place either way can use an item that is already built. Setting Current shifts the
 * neighbours and keeps the item that drops off as a spare; Prefetch then builds the missing
 * neighbours from the entries around s.RYB in s.WYB. GetOrCreate reuses the spare before it calls
 * CreateItem. Initialize runs the first Prefetch, and SetCurrentGetPrevious and SetCurrentGetNext
 * log a warning when it has not run yet.
 */
using System;

namespace A
{
	/// <summary>
	///		Houdt binnen een snapshot het huidige, vorige en volgende element bij.
	/// </summary>
	internal abstract class SnapshotNavigator<TItem>: GJB<TItem>
	{
		#region CTor

		protected abstract TItem CreateItem(Pelvedor.ApplicationItem source);

		public SnapshotNavigator( TItem item, KCC snapshot)
		{
			// A snapshot is required unless the item itself is a KCC, which is then used as the
			// snapshot.
			if (snapshot == null && !(item is KCC))
			{
				throw new InvalidOperationException(KOZ.Z(490651));
			}
			_current=item;
			_snapshot = snapshot;
		}
		KCC _snapshot;
		TItem _previous = default(TItem);
		TItem _next = default(TItem);
		TItem _spare = default(TItem);

		public SnapshotNavigator( TItem item)
		{
			if ( !(item is KCC))
			{
				throw new InvalidOperationException(KOZ.Z(490651));
			}
			_current=item;
		}

		#endregion

		#region Krijgen van/naar o.b.v. Huidige snapshot

		public int CurrentIndex
		{
			get
			{
				var s = _snapshot??(_current as KCC);
				ILB.C(s);
				var x = s.WYB;
				ILB.C(x);
				if (s.RYB == null)
					return -1;

				var i = x.IndexOf(s.RYB);
				return i;
			}
		}

		public int ItemCount
		{
			get
			{
				var s = _snapshot??(_current as KCC);
				ILB.C(s);
				var x = s.WYB;
				ILB.C(x);
				var c = x.Count;
				return c;
			}
		}

		public TItem SetCurrentGetPrevious(TItem item)
		{
			// Log
			if (!_initialized) Logger.Warning(KOZ.Z(490580));

			Current = item;
			return _previous;
		}

		public TItem SetCurrentGetNext(TItem item)
		{
			// Log
			if (!_initialized) Logger.Warning(KOZ.Z(490580));

			Current = item;
			return _next;
		}
		#endregion

		#region Uitgebreide reeks

		Boolean _initialized = false;

		TItem _current;

		public TItem Current
		{
			get
			{
				return _current;
			}
			set
			{
				// Moving to the old next makes the current item the previous one, keeps the old
				// previous as spare and empties next for Prefetch; moving to the old previous does
				// the mirror image, and any other value clears both, for example P, C, N with
				// Current = N gives previous C and spare P.
				if (!Equals(_current, value))
				{
					// Eerst shift/verplaats
					if (Equals(value, _next))
					{
						if ( !Equals(_previous, default(TItem)))
						{
							_spare = _previous;
						}
						_previous = _current;
						_next = default(TItem);
					}
					else if (Equals(value, _previous))
					{
						if ( !Equals(_next, default(TItem)))
						{
							_spare = _next;
						}
						_next = _current;
						_previous = default(TItem);
					}
					else
					{
						_previous = default(TItem);
						_next = default(TItem);
					}

					// Nu kan het
					_current = value;

					// Buren ophalen
					Prefetch();
				}
			}
		}

		/// <summary>
		///		Bestaat niet: maak aan
		/// </summary>
		TItem GetOrCreate(Pelvedor.ApplicationItem source)
		{
			// Eerst hergebruiken (veel sneller)
			if ( !Equals(_spare, default(TItem)))
				if (_spare is FA)
				{
					// A spare of type FA is passed source through UHB and reused once; any other
					// spare is ignored.
					var kind = _spare;
					(_spare as FA).UHB(source);
					_spare = default(TItem);
					return kind;
				}

			// A failing CreateItem is logged and gives default, which leaves that neighbour empty,
			// so a later Prefetch tries again.
			try
			{
				// En klaar
				var result = CreateItem(source);
				return result;
			}
			catch
			{
				// Log
				Logger.Error(KOZ.Z(490645));

				// Laat hier niet de connectiemodel crashen: het kan best zijn dat het een 1e items betreft
				return default(TItem);
			}
		}

		void Prefetch()
		{
			// Haal huidige snapshot op
			var s = _snapshot??(_current as KCC);
			ILB.C(s);

			// Ophalen vanuit dit snapshot
			var x = s.WYB;
			ILB.C(x);

			// Is deze leeg, return
			if (s.RYB == null)
				return;
			var z = x.IndexOf(s.RYB);
			if ( z < 0)
				return;

			// A neighbour is filled only when it is empty and in range: index 0 gets no previous,
			// the last index gets no next, and a null or missing s.RYB skips both.
			if (z < (x.Count -1))
			{
				if (Equals(_next, default(TItem)))
				{
					_next = GetOrCreate(s.FMB(x[(z +1)]));
				}
			}

			if (z > 0)
			{
				if (Equals(_previous, default(TItem)))
				{
					_previous = GetOrCreate(s.FMB(x[(z -1)]));
				}
			}
		}

		public void Initialize()
		{
			Prefetch();
			_initialized = true;
		}

		#endregion
	}
}
