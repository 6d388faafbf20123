/*
 * Caches the device's online state and network type in static fields. D refreshes them from the
 * Android connectivity service and announces each refresh through the H event as a QJE snapshot.
 * The static constructor runs D once before the first use of UJE, so IsOnline and Type hold a
 * value before any caller reads them. After that, they change only when D is called again.
 */
using Android.App;
using Application = Android.App.Application;
using Android.Net;
using Pelvedor;
using System;

namespace A
{
	/// <summary>
	/// Snapshot of connectivity passed to subscribers; type defaults to NetworkType.Unknown.
	/// </summary>
	internal sealed class QJE : EventArgs
	{
		private bool isOnline;

		private NetworkType type;

		public bool IsOnline
		{
			get
			{
				return this.isOnline;
			}
			private set
			{
				this.isOnline = value;
			}
		}

		public NetworkType Type
		{
			get
			{
				return this.type;
			}
			private set
			{
				this.type = value;
			}
		}

		public QJE(bool isOnline, NetworkType type = NetworkType.Unknown)
		{
			this.IsOnline = isOnline;
			this.Type = type;
		}
	}
	internal static class UJE
	{
		private static bool isOnline;

		private static NetworkType type;

		internal static bool IsOnline
		{
			get
			{
				return UJE.isOnline;
			}
			private set
			{
				UJE.isOnline = value;
			}
		}

		internal static NetworkType Type
		{
			get
			{
				return UJE.type;
			}
			private set
			{
				UJE.type = value;
			}
		}

		private static ConnectivityManager ConnectivityService
		{
			get
			{
				return (ConnectivityManager)Application.Context.GetSystemService(GPO.O(220746));
			}
		}

		private static NetworkInfo ActiveNetwork
		{
			get
			{
				return UJE.ConnectivityService.ActiveNetworkInfo;
			}
		}

		internal static event YJE H;

		static UJE()
		{
			// Subscribing to H also triggers this constructor first, so this initial refresh runs
			// before any handler can be attached and notifies nobody.
			UJE.D();
		}

		/// <summary>
		/// Re-reads the active network. Mobile variants map to NetworkType.MobileCarrier, Wifi, Wimax and Ethernet to
		/// NetworkType.WiFi, and anything else to NetworkType.Unknown.
		/// </summary>
		internal static void D()
		{
			try
			{
				NetworkInfo networkInfo = UJE.ActiveNetwork;
				// When the network info is disposed, the device is treated as offline with type NetworkType.Unknown.
				if (networkInfo.IsDisposed())
				{
					UJE.IsOnline = false;
					UJE.Type = NetworkType.Unknown;
				}
				else
				{
					UJE.IsOnline = networkInfo.IsConnectedOrConnecting;
					switch (networkInfo.Type)
					{
					case ConnectivityType.Mobile:
					case ConnectivityType.MobileMms:
					case ConnectivityType.MobileSupl:
					case ConnectivityType.MobileDun:
					case ConnectivityType.MobileHipri:
						UJE.Type = NetworkType.MobileCarrier;
						break;
					case ConnectivityType.Wifi:
					case ConnectivityType.Wimax:
					case ConnectivityType.Ethernet:
						UJE.Type = NetworkType.WiFi;
						break;
					default:
						UJE.Type = NetworkType.Unknown;
						break;
					}
				}
				// Subscribers are notified after every refresh that gets this far, even if the
				// state did not change.
				if (UJE.H != null)
				{
					UJE.H(new QJE(UJE.IsOnline, UJE.Type));
				}
			}
			catch (System.Exception ex)
			{
				// Exceptions from the service lookup, from reading the network info or from a
				// subscriber all land here; values assigned before the failure stay, and the
				// exception text goes to QXL.G.
				QXL.G(GPO.O(220771), new object[]
				{
					ex.ToString()
				});
			}
		}
	}
}
