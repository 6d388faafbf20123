namespace Pelvedor
{
	/// <summary>
	/// What a screen asks the user to allow before it uses the device: the camera (scanners, photo
	/// pickers; CameraJS for the camera of a web page's scripts), the location (maps), the contacts,
	/// the music on the device and notifications.
	/// </summary>
	internal enum Permissions
	{
		Camera,
		CameraJS,
		Location,
		Contacts,
		Music,
		Notifications,
	}
}
