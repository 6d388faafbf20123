using System;

namespace Pelvedor
{
	/// <summary>
	/// Marks a property or field that holds the view with the resource id ViewId of the screen's
	/// layout.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	internal sealed class BindViewAttribute : Attribute
	{
		public BindViewAttribute(int viewId)
		{
			ViewId = viewId;
		}

		public int ViewId { get; private set; }
	}
}
