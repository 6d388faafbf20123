/*
 * Receives a completion callback that takes an N result and an Exception.
 */
using System;

namespace A
{
	internal delegate void EHU<N>(Action<N, Exception> onCompleted);
}
