using System;

namespace A
{
    /// <summary>
    /// Delegate definition for functions that handle exceptions during a web request
    /// </summary>
    internal delegate void WHR(object exceptionObject);
}
