/*
 * Wraps a list of parsed items so that a parse handler can return it as one result object.
 */
namespace A {
	using System.Collections.Generic;
	
	internal sealed class ParsedList<T0>
	{
		List<T0> data;

		internal List<T0> Data {
			get { return this.data; }
			set { this.data = value; }
		}
	}
}
