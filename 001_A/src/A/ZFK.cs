using System;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Delegate prototype that converts any user data into a list of supported data (outer layer will convert into IList when needed).
	/// </summary>
	internal delegate IList<R> ZFK<Q, R>(Q dataObject);
}
