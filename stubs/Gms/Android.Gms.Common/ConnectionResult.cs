// Stand-in for Google Play services' Android.Gms.Common.ConnectionResult: the outcome of reaching Play services.
using System;

namespace Android.Gms.Common
{
	public sealed partial class ConnectionResult : Java.Lang.Object
	{
		public const int Success = 0;
		public const int ServiceMissing = 1;
		public const int ServiceVersionUpdateRequired = 2;
		public const int ServiceDisabled = 3;

		internal ConnectionResult(int errorCode)
		{
			ErrorCode = errorCode;
		}

		internal int ErrorCode { get; private set; }

		public override string ToString()
		{
			return "ConnectionResult{statusCode=" + ErrorCode + "}";
		}
	}
}
