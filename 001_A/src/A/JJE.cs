/*
 * Delegate that receives the KJE sender, the exception object and the data request involved.
 */
using System;
namespace A {
	internal delegate void JJE(KJE sender, Object exceptionObject, Pelvedor.IDataRequest request);
}
