// Stand-in for the Java side of com.androidmapsextensions.Marker of the android-maps-extensions library, run
// in-process by the JNI stand-in: a marker of the extended map over a Play services marker, or a cluster marker
// standing for the markers it groups.
using System.Collections.Generic;
using Android.Gms.Maps.Model;
using Android.Runtime;

namespace MapsExtensionsJava
{
	[JavaClass("com/androidmapsextensions/impl/ExtendedMarker", Implements = new[] { "com/androidmapsextensions/Marker" })]
	internal sealed class ExtendedMarker
	{
		readonly List<ExtendedMarker> members;

		internal ExtendedMarker(Marker real, List<ExtendedMarker> members)
		{
			Real = real;
			this.members = members;
		}

		internal Marker Real { get; private set; }

		// The cluster marker this marker is shown as, if any.
		internal ExtendedMarker Cluster { get; set; }

		[Register("getId", "()Ljava/lang/String;", "")]
		public string GetId()
		{
			return Real.Id;
		}

		[Register("getPosition", "()Lcom/google/android/gms/maps/model/LatLng;", "")]
		public LatLng GetPosition()
		{
			return Real.Position;
		}

		[Register("getTitle", "()Ljava/lang/String;", "")]
		public string GetTitle()
		{
			return Real.Title;
		}

		[Register("isCluster", "()Z", "")]
		public bool IsCluster()
		{
			return members != null;
		}

		// The markers a cluster marker groups; null for a plain marker.
		[Register("getMarkers", "()Ljava/util/List;", "")]
		public List<object> GetMarkers()
		{
			return members == null ? null : new List<object>(members);
		}

		[Register("isInfoWindowShown", "()Z", "")]
		public bool IsInfoWindowShown()
		{
			return Real.IsInfoWindowShown;
		}

		[Register("showInfoWindow", "()V", "")]
		public void ShowInfoWindow()
		{
			Real.ShowInfoWindow();
		}

		[Register("hideInfoWindow", "()V", "")]
		public void HideInfoWindow()
		{
			Real.HideInfoWindow();
		}
	}
}
