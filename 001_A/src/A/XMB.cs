/*
 * Keeps one app-wide session that holds per-session values in a locked string-keyed dictionary,
 * behind typed properties. Every property reads through GetData or HasKey and writes through the
 * indexer, so all of them share one lock and one store. ServiceConnection is built from User and
 * cached until User is set again. MitaDexUser and LoggedInUser are created on first read and
 * stored. Replacing SharedSession raises SharedSessionSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
	/// <summary>
	/// Session-specific singleton.
	/// </summary>
	internal sealed class XMB
	{
		static XMB _sharedSession;
		static readonly object _sharedSessionLockObject = new object();

		/// <summary>
		/// Guards every read and write of _dict. It is separate from the static lock, so replacing
		/// the shared session does not block dictionary access.
		/// </summary>
		readonly object _syncRoot;
		readonly object _asyncLoadSyncRoot;

		readonly Dictionary<string, object> _dict;
		Guid _sessionId;

		static string KEY_SERVICE_CONNECTION => KOZ.Z(262655);
		static string KEY_USER => KOZ.Z(262721);
		static string KEY_DEEP_LINK => KOZ.Z(262746);
		static string KEY_APPLICATION_INFO => KOZ.Z(262795);
		static string KEY_LOGGED_IN_USER => KOZ.Z(262814);
		static string KEY_MITADEX_USER => KOZ.Z(263025);
		static string KEY_GOOGLE_MAPS_INFO => KOZ.Z(263054);
		static string KEY_LIST_CONTENT_LIST => KOZ.Z(166782);

		internal Guid SessionId
		{
			get { return _sessionId; }
			private set { _sessionId = value; }
		}

		public XMB()
		{
			SessionId = Guid.NewGuid();
			PJB.BC(KOZ.Z(263103), SessionId);

			_syncRoot = new object();
			_asyncLoadSyncRoot = new object();
			_dict = new Dictionary<string, object>();
		}

		/// <summary>
		/// Gets the shared session, IS NEVER NULL, if not set returns a new session so no exceptions are thrown.
		/// </summary>
		/// <value>The shared session.</value>
		internal static XMB SharedSession
		{
			get
			{
				lock (_sharedSessionLockObject)
				{
					// Creates the session lazily on first read, so callers never receive null.
					// Setting null makes the next read create a fresh session.
					return _sharedSession ?? (_sharedSession = new XMB());
				}
			}

			set
			{
				lock (_sharedSessionLockObject)
				{
					_sharedSession = value;

					// Handlers run while the static lock is held, so a handler that reads or sets
					// SharedSession on another thread would wait until this setter returns.
					SharedSessionSet?.Invoke(_sharedSession, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Raised when the shared session is set.
		/// </summary>
		internal static event EventHandler SharedSessionSet;

		internal C ServiceConnection
		{
			get
			{
				// With no user, a new C is built on every call and is never cached.
				if (User == null)
				{
					return new C(Guid.NewGuid().ToString());
				}

				C connection = GetData<C>(KEY_SERVICE_CONNECTION, null);
				// User's setter stores null here, so the next read rebuilds the connection from
				// the new user's details.
				if(connection != null)
				{
					return connection;
				}

				connection = new C(string.Format(KOZ.Z(262694),
																	User.EmailAddress.ToLowerInvariant(),
																	User.Password,
																	JJB.DeviceID));
				this[KEY_SERVICE_CONNECTION] = connection;
				return connection;
			}
		}

		internal AMUser User
		{
			get { return GetData<AMUser>(KEY_USER, null); }
			set
			{
				this[KEY_USER] = value;

				// If we have a user, get rid of the old one. Any URLs which get created in the future
				// will used the stored values.
				this[KEY_SERVICE_CONNECTION] = null;
			}
		}

		internal ABB ApproveBackLinkData
		{
			get { return GetData<ABB>(KEY_DEEP_LINK, null); }
			set { this[KEY_DEEP_LINK] = value; }
		}

		internal ApplicationInfo CurrentApplicationSingleton
		{
			get { return GetData<ApplicationInfo>(KEY_APPLICATION_INFO, null); }
			set { this[KEY_APPLICATION_INFO] = value; }
		}

		internal C LoggedInUser
		{
			get
			{
				if (!HasKey(KEY_LOGGED_IN_USER))
				{
					C loggedInUser = new C(ESB.JC ? KOZ.Z(262871) : JJB.DeviceID);
					this[KEY_LOGGED_IN_USER] = loggedInUser;

					return loggedInUser;
				}

				return (C) this[KEY_LOGGED_IN_USER];
			}

			set
			{
				PJB.BC(KOZ.Z(262958));
			}
		}

		internal C MitaDexUser
		{
			get
			{
				C mitaDexUser = GetData<C>(KEY_MITADEX_USER, null);
				if(mitaDexUser == null)
				{
					mitaDexUser = new C(ESB.MitaDex.ServiceUrl);
					this[KEY_MITADEX_USER] = mitaDexUser;
				}
				return mitaDexUser;
			}

			set
			{
				this[KEY_MITADEX_USER] = value;
			}
		}

		internal HGB GoogleNavigationInfo
		{
			get { return GetData<HGB>(KEY_GOOGLE_MAPS_INFO, null); }
			set { this[KEY_GOOGLE_MAPS_INFO] = value; }
		}

		/// <summary>
		/// The default list is not stored, so changes to a returned default are lost unless it is
		/// assigned back.
		/// </summary>
		internal List<CMSListContent> LocalListContents
		{
			get { return GetData(KEY_LIST_CONTENT_LIST, new List<CMSListContent>()); }
			set { this[KEY_LIST_CONTENT_LIST] = value; }
		}

		/// <summary>
		/// A stored null is returned as is rather than defaultValue, because only key presence is
		/// checked. A value of another type makes the cast throw InvalidCastException.
		/// </summary>
		internal T GetData<T>(string key, T defaultValue)
		{
			lock (_syncRoot)
			{
				if(_dict.ContainsKey(key))
				{
					return (T) _dict[key];
				}
			}

			return defaultValue;
		}

		internal bool HasKey(string key)
		{
			ILB.Z(KOZ.Z(138456), key);
			bool hasValue;
			lock (_syncRoot)
			{
				hasValue = _dict.ContainsKey(key);
			}

			return hasValue;
		}

		/// <summary>
		/// A missing key reads as null. A write adds the key or replaces its value.
		/// </summary>
		internal object this[string key]
		{
			get
			{
				lock (_syncRoot)
				{
					if(_dict.ContainsKey(key))
					{
						return _dict[key];
					}
				}

				return null;
			}

			set
			{
				lock (_syncRoot)
				{
					_dict[key] = value;
				}
			}
		}

		internal void RemoveData(Func<KeyValuePair<string, object>, bool> predicate)
		{
			ILB.C(KOZ.Z(121022), predicate);

			List<KeyValuePair<string, object>> toRemove;
			lock (_syncRoot)
			{
				// The matches are copied into a list first, because removing entries from a
				// Dictionary while enumerating it throws.
				toRemove = _dict.Where(predicate).ToList();

				foreach (KeyValuePair<string, object> keyValuePair in toRemove)
				{
					// Pretty sure this KV will be removed, if not we don't care, we're removing it.
					_dict.Remove(keyValuePair.Key);
				}
			}
		}
	}
}
