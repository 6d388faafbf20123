using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The binding flags of <see cref="DataManager"/> under the name that copies of the framework in this
	/// folder call them by: X the AllFields binding flags.
	/// </summary>
	internal static class QWL
	{
		internal static System.Reflection.BindingFlags X
		{
			get { return DataManager.AllFields; }
		}
	}
}
