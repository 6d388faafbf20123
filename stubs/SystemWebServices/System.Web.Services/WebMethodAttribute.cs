// Stand-in for .NET Framework's System.Web.Services.WebMethodAttribute: marks a method that a web service offers.
using System;

namespace System.Web.Services
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed partial class WebMethodAttribute : Attribute
	{
		public WebMethodAttribute()
		{
		}
	}
}
