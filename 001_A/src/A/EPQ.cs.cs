/*
 * Contract for a configuration source that reports whether it is loaded, its name, width, height
 * and version, and looks up values by string key as untyped objects.
 */
using System;
namespace A
{
    internal interface IConfigurationSource
    {
        Boolean IsLoaded { get; }
        String Name { get; }
        Int32 Width { get; }
        Int32 Height { get; }
        String Version { get; }
        object GetValue(string key);
    }
}
