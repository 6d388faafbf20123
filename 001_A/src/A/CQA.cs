/*
 * Gives a supplied function indexer syntax: each indexer packs its one to four string keys, in
 * order, into an array passed to that function, and returns its result.
 */
using System;

namespace A
{
    internal sealed class CQA<T0>
    {
        private readonly Func<String[], T0> resolver;
        
        private T0 Resolve(params String[] keys)
        {
            return resolver(keys);
        }
    
        public T0 this[String key]
        {
            get { return this.Resolve(key); }
        }
        
        public T0 this[String key, String key2]
        {
            get { return this.Resolve(key, key2); }
        }
        
        public T0 this[String key, String key2, String key3]
        {
            get { return this.Resolve(key, key2, key3); }
        }
        
        public T0 this[String key, String key2, String key3, String key4]
        {
            get { return this.Resolve(key, key2, key3, key4); }
        }
        
        /// <summary>
        /// The resolver may be left null, but then any indexer read throws NullReferenceException.
        /// </summary>
        public CQA(Func<string[], T0> resolver = null)
        {
            this.resolver = resolver;
        }
    }
}
