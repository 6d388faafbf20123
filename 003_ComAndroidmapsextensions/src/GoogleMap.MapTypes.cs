/*
 * Binds the Java class com/androidmapsextensions/GoogleMap as an abstract managed type that
 * exposes its integer map type constants, each registered under its Java field name.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions
{
	/// <summary>
	/// GoogleMap
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/GoogleMap", DoNotGenerateAcw=true)]
	public abstract class GoogleMap : Java.Lang.Object
	{
		/// <summary>
		/// These are compile-time constants, so callers embed the values; they run from 0 for none
		/// to 4 for hybrid.
		/// </summary>
		[Android.Runtime.Register("MAP_TYPE_HYBRID")]
		public const int MapTypeHybrid = (int) 4L;
		[Android.Runtime.Register("MAP_TYPE_NONE")]
		public const int MapTypeNone = (int) 0L;
		[Android.Runtime.Register("MAP_TYPE_NORMAL")]
		public const int MapTypeNormal = (int) 1L;
		[Android.Runtime.Register("MAP_TYPE_SATELLITE")]
		public const int MapTypeSatellite = (int) 2L;
		[Android.Runtime.Register("MAP_TYPE_TERRAIN")]
		public const int MapTypeTerrain = (int) 3L;

		/// <summary>
		/// Being internal, this constructor stops code outside this assembly from deriving from the
		/// class.
		/// </summary>
		internal GoogleMap ()
		{
		}
	}
}
