// Stand-in for Google Play services' Android.Gms.Common.Apis.PendingResult: the result of a Play services call.
// The stand-in services answer at once, so the result is already there.
namespace Android.Gms.Common.Apis
{
	public partial class PendingResult : Java.Lang.Object
	{
		internal PendingResult(int statusCode)
		{
			StatusCode = statusCode;
		}

		internal int StatusCode { get; private set; }
	}
}
