/*
 * Declares something closable that reports whether it is open and raises Closed.
 */
using System;
using Android.Views;

namespace A
{
	internal interface IClosable
	{
		event EventHandler Closed;
		bool IsOpen { get; }
		void Close ();
	}
}
