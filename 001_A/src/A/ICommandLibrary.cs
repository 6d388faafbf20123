/*
 * Contract for a named command library that registers types or whole assemblies, checks methods by
 * name and reports their errors.
 */
using System;
using System.Reflection;

namespace A
{
    internal interface ICommandLibrary
    {
        string Name { get; }
        Type CommandMethodAttributeType { get; }
        bool CanExecute(string methodName);
        void ReportError(string methodName, Exception exception);
        void RegisterAssembly(Assembly assembly);
        void RegisterType(Type type);
    }
}
