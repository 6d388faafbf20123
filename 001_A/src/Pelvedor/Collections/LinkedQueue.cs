/*
 * Reads the queue's front value and moves the front item to the back.
 */
namespace Pelvedor.Collections
{
	internal sealed partial class LinkedQueue<T0>
	{







		/// <summary>
		/// first value
		/// </summary>
		public T0 First
		{
			get
			{
				return this.items.First.Value;
			}
		}

		internal void MoveFirstToEnd()
		{
			// The item is removed before being re-added, so it ends up behind all the others.
			this.Enqueue(this.Dequeue());
		}
	}
}
