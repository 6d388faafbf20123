/*
 * Contract for a named command source that registers assemblies or types, tests whether it handles
 * a command, and reports errors.
 */
using System;
using System.Reflection;

namespace Pelvedor
{
	interface ICommandProvider
	{
		string Name { get; }
		Type CommandMethodAttributeType { get; }

		bool CanHandle(string command);
		void ReportError(string command, Exception exception);
		void RegisterAssembly(Assembly assembly);
		void RegisterType(Type type);
	}
}
