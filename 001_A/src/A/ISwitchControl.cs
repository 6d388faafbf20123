/*
 * An on/off switch that reports changes through ValueChanged.
 */
using System;

namespace A
{
	interface ISwitchControl
	{
		bool On
		{
			get;
			set;
		}
		event EventHandler ValueChanged;
	}
}
