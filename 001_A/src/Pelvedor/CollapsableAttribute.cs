using System;

namespace Pelvedor
{
	/// <summary>
	/// Marks a command whose result depends on its arguments only, so a call with constant
	/// arguments may be worked out once and replaced by its result.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	internal sealed class CollapsableAttribute : Attribute
	{
	}
}
