/*
 * Settable binding and value, three bool queries, and three parameterless Action events.
 */
using System;

namespace A
{
	internal interface OHI
	{
		Pelvedor.IControlDataBinding N { get; set; }

		object U { get; set; }

		bool I();

		bool R();

		bool Q();

		string V();

		event Action G;

		event Action D;

		event Action Z;
	}
}
