using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="RuntimeBase"/> under the name that copies of the framework in this folder give its static
	/// member: SB is the running runtime (Base, whose SingleAppMode and SimulatorConfiguration the log and the
	/// paths read).
	/// </summary>
	internal static class VV
	{
		internal static RuntimeBase SB
		{
			get { return RuntimeBase.Base; }
		}
	}
}
