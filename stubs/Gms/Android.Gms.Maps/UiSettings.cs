// Stand-in for Google Play services' Android.Gms.Maps.UiSettings: which map controls and gestures are on.
namespace Android.Gms.Maps
{
	public sealed partial class UiSettings : Java.Lang.Object
	{
		internal UiSettings()
		{
		}

		public bool MyLocationButtonEnabled { get; set; } = true;

		public bool ZoomControlsEnabled { get; set; }

		public bool ZoomGesturesEnabled { get; set; } = true;

		internal bool ScrollGesturesEnabled { get; set; } = true;

		public bool TiltGesturesEnabled { get; set; } = true;

		public bool RotateGesturesEnabled { get; set; } = true;

		public void SetAllGesturesEnabled(bool enabled)
		{
			ZoomGesturesEnabled = ScrollGesturesEnabled = TiltGesturesEnabled = RotateGesturesEnabled = enabled;
		}
	}
}
