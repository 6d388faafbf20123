namespace A
{
	using System;

	/// <summary>
	/// Keeps the current page plus its previous and next neighbours, reusing a page dropped on
	/// navigation when the next neighbour is built.
	/// </summary>
	internal abstract class SDC<T> : RDC<T>
	{
		private UO indexSource;

		private Boolean indexed;

		private T previous;

		private T next;

		private T current;

		private T recycled;

		protected abstract T G(HKB key);

		/// <summary>
		/// Keys and the current key come from source instead of the current view when a source is
		/// given.
		/// </summary>
		public SDC(T view, UO source) : this(view)
		{
			indexSource = source;
		}

		public SDC(T view)
		{
			previous = default(T);
			next = default(T);
			recycled = default(T);

			// The view must implement UO even when a separate source is passed.
			if (!(view is UO))
				throw new InvalidOperationException("source is not a factory");

			this.current = view;
		}

		// KEY INDEX METHODS =======================================

		public Int32 D
		{
			get
			{
				var source = indexSource ?? current as UO;

				EIC.A(source);

				var keys = source.RD;

				EIC.A(keys);

				return keys.IndexOf(source.SD);
			}
		}

		public Int32 E
		{
			get
			{
				var source = indexSource ?? current as UO;

				EIC.A(source);

				var keys = source.RD;

				EIC.A(keys);

				return keys.Count;
			}
		}

		// KEY INDEX NAVIGATION =======================================

		public T A(T view)
		{
			// Navigation before F has been called reports through NDC.B and then still proceeds.
			if (!indexed)
				NDC.B("must call InitIndex() before navigating", new object[0]);

			C = view;

			return previous;
		}

		public T B(T view)
		{
			if (!indexed)
				NDC.B("must call InitIndex() before navigating", new object[0]);

			C = view;

			return next;
		}

		public T C
		{
			get
			{
				return this.current;
			}

			set
			{

				// Assigning the page already current does nothing. A page that is neither
				// neighbour replaces current and both neighbours are loaded again.
				if (!object.Equals(this.current, value))
				{
					// if new view is the next one, the current becomes the previous and next is cleared
					if (object.Equals(value, next))
					{
						// Moving forward drops the old previous page into recycled so it can be
						// reused for the new next neighbour.
						if (!object.Equals(previous, default(T)))
							recycled = previous;
						previous = current;
						next = default(T);
					}
					// if new view is the previous one, the current becomes the next and previous is cleared
					else if (object.Equals(value, previous))
					{
						if (!object.Equals(next, default(T)))
							recycled = next;
						next = current;
						previous = default(T);
					}
					else
					{
						previous = default(T);
						next = default(T);
					}

					this.current = value;

					LoadNeighbours();
				}
			}
		}

		private T CreateView(HKB key)
		{
			// Only a recycled page that implements TO is reused, rebound to the new key through
			// QD; otherwise G builds a new one.
			if (recycled != null)
			{
				if (recycled is TO)
				{
					var view = recycled;
					(this.recycled as TO).QD(key);
					this.recycled = default(T);
					return view;
				}
			}

			return G(key);
		}


		private void LoadNeighbours()
		{
			var source = indexSource ?? this.current as UO;

			EIC.A(source);

			var keys = source.RD;

			EIC.A(keys);

			var index = keys.IndexOf(source.SD);
			// A current key missing from the key list leaves both neighbours unchanged.
			if (index < 0)
				return;

			// The first key has no previous neighbour and the last has no next; existing
			// neighbours are never replaced here.
			if (index < keys.Count - 1)
				if (object.Equals(next, default(T)))
					next = CreateView(source.TD(keys[index + 1]));

			if (index > 0)
				if (object.Equals(previous, default(T)))
					previous = CreateView(source.TD(keys[index - 1]));
		}

		/// <summary>
		/// Use this method to enable KEY INDEX NAVIGATION
		/// </summary>
		public void F()
		{
			LoadNeighbours();

			indexed = true;
		}
	}
}
