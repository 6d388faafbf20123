/*
 * Exposes a resolver function as a read-only indexer taking one to four string keys, each of which
 * packs its keys, in order, into an array and passes it to the resolver.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal sealed class UOE<T0>
	{
		private Func<string[], T0> resolver;

		/// <summary>
		/// IndexerName makes the metadata name of the property W instead of Item.
		/// </summary>
		[IndexerName("W")]
		public T0 this[string key]
		{
			get
			{
				return this.Resolve(new string[]
				{
					key
				});
			}
		}

		[IndexerName("W")]
		public T0 this[string key1, string key2]
		{
			get
			{
				return this.Resolve(new string[]
				{
					key1,
					key2
				});
			}
		}

		[IndexerName("W")]
		public T0 this[string key1, string key2, string key3]
		{
			get
			{
				return this.Resolve(new string[]
				{
					key1,
					key2,
					key3
				});
			}
		}

		[IndexerName("W")]
		public T0 this[string key1, string key2, string key3, string key4]
		{
			get
			{
				return this.Resolve(new string[]
				{
					key1,
					key2,
					key3,
					key4
				});
			}
		}

		public UOE(Func<string[], T0> resolver = null)
		{
			this.resolver = resolver;
		}

		/// <summary>
		/// When no resolver is given to the constructor, any indexer access throws
		/// NullReferenceException.
		/// </summary>
		private T0 Resolve(params string[] keys)
		{
			return this.resolver(keys);
		}
	}
}
