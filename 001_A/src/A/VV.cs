using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="RuntimeBase"/> under the names that copies of the framework in this folder give its static
	/// members: SB is the running runtime (Base, whose SingleAppMode and SimulatorConfiguration the log and the
	/// paths read), PB() clears it when the environment switches (as MitaDexManager.SwitchEnvironment calls
	/// ClearInstance), PB(application, ...) starts an installed application.
	/// </summary>
	internal static class VV
	{
		internal static RuntimeBase SB
		{
			get { return RuntimeBase.Base; }
		}
	}
}
