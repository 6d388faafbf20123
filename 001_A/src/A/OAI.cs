/*
 * Decorates another IEI: each VU call evaluates the source with the given context, then passes
 * that result and the stored format to the formatter.
 */
using System;

namespace A
{
    internal sealed class OAI : IEI
    {
        string format;
        IEI source;
        Func<object, string, object> formatter;

        public OAI(IEI source, string format, Func<object, string, object> formatter)
        {
            this.source = source;
            this.format = format;
            this.formatter = formatter;
        }

        public object VU(object context)
        {
            return formatter(source.VU(context), format);
        }
    }
}
