/*
 * Declares a contract for objects that can apply a Style to themselves.
 */
using Pelvedor;

namespace A
{
	internal interface IStyleable
	{
		void ApplyStyle(Style style);
	}
}
