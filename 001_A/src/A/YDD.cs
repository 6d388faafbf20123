/*
 * Abstract base whose subclasses implement O to take a single value.
 */
using System;

namespace A
{
	abstract class YDD
	{
		protected YDD()
		{
		}

		public abstract void O(Object value);
	}
}
