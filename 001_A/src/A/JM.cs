using Pelvedor;

namespace A
{
	/// <summary>
	/// The running runtime under the name that copies of other builds in this folder (IZN, CAN, SAN, AlarmScheduler,
	/// AppState, NZN, SolsaRaViews, WebService, Droid/ONL) give it: EN is <see cref="Runtime.Instance"/>, whose current
	/// activity (Y), image cache and SingleAppMode they read (Pelvedor/Runtime.Names.cs).
	/// </summary>
	internal static class JM
	{
		internal static Runtime EN
		{
			get { return Runtime.Instance; }
		}
	}
}
