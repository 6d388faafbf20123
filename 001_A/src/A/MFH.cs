/*
 * A settable binding and object value, three bool methods, a string G, and three events.
 */
using System;
using Pelvedor;

namespace A
{
	internal interface MFH
	{
		IControlDataBinding H {
			get;
			set;
		}
		object T {
			get;
			set;
		}
		bool O();
		bool Q();
		bool X();
		string G();
		event Action U;
		event Action Y;
		event Action C;
	}
}
