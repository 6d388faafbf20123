/*
 * Describes a named command handler library that reports which commands it handles, receives error
 * reports, and registers whole assemblies or single types.
 */
using System;
using System.Reflection;

namespace A
{
    internal interface ICommandHandlerLibrary
    {
        string Name { get; }
        Type CommandMethodAttributeType { get; }

        bool CanHandle(string command);
        void HandleError(string message, Exception exception);

        void RegisterAssembly(Assembly assembly);
        void RegisterType(Type type);
    }
}
