using System.Collections.Generic;

namespace Pelvedor.Core.Util
{
	/// <summary>
	/// Queue with keyed removal
	/// </summary>
	internal sealed class LinkedQueue<T>
	{
		#region VARIABLE

		/// <summary>
		/// Queue
		/// </summary>
		private LinkedList<T> queue = new LinkedList<T>();

		/// <summary>
		/// Key dic
		/// </summary>
		private Dictionary<T, LinkedListNode<T>> nodes = new Dictionary<T, LinkedListNode<T>>();

		#endregion

		#region PUBLIC FUNCTION

		/// <summary>
		/// Push
		/// </summary>
		public T Push(T _object)
		{
			//Add last to queue
			nodes[_object] = queue.AddLast(_object);

			return _object;
		}

		/// <summary>
		/// Poll
		/// </summary>
		public T Poll()
		{
			//Take first from queue
			var node = queue.First;

			//Remove first
			if (node != null)
				nodes.Remove(node.Value);

			//Remove queue first
			queue.RemoveFirst();

			//Done
			return node.Value;
		}

		/// <summary>
		/// Remove object
		/// </summary>
		public T Remove(T _object)
		{
			//Find in dictionary
			LinkedListNode<T> node;

			// A value that is not queued is left alone, and the argument is still returned. If a
			// value was pushed twice, only the later node is tracked, so only that one is removed.
			if (nodes.TryGetValue(_object, out node))
			{
				//Remove from queue
				queue.Remove(node);

				//Remove from key dic
				nodes.Remove(_object);
			}

			//Done
			return _object;
		}

		/// <summary>
		/// Count
		/// </summary>
		public int Count
		{
			get
			{
				// Counts list entries, which can be more than the dictionary entries when a value
				// is queued twice.
				return queue.Count;
			}
		}

		/// <summary>
		/// Clear
		/// </summary>
		public void Clear()
		{
			// Both collections are cleared together so no key points at a dropped node.
			queue.Clear();
			nodes.Clear();
		}

		/// <summary>
		/// Peek
		/// </summary>
		public T Peek
		{
			get
			{
				// On an empty queue First is null, so this throws.
				return queue.First.Value;
			}
		}

		/// <summary>
		/// Move first to last
		/// </summary>
		internal void Rotate()
		{
			//Poll first and push it back last
			Push(Poll());
		}

		#endregion
	}
}
