/*
 * Broadcast receiver for the com.a.USER.UPDATED action: Filter holds that action for registration,
 * and OnReceive calls BB on the UEC obtained from DKD.cu_ only when the incoming intent carries
 * that action.
 */
using Android.Content;
using Android.Runtime;
using Pelvedor;
namespace A {
    sealed class IEC : BroadcastReceiver {
        public IEC (nint handle, JniHandleOwnership transfer) : base (handle, transfer) {
        }
        public IEC () { }
        internal static readonly IntentFilter Filter = new IntentFilter ("com.a.USER.UPDATED");
        public override void OnReceive (Context context, Intent intent) {
            if ("com.a.USER.UPDATED".Equals (intent.Action)) {
                DKD.cu_.U<UEC> ().BB ();
            }
        }
    }
}
