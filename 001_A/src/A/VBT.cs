/*
 * Mutable struct of a string H and a SettingsRow list T. Copying the struct copies the list
 * reference, so both copies share one list.
 */
using System.Collections.Generic;

namespace A
{
	internal struct VBT
	{
		public string H;
		public List<Pelvedor.SettingsRow> T;
	}
}
