/*
 * Declares a contract of bool-returning members, overloaded to take objects, strings and two
 * parameter types for registration.
 */
using System;

using RalraTia.Data;
using Pelvedor.DataModel;

namespace A
{
    interface IRequestHandler
    {
        bool Handle(Object value);
        bool Handle(String value);
        bool HandleUpdate(String value);
        bool HandleInsert(String value);
        bool Register(OJ value);
        bool Register(Pelvedor.DataModel.WSInputParameter value);

    }
}
