/*
 * Indexer wrapper that passes one to four string keys, as an array in the order given, to a
 * resolver function and returns what it produces.
 */
using System;
using System.Security;

namespace A
{
  internal sealed class LOB<T0>
  {
    private Func<string[], T0> resolver;

    /// <summary>
    /// A resolver must be supplied for the indexers to work, since Resolve calls it directly.
    /// </summary>
    public LOB(Func<string[], T0> resolver = null)
    {
      this.resolver = resolver;
    }

    private T0 Resolve(params string[] keys)
    {
      return resolver(keys);
    }

    public T0 this[string key]
    {
      get { return Resolve(key); }
    }

    public T0 this[string key1, string key2]
    {
      get { return Resolve(key1, key2); }
    }

    public T0 this[string key1, string key2, string key3]
    {
      get { return Resolve(key1, key2, key3); }
    }

    public T0 this[string key1, string key2, string key3, string key4]
    {
      get { return Resolve(key1, key2, key3, key4); }
    }
  }
}
