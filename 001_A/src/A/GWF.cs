/*
 * Event data that carries a numeric level and a message text.
 */
using A;
using System;

namespace A
{
    internal sealed  class GWF : EventArgs
    {
        public int Level { get; set; }
        public string Message { get; set; }
    }
}
