using Pelvedor;

namespace A
{
	/// <summary>
	/// The running runtime under the name that other copies in this folder (CalendarService, CustomerCardController, LNU,
	/// QKU, RLU, SBI) give it, as <see cref="JM"/> and <see cref="VV"/> do: SB is <see cref="Runtime.Instance"/>, whose
	/// current activity (G), image cache and SingleAppMode they use (Pelvedor/Runtime.Names.cs).
	/// </summary>
	internal static class YV
	{
		internal static Runtime SB
		{
			get { return Runtime.Instance; }
		}
	}
}
