/*
 * Contract for a named handler library that registers assemblies or types, answers CanHandle per
 * command, and takes command errors.
 */
using System;
using System.Reflection;

namespace Pelvedor.Core
{
    internal interface ICommandHandlerLibrary
    {
        string Name { get; }
        Type CommandMethodAttributeType { get; }
        
        bool CanHandle(string command);
        void HandleError(string command, Exception error);
        void RegisterAssembly(Assembly assembly);
        void RegisterType(Type type);
    }
}
