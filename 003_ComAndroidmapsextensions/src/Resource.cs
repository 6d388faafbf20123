namespace GoogleMapsExtensions
{
	/// <summary>
	/// The binding library's resource class, in the library's root namespace. The maps-extensions
	/// library brings no Android resources of its own, so it only asks for the app's ids to be
	/// copied in, as each library's Resource class does.
	/// </summary>
	public partial class Resource
	{
		static Resource ()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
	}
}
