/*
 * Holds a prefix and URI pair, both empty strings by default. The two-argument constructor runs
 * the default one first, then passes each value to Guard.NotNullOrEmpty before assigning it. The
 * internal setters allow later changes.
 */
using System;
using System.Diagnostics;

namespace A
{
    [DebuggerDisplay("Prefix: '{Prefix}', Uri: '{Uri}'")]
    internal sealed class QAN
    {
        public QAN()
        {
            // set default values
            Prefix = string.Empty;
            Uri = string.Empty;
        }

        public QAN(string prefix, string uri)
            : this()
        {
            Pelvedor.Guard.NotNullOrEmpty(OJK.N(198100), prefix);
            Pelvedor.Guard.NotNullOrEmpty(OJK.N(30017), uri);
            Prefix = prefix;
            Uri = uri;
        }

        internal string Prefix { get; set; }
        internal string Uri { get; set; }
    }
}
