// Stand-in for Mono.Android's Android.Hardware.SensorEvent: one reading of a sensor.
using System.Collections.Generic;

namespace Android.Hardware
{
	public partial class SensorEvent : Java.Lang.Object
	{
		internal SensorEvent(IList<float> values)
		{
			Values = values;
		}

		public IList<float> Values { get; private set; }
	}
}
