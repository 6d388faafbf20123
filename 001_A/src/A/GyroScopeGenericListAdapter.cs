/*
 * Keeps the current item together with its previous and next neighbours in a list, so a one-step
 * move reuses objects already built. The list and its current marker come from an EFF: the table
 * passed in or, failing that, the current item itself. Setting Z shifts the neighbour slots, and
 * Cache then fills the empty slots through RetrieveObject. RetrieveObject first reuses the object
 * pushed out of the slots if it is a TY, and otherwise asks WrapRetrieveObject. J should run
 * before D and C; if it has not, they still proceed but log an error.
 */
using System;

namespace A
{
	abstract class GyroScopeGenericListAdapter<T0> : GenericListAdapterBase<T0>
	{
		EFF m_DataMarkerTable;
		bool m_ComplexTypeReady;
		T0 m_cached1;
		T0 m_cached2;
		T0 m_temp;
		T0 m_cache;
		abstract protected T0 WrapRetrieveObject(JAF item);
		
		public GyroScopeGenericListAdapter(T0 item, EFF datatable) : this(item)
		{
			m_DataMarkerTable = datatable;

		}
		
		public GyroScopeGenericListAdapter(T0 item)
		{
			m_cached1 = default(T0);
			m_cached2 = default(T0);
			m_temp = default(T0);

			// The item must be an EFF even when a separate table is given, because that
			// constructor chains here.
			if (!(item is EFF))
			{
				throw new InvalidOperationException();
			}

			m_cache = item;
		}

		/// <summary>
		/// Gets the index.
		/// </summary>
		/// <value>The index.</value>
		public int G
		{
			get {
				var table = m_DataMarkerTable ?? m_cache as EFF;
				var obj = table as EFF;
				Requires.NotNull(obj);
				var collection = obj.KG;
				Requires.NotNull(collection);


				// With no current marker the index is -1.
				if (obj.RG == null)
					return -1;

				return collection.IndexOf(obj.RG);
			}
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		public int R
		{
			get {
				var table = m_DataMarkerTable ?? m_cache as EFF;
				var obj = table as EFF;
				Requires.NotNull(obj);
				var collection = obj.KG;
				Requires.NotNull(collection);

				return collection.Count;
			}
		}

		/// <summary>
		/// Sets the current item and returns the cached item before it.
		/// Setting this will update the cache;
		/// </summary>
		public T0 D(T0 item)
		{
			if (!m_ComplexTypeReady)
			{
				Logger.Error("m_ComplexTypeReady is not yet set");
			}


			this.Z = item;

			return m_cached1;
		}

		public T0 C(T0 item)
		{
			if (!m_ComplexTypeReady)
			{
				Logger.Error("m_ComplexTypeReady is not yet set");
			}


			this.Z = item;

			return m_cached2;
		}

		/// <summary>
		/// Gets the detail.
		/// </summary>
		/// <value>The detail.</value>
		public T0 Z
		{
			get {

				return m_cache;
			}
			set {
				if (!Equals(m_cache, value))
				{
					// Stepping to the next item makes the old current item the previous one and
					// clears the next slot for Cache. The old previous item is kept in m_temp for
					// reuse.
					if (Equals(value, m_cached2))
					{
						if (!(Equals(m_cached1, default(T0))))
						{
							m_temp = m_cached1;
						}
						m_cached1 = m_cache;
						m_cached2 = default(T0);

					}
					else if (Equals(value, m_cached1))
					{
						if (!(Equals(m_cached2, default(T0))))
						{
							m_temp = m_cached2;
						}
						m_cached2 = m_cache;
						m_cached1 = default(T0);
					}
					else
					{
						// Any other value is a jump, and both neighbours are cleared so Cache refills them.
						m_cached1 = default(T0);
						m_cached2 = default(T0);
					}
					m_cache = value;
					Cache();
				}
			}
		}





		/// <summary>
		/// Retrieves the object while checking 
		/// </summary>
		/// <param name="item">Item.</param>
		T0 RetrieveObject(JAF item)
		{
			if (m_temp != null)
			{
				if (m_temp is TY)
				{
					var ret = m_temp;
					var ds = m_temp as TY;
					ds.DC(item);
					m_temp = default(T0);
					return ret;
				}
			}
			return WrapRetrieveObject(item);

		}

		void Cache()
		{
			var table = m_DataMarkerTable ?? m_cache as EFF;
			var obj = table as EFF;
			Requires.NotNull(obj);
			var collection = obj.KG;
			Requires.NotNull(collection);

			if (obj.RG == null)
				return;


			var index = collection.IndexOf(obj.RG);

			if (index < 0)
				return;

			// At the first index no previous item is fetched, and at the last index no next item
			// is fetched.
			if (index < collection.Count - 1)
			{
				if (Equals(m_cached2, default(T0)))
					m_cached2 = RetrieveObject(obj.SG(collection[index + 1]));
			}

			if (index > 0)
			{
				if (Equals(m_cached1, default(T0)))
					m_cached1 = RetrieveObject(obj.SG(collection[index - 1]));
			}
		}

		public void J()
		{
			Cache();
			m_ComplexTypeReady = true;
		}
	}
}
