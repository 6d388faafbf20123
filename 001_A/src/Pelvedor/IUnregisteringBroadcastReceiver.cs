/*
 * Exposes a settable Android BroadcastReceiver, aliased here as IntentReceiver.
 */
using IntentReceiver = Android.Content.BroadcastReceiver;

namespace Pelvedor
{
	interface IUnregisteringBroadcastReceiver
	{
		IntentReceiver Receiver { set; get; }
	} 
}
