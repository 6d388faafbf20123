/*
 * Returns the value converted to double by DBDouble, as a string.
 */
using System;

namespace A
{
	sealed class QDD : ADD
	{
		public QDD()
		{
		}

		public object GX(Object value)
		{ 
			return global::MitaDex.Global.DBDouble(value).ToString();
		}
	}
}
