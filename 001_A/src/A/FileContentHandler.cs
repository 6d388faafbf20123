/*
 * Declares an obsolete interface with a bool property and a bool change event, and two delegates:
 * one takes a file path and a BAG request, the other a UAG.
 */
using System;

using Pelvedor.Scripting;
using Pelvedor.DataModel;
using Newtonsoft.Json.Linq;

namespace A
{
	[System.ObsoleteAttribute ( "Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities" )]
	internal interface YTG
	{
		bool LH { get; set; }

		event EventHandler<Pelvedor.DataEventArgs<bool>> MH;
	}

	internal delegate G ZEG<T, G> ( string filepath, BAG<T> request );

	internal delegate void FAG ( UAG e );
}
