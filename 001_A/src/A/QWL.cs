using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The list helpers of <see cref="DataManager"/> under the names that copies of the framework in this
	/// folder call them by (the copies give one name, Y, to several of them; the arguments tell which):
	/// Y with an item, a flag and a table id is GetCMSList, Y with two lists and two items is
	/// MakeTemplatedItems, D is GetCMSList by list type, C is Order, X the AllFields binding flags.
	/// </summary>
	internal static class QWL
	{
		internal static System.Reflection.BindingFlags X
		{
			get { return DataManager.AllFields; }
		}
	}
}
