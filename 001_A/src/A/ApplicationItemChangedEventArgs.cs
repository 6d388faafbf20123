/*
 * Event data storing an old and a new SXH, and giving each instance its own new ZLZ as Arguments.
 */
using System;
namespace A
{
	internal sealed partial class ApplicationItemChangedEventArgs : EventArgs
	{



		public ApplicationItemChangedEventArgs(SXH oldApplicationItem, SXH newApplicationItem)
		{
			OldApplicationItem = oldApplicationItem;
			NewApplicationItem = newApplicationItem;
			Arguments = new ZLZ();
		}




	}
}
