/*
 * Pairs a search filter with a lazily evaluated search phrase.
 */
using A;
using Pelvedor;
using System;

namespace A
{
    internal struct ISL
    {
        internal Pelvedor.IAMFilter SearchFilter { get; set; }

        internal Func<string> SearchPhrase { get; set; }
    }
}
