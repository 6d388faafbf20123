/*
 * Y takes a PropertyBag. Event T passes a string and event O passes nothing.
 */
using System;

namespace A
{
	internal interface UWH
	{
		string U {
			get;
		}
		void Y(Pelvedor.PropertyBag H);
		void C();
		event Action<string> T;
		event Action O;
		void V();
	}
}
