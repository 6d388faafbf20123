using System;
using Pelvedor.DataModel;

namespace A
{
	/// <summary>
	/// Every member forwards to XZB with the same selector, XZB.TZB.C, so all of them act on one
	/// flag.
	/// </summary>
	internal static class VZB
	{
		internal static bool C(AMObject obj)
		{
			return XZB.ame(obj, XZB.TZB.C);
		}

		internal static bool C(Guid id)
		{
			return XZB.amd(id, XZB.TZB.C);
		}

		internal static void C(AMObject obj, bool value)
		{
			XZB.Y(obj, value, XZB.TZB.C);
		}

		internal static void amh(AMObject obj)
		{
			XZB.amg(obj, XZB.TZB.C);
		}

		internal static void Z(AMObject obj)
		{
			XZB.O(obj, XZB.TZB.C);
		}
	}
}
