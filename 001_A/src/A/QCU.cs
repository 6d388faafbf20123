/*
 * A method attribute, allowed several times per method, each carrying one method name.
 */
using System;
namespace A
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
    internal sealed class QCU : Attribute
    {
        public string MethodName { get; set; }

        internal QCU(string methodName)
        {
            MethodName = methodName;
        }
    }
}
