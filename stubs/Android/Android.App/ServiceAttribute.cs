// Stand-in for Mono.Android's Android.App.ServiceAttribute: a service's manifest entry.
using System;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class ServiceAttribute : Attribute
	{
	}
}
