/*
 * Lets views show an app-switcher dialog and hear when application info changes.
 */
using System;

namespace A
{
	internal interface IAppSwitcher
	{
		event EventHandler ApplicationInfoChanged;
		bool CouldChangeApplications { get; } 
		
		void DisplayAppSwitcherDialog ();
	}
}
