/*
 * Declares a named contract tied to a command method attribute type, with members taking names,
 * exceptions, assemblies and types.
 */
using System;
using System.Reflection;

namespace A {
	internal interface FAR {
	string Name {
	get;
	}Type CommandMethodAttributeType {
	get;
	}bool KE(string name);void EE(string name,Exception exception);void RE(Assembly assembly);void QE(Type type);
	}
}
