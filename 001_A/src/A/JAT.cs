using System;

namespace A
{
	/// <summary>
	/// The copy of <see cref="Pelvedor.Services.IApplicationService"/> that EAT implements and its users resolve
	/// (ServiceLocator.Default.Resolve&lt;JAT&gt;()): SJ is the current application, LJ its current item, Z is raised
	/// when another application is set.
	/// </summary>
	internal interface JAT
	{
		Pelvedor.ApplicationInfo SJ { get; }

		Pelvedor.ApplicationItem LJ { get; }

		event EventHandler<XPT> Z;
	}
}
