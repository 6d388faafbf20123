using System;

namespace Pelvedor
{
	/// <summary>
	/// Event arguments that carry a key and its value, such as a page position and the object an
	/// adapter made for it.
	/// </summary>
	internal class KeyValueEventArgs<TKey, TValue> : EventArgs
	{
		internal KeyValueEventArgs(TKey key, TValue value)
		{
			Key = key;
			Value = value;
		}

		internal TKey Key { get; private set; }

		internal TValue Value { get; private set; }
	}
}
