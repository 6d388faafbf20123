// Stand-in for Mono.Android's Android.App.ActivityAttribute: an activity's manifest entry. MainLauncher marks the
// activity a host starts first.
using System;
using Android.Content.PM;
using Android.Views;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class ActivityAttribute : Attribute
	{
		public string Label { get; set; }

		public string Theme { get; set; }

		public bool MainLauncher { get; set; }

		public ConfigChanges ConfigurationChanges { get; set; }

		public SoftInput WindowSoftInputMode { get; set; }
	}
}
