using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="BootLoader"/> under the names that copies of the framework in this folder give its members
	/// (the long-running tasks of SBI, the log's refresh after a critical entry): KCU is the work delegate, O
	/// starts the work on the loader's thread, Z is raised when it has completed.
	/// </summary>
	internal sealed class YCU : BootLoader
	{
		internal delegate void KCU(ProgressCallback progress, object userState);

		internal event EventHandler<Pelvedor.CompletedEventArgs> Z
		{
			add { Completed += value; }
			remove { Completed -= value; }
		}

		internal bool O(KCU work, object userState)
		{
			return Start(new WorkActionDelegate(work), userState);
		}
	}
}
