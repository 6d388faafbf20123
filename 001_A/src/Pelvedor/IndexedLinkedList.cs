/*
 * Keeps values in insertion order in a LinkedList while a Dictionary maps each value to its node,
 * so Remove finds a value's node by lookup instead of walking the list, and MoveFirstToLast
 * rotates the front value to the back.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Lang;
using Java.Net;
using Java.Nio.Channels;

namespace Pelvedor
{
	internal class IndexedLinkedList<T>
	{
		LinkedList<T> data = new LinkedList<T>();
		Dictionary<T, LinkedListNode<T>> index = new Dictionary<T, LinkedListNode<T>>();

		public T Add(T value)
		{
			index[value] = data.AddLast(value);
			return value;
		}

		public T RemoveFirst()
		{
			// On an empty list node is null and LinkedList.RemoveFirst throws
			// InvalidOperationException.
			var node = data.First;
			if (node != null)
				index.Remove(node.Value);

			data.RemoveFirst();

			return node.Value;
		}

		public T Remove(T value)
		{
			LinkedListNode<T> node;
			// A value that is not indexed is left alone and still returned.
			if (index.TryGetValue(value, out node))
			{
				data.Remove(node);
				index.Remove(value);
			}
			return value;
		}

		public int Count { get { return data.Count; } }
		public void Clear() { data.Clear(); index.Clear(); }
		/// <summary>
		/// Requires a non-empty list.
		/// </summary>
		public T First { get { return data.First.Value; } }

        internal void MoveFirstToLast()
        {
            Add(RemoveFirst());
        }
	}
}
