/*
 * Declares a named command provider that reports which commands it handles, receives handler
 * errors, and registers assemblies or types.
 */
using System;
using System.Reflection;

#region using

#endregion

namespace A
{
	internal interface ICommandProvider
	{
		string Name { get; }
		bool CanHandle(string command);
		void HandleError(string command, Exception exception);
		void RegisterAssembly(Assembly assembly);
		void RegisterType(Type type);
		Type CommandMethodAttributeType {get;}
	}
}
