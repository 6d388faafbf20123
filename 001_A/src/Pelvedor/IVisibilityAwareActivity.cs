/*
 * Obsolete contract with a settable visibility flag and an event whose arguments carry a bool.
 */
using System;
namespace Pelvedor
{
	[Obsolete("Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities")]
	interface IVisibilityAwareActivity
	{
		bool IsUserVisible { set; get; }

		event EventHandler<DataEventArgs<bool>> UserVisibilityChanged;
	}
}
