/*
 * Three cache modes with explicit values; None is zero, so default(CacheMode) is None.
 */
using System;

namespace Pelvedor.Core
{
	internal enum CacheMode
	{
		None = 0,
		Memory = 1,
		Disk = 2
	}
}
