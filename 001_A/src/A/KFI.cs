/*
 * Pairs a plain EventHandler event with a read-only flag and an action.
 */
using System;

namespace A
{
	internal interface KFI
	{
		event EventHandler EHU;

		bool RZI { get; }

		void LZI();
	}
}
