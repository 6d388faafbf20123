/*
 * Loads data of type J through a cache keyed by K, holding raw values of type L, and parses the
 * raw value into a typed object that subscribers are notified about. Load builds the request,
 * fresh from the factory when one is given, derives its key, and hands the request to the cache
 * with a failure callback. It then reads the raw value back and, when needed, parses it. Parsing
 * uses ParseHandler when set, or else two string parsers tried in turn. A failure can start a
 * second load from the failed request's ContinueWithOnFailed. The parsed object can also be turned
 * into a typed list that is kept until DataObject is next assigned.
 */
using System;
using System.Collections.Generic;

namespace A
{
	internal class CachedDataSource<J, K, L> : XFB<K>, CAC, RZB
	{
		private Func<YHB> requestFactory;
		private object dataObject;
		private object cachedList;
		/// <summary>
		/// True only while cachedList was built from the current DataObject; the DataObject setter
		/// clears it.
		/// </summary>
		protected bool listCached;
		private LIB<K, L> cache;
		private YHB request;
		private ParseDelegate parseHandler;
		private ParseAsListDelegate parseDataAsListHandler;
		private KeyFactory createKeyDelegate;

		public CachedDataSource(YHB request, LIB<K, L> cache, KeyFactory createKey)
		{
			Request = request;
			Cache = cache;
			CreateKeyDelegate = createKey;
			DataObject = null;
		}

		public CachedDataSource(Func<YHB> requestFactory, LIB<K, L> cache, KeyFactory createKey)
		{
			CIC.A(XQC.A(412179), requestFactory);
			CIC.A(XQC.A(412222), cache);
			CIC.A(XQC.A(412249), createKey);
			// The factory is called once here so Request is set before the first Load; Load calls
			// it again on each run.
			Request = requestFactory();
			this.requestFactory = requestFactory;
			Cache = cache;
			CreateKeyDelegate = createKey;
			DataObject = null;
		}

		public event YZB DataLoaded;

		public event CCC LoadFailed;

		public event ZZB DataReceived;

		public event AAC ParseFailed;

		public event Action Parsing;

		public event Action LoadStarting;

		public LIB<K, L> Cache
		{
			get { return cache; }
			private set { cache = value; }
		}

		public YHB Request
		{
			get { return request; }
			set { request = value; }
		}

		public ParseDelegate ParseHandler
		{
			get { return parseHandler; }
			set { parseHandler = value; }
		}

		public ParseAsListDelegate ParseDataAsListHandler
		{
			get { return parseDataAsListHandler; }
			set { parseDataAsListHandler = value; }
		}

		public KeyFactory CreateKeyDelegate
		{
			get { return createKeyDelegate; }
			set { createKeyDelegate = value; }
		}

		public object DataObject
		{
			get { return dataObject; }
			set
			{
				dataObject = value;
				// Clearing the flag makes TryGetDataAsList rebuild the list from the new object
				// instead of returning one built from old data.
				listCached = false;
			}
		}

		public J Data
		{
			get { return (J)DataObject; }
		}

		public virtual bool CanRefresh
		{
			get { return true; }
		}

		public virtual DateTime LastUpdated
		{
			get { return Cache.A(Request); }
		}

		public virtual void Load(bool forceReload = false)
		{
			if (Request == null && requestFactory == null)
			{
				return;
			}
			if (requestFactory != null)
			{
				Request = requestFactory();
			}
			OnLoadStarting();
			K key = CreateKeyDelegate(Request);
			Cache.A(key, Request, this, forceReload, new CIB(OnLoadFailed));
			L cached = Cache.A(key, new DIB(OnDataReceived));
			// A forced reload skips parsing here. Otherwise the value is parsed when nothing is
			// held yet or the entry is expired.
			if (!forceReload && (DataObject == null || IsExpired(Request)))
			{
				Parse(cached);
			}
		}

		protected virtual void OnLoadStarting()
		{
			if (LoadStarting != null)
			{
				LoadStarting();
			}
		}

