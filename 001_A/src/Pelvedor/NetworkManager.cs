/*
 * Keeps a process-wide snapshot of Android connectivity in IsOnline and Type, and announces each
 * refresh through NetworkChanged. The static constructor takes the first snapshot.
 * ConnectivityReciever calls HandleNetworkChanged on every CONNECTIVITY_CHANGE broadcast. Each
 * refresh reads the active network from the ConnectivityManager, maps its type to a NetworkType,
 * and then raises the event. Failures are only logged.
 */
using System;
using Android.Net;

namespace Pelvedor
{
    /// <summary>
    /// Static utility class for connectivity.
    /// </summary>
    internal static class NetworkManager
    {
        internal static bool IsOnline { get; private set; }
        internal static NetworkType Type { get; private set; }

        private static ConnectivityManager ConnectivityManager
        {
            get
            {
                // Fetched from the application context on every access; no instance is kept.
                return (ConnectivityManager)global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.ConnectivityService);
            }
        }

        private static NetworkInfo ActiveNetwork
        {
            get
            {
                return ConnectivityManager.ActiveNetworkInfo;
            }
        }

        internal static event NetworkChangedEventHandler NetworkChanged;

        /// <summary>
        /// Runs before first use, so IsOnline and Type describe the device before any broadcast
        /// arrives. No handler can be attached yet, so this first refresh raises the event to
        /// nobody.
        /// </summary>
        static NetworkManager()
        {
            HandleNetworkChanged();
        }

        internal static void HandleNetworkChanged()
        {
            try
            {
                var network = ActiveNetwork;
                if (network.IsDisposed()) //unlikely to have a connection.
                {
                    IsOnline = false;
                    Type = NetworkType.Unknown;
                }
                else
                {
                    // A network that is still connecting already counts as online.
                    IsOnline = network.IsConnectedOrConnecting;

                    switch (network.Type)
                    {
                        case ConnectivityType.MobileSupl:
                        case ConnectivityType.Mobile:
                        case ConnectivityType.MobileDun:
                        case ConnectivityType.MobileHipri:
                        case ConnectivityType.MobileMms:
                            Type = NetworkType.MobileCarrier;
                            break;
                        // Ethernet has no body of its own and falls through, so it is reported as
                        // WiFi.
                        case ConnectivityType.Ethernet:

                        case ConnectivityType.Wifi:
                        case ConnectivityType.Wimax:
                            Type = NetworkType.WiFi;
                            break;

                        // Any type not listed above gives Unknown.
                        default:
                            Type = NetworkType.Unknown;
                            break;
                    }
                }

                // The delegate is copied first, so a handler removed on another thread between the
                // check and the call cannot cause a null invoke.
                var handler = NetworkChanged;
                if (handler != null)
                    handler(new NetworkChangedEventArgs(IsOnline, Type));
            }
            catch (Exception ex)
            {
                // An exception skips the event. The previous values stay in place, unless IsOnline
                // was already set before the failure.
                Log.Error("Error handling network changes: {0}", ex.ToString());
            }
        }

    }
}
