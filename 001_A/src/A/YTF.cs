/*
 * Keeps a process-wide snapshot of Android network connectivity in IsOnline and Type. D reads the
 * active NetworkInfo from the ConnectivityManager, updates both values and raises
 * ConnectivityChanged with them. The static constructor runs D once, so the values are filled in
 * when the class is first used. RQF reads IsOnline to decide whether to start a background fetch.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Pelvedor;

namespace A
{
    internal static class YTF
    {
        #region Private Static Fields

        private static NetworkChangedEventHandler connectivityChanged;

        private static bool isOnline;

        private static NetworkType type;
        #endregion

        /// <summary>
        /// The values are only ever set by D. If this first run fails, IsOnline stays at its
        /// default false, and RQF treats the device as offline until D succeeds.
        /// </summary>
        static YTF ()
		{
			D ();
		}

		#region Static Properties

		internal static bool IsOnline
        {
            get
            {
                return YTF.isOnline;
            }
            private set
            {
                YTF.isOnline = value;
            }
        }

        internal static NetworkType Type
        {
            get
            {
                return YTF.type;
            }
            private set
            {
                YTF.type = value;
            }
        } 

        #endregion

        #region Private Static Properties

        /// <summary>
        /// A fresh GetSystemService lookup happens on every access; the manager is not kept in a
        /// field.
        /// </summary>
        private static ConnectivityManager Connectivity
		{
			get
			{
				return (ConnectivityManager)Android.App.Application.Context.GetSystemService (IPC.D(215007));
			}
		}

		private static NetworkInfo ActiveNetwork
		{
			get
			{
				return YTF.Connectivity.ActiveNetworkInfo;
			}
		}

		#endregion

		#region Static Events

		/// <summary>
		/// Uses the same compare-exchange retry loop as the other event accessors, so subscribers
		/// can be added from any thread without a lock.
		/// </summary>
		internal static event NetworkChangedEventHandler ConnectivityChanged
        {
            add
            {
                NetworkChangedEventHandler oTF = connectivityChanged;
                NetworkChangedEventHandler oTF2;
                do
                {
                    oTF2 = oTF;
                    NetworkChangedEventHandler value2 = (NetworkChangedEventHandler)Delegate.Combine(oTF2, value);
                    oTF = System.Threading.Interlocked.CompareExchange<NetworkChangedEventHandler>(ref connectivityChanged, value2, oTF2);
                }
                while (oTF != oTF2);
            }
            remove
            {
                NetworkChangedEventHandler oTF = connectivityChanged;
                NetworkChangedEventHandler oTF2;
                do
                {
                    oTF2 = oTF;
                    NetworkChangedEventHandler value2 = (NetworkChangedEventHandler)Delegate.Remove(oTF2, value);
                    oTF = System.Threading.Interlocked.CompareExchange<NetworkChangedEventHandler>(ref connectivityChanged, value2, oTF2);
                }
                while (oTF != oTF2);
            }
        }

        #endregion

        #region Static Methods

        internal static void D()
		{
			try
			{
				NetworkInfo networkInfo = YTF.ActiveNetwork;
                // IsDisposed on NetworkInfo decides the offline case, which covers having no
                // active network at all.
                if (networkInfo.IsDisposed ())
                {
                    YTF.IsOnline = false;
					YTF.Type = NetworkType.Unknown;
				}
				else
				{
					YTF.IsOnline = networkInfo.IsConnectedOrConnecting;
					// The five mobile variants map to MobileCarrier, and Wifi, Wimax and Ethernet
					// all map to WiFi. Any other connectivity type becomes Unknown.
					switch (networkInfo.Type)
					{
					case ConnectivityType.Mobile:
					case ConnectivityType.MobileMms:
					case ConnectivityType.MobileSupl:
					case ConnectivityType.MobileDun:
					case ConnectivityType.MobileHipri:
						YTF.Type = NetworkType.MobileCarrier;
						break;
					case ConnectivityType.Wifi:
					case ConnectivityType.Wimax:
					case ConnectivityType.Ethernet:
						YTF.Type = NetworkType.WiFi;
						break;
					default:
						YTF.Type = NetworkType.Unknown;
						break;
					}
				}
				// Subscribers run synchronously inside the try, so an exception from one of them
				// also ends in the catch below instead of reaching the caller of D.
				if (YTF.connectivityChanged != null)
				{
					YTF.connectivityChanged (new NetworkChangedEventArgs (YTF.IsOnline, YTF.Type));
				}
			}
			catch (Exception ex)
			{
				// Any failure, whether from the system service or from a subscriber, is passed as
				// its full ToString text to IIL.D. Fields assigned before the throw keep their new
				// values.
				IIL.D (IPC.D(215032), new object[]
				{
					ex.ToString()
				});
			}
        }

        #endregion
    }
}
