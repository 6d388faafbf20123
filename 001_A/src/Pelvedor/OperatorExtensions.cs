/*
 * Compares with the first object's Equals override, so a null first argument throws.
 */
using System;

namespace Pelvedor
{
    static class OperatorExtensions
    {
        internal static bool Equals (object valOne, object valTwo)
        {
            return valOne.Equals(valTwo);
        }
    }
}
