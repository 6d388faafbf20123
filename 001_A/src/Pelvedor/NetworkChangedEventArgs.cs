using System;
using System.Reflection;
using Android.App;
using Android.Content;

namespace Pelvedor
{
    /// <summary>
    /// Exported, with a filter on the connectivity-change broadcast, so the system can deliver
    /// network changes to this receiver.
    /// </summary>
    [Obfuscation(Exclude = true)]
    [BroadcastReceiver(Exported = true)]
    [IntentFilter(new[] { "android.net.conn.CONNECTIVITY_CHANGE" })]
    public class ConnectivityReciever : BroadcastReceiver
    {
        // The Xamarin.Android runtime uses this constructor when it wraps an existing Java
        // instance.
        public ConnectivityReciever(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        // Android creates the receiver through this parameterless constructor.
        public ConnectivityReciever()
        {
        }

        public override void OnReceive(global::Android.Content.Context context, global::Android.Content.Intent intent)
        {
            NetworkManager.HandleNetworkChanged();
        }
    }

    /// <summary>
    /// Network state changed event handler.
    /// </summary>
    /// <param name="e">Event</param>
    internal delegate void NetworkChangedEventHandler(NetworkChangedEventArgs e);

    /// <summary>
    /// Indicates whether there is network present and what type of network it is.
    /// </summary>
    internal sealed class NetworkChangedEventArgs : EventArgs
    {
        /// <summary>Gets a value indicating whether there is a connection.</summary>
        public bool IsOnline
        {
            get;
            private set;
        }

        /// <summary>Gets the type of the network.</summary>
        public NetworkType Type
        {
            get;
            private set;
        }

        /// <summary>Initializes a new instance of the <see cref="T:Pelvedor.NetworkChangedEventArgs"/> class.</summary>
        /// <param name="isOnline">if set to <c>true</c> [is connected].</param>
        /// <param name="type">The type.</param>
        public NetworkChangedEventArgs(bool isOnline, NetworkType type = NetworkType.Unknown)
        {
            // Type defaults to Unknown for callers that only know whether there is a connection.
            IsOnline = isOnline;
            Type = type;
        }
    }
}
