/*
 * Attribute allowed on any target, repeatable and not inherited, carrying only an AllMembers flag.
 */
using System;

namespace Pelvedor
{
	[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
	sealed class PreserveAttribute : Attribute
	{
		public PreserveAttribute()
		{
		}

		public PreserveAttribute(bool allMembers)
		{
		}

		public bool AllMembers { get; set; }
	}
}
