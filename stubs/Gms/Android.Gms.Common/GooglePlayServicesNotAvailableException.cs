// Stand-in for Google Play services' Android.Gms.Common.GooglePlayServicesNotAvailableException.
namespace Android.Gms.Common
{
	public sealed partial class GooglePlayServicesNotAvailableException : global::System.Exception
	{
		public GooglePlayServicesNotAvailableException(int errorCode) : base("Google Play services not available (" + errorCode + ")")
		{
			ErrorCode = errorCode;
		}

		public int ErrorCode { get; private set; }
	}
}
