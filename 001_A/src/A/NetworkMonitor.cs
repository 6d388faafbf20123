/*
 * Tracks whether the device has a network connection and what kind, read from Android's
 * ConnectivityManager. The static constructor runs Refresh once, so IsOnline and Type have values
 * from first use. No handler can be attached before that first run, so it raises no event. Later
 * calls to Refresh read the active network again and raise NetworkChanged with the new state. Any
 * exception during a refresh is logged and swallowed, and values set before the failure stay as
 * they were.
 */
using System;
using Android.App;
using Application = Android.App.Application;
using Android.Net;
using Pelvedor;

namespace A
{
    internal static class NetworkMonitor
    {
        private static bool isOnline;
        private static FSJ type;

        static NetworkMonitor()
        {
            Refresh();
        }

        internal static bool IsOnline
        {
            get { return isOnline; }
            private set { isOnline = value; }
        }

        internal static FSJ Type
        {
            get { return type; }
            private set { type = value; }
        }

        private static ConnectivityManager Connectivity
        {
            get { return (ConnectivityManager)Application.Context.GetSystemService(BWU.J(219650)); }
        }

        private static NetworkInfo ActiveNetwork
        {
            get { return Connectivity.ActiveNetworkInfo; }
        }

        internal static event YSJ NetworkChanged;

        internal static void Refresh()
        {
            try
            {
                NetworkInfo info = ActiveNetwork;
                // If AndroidExtensions.H holds for the info, the state becomes offline with FSJ.T,
                // the same value used for connection types not listed below.
                if (AndroidExtensions.H(info))
                {
                    IsOnline = false;
                    Type = FSJ.T;
                }
                else
                {
                    // A connection that is still connecting counts as online.
                    IsOnline = info.IsConnectedOrConnecting;
                    // Five mobile kinds map to FSJ.J, Wi-Fi, WiMAX and Ethernet map to FSJ.G, and
                    // every other type maps to FSJ.T.
                    switch (info.Type)
                    {
                        case ConnectivityType.Mobile:
                        case ConnectivityType.MobileMms:
                        case ConnectivityType.MobileSupl:
                        case ConnectivityType.MobileDun:
                        case ConnectivityType.MobileHipri:
                            Type = FSJ.J;
                            break;
                        case ConnectivityType.Wifi:
                        case ConnectivityType.Wimax:
                        case ConnectivityType.Ethernet:
                            Type = FSJ.G;
                            break;
                        default:
                            Type = FSJ.T;
                            break;
                    }
                }
                // Handlers run synchronously inside the try, so an exception thrown by a handler
                // is logged in the same way as a connectivity failure.
                if (NetworkChanged != null)
                {
                    NetworkChanged(new ESJ(IsOnline, Type));
                }
            }
            catch (Exception ex)
            {
                PET.V(BWU.J(219675), new object[] { ex.ToString() });
            }
        }
    }
}
