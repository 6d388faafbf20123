/*
 * Declares a single-method contract that converts one untyped value into another.
 */
using System;

namespace A
{
    internal interface IObjectConverter
    {
        object Convert(object value);
    }
}
