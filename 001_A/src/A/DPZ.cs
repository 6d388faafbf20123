/*
 * Pairs a string with a SettingsRow list; by default both are null.
 */
using System;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;

namespace A{
	internal struct DPZ
	{
		public String C;
		public List<Pelvedor.SettingsRow> Z;
	}
}
