/*
 * Delegate that takes a completion callback receiving an H and an Exception.
 */
using System;

namespace A
{
	internal delegate void PGH<H>(Action<H, Exception> onCompleted);
}
