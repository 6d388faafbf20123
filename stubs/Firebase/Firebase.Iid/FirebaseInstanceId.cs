// Stand-in for Firebase's Firebase.Iid.FirebaseInstanceId: the app instance's push registration. As on a device, the
// first read finds no token yet and starts issuing one: the token is then set and the push service tells the app's
// declared instance id service (OnTokenRefresh). Deleting the instance id drops the token; the next read issues a new one.
using System;
using Android.App;
using Android.Content;

namespace Firebase.Iid
{
	public sealed partial class FirebaseInstanceId : Java.Lang.Object
	{
		internal const string TokenRefreshAction = "com.google.firebase.INSTANCE_ID_EVENT";

		string token;

		FirebaseInstanceId()
		{
		}

		public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

		public string Token
		{
			get
			{
				string current;
				lock (this)
				{
					current = token;
					if (current == null)
						token = Guid.NewGuid().ToString("N");
				}
				if (current == null)
					foreach (var service in DeclaredComponents.For<FirebaseInstanceIdService>(TokenRefreshAction))
						Application.Context.StartService(new Intent(Application.Context, service).SetAction(TokenRefreshAction));
				return current;
			}
		}

		public void DeleteInstanceId()
		{
			lock (this)
				token = null;
		}
	}
}
