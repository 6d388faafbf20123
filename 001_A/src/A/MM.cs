using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The running runtime under the name that copies of the framework in this folder give it: AZ is
	/// RuntimeBase.Base (null before one starts).
	/// </summary>
	internal static class MM
	{
		internal static RuntimeBase AZ
		{
			get { return RuntimeBase.Base; }
		}
	}
}
