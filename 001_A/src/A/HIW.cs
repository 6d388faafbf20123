/*
 * Mutable struct; copying it copies only the list reference, so copies share one SettingsRow list,
 * and a default value has both fields null.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Java.Lang;
using Exception = System.Exception;
namespace A
{
	internal struct HIW
	{
		public string I;
		public List<Pelvedor.SettingsRow> W;
	}
}
