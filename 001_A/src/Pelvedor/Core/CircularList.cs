/*
 * Keeps items in order in a linked list, with a dictionary from item to node so that erase finds a
 * node by lookup instead of a scan. move_to_back rotates the front item to the end. Items act as
 * keys, so a duplicate push repoints the lookup to the newest node.
 */
using System.Collections.Generic;

namespace Pelvedor.Core
{
	internal sealed class CircularList<T>
	{
		LinkedList<T> list_; // double link list
		Dictionary<T, LinkedListNode<T>> lookup_;

		public CircularList()
		{
			list_ = new LinkedList<T>();
			lookup_ = new Dictionary<T, LinkedListNode<T>>();
		}

		public T push_back(T item)
		{
			this.lookup_[item] = this.list_.AddLast(item);
			return item;
		}

		public T pop_front()
		{
			LinkedListNode<T> node = list_.First;
			if (null != node)
			{
				this.lookup_.Remove(node.Value);
			}
			// On an empty list First is null and RemoveFirst throws InvalidOperationException.
			list_.RemoveFirst();
			return node.Value;
		}

		public T erase(T item)
		{
			LinkedListNode<T> node;
			if (this.lookup_.TryGetValue(item, out node))
			{
				list_.Remove(node);
				this.lookup_.Remove(item);
			}

			return item;
		}

		public int Count { get { return this.list_.Count; } }

		public void clear()
		{
			this.list_.Clear();
			this.lookup_.Clear();
		}

		public T Front
		{
			get
			{
				// Throws NullReferenceException when the list is empty.
				return list_.First.Value;
			}
		}

		internal void move_to_back()
		{
			this.push_back(this.pop_front());
		}
	}
}
