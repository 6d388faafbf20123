// Stand-in for Google Play services' Android.Gms.Common.Apis.GoogleApiClient: a connection to Play services APIs.
// The stand-in services are in-process, so Connect succeeds at once and tells the connection callbacks; a client
// without any API fails to build, as on a device. The in-process connection never fails.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Common.Apis
{
	public partial class GoogleApiClient : Java.Lang.Object
	{
		readonly List<Api> apis;
		readonly List<IConnectionCallbacks> connectionCallbacks;

		GoogleApiClient(List<Api> apis, List<IConnectionCallbacks> connectionCallbacks)
		{
			this.apis = apis;
			this.connectionCallbacks = connectionCallbacks;
		}

		public bool IsConnected { get; private set; }

		// The in-process connection completes inside Connect, so a client is never left connecting.
		public bool IsConnecting => false;

		internal bool Has(Api api) => apis.Contains(api);

		public void Connect()
		{
			if (IsConnected)
				return;
			IsConnected = true;
			foreach (var callback in connectionCallbacks.ToArray())
				callback.OnConnected(null);
		}

		public void Disconnect()
		{
			IsConnected = false;
		}

		public interface IConnectionCallbacks : IJavaObject, IDisposable
		{
			void OnConnected(Bundle connectionHint);

			void OnConnectionSuspended(int cause);
		}

		public interface IOnConnectionFailedListener : IJavaObject, IDisposable
		{
			void OnConnectionFailed(ConnectionResult result);
		}

		public sealed partial class Builder : Java.Lang.Object
		{
			readonly List<Api> apis = new List<Api>();
			readonly List<IConnectionCallbacks> connectionCallbacks = new List<IConnectionCallbacks>();

			public Builder(Context context)
			{
				if (context == null)
					throw new ArgumentNullException(nameof(context));
			}

			public Builder AddApi(Api api)
			{
				apis.Add(api);
				return this;
			}

			public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
			{
				connectionCallbacks.Add(listener);
				return this;
			}

			public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener)
			{
				if (listener == null)
					throw new ArgumentNullException(nameof(listener));
				return this;
			}

			public GoogleApiClient Build()
			{
				if (apis.Count == 0)
					throw new ArgumentException("must call addApi() to add at least one API");
				return new GoogleApiClient(new List<Api>(apis), new List<IConnectionCallbacks>(connectionCallbacks));
			}
		}
	}
}
