/*
 * Keeps a per-application key/value cache whose values are binary-serialized byte arrays. The
 * cache is loaded lazily from an encrypted DataTable and written back in full after every change.
 * Values sit under an upper-cased storage key, optionally scoped to an ApplicationItem id, and
 * single values can also be encrypted with a second token, as the session id, login flag and user
 * object are. Cache reads and writes serialize on one lock object. Once the runtime manager
 * reports a different application being executed, the cache is cleared; GetCacheData then returns
 * null and the write paths do nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// Instances built with a RuntimeManager register themselves as Instance and subscribe to its
    /// ApplicationExecuted event. Instances built from an ApplicationInfo alone do neither, so that
    /// event never tears their state down.
    /// </summary>
    sealed class RuntimeState : ObservableObject
    {
        /// <summary>
        /// Holds the most recently constructed manager-backed instance; the ApplicationInfo
        /// constructor leaves it unchanged.
        /// </summary>
        private static RuntimeState _instance;

        private readonly RuntimeManager _runtimeManager;
        /// <summary>
        /// Maps storage key to entry. LoadRuntimeStateCache creates it on the first Value access,
        /// and Flush replaces it so the next access reloads from storage; the value is null when
        /// the state was not valid at load time.
        /// </summary>
        private Lazy<Dictionary<String, CacheEntry>> _cacheEntries;
        /// <summary>
        /// Encrypts the whole persisted table; set to null when the application changes.
        /// </summary>
        private Token _sharedPreferencesToken;
        /// <summary>
        /// Encrypts single values such as the session id, login flag and application user before
        /// they enter the table, so those values must be read back with the same token.
        /// </summary>
        private Token _databaseToken;
        private ApplicationInfo _application;
        // _disposed is set to true when we detect that the RuntimeManager.ApplicationExecuted event has been fired.
        private bool _disposed;
        /// <summary>
        /// Set when loading the stored table threw, which makes Commit refuse to write. Only Flush
        /// clears it.
        /// </summary>
        private bool _loadFailed;

        /// <summary>
        /// Guards cache access. Monitor locks are re-entrant, so a method holding this lock may
        /// call GetCacheData, Commit or the lazy loader, which take it again.
        /// </summary>
        private object _syncObject;

        public RuntimeState(RuntimeManager runtimeManager)
        {
            RuntimeState.Instance = this;
            ExceptionManager.ThrowIfNull("runtimeManager", runtimeManager);

            this._syncObject = new object();
            this._runtimeManager = runtimeManager;
            // The handler unsubscribes itself when the application changes.
            this._runtimeManager.ApplicationExecuted += this.RuntimeManager_ApplicationExecuted;

            this._application = this._runtimeManager.Application.Clone();
            // Both tokens are built from the application id through format constants, one for the
            // table and one for single values.
            this._sharedPreferencesToken = new Token(String.Format(Constants.TOKEN_PELVEDOR_SHAREDPREFERENCES_KEYFORMAT, this._application.Id));
            this._databaseToken = new Token(String.Format(Constants.TOKEN_PELVEDOR_RUNTIMESTATE_DATABASE_KEYFORMAT, this._application.Id));
            // The table is not read here; the first access to Value runs LoadRuntimeStateCache.
            this._cacheEntries = new Lazy<Dictionary<String, CacheEntry>>(LoadRuntimeStateCache);
        }

        /// <summary>
        /// Builds a standalone state with no RuntimeManager, no event subscription and no Instance
        /// assignment, so _runtimeManager stays null.
        /// </summary>
        public RuntimeState(ApplicationInfo application)
        {
            ExceptionManager.ThrowIfNull("application", application);

            this._syncObject = new object();
            this._application = application.Clone();
            this._sharedPreferencesToken = new Token(String.Format(Constants.TOKEN_PELVEDOR_SHAREDPREFERENCES_KEYFORMAT, this._application.Id));
            this._databaseToken = new Token(String.Format(Constants.TOKEN_PELVEDOR_RUNTIMESTATE_DATABASE_KEYFORMAT, this._application.Id));
            this._cacheEntries = new Lazy<Dictionary<String, CacheEntry>>(LoadRuntimeStateCache);
        }

        internal static RuntimeState Instance
        {
            get { return _instance; }
            private set { _instance = value; }
        }

        ///<summary>
        ///EventHandler for the <see cref="RuntimeManager.ApplicationExecuted"/> event.
        ///</summary>
        private void RuntimeManager_ApplicationExecuted(object sender, ApplicationExecutedEventArgs e)
        {
            lock (this._syncObject)
            {
                // Teardown runs only when the executed application differs from the previous one;
                // re-executing the same application keeps the cache.
                if (e.OldApplication != e.NewApplication)
                {
                    // From here on ValidatePreferenceContent returns false, turning reads into
                    // null results and writes into no-ops.
                    this._disposed = true;

                    if (this._application != null)
                    {
                        PreferenceDataSet.ClearPreferenceDataSet(typeof(ObservableObject), this._application.Id);
                    }

                    this._runtimeManager.ApplicationExecuted -= this.RuntimeManager_ApplicationExecuted;

                    if (this._cacheEntries != null)
                    {
                        // Checking IsValueCreated avoids loading the table from storage just to
                        // clear it.
                        if (this._cacheEntries.IsValueCreated)
                        {
                            this._cacheEntries.Value.Clear();
                        }
                    }

                    this._application = null;
                    this._sharedPreferencesToken = null;
                }
            }
        }

        /// <summary>
        /// Returns true only while the teardown above has not run and the application is neither
        /// null nor ApplicationInfo.Empty. The load, read, write, commit and flush paths call it
        /// first under the lock.
        /// </summary>
        private bool ValidatePreferenceContent()
        {
            lock (this._syncObject)
            {
                if (!this._disposed)
                {
                    if (this._disposed || this._application == null || this._application == ApplicationInfo.Empty)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        ///<summary>
        ///Gets an IDictionary object with all key/value items that belong to the given <see cref="ApplicationItem"/>.
        ///</summary>
        public Dictionary<String, Object> GetAllCachedData(ApplicationItem applicationItem)
        {
            ExceptionManager.ThrowIfNull("applicationItem", applicationItem);
            lock (this._syncObject)
            {
                // Selects only entries written with an ApplicationItem, whose ApplicationItemId
                // SetCacheData filled in.
                IEnumerable<CacheEntry> applicationItemCacheEntries = (
                from cacheEntry in this._cacheEntries.Value.Values
                where cacheEntry.ApplicationItemId.HasValue && cacheEntry.ApplicationItemId.Value == applicationItem.Id
                select cacheEntry);

                // Each value is re-read through GetCacheData using the entry's original Key, which
                // rebuilds the same item-scoped storage key. No decryption token is passed, so
                // values are deserialized from their stored bytes as they are.
                return applicationItemCacheEntries.ToDictionary(
                    (Func<CacheEntry, String>)((CacheEntry cacheEntry) => cacheEntry.Key),
                    (Func<CacheEntry, Object>)((CacheEntry cacheEntry) => this.GetCacheData(cacheEntry.Key, null, applicationItem)));
            }
        }

        public Boolean HasSessionId()
        {
            lock (this._syncObject)
            {
                if (!this.ValidatePreferenceContent())
                {
                    return false;
                }

                // The session id is stored encrypted with the database token, and it counts only
                // if it converts to a Guid. A missing entry yields the null default.
                return Utilities.AsNullableGuid(this.GetCacheData(Constants.CACHE_ENTRY_GUID_SESSIONID, null, null, this._databaseToken)).HasValue;
            }
        }

        public void ClearSessionId()
        {
            // Overwrites the session entry with an empty string rather than removing it, so the
            // entry stays in the table.
            this.SetCacheData(Constants.CACHE_ENTRY_GUID_SESSIONID, String.Empty, null, this._databaseToken);
        }

        public Boolean IsLoggedIn()
        {
            // This method takes no lock, so the field is read once into a local; a concurrent
            // teardown that sets _application to null cannot change it between the checks below.
            ApplicationInfo application = this._application;
            if (application != null)
            {
                if (application.ApplicationUserInstance != null)
                {
                    // An authorization level of 1 or more counts as logged in and refreshes the
                    // cached flag, which SetCacheData commits to storage at once.
                    if (application.ApplicationUserInstance.AuthorizationLevel >= 1)
                    {
                        SetCacheData(Constants.CACHE_ENTRY_BOOL_ISLOGGEDIN, true, null, this._databaseToken);
                        return true;
                    }

                    // For example, level 0 with RequiresLogin true records false, while level 0
                    // with RequiresLogin false falls through to the last cached flag.
                    if (application.ApplicationUserInstance.RequiresLogin)
                    {
                        SetCacheData(Constants.CACHE_ENTRY_BOOL_ISLOGGEDIN, false, null, this._databaseToken);
                        return false;
                    }
                }
            }

            // Falls back to the flag stored by earlier calls or by SetApplicationUser, and
            // defaults to false when no entry exists.
            return Utilities.AsBoolean(GetCacheData(Constants.CACHE_ENTRY_BOOL_ISLOGGEDIN, false, null, this._databaseToken));
        }

        /// <summary>
        /// Runs as the Lazy factory. It returns null when the state is not valid, an empty
        /// dictionary when no table exists, and otherwise the stored entries keyed by StorageKey.
        /// </summary>
        public Dictionary<String, CacheEntry> LoadRuntimeStateCache()
        {
            lock (this._syncObject)
            {
                if (!this.ValidatePreferenceContent())
                {
                    return null;
                }

                try
                {
                    Dictionary<String, CacheEntry> cacheEntries = new Dictionary<String, CacheEntry>();

                    ActionRunner.RunIfValid(() =>
                    {
                        // When the application has no table yet, the empty dictionary created
                        // above is returned.
                        if (ActionRunner.HasDataTable(this._application, Constants.DATATABLE_NAME))
                        {
                            DataTable dataTable = DataEncryptionManager.Current.ReadAndDecryptByTable(Constants.DATATABLE_NAME, this._sharedPreferencesToken, this._application);
                            if (dataTable != null)
                            {
                                // ToDictionary throws if two rows share a StorageKey; the catch
                                // below handles that and marks the load as failed.
                                cacheEntries = DataTableHelper.ToEnumerable<CacheEntry>(dataTable, null).ToDictionary(
                                    (Func<CacheEntry, String>)((CacheEntry cacheEntry) => cacheEntry.StorageKey),
                                    (Func<CacheEntry, CacheEntry>)((CacheEntry cacheEntry) => cacheEntry));
                            }
                        }
                    });

                    return cacheEntries;
                }
                catch (Exception ex)
                {
                    // Recording the failure keeps Commit from writing the empty dictionary
                    // returned below over the stored table.
                    this._loadFailed = true;
                    SimpleLog.Verbose(ex);
                }
            }

            // Reached only after a failed load. This dictionary compares keys ignoring case,
            // unlike the ones built above.
            return new Dictionary<String, CacheEntry>(StringComparer.OrdinalIgnoreCase);
        }

        public Object GetCacheData(String cacheKey, Object defaultValue)
        {
            return this.GetCacheData(cacheKey, defaultValue, null);
        }

        public Object GetCacheData(String cacheKey, Object defaultValue, ApplicationItem applicationItem)
        {
            return this.GetCacheData(cacheKey, defaultValue, applicationItem, null);
        }

        /// <summary>
        /// Looks up an entry by storage key, optionally decrypts its bytes with decryptionToken,
        /// then deserializes them. A missing entry or a failure returns defaultValue, and an
        /// invalid state returns null.
        /// </summary>
        public Object GetCacheData(String cacheKey, Object defaultValue, ApplicationItem applicationItem, Token decryptionToken)
        {
            ExceptionManager.ThrowIfNullOrWhiteSpace("cacheKey", cacheKey);

            lock (this._syncObject)
            {
                if (!this.ValidatePreferenceContent())
                {
                    return null;
                }

                // For example, key "sessionKey" with no item is looked up as "SESSIONKEY". With an
                // item, the id and key are formatted first and the whole result upper-cased,
                // matching SetCacheData.
                String storageKey = cacheKey.ToUpper();
                if (applicationItem != null)
                {
                    storageKey = String.Format(Constants.CACHE_ENTRY_KEYFORMAT_MEDIAITEM, applicationItem.Id, cacheKey).ToUpper();
                }

                if (!this._cacheEntries.Value.ContainsKey(storageKey))
                {
                    SimpleLog.Debug(CrashReportConstants.CATEGORY_RUNTIMESTATE, Constants.DEBUG_RUNTIMESTATECACHE_MISSINGENTRY, new Object[] { cacheKey });
                    // Callers such as GetApplicationUser rely on getting defaultValue here to
                    // supply a prototype.
                    return defaultValue;
                }

                CacheEntry cacheEntry = this._cacheEntries.Value[storageKey];

                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                // An entry written with a null value returns null, not defaultValue.
                if (cacheEntry.Value == null)
                {
                    return null;
                }

                try
                {
                    using (MemoryStream cacheEntryStream = new MemoryStream(cacheEntry.Value))
                    {
                        // When a token is given, the bytes are decrypted into a second stream,
                        // which is rewound before deserializing.
                        if (decryptionToken != null)
                        {
                            using (MemoryStream decryptedCacheEntryStream = new MemoryStream())
                            {
                                decryptionToken.Decrypt(cacheEntryStream, decryptedCacheEntryStream);
                                decryptedCacheEntryStream.Position = 0;

                                try
                                {
                                    return binaryFormatter.Deserialize(decryptedCacheEntryStream);
                                }
                                catch (Exception exception)
                                {
                                    // A failed deserialization of decrypted bytes is only logged;
                                    // execution then goes on to deserialize cacheEntryStream
                                    // directly.
                                    SimpleLog.Debug(Constants.DEBUG_RUNTIMESTATECACHE_DESERIALIZEERROR, new Object[] { exception.ToString() });
                                }
                            }
                        }

                        try
                        {
                            return binaryFormatter.Deserialize(cacheEntryStream);
                        }
                        catch
                        {
                            // Rethrown to the outer catch, which logs the error and lets the
                            // method return defaultValue.
                            throw;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from decryption or deserialization end here, so callers get
                    // defaultValue instead of an exception.
                    SimpleLog.Verbose(ex);
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Replaces the persisted table with an empty one and discards the in-memory entries.
        /// </summary>
        public void Flush()
        {
            lock (this._syncObject)
            {
                if (!this.ValidatePreferenceContent())
                {
                    return;
                }

                try
                {
                    using (DataTable emptyRuntimeStateTable = DataTableHelper.ToDataTable<CacheEntry>(new List<CacheEntry>(), Constants.RUNTIMESTATE_DATATABLE_NAME))
                    {
                        // A write failure is swallowed. The cache is still reset, so after
                        // reloading it reflects whatever the stored table still holds.
                        DataEncryptionManager.Current.EncryptAndWrite(emptyRuntimeStateTable, Constants.DATATABLE_NAME, this._sharedPreferencesToken, this._application);
                    }
                }
                catch
                {
                    if (DataEncryptionManager.IsVerboseLoggingEnabled)
                    {
                        SimpleLog.Verbose(Constants.RUNTIMESTATE_NOT_FLUSHED, new Object[0]);
                    }
                }

                this._loadFailed = false;
                // A new Lazy defers the reload to the next access, which reads the table just
                // written.
                this._cacheEntries = new Lazy<Dictionary<String, CacheEntry>>(this.LoadRuntimeStateCache);
            }
        }

        /// <summary>
        /// Writes every entry back as one encrypted table. SetCacheData calls this after each
        /// change, so each write rewrites the whole table.
        /// </summary>
        public void Commit()
        {
            lock (this._syncObject)
            {
                if (!this.ValidatePreferenceContent())
                {
                    return;
                }

                // Nothing is written if the cache was never loaded. After a failed load, writing
                // would replace the stored data with the empty fallback dictionary.
                if (!this._cacheEntries.IsValueCreated || this._loadFailed)
                {
                    return;
                }

                try
                {
                    using (DataTable runtimeStateTable = DataTableHelper.ToDataTable<CacheEntry>(this._cacheEntries.Value.Values.ToList(), Constants.RUNTIMESTATE_DATATABLE_NAME))
                    {
                        DataEncryptionManager.Current.EncryptAndWrite(runtimeStateTable, Constants.DATATABLE_NAME, this._sharedPreferencesToken, this._application);
                    }
                    return;
                }
                catch (Exception exception)
                {
                    // Failures are only logged; the in-memory cache keeps the change, and a later
                    // Commit may persist it.
                    SimpleLog.Debug(exception);
                    if (DataEncryptionManager.IsVerboseLoggingEnabled)
                    {
                        SimpleLog.Verbose(Constants.RUNTIMESTATE_NOT_UPDATED, new Object[0]);
                    }
                    return;
                }
            }
        }

        public void SetCacheData(String cacheKey, Object value)
        {
            this.SetCacheData(cacheKey, value, null);
        }

        public void SetCacheData(String cacheKey, Object value, ApplicationItem applicationItem)
        {
            this.SetCacheData(cacheKey, value, applicationItem, null);
        }

        /// <summary>
        /// Serializes value, optionally encrypts it with encryptionToken, stores it under the
        /// computed storage key and commits the whole cache.
        /// </summary>
        public void SetCacheData(String cacheKey, Object value, ApplicationItem applicationItem, Token encryptionToken)
        {
            ExceptionManager.ThrowIfNullOrWhiteSpace("cacheKey", cacheKey);

            lock (this._syncObject)
            {
                if (!this.ValidatePreferenceContent())
                {
                    return;
                }

                String storageKey = cacheKey.ToUpper();
                if (applicationItem != null)
                {
                    storageKey = String.Format(Constants.CACHE_ENTRY_KEYFORMAT_MEDIAITEM, applicationItem.Id, cacheKey).ToUpper();
                }

                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                Byte[] data = null;
                using (MemoryStream ms = new MemoryStream())
                {
                    CacheEntry cacheEntry;

                    // A null value leaves data null, which GetCacheData later returns as null.
                    if (value != null)
                    {
                        try
                        {
                            binaryFormatter.Serialize(ms, value);
                        }
                        catch (Exception exception)
                        {
                            // The failure is logged and not rethrown; the method goes on and still
                            // stores an entry.
                            SimpleLog.Debug(Constants.SIMPLELOG_RUNTIMESTATECACHE_SERIALIZEERROR, new Object[] { exception.ToString() });
                        }

                        // Rewinds so the encryptor reads the serialized bytes from the start.
                        ms.Position = 0;

                        if (encryptionToken != null)
                        {
                            using (MemoryStream encryptedCacheEntryStream = new MemoryStream())
                            {
                                encryptionToken.Encrypt(ms, encryptedCacheEntryStream);
                                encryptedCacheEntryStream.Position = 0;
                                data = encryptedCacheEntryStream.ToArray();
                            }
                        }
                        else
                        {
                            data = ms.ToArray();
                        }
                    }

                    // Key keeps the caller's casing, which GetAllCachedData returns; StorageKey is
                    // the upper-cased lookup key.
                    cacheEntry = new CacheEntry() { Key = cacheKey, StorageKey = storageKey, Value = data };

                    if (applicationItem != null)
                    {
                        cacheEntry.ApplicationItemId = applicationItem.Id;
                    }

                    // Replaces any entry with the same storage key, so keys that differ only in
                    // case overwrite each other.
                    this._cacheEntries.Value[storageKey] = cacheEntry;
                    // Persists immediately; Commit re-enters the lock already held here.
                    this.Commit();
                }
            }
        }

        public ApplicationUser GetApplicationUser()
        {
            // Uses the application's ApplicationUser value, converted by Utilities.AsGuid, as the
            // id.
            return this.GetApplicationUser(Utilities.AsGuid(this._application.ApplicationUser));
        }

        /// <summary>
        /// The lookup uses one fixed cache key decrypted with the database token; id only shapes
        /// the prototype returned when no user is stored.
        /// </summary>
        public ApplicationUser GetApplicationUser(Guid id)
        {
            var prototype = new ApplicationUser
            {
                Id = Utilities.AsGuid(id),
                Token = this._application.ApplicationUser
            };

            return (ApplicationUser)this.GetCacheData(Constants.CACHE_ENTRY_APPLICATIONUSER, prototype, null, this._databaseToken);
        }

        public void SetApplicationUser(ApplicationUser userObject)
        {
            ExceptionManager.ThrowIfNull("userObject", userObject);

            this.SetCacheData(Constants.CACHE_ENTRY_APPLICATIONUSER, userObject, null, this._databaseToken);
            // Keeps the login flag in step with the stored user: a positive authorization level
            // stores true and anything else stores false. Each SetCacheData call commits
            // separately.
            if (userObject.AuthorizationLevel > 0)
            {
                this.SetCacheData(Constants.CACHE_ENTRY_BOOL_ISLOGGEDIN, true, null, this._databaseToken);
                return;
            }

            this.SetCacheData(Constants.CACHE_ENTRY_BOOL_ISLOGGEDIN, false, null, this._databaseToken);
        }
    }
}
