/*
 * Declares a scripting engine that has a name, tells whether a name is a command, reports errors,
 * registers assemblies or types and exposes a command method attribute type.
 */
using System;
using System.Reflection;
namespace A
{
    interface IScriptingEngine
    {
        string Name {
            get;
        }
        Type CommandMethodAttributeType {
            get;
        }
        bool IsCommand(string name);
        void ReportError(string message, Exception exception);
        void RegisterAssembly(Assembly assembly);
        void RegisterType(Type type);
    }
}
