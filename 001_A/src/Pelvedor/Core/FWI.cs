/*
 * Tracks a current item together with its previous and next neighbours, taken from a TUU node's
 * CQI list around its NVI entry. Setting Z moves the cached neighbours along when stepping by one,
 * then CalculateNeighbors fills any empty neighbour through ResolveNeighbor. That method reuses a
 * parked CW item before asking the subclass's J for a new one. O runs the first calculation and
 * marks the object ready; G and D log if called before that.
 */
using A;
using System;
using System.Collections.Generic;

namespace Pelvedor.Core
{
	abstract class FWI<TItem> : JWI<TItem>
	{
		protected abstract TItem J(ApplicationItem item);

		public FWI(TItem item, TUU node) : this( item )
		{
			_node = node;
		}

		/// <summary>
		/// The item must itself be a TUU, or construction throws. The other constructor also
		/// supplies a node that is read in place of the item.
		/// </summary>
		public FWI(TItem item)
		{
			if( ! ( item is TUU ) ) throw new InvalidOperationException( ( "FWI<T> T<-ID" ) );
			_value = item;
		}
		
		/// <summary>
		/// Returns -1 when NVI is null, and IndexOf also gives -1 when NVI is not in CQI.
		/// </summary>
		public int Y
		{
			get
			{
				TUU id = _node ?? _value as TUU;
				
				BHI.N( id );
				System.Collections.IList listOfChildNodes = id.CQI;
				BHI.N( listOfChildNodes );
				if( id.NVI == null ) return -1;
				return listOfChildNodes.IndexOf( id.NVI );
			}
		}

		public int T
		{
			get
			{
				TUU idd = _node ?? _value as TUU;
				BHI.N( idd );
				System.Collections.IList listOfChildNodes1 = idd.CQI;
				BHI.N( listOfChildNodes1 );
				return listOfChildNodes1.Count;
			}
		}

		/// <summary>
		/// Moves to previous and returns the neighbour before the new current item, not the old
		/// one.
		/// </summary>
		public TItem G(TItem previous)
		{
			if( ! _calculated )
			{
				ZWI.C( ( "FireEvent FWI.Previous" ) );
			}
			Z = previous;
			return _previous;
		}

		public TItem D(TItem next)
		{
			if( ! _calculated )
			{
				ZWI.C( ( "FireEvent FWI.Next" ) );
			}
			Z = next;
			return _next;
		}

		public TItem Z
		{
			get
			{
				return _value;
			}
			// For example, at B with previous A and next C, setting C makes B the previous item,
			// clears next and parks A in _longPrevious. CalculateNeighbors then fills the empty
			// next slot.
			set
			{
				if( !Equals(_value, value ) )
				{
					if( Equals( value, _next ) )
					{
						if( ! Equals( _previous, default( TItem ) ) )
						{
							_longPrevious = _previous;
						}
						_previous = _value;
						_next = default( TItem );
					}
					else if( Equals( value, _previous ) )
					{
						if( ! Equals( _next, default( TItem ) ) )
						{
							_longPrevious = _next;
						}
						_next = _value;
						_previous = default( TItem );
					}
					else
					{
						_next = default( TItem );
						_previous = default( TItem );
					}
					_value = value;
					CalculateNeighbors();
				}
			}
		}

		/// <summary>
		/// A parked item is reused only if it is a CW. It is handed the new item through MRI and
		/// then cleared, so it is used at most once.
		/// </summary>
		TItem ResolveNeighbor(ApplicationItem item)
		{
			if( _longPrevious != null )
			{
				if ( _longPrevious is CW )
				{
					TItem result = _longPrevious;
					( _longPrevious as CW ).MRI( item );
					_longPrevious = default(TItem);
					return result;
				}
			}
			return J( item );
		}

		/// <summary>
		/// Only empty neighbour slots are filled, so neighbours carried over by the Z setter are
		/// kept. If NVI is null or not in the list, nothing changes.
		/// </summary>
		void CalculateNeighbors()
		{
			TUU idd = _node ?? _value as TUU;

			BHI.N( idd );
			System.Collections.IList list = idd.CQI;
			BHI.N( list );
			if( idd.NVI == null ) return;

			int index = list.IndexOf( idd.NVI );
			if( index < 0 ) return;

			if( index < list.Count - 1 )
			{
				if( Equals( _next, default(TItem) ) )
				{
					_next = ResolveNeighbor( idd.UVI( list[index + 1] ) );
				}
			}

			if( index > 0 )
			{
				if( Equals( _previous, default(TItem) ) )
				{
					_previous = ResolveNeighbor( idd.UVI( list[index - 1] ) );
				}
			}
		}

		public void O()
		{
			CalculateNeighbors();
			_calculated = true;
		}

		TUU _node;

		bool _calculated;

		TItem _value;

		TItem _previous = default(TItem);

		TItem _next = default(TItem);

		TItem _longPrevious = default(TItem);
	}
}
