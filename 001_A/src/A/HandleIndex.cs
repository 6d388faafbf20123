/*
 * Holds two public maps, key to item and handle to key.
 */
using System;
using System.Collections.Generic;

namespace A
{
	internal sealed class HandleIndex<T>
	{
		public Dictionary<int, T> ItemsByKey;

		public Dictionary<IntPtr, int> KeysByHandle;
	}
}
