using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Used to easily pass around user data
    /// Valid in the application lifetime
    /// </summary>
    internal sealed class UserCapsule
    {
        private readonly object m_mutex1;

        /// <summary>
        /// Declared and created but not used by any member of this class.
        /// </summary>
        private readonly object m_mutex2;

        private readonly Dictionary<string, object> m_dictionary;

        public UserCapsule()
        {
            // A new session id is made for every capsule, so replacing Instance starts a new
            // session.
            SessionId = Guid.NewGuid();
            var log = LogManager.LogWithMessage(
                Resources.UserCapsuleStarted,
                SessionId);
            m_mutex1 = new object();
            m_mutex2 = new object();
            m_dictionary = new Dictionary<string, object>();
        }

        #region Singleton Stuff ♥♥♥

        private static object m_lock = new object();

        private static UserCapsule m_internalInstance;

        internal static UserCapsule Instance
        {
            get
            {
                lock (m_lock)
                {
                    // Created lazily under the lock, so concurrent first reads share a single
                    // instance. Setting null makes the next read create a new, empty capsule.
                    return m_internalInstance ?? (m_internalInstance = new UserCapsule());
                }
            }
            set
            {
                lock (m_lock)
                {
                    m_internalInstance = value;
                    // Raised while the lock is held, so handlers that read Instance from another
                    // thread wait until they return.
                    InstanceChanged?.Invoke(m_internalInstance, EventArgs.Empty);
                }
            }
        }

        internal static event EventHandler InstanceChanged;

        #endregion Singleton Stuff ♥♥♥

        #region Core Stuff

        internal Guid SessionId { get; private set; }

        #endregion Core Stuff

        #region Singletons

        /// <summary>
        /// Token identifying the currently logged in user
        /// </summary>
        internal JWT CurrentUser
        {
            get
            {
                var user = CurrentAMUser;

                // With no signed-in user a fresh random token is returned on every read and is
                // never stored.
                if (user == null)
                    return new JWT(Guid.NewGuid().ToString());

                var jwt = Get<JWT>(
                    Resources.JwtUserKey,
                    defaultValue: null);

                if (jwt != null)
                    return jwt;

                // Built once per user and cached; assigning CurrentAMUser clears the cached token,
                // so the next read rebuilds it from the new user's email, password and device id.
                // The email is lowercased so the token does not depend on how the address was
                // typed.
                jwt = new JWT(
                    string.Format(Resources.TokenConst,
                        user.EmailAddress.ToLowerInvariant(),
                        user.Password, DeviceInfo.DeviceID));

                this[Resources.JwtUserKey] = jwt;

                return jwt;
            }
        }

        /// <summary>
        /// The currently logged in user
        /// </summary>
        internal DataModel.AMUser CurrentAMUser
        {
            get => Get<DataModel.AMUser>(Resources.UserKey, defaultValue: null);
            set
            {
                this[Resources.UserKey] = value;
                // Clears the cached token so CurrentUser cannot keep returning the token of the
                // previous user.
                this[Resources.JwtUserKey] = null;
            }
        }

        /// <summary>
        /// The current location of the user
        /// </summary>
        internal Node CurrentLocation
        {
            get => Get<Node>(Resources.UserLocationKey, defaultValue: null);
            set => this[Resources.UserLocationKey] = value;
        }

        /// <summary>
        /// The application's information
        /// </summary>
        internal ApplicationInfo ApplicationInfo
        {
            get => Get<ApplicationInfo>(Resources.AppInfoKey, defaultValue: null);
            set => this[Resources.AppInfoKey] = value;
        }

        /// <summary>
        /// Device id, created on first use
        /// </summary>
        internal JWT DeviceId
        {
            get
            {
                // Two threads reading this at the same time on first use can each build a value;
                // whichever stores last is kept.
                if (ContainsKey(Resources.DeviceIdKey))
                    return (JWT)this[Resources.DeviceIdKey];

                var jwt = new JWT(Constants.UseFixedDeviceId ? Resources.FixedDeviceId : DeviceInfo.DeviceID);
                this[Resources.DeviceIdKey] = jwt;
                return jwt;
            }
            // The device id cannot be replaced from outside; an assignment is only logged.
            set => LogManager.LogWarning(Resources.DeviceIdSetIgnored);
        }

        /// <summary>
        /// Base url for the system
        /// </summary>
        internal JWT BaseUrl
        {
            get
            {
                var url = Get<JWT>(Resources.BaseServiceUrlKey, defaultValue: null);
                // A stored null is treated the same as a missing entry, so the default service
                // address comes back after BaseUrl is set to null.
                if (url == null)
                {
                    url = new JWT(Constants.MitaDex.ServiceUrl);
                    this[Resources.BaseServiceUrlKey] = url;
                }
                return url;
            }

            set => this[Resources.BaseServiceUrlKey] = value;
        }

        /// <summary>
        /// Retrieves the start transaction response
        /// </summary>
        internal StartTransactionResponse StartTransactionResponse
        {
            get => Get<StartTransactionResponse>(Resources.StartTransactionResponse, defaultValue: null);
            set => this[Resources.StartTransactionResponse] = value;
        }

        /// <summary>
        /// Cached CMS content
        /// </summary>
        internal List<CMSListContent> CmsData
        {
            // When nothing is stored, each read returns a new empty list that is not kept, so
            // adding items to it changes nothing in the capsule.
            get => Get(Resources.CmsData, new List<CMSListContent>());
            set => this[Resources.CmsData] = value;
        }

        #endregion Singletons

        #region Methods

        /// <summary>
        /// Returns the value stored under the key, or the default value
        /// </summary>
        /// <param name="key">key to look up</param>
        /// <param name="defaultValue">value returned when the key is missing</param>
        internal T Get<T>(string key, T defaultValue)
        {
            lock (m_mutex1)
            {
                // The check and the read share one lock, so another thread cannot remove the entry
                // between them. The cast throws if the stored value is not a T, and a stored null
                // is returned as null rather than as the default.
                if (m_dictionary.ContainsKey(key))
                    return (T)m_dictionary[key];
            }

            return defaultValue;
        }

        /// <summary>
        /// returns true if the given key is in the capsule
        /// </summary>
        /// <param name="key">key to check for</param>
        internal bool ContainsKey(string key)
        {
            Argument.IsNotEmpty(
                Resources.KeyArgumentName,
                key);

            lock (m_mutex1)
                return m_dictionary.ContainsKey(key);
        }

        internal object this[string key]
        {
            get
            {
                lock (m_mutex1)
                {
                    if (m_dictionary.ContainsKey(key))
                        return m_dictionary[key];
                }

                return null;
            }

            set
            {
                lock (m_mutex1)
                    m_dictionary[key] = value;
            }
        }

        /// <summary>
        /// Removes all entries in the collection that match the argument
        /// </summary>
        /// <param name="predicate">criteria for removal</param>
        internal void RemoveAll(Func<KeyValuePair<string, object>, bool> predicate)
        {
            Argument.IsNotNull(Resources.PredicateArgumentName, predicate);

            // ToList copies the matching pairs first, because removing entries while enumerating
            // the dictionary itself would throw.
            lock (m_mutex1)
                foreach (var keyValPair in m_dictionary.Where(predicate).ToList())
                    m_dictionary.Remove(keyValPair.Key);
        }

        #endregion Methods
    }
}
