/*
 * Interface exposing a name and a CommandMethodAttributeType, plus methods taking a string, a
 * string with an Exception, an Assembly or a Type.
 */
using System;
using System.Reflection;

namespace A
{
  interface PAV
  {
    string Name { get; }

    Type CommandMethodAttributeType { get; }

    bool I(string I);

    void V(string I, Exception V);

    void J(Assembly I);

    void R(Type I);
  }
}
