/*
 * Success and Abort each take and return a T0, alongside a settable Value and Reset.
 */
using System;

namespace Pelvedor.Core
{
	internal interface IResultHandler<T0>
	{
		T0 Success(T0 inputparameter);
		T0 Abort(T0 inputparameter);
		T0 Value { get; set; }
		int InternalServerError { get; }
		int Exception { get; }

        void Reset();
	}
}
