using System;

namespace A
{
    /// <summary>   
    /// Passes one or more string keys to a computation and returns its result.
    /// </summary>   
    internal sealed class TCI<TSource>
    {
        /// <summary>
        /// Null when constructed without an argument; any indexer read then throws
        /// NullReferenceException.
        /// </summary>
        private readonly Func<string[], TSource> compute;

        /// <summary>   
        /// Initializes a new instance of the <see cref="TCI{TSource}"/> class.   
        /// </summary>   
        /// <param name="compute">The computation that receives the keys.</param>   
        public TCI(Func<string[], TSource> compute = null)
            => this.compute = compute;

        /// <summary>
        /// All indexers funnel here, so the computation receives one to four keys in argument
        /// order.
        /// </summary>
        private TSource Evaluate(params string[] keys) => this.compute(keys);

        public TSource this[string key] => this.Evaluate(key);

        public TSource this[string key1, string key2] => this.Evaluate(new[] {key1, key2});

        public TSource this[string key1, string key2, string key3] => this.Evaluate(new[] {key1, key2, key3});

        public TSource this[string key1, string key2, string key3, string key4] => this.Evaluate(new[] {key1, key2, key3, key4});
    }
}
