using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.CyclicList under the names that the copy of the log in this folder (A/Logger.cs) gives its
	/// members: H is the Changed event, ark adds an item, Y(amount) copies the newest items (Clone).
	/// </summary>
	internal class JUB<T> : CyclicList<T>
	{
		public JUB(int size = 10)
			: base(size)
		{
		}

		public event Action<CyclicList<T>, T> H
		{
			add { Changed += value; }
			remove { Changed -= value; }
		}

		public CyclicList<T> ark(T item)
		{
			return Add(item);
		}

		public List<T> Y(int amount = 0)
		{
			return Clone(amount);
		}
	}
}
