/*
 * Looks up a value of T by one to four string keys with indexer syntax; each indexer packs its
 * keys, in order, into an array and passes it to the picker delegate given at construction.
 */
using System;

namespace Pelvedor
{
	internal class StringLookup<T>
	{
		private Func<string[], T> picker;

		public StringLookup(Func<string[], T> picker = null)
		{
			this.picker = picker;
		}

		public T this[string key]
		{ get { return LocalPicker(key); } }

		public T this[string key, string key2]
		{ get { return LocalPicker(key, key2); } }

		public T this[string key, string key2, string key3]
		{ get { return LocalPicker(key, key2, key3); } }

		public T this[string key, string key2, string key3, string key4]
		{ get { return LocalPicker(key, key2, key3, key4); } }

		private T LocalPicker(params string[] keys)
		{
			return picker(keys);
		}
	}
}
