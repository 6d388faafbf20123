using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.UIManager under the name that copies of the framework in this folder call it by: LJ with an
	/// action runs it on the main thread (Execute, as BX.IL). Its other members are named in place per use.
	/// </summary>
	internal static class YW
	{
		internal static void LJ(Action action)
		{
			UIManager.Execute(action);
		}
	}
}
