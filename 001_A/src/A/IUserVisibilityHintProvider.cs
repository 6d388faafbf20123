/*
 * Declares an obsolete contract with a settable visible-hint flag and an event carrying a bool.
 */
using System;
using Pelvedor;

namespace A
{
	[Obsolete("Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities")]
	internal interface IUserVisibilityHintProvider
	{
		bool UserVisibleHint { get; set; }

		event EventHandler<DataEventArgs<bool>> UserVisibleHintChanged;
	}
}
