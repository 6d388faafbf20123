/*
 * Event data holding an old and a new ApplicationInfo, each assigned once by the constructor
 * through its property and readable only inside the assembly.
 */
namespace A {
using Pelvedor;

using System;
internal sealed class ApplicationChangedEventArgs : EventArgs
{
	private ApplicationInfo oldApplication;

	private ApplicationInfo newApplication;

	public ApplicationChangedEventArgs(ApplicationInfo oldApplication, ApplicationInfo newApplication)
	{
		this.OldApplication = oldApplication;
		this.NewApplication = newApplication;
	}

	internal ApplicationInfo OldApplication
	{
		get
		{
			return this.oldApplication;
		}
		// Private setters mean neither value can change after construction.
		private set
		{
			this.oldApplication = value;
		}
	}

	internal ApplicationInfo NewApplication
	{
		get
		{
			return this.newApplication;
		}
		private set
		{
			this.newApplication = value;
		}
	}
}
}
