using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Pelvedor;
using Xunit;

namespace Tests.Connectivity
{
	// The system's connectivity broadcast reaching the app's declared receiver, which tells the app
	// (NetworkManager.NetworkChanged) whether the device is online.
	[Collection("Device")]
	public class ConnectivityTests
	{
		[Fact]
		public void AConnectivityBroadcastTellsTheAppWhetherItIsOnline()
		{
			var changed = new TaskCompletionSource<NetworkChangedEventArgs>();
			NetworkChangedEventHandler handler = e => changed.TrySetResult(e);
			NetworkManager.NetworkChanged += handler;
			try
			{
				Context context = Android.App.Application.Context;
				context.SendBroadcast(new Intent(context, typeof(ConnectivityReciever)).SetAction("android.net.conn.CONNECTIVITY_CHANGE"));

				Assert.True(changed.Task.Wait(5000));
				NetworkInfo active = ((ConnectivityManager)context.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;
				Assert.Equal(active != null && active.IsConnectedOrConnecting, changed.Task.Result.IsOnline);
			}
			finally
			{
				NetworkManager.NetworkChanged -= handler;
			}
		}
	}
}
