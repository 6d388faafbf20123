/*
 * Static class with one const string T, whose value is compiled into every site that uses it.
 */
using System;

namespace A
{
    static class EOT
	{
		internal const String T = "__url";
	}
}
