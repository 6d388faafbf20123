/*
 * A marker attribute that can be placed on any target and repeated, and is not inherited.
 */
namespace A {
	using System;

	[AttributeUsage (AttributeTargets.All, Inherited = false, AllowMultiple = true)]
	sealed class MBJ : Attribute
	{
		public MBJ() {  }
		
		public MBJ(Boolean allMembers) {  }
		
		public Boolean AllMembers { get; set; }
	}
}
