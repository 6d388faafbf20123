// Stand-in for the Java class com.androidmapsextensions.ClusteringSettings of the android-maps-extensions library,
// run in-process by the JNI stand-in. New settings turn clustering on, with cells of the binding's
// DEFAULT_CLUSTER_SIZE (180) pixels, and need at least two markers in a cell to make a cluster.
using System;
using Android.Runtime;

namespace MapsExtensionsJava
{
	[JavaClass("com/androidmapsextensions/ClusteringSettings")]
	internal sealed class ClusteringSettings
	{
		internal bool Enabled;
		internal double ClusterSize;
		internal int MinMarkersCount;

		[Register("<init>", "()V", "")]
		public ClusteringSettings()
		{
			Enabled = true;
			ClusterSize = 180.0;
			MinMarkersCount = 2;
		}

		[Register("isEnabled", "()Z", "")]
		public bool IsEnabled()
		{
			return Enabled;
		}

		[Register("enabled", "(Z)Lcom/androidmapsextensions/ClusteringSettings;", "")]
		public ClusteringSettings SetEnabled(bool enabled)
		{
			Enabled = enabled;
			return this;
		}

		[Register("getClusterSize", "()D", "")]
		public double GetClusterSize()
		{
			return ClusterSize;
		}

		[Register("clusterSize", "(D)Lcom/androidmapsextensions/ClusteringSettings;", "")]
		public ClusteringSettings SetClusterSize(double size)
		{
			if (size <= 0)
				throw new ArgumentException("clusterSize must be positive: " + size, nameof(size));
			ClusterSize = size;
			return this;
		}

		[Register("getMinMarkersCount", "()I", "")]
		public int GetMinMarkersCount()
		{
			return MinMarkersCount;
		}

		[Register("minMarkersCount", "(I)Lcom/androidmapsextensions/ClusteringSettings;", "")]
		public ClusteringSettings SetMinMarkersCount(int count)
		{
			if (count < 1)
				throw new ArgumentException("minMarkersCount must be at least 1: " + count, nameof(count));
			MinMarkersCount = count;
			return this;
		}
	}
}
