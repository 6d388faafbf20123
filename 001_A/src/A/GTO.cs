/*
 * A settable On flag with a ValueChanged event.
 */
using System;

namespace A
{
	internal interface GTO
	{
		bool On {
			get;
			set;
		}
		event EventHandler ValueChanged;
	}
}
