using System;

namespace Pelvedor.Framework
{
    /// <summary>
    /// Maps one to four path segments to a value by handing them, in order, as an array to the
    /// resolver.
    /// </summary>
    internal sealed class PathUrlIndexer<T0>
    {
        private Func<string[],T0> _resolver;

		/// <summary>
		/// Resolves the value for the specified path segment.
		/// </summary>
		/// <param name="first">The path segment.</param>
        public T0 this[string first]
		{
			get 
			{
				T0 result = this.Resolve(first);
				return result;
			}
		}

		/// <summary>
		/// Resolves the value for the specified path segments.
		/// </summary>
		/// <param name="first">The first path segment.</param>
        public T0 this[string first, string second]
		{
			get 
			{
				T0 result = this.Resolve(first, second);
				return result;
			}
		}

		/// <summary>
		/// Resolves the value for the specified path segments.
		/// </summary>
		/// <param name="first">The first path segment.</param>
        public T0 this[string first, string second, string third]
		{
			get 
			{
				T0 result = this.Resolve(first, second, third);
				return result;
			}
		}

		/// <summary>
		/// Resolves the value for the specified path segments.
		/// </summary>
		/// <param name="first">The first path segment.</param>
        public T0 this[string first, string second, string third, string fourth]
		{
			get 
			{
				T0 result = this.Resolve(first, second, third, fourth);
				return result;
			}
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="PathUrlIndexer{T0}"/> class.
        /// </summary>
        /// <param name="resolver">The designated resolver.</param>
        public PathUrlIndexer(Func<string[],T0> resolver = null)
        {
            // With no resolver given, every indexer read throws a NullReferenceException.
            _resolver = resolver;
        }

        private T0 Resolve(params string[] segments)
        {
            // The array length equals the number of indexer arguments, from one to four.
            return _resolver.Invoke(segments);
        }
    }
}
