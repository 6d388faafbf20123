/*
 * Holds one XML namespace pairing of a prefix and a URI as two mutable strings. Both start empty,
 * and the two-argument constructor passes its arguments through Guard before assigning them.
 */
using System.Diagnostics;
using Pelvedor;
namespace A
{
    [DebuggerDisplay("Prefix: '{Prefix}', Uri: '{Uri}'")]
    internal sealed class XmlNamespaceEntry
    {
        private string prefix;
        private string uri;
        public XmlNamespaceEntry()
        {
            Prefix = string.Empty;
            Uri = string.Empty;
        }

        /// <summary>
        /// Chaining to the parameterless constructor sets both values to empty first, before the
        /// checks and assignments below.
        /// </summary>
        public XmlNamespaceEntry(string prefix, string uri)
            : this()
        {
            Guard.ArgumentNotNull(StringResources.Get(226378), prefix);
            Guard.ArgumentNotNull(StringResources.Get(115366), uri);
            Prefix = prefix;
            Uri = uri;
        }

        internal string Prefix
        {
            get
            {
                return this.prefix;
            }

            // Unlike the constructor, the setter applies no check, so Prefix can later be set to
            // null.
            set
            {
                this.prefix = value;
            }
        }

        internal string Uri
        {
            get
            {
                return uri;
            }

            set
            {
                uri = value;
            }
        }
    }
}
