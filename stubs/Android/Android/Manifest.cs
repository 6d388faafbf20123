// Stand-in for Mono.Android's Android.Manifest: the names of the permissions that the app asks for.
namespace Android
{
	public sealed partial class Manifest
	{
		public sealed partial class Permission
		{
			public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
			public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
			public const string Camera = "android.permission.CAMERA";
			public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
			public const string ReadContacts = "android.permission.READ_CONTACTS";
			public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
			public const string WriteContacts = "android.permission.WRITE_CONTACTS";
		}
	}
}
