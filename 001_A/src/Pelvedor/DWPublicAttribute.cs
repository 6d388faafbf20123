using System;

namespace Pelvedor
{
	/// <summary>
	/// Marks a method of a script module that scripts may call.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	internal sealed class DWPublicAttribute : Attribute
	{
	}
}
