/*
 * A plain record of two timestamps, an integer, three doubles, five strings and a flag, with no
 * logic beyond construction.
 */
using System;
using Newtonsoft.Json;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    sealed class IHR
    {
        public DateTime R, Q;
        public int T;
        public double Y, Z, G;
        public string D, O, C, I, X;
        public bool U;

        public IHR()
        {
            // Strings start empty rather than null, so a newly built instance holds no null
            // strings.
            D = O = C = I = X = string.Empty;
            Y = Z = G = 0;
            U = false;
        }
    }
}
