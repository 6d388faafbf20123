/*
 * Delegate that receives a completion callback taking a value and an exception.
 */
namespace Pelvedor.Scripting
{
	using System;

	internal delegate void BSB<T>(Action<T, Exception> onCompleted);
}
