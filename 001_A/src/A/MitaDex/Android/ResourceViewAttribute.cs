/*
 * Tags a property with an Android resource id. Guard.NotEqual rejects 0 at construction, and
 * ResourceID returns the id internally.
 */
using System;
using Pelvedor;

namespace A.MitaDex.Android
{
	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
	internal sealed class ResourceViewAttribute : Attribute
	{
		private readonly int resourceId;

		public ResourceViewAttribute (int resourceId)
		{
			Guard.NotEqual ("resourceId", resourceId, 0);
			this.resourceId = resourceId;
		}

		internal int ResourceID
		{
			get
			{
				return resourceId;
			}
		}
	}
}
