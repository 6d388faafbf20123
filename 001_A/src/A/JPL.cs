using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// JPL is the name that copies of the framework in this folder give to Pelvedor.BootLoader; its members
	/// hand on to the framework ones. Its work delegate (JPL.APL) is BootLoader.WorkActionDelegate.
	/// </summary>
	internal class JPL : BootLoader
	{
		internal event EventHandler<ProgressEventArgs> R { add { Progress += value; } remove { Progress -= value; } }

		internal event EventHandler<CompletedEventArgs> W { add { Completed += value; } remove { Completed -= value; } }

		internal string I { get { return drawing; } set { drawing = value; } }
	}
}
