namespace Pelvedor
{
	/// <summary>
	/// The features that need runtime permissions; <see cref="PermissionsManager"/> asks for the Android
	/// permissions of each.
	/// </summary>
	internal enum Permissions
	{
		Camera,
		/// <summary>The camera as scripts use it: the picture is stored and read back.</summary>
		CameraJS,
		Contacts,
		Location,
		Music,
		Notifications,
	}
}
