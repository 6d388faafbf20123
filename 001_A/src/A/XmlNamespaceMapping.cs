/*
 * Holds one XML namespace prefix paired with its URI; both start empty, and the two-argument
 * constructor passes each value to Pelvedor.Arg.NotNullOrEmpty before assigning it.
 */
using System;

namespace A
{
    [global::System.Diagnostics.DebuggerDisplayAttribute("Prefix: '{Prefix}', Uri: '{Uri}'")]
    internal sealed class XmlNamespaceMapping
    {
        private string prefix;
        private string uri;
        public XmlNamespaceMapping()
        {
            Prefix = string.Empty;
            Uri = string.Empty;
        }

        public XmlNamespaceMapping(string prefix, string uri):
            this()
        {
            Pelvedor.Arg.NotNullOrEmpty(SWQ.Y(227871), prefix);
            Pelvedor.Arg.NotNullOrEmpty(SWQ.Y(111739), uri);
            Prefix = prefix;
            Uri = uri;
        }

        /// <summary>
        /// The setters do no checks, so null or empty values can still be assigned after
        /// construction.
        /// </summary>
        internal string Prefix { get => prefix;
            set => prefix = value;
        }

        internal string Uri { get => uri;
            set => uri = value;
        }
    }
}
