/*
 * A one-method contract that turns any object into another object.
 */
using System;
using Pelvedor.DataModel;

namespace A
{
	internal interface IObjectConverter
		{
			object Convert(object value); 
		}
}