		protected bool IsExpired(YHB request)
		{
			// With CacheTimeOut of 5 minutes and an entry time of 10:00, a check at exactly 10:05
			// counts as expired because the test uses >=.
			return DateTime.Now - Cache.A(request) >= Cache.CacheTimeOut;
		}

		protected virtual void OnDataReceived(object data)
		{
			if (DataReceived != null)
			{
				DataReceived(data);
			}
		}

		protected virtual void OnLoadFailed(object error, WHB failedRequest)
		{
			if (LoadFailed != null)
			{
				LoadFailed(error);
			}
			YHB fallbackSource = failedRequest as YHB;
			if (fallbackSource != null && fallbackSource.ContinueWithOnFailed != null)
			{
				LDC.B(XQC.A(412077), new object[0]);
				Request = fallbackSource.ContinueWithOnFailed;
				// The factory is cleared so that Load does not overwrite the fallback Request. The
				// finally block restores it even if Load throws.
				Func<YHB> factory = requestFactory;
				requestFactory = null;
				try
				{
					Load(false);
				}
				finally
				{
					requestFactory = factory;
				}
			}
			// Any exception here is swallowed, including one from a null failedRequest.
			try
			{
				LDC.D(XQC.A(412132), new object[] { failedRequest.Url, error });
			}
			catch
			{
			}
		}

		protected virtual void OnDataLoaded()
		{
			if (DataLoaded != null)
			{
				DataLoaded();
			}
		}

		public virtual void Parse(L data)
		{
			if (ParseHandler != null)
			{
				// This path skips the Parsing event and the string parsers. A null result returns
				// without raising any failure event.
				DataObject = ParseHandler(data, ParseFailed);
				if (DataObject == null)
				{
					return;
				}
				OnDataLoaded();
				return;
			}
			if (Parsing != null)
			{
				Parsing();
			}
			// Casting through object allows the as-string test on the generic L. Data that is not
			// a string falls through to the failure path.
			string text = (object)data as string;
			if (text != null)
			{
				if (string.IsNullOrEmpty(text))
				{
					return;
				}
				// LFC.A is tried first and LIC.A second; the first non-null result wins.
				DataObject = LFC.A<J>(text);
				if (DataObject != null)
				{
					OnDataLoaded();
					return;
				}
				DataObject = LIC.A<J>(text);
				if (DataObject != null)
				{
					OnDataLoaded();
					return;
				}
			}
			if (ParseFailed != null)
			{
				ParseFailed(null);
			}
			// Parse failures go through OnLoadFailed with the current Request, so a
			// ContinueWithOnFailed fallback applies to them too.
			OnLoadFailed(null, Request);
		}

		public virtual void LoadFromCache(K key)
		{
			L data;
			if (DataReceived != null)
			{
				data = Cache.A(key, new DIB(RaiseDataReceived));
			}
			else
			{
				data = Cache.A(key, (DIB)null);
			}
			Parse(data);
		}

		public virtual bool TryGetDataAsList<T>(out IList<T> list)
		{
			// The stored list is reused only while flagged and only if it casts to IList<T>. A
			// list built for another T is rebuilt and replaced.
			if (!listCached || (list = cachedList as IList<T>) == null)
			{
				if (ParseDataAsListHandler == null || Data == null)
				{
					list = null;
					return false;
				}
				// If the handler returns null or something that is not an IList<T>, the stored
				// list is left unchanged and the method returns false.
				list = ParseDataAsListHandler(typeof(T), Data) as IList<T>;
				if (list != null)
				{
					cachedList = list;
					listCached = true;
				}
			}
			return list != null;
		}

		private void RaiseDataReceived(object data)
		{
			DataReceived(data);
		}

		internal delegate J ParseDelegate(L data, AAC onErrorHandler = null);

		internal delegate K KeyFactory(YHB request);

		internal delegate object ParseAsListDelegate(Type type, J DataObject);
	}
}
