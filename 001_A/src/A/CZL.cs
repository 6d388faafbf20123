/*
 * Exposes five read-only values (a bool, a string, two ints and a string), plus C, which maps a
 * string to an object.
 */
using Newtonsoft.Json.Linq;

namespace A
{
    internal interface CZL
    {
        bool H
        {
            get;
        }
        string O
        {
            get;
        }
        int I
        {
            get;
        }
        int D
        {
            get;
        }
        string V
        {
            get;
        }
        object C (string H);
    }
}
