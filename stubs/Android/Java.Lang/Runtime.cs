// Stand-in for Mono.Android's Java.Lang.Runtime: the memory figures of this process.
using System;

namespace Java.Lang
{
	public partial class Runtime : Object
	{
		static readonly Runtime current = new Runtime();

		Runtime()
		{
		}

		public static Runtime GetRuntime()
		{
			return current;
		}

		public long TotalMemory()
		{
			return GC.GetGCMemoryInfo().TotalCommittedBytes;
		}

		public long FreeMemory()
		{
			return System.Math.Max(0, TotalMemory() - GC.GetTotalMemory(false));
		}

		public long MaxMemory()
		{
			return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
		}
	}
}
