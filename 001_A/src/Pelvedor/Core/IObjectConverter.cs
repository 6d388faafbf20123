/*
 * Single untyped conversion from one object value to another.
 */
using System;

namespace Pelvedor.Core
{
	internal interface IObjectConverter
	{
		object Convert(object value);
	}
}
