/*
 * Declares a repeatable, non-inherited attribute that can be placed on any target and carries an
 * AllMembers flag.
 */
using System;

namespace Foundation {

	[AttributeUsage (AttributeTargets.All,
		Inherited = false, AllowMultiple = true)]
	internal sealed class PreserveAttribute : Attribute {
	
		public bool AllMembers {
			get;
			set;
		}
	
		public PreserveAttribute() {
		}

		public PreserveAttribute (bool allMembers)
		{
		}
	}
}
