/*
 * Declares a marker attribute with no behavior; only AllMembers keeps a value.
 */
namespace Pelvedor.Android
{
	using System;

	[AttributeUsage (AttributeTargets.All, Inherited = false, AllowMultiple = true)]
	sealed class PreserveAttribute: Attribute
	{
		public PreserveAttribute ()
		{
		}

		/// <summary>
		/// The conditional argument is ignored and not stored.
		/// </summary>
		public PreserveAttribute (bool conditional)
		{
		}

		public bool AllMembers {
			get;
			set;
		}
	}
}
