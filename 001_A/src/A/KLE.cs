/*
 * Void delegate taking one exception object typed as Object.
 */
using System;
namespace A {
	internal delegate void KLE(Object exceptionObject);
}
