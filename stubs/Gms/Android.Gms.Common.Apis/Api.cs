// Stand-in for Google Play services' Android.Gms.Common.Apis.Api: one Play services API a client can connect to.
namespace Android.Gms.Common.Apis
{
	public sealed partial class Api : Java.Lang.Object
	{
		internal Api(string name)
		{
			Name = name;
		}

		internal string Name { get; private set; }
	}
}
