/*
 * Declares an obsolete contract for objects exposing a user-visibility flag and raising an event
 * when it changes.
 */
using System;
using Pelvedor;

namespace  A{
	
	[Obsolete("Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities")]
	internal interface IUserVisibilityAware
	{
		bool UserVisibleHint { get; set; }
		event EventHandler<DataEventArgs<bool>> UserVisibleHintChanged;
	}
}
