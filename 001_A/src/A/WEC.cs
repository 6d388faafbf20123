namespace A
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary> a simple indexer-notation over a resolver of name parts </summary>
    internal sealed class WEC<T0>
    {
        /// <summary>
        /// May be null, in which case any indexer access throws.
        /// </summary>
        private Func<string[], T0> resolver;

        public WEC(Func<string[], T0> resolver = null)
        {
            this.resolver = resolver;
        }

        /// <summary>
        /// The name parts are passed on in the order given.
        /// </summary>
        private T0 Resolve(params string[] nameParts)
        {
            return this.resolver(nameParts);
        }

        /// <summary>resolves the given name parts</summary>
        [IndexerName("A")]
        public T0 this[string part1]
        {
            get
            {
                var result = this.Resolve(part1);
                return result;
            }
        }

        /// <summary>resolves the given name parts</summary>
        [IndexerName("A")]
        public T0 this[string part1, string part2]
        {
            get
            {
                var result = this.Resolve(part1, part2);
                return result;
            }
        }

        /// <summary>resolves the given name parts</summary>
        [IndexerName("A")]
        public T0 this[string part1, string part2, string part3]
        {
            get
            {
                var result = this.Resolve(part1, part2, part3);
                return result;
            }
        }

        /// <summary>resolves the given name parts</summary>
        [IndexerName("A")]
        public T0 this[string part1, string part2, string part3, string part4]
        {
            get
            {
                var result = this.Resolve(part1, part2, part3, part4);
                return result;
            }
        }
    }
}
