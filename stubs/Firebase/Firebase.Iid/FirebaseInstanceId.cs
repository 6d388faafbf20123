// Stand-in for Firebase's Firebase.Iid.FirebaseInstanceId: the app instance's push registration. There is no
// push service here, so no token is ever issued: Token stays null, and deleting the instance id leaves it so.
using System;

namespace Firebase.Iid
{
	public sealed partial class FirebaseInstanceId : Java.Lang.Object
	{
		string token;

		FirebaseInstanceId()
		{
		}

		public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

		public string Token => token;

		public void DeleteInstanceId()
		{
			token = null;
		}
	}
}
