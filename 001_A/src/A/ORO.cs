/*
 * Contract exposing one event SC whose handlers receive KRJ arguments.
 */
using System;

namespace A
{
    internal interface ORO
    {
        event EventHandler<KRJ> SC;
    }
}
