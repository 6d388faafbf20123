/*
 * An attribute usable on any target, repeatable and not inherited. AllMembers is set only as a
 * named property.
 */
using System;
using Pelvedor.Core;

namespace A
{
	[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
	sealed class KIC : Attribute
	{
		public KIC()
		{
		}
		public KIC(bool allMembers)
		{
		}
		public bool AllMembers { get; set; }
	}
}
