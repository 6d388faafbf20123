/*
 * Exposes a command-method attribute type and a name, plus calls taking a string, an Assembly or a
 * Type.
 */
using System;
using System.Reflection;
namespace A
{
	internal interface UAE
	{
		Type CommandMethodAttributeType { get; }
		string Name { get; }
		Boolean H(string I);
		void U(string I, Exception W);
		void C(Assembly I);
		void G(Type I);

	}
}
