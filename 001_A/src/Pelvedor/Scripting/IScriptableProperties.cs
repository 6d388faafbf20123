/*
 * Gives name-based access to properties and methods. GetMethod takes a list of parameter types so
 * that overloads can be told apart.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pelvedor.Scripting
{
    public interface IScriptableProperties
    {
        object GetProperty(string name);

        void SetProperty(string name, object value);

        Type GetPropertyType(string name);

        MethodInfo GetMethod(string name, List<Type> types);
    }
}
