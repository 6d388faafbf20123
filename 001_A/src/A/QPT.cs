/*
 * Declares a named contract exposing an attribute Type and members that take a string, an Assembly
 * or a Type.
 */
using System;
using System.Reflection;
using Pelvedor;

namespace A
{
	interface QPT
	{
		string Name { get; }
		
		Type CommandMethodAttributeType { get; }
		
		bool U(string T);
		
		void H(string T, Exception C);
		
		void O(Assembly T);
		
		void V(Type T);
	}
}
