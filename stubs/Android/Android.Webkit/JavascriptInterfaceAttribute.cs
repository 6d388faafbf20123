// Stand-in for Mono.Android's Android.Webkit.JavascriptInterfaceAttribute: marks the methods of an object that the
// scripts of a WebView may call.
using System;

namespace Android.Webkit
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed partial class JavascriptInterfaceAttribute : Attribute
	{
	}
}
