using System;

namespace A
{
	/// <summary>
	/// A source of a value, read for a scope or a given value (GX): what XBD evaluates and QDD renders as
	/// text. The copies' form of the value source that the framework's ValueExpression reads.
	/// </summary>
	internal interface ADD
	{
		object GX(object value);
	}
}
