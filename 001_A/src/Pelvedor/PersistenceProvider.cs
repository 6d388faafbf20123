/*
 * Keeps per-application key/value settings in memory and persists them to a file store. Each value
 * is binary-serialized and can also be encrypted with a SerializationCipher. PersistenceProvider
 * fills its map lazily through CreateMap. GetValue and SetValue build a storage key from the key
 * and an optional item id, and every SetValue writes the whole map back through SaveAndFlush. Each
 * operation runs under one lock and first checks CheckValidity, which turns false for good once
 * AppChanged reports a different application instance.
 */
using A;
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Pelvedor.DataModel;
	using Nucleus.Abstractions;

	/// <summary>
	/// Carries the application before and after a change; App_AppChanged compares the two by
	/// reference.
	/// </summary>
	internal sealed class AppChangedEventArgs : EventArgs
	{
		public AppChangedEventArgs(ApplicationInfo oldApplication, ApplicationInfo newApplication)
		{
			this.OldApplication = oldApplication;
			this.NewApplication = newApplication;
		}
		internal ApplicationInfo OldApplication { get; private set; }
		internal ApplicationInfo NewApplication { get; private set; }
	}

	/// <summary>
	/// Carries the item before and after a change, plus an argument dictionary that starts empty
	/// for each instance.
	/// </summary>
	internal sealed class RequestAuthInfoEventArgs : EventArgs
	{
		public RequestAuthInfoEventArgs(ApplicationItem oldApplicationItem, ApplicationItem newApplicationItem)
		{
			this.OldApplicationItem = oldApplicationItem;
			this.NewApplicationItem = newApplicationItem;
			this.Arguments = new ArgumentDictionary();
		}
		internal ApplicationItem OldApplicationItem { get; private set; }
		internal ApplicationItem NewApplicationItem { get; private set; }

		internal ArgumentDictionary Arguments { get; private set; }

		/// <summary>
		/// Checks the key, then adds or overwrites its value, and returns this instance so calls
		/// can be chained.
		/// </summary>
		internal RequestAuthInfoEventArgs AddArgument(string key, object value)
		{
			Validation.RequireStringValue(nameof(key), key);
			this.Arguments.AddOrUpdate(key, value);
			return this;
		}

	}

	internal sealed class PersistenceProvider : MemoryCache
	{
		private readonly IPelveDor app;
		/// <summary>
		/// Maps upper-cased storage keys to stored entries; Clear replaces the Lazy so that the
		/// next access reloads from the file.
		/// </summary>
		private Lazy<Dictionary<string, Nucleus.Abstractions.PersistentValues>> cacheMap;
		/// <summary>
		/// Cipher passed to the file load and save of the value table; persistLogin is the cipher
		/// handed to GetValue and SetValue for login entries.
		/// </summary>
		private SerializationCipher filename;
		private SerializationCipher persistLogin;
		private ApplicationInfo currentApp;
		/// <summary>
		/// Set only by App_AppChanged and never cleared in this class, so after a change every
		/// operation returns early.
		/// </summary>
		private bool needsReset;
		/// <summary>
		/// Set when CreateMap throws, which makes SaveAndFlush skip writing the empty fallback map
		/// over the stored file; Clear resets it.
		/// </summary>
		private bool loadFailed;
		/// <summary>
		/// Monitor locks are re-entrant, so nested calls such as GetAll into GetValue or SetValue
		/// into SaveAndFlush take this lock again on the same thread without blocking.
		/// </summary>
		private object theLock;

		internal static PersistenceProvider Instance { get;  private set; }

		/// <summary>
		/// The map is not read here; the file is first loaded on the first access to
		/// cacheMap.Value. The file name patterns are formatted with the normalized application id.
		/// </summary>
		public PersistenceProvider(IPelveDor application)
		{
			Instance = this;
			Validation.Require(nameof(application), application);

			this.theLock = new object();
			this.app = application;
			this.app.AppChanged += App_AppChanged;
			this.currentApp = this.app.CurrentApplication.Normalize();
			this.filename = new SerializationCipher(string.Format(PersistedValues.FileNameAppValuesPattern, this.currentApp.Id));
			this.persistLogin = new SerializationCipher(string.Format(PersistedValues.FileNameEncryptedAppValuesPattern, this.currentApp.Id));
			this.cacheMap = new Lazy<Dictionary<string, Nucleus.Abstractions.PersistentValues>>(this.CreateMap);
		}

		/// <summary>
		/// Unlike the other constructor, this one does not subscribe to AppChanged and leaves
		/// Instance unchanged, so needsReset is never set by an event.
		/// </summary>
		public PersistenceProvider(ApplicationInfo info)
		{
			Validation.Require(nameof(info), info);

			this.theLock = new object();
			this.currentApp = info.Normalize();
			this.filename = new SerializationCipher(string.Format(PersistedValues.FileNameAppValuesPattern, this.currentApp.Id));
			this.persistLogin = new SerializationCipher(string.Format(PersistedValues.FileNameEncryptedAppValuesPattern, this.currentApp.Id));
			this.cacheMap = new Lazy<Dictionary<string, Nucleus.Abstractions.PersistentValues>>(this.CreateMap);
		}

		/// <summary>
		/// Runs only when the old and new applications are different instances. It unsubscribes, so
		/// later changes are ignored, and it drops currentApp, which makes CheckValidity false from
		/// then on.
		/// </summary>
		private void App_AppChanged(object sender, AppChangedEventArgs e)
		{
			lock(this.theLock)
			{
				if(!ReferenceEquals(e.NewApplication, e.OldApplication))
				{
					this.needsReset = true;
					if (this.currentApp != null)
					{
						CacheManager.Instance.Clear(typeof(MemoryCache), this.currentApp.Id);

					}
					this.app.AppChanged -= App_AppChanged;
					if (this.cacheMap != null)
					{
						if(this.cacheMap.IsValueCreated)
						{
							this.cacheMap.Value.Clear();
						}
					}
					this.currentApp = null;
					this.filename = null;
				}
			}
		}

		/// <summary>
		/// Compares against ApplicationInfo.Empty by reference, so only that exact instance counts
		/// as empty.
		/// </summary>
		private bool CheckValidity()
		{
			lock(this.theLock)
			{
				if (!this.needsReset && this.currentApp != null && !ReferenceEquals(this.currentApp, ApplicationInfo.Empty))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns only entries whose ApplicationItemId equals item.Id, keyed by their original
		/// Key. Each value is decoded through GetValue with the item so the storage key is rebuilt.
		/// Entries with no item id are skipped, and a provider that is no longer valid yields an
		/// empty dictionary.
		/// </summary>
		public Dictionary<string, object> GetAll(ApplicationItem item)
		{
			Validation.Require(nameof(item), item);
			
			lock(this.theLock)
			{
				if(this.CheckValidity() == false)
				{
					return new Dictionary<string, object>();
				}
				return new Dictionary<string, object>(
					this.cacheMap
					.Value
					.Values
					.Where( x => 
						{
							if (x.ApplicationItemId.HasValue)
							{
								return x.ApplicationItemId.Value == item.Id;
							}
							return false;
						}
					)
					.ToDictionary(
						x => x.Key, 
						x => this.GetValue( x.Key, null, item )
						)
					);
			}
		}

		/// <summary>
		/// Reads the token under the login cipher and reports true when the wrapped result has a
		/// value.
		/// </summary>
		public bool HasLoginToken()
		{
			lock(this.theLock)
			{
				if(this.CheckValidity() == false)
				{
					return false;
				}
				return StringUtilities.WrapNullable(
							this.GetValue(
								PersistedValues.LoginToken,
								null,
								null,
								this.persistLogin
							)
					).HasValue;
			}
		}

		/// <summary>
		/// Overwrites the token entry under the login cipher instead of removing it.
		/// </summary>
		public void ClearLoginToken()
		{
			this.SetValue(PersistedValues.LoginToken, string.Empty, null, this.persistLogin);
		}

		/// <summary>
		/// A user with AuthorizationLevel 1 or more records and returns true. A user below that who
		/// has RequiresLogin records and returns false. In every other case the stored flag is
		/// read, and false is returned when it is missing; for example, level 0 without
		/// RequiresLogin reads the stored flag.
		/// </summary>
		public bool LoggedIn()
		{
			ApplicationInfo app = this.currentApp;
			if(app != null)
			{
				if(app.ApplicationUserInstance != null)
				{
					if(app.ApplicationUserInstance.AuthorizationLevel >= 1)
					{
						this.SetValue(PersistedValues.LoggedIn, true, null, this.persistLogin);
						return true;
					}
					else if(app.ApplicationUserInstance.RequiresLogin)
					{
						this.SetValue(PersistedValues.LoggedIn, false, null, this.persistLogin);
						return false;
					}
				}
			}
			return StringUtilities.ToBoolean(
						this.GetValue(
							PersistedValues.LoggedIn,
							false,
							null,
							this.persistLogin
						)
				);
		}

		/// <summary>
		/// Factory for the Lazy map. A missing file or a null table gives an empty map. On an
		/// exception it logs, sets loadFailed and returns an empty map that compares keys
		/// case-insensitively.
		/// </summary>
		public Dictionary<string, Nucleus.Abstractions.PersistentValues> CreateMap()
		{
			lock(this.theLock)
			{
				if(this.CheckValidity() == false)
				{
					return null;
				}
				try
				{
					Dictionary<string, Nucleus.Abstractions.PersistentValues> map = new Dictionary<string, Nucleus.Abstractions.PersistentValues>();
					FileStore.Synchronize(
						() =>
						{
							if(FileStore.Exists(this.currentApp, NucleusPlatformAppUtilities.FileNameValuesBin))
							{
								System.Data.DataTable dataTable = NucleusPlatformAppUtilities.MitaDex.Load(NucleusPlatformAppUtilities.FileNameValuesBin, this.filename, this.currentApp);
								if(dataTable != null)
								{
									// Rows are keyed by their StorageKey, which is the same form
									// GetValue and SetValue build.
									map = QueryHelp.DbRead<Nucleus.Abstractions.PersistentValues>(dataTable, null).ToDictionary(x => x.StorageKey, x => x);
								}
							}
						}
					);
					return map;
				}
				catch (Exception ex)
				{
					this.loadFailed = true;
					Nucleus.Abstractions.Log.Error(ex);
				}
			}
			return new Dictionary<string, Nucleus.Abstractions.PersistentValues>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Uses no item and no cipher.
		/// </summary>
		public object GetValue(string key, object returnIfNotFound)
		{
			return this.GetValue(key, returnIfNotFound, null);
		}

		/// <summary>
		/// Uses no cipher.
		/// </summary>
		public object GetValue(string key, object returnIfNotFound, ApplicationItem item)
		{
			return this.GetValue(key, returnIfNotFound, item, null);
		}

		/// <summary>
		/// If the key is not found it returns returnIfNotFound. A provider that is no longer valid
		/// returns null rather than the default.
		/// </summary>
		public object GetValue(string key, object returnIfNotFound, ApplicationItem item, SerializationCipher cipher)
		{
			Validation.RequireStringValue(nameof(key), key);

			lock(this.theLock)
			{
				if(this.CheckValidity() == false)
				{
					return null;
				}
				string storageKey = key.ToUpper();
				if(item != null )
				{
					// With item Id 7 and key "color", this gives "7_COLOR"; without an item the
					// key is just "COLOR".
					storageKey = string.Format("{0}_{1}", item.Id, key).ToUpper();
				}
				if (this.cacheMap.Value.ContainsKey(storageKey) == false)
				{
					Nucleus.Abstractions.Log.Verbose("PersistenceProvider", "Failed to GetValue for Key: {0}", key);
					return returnIfNotFound;
				}
				PersistentValues v = this.cacheMap.Value[storageKey];
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

				// An entry stored from a null value comes back as null, not as the default.
				if (v.Value == null)
				{
					return null;
				}

				try
				{
					using (System.IO.MemoryStream stream = new System.IO.MemoryStream(v.Value))
					{
						// Decrypts into a second stream and deserializes that. If this fails, it
						// logs and falls through to deserializing the raw bytes, so entries
						// written without a cipher can still be read.
						if (cipher != null)
						{
							using (System.IO.MemoryStream modStream = new System.IO.MemoryStream())
							{
								cipher.Decrypt(stream, modStream);
								modStream.Position = 0;
								try
								{
									return formatter.Deserialize(modStream);
								}
								catch (Exception ex)
								{
									Nucleus.Abstractions.Log.Verbose(
										"Failed to deserialize with custom cipher. Exception={0}",
										ex.ToString()
									);
								}
							}
						}

						try
						{
							return formatter.Deserialize(stream);
						}
						catch
						{
							throw;
						}
					}
				}
				catch (Exception ex)
				{
					// A failed deserialization is logged and the method returns returnIfNotFound.
					Nucleus.Abstractions.Log.Error(ex);
				}
			}
			return returnIfNotFound;
		}

		/// <summary>
		/// Saves an empty table over the values file, then swaps in a new Lazy map so the next read
		/// reloads from the file. The swap happens even if the save failed, in which case the error
		/// is logged only when logging is enabled.
		/// </summary>
		public void Clear()
		{
			lock(this.theLock)
			{
				if(this.CheckValidity() == false)
				{
					return;
				}
				try
				{
					using (System.Data.DataTable table = QueryHelp.DbConvert<Nucleus.Abstractions.PersistentValues>(new List<Nucleus.Abstractions.PersistentValues>(), "TableName"))
					{
						NucleusPlatformAppUtilities.MitaDex.Save(table, NucleusPlatformAppUtilities.FileNameValuesBin, this.filename, this.currentApp);
					}
				}
				catch
				{
					if (NucleusPlatformAppUtilities.isLogsEnabled)
					{
						Nucleus.Abstractions.Log.Error("Failed to save persistence store.");
					}
				}
				this.loadFailed = false;
				this.cacheMap = new Lazy<Dictionary<string, Nucleus.Abstractions.PersistentValues>>(this.CreateMap);
			}
		}

		/// <summary>
		/// Does nothing when the map was never loaded or its load failed. Otherwise it writes every
		/// entry as one table with the filename cipher, and failures are logged rather than thrown.
		/// </summary>
		public void SaveAndFlush()
		{
			lock(this.theLock)
			{
				if(this.CheckValidity() == false)
				{
					return;
				}
				if(this.cacheMap.IsValueCreated == false || this.loadFailed)
				{
					return;
				}
				try
				{
					using (System.Data.DataTable table = QueryHelp.DbConvert<Nucleus.Abstractions.PersistentValues>(this.cacheMap.Value.Values.ToList(), "TableName"))
					{
						NucleusPlatformAppUtilities.MitaDex.Save(table, NucleusPlatformAppUtilities.FileNameValuesBin, this.filename, this.currentApp);
					}
					return;
				}
				catch (Exception ex)
				{
					Nucleus.Abstractions.Log.Verbose(ex);
					if (NucleusPlatformAppUtilities.isLogsEnabled)
					{
						Nucleus.Abstractions.Log.Error("Failed to save persistence store.");
					}
				}
			}
		}

		public void SetValue(string key, object value)
		{
			this.SetValue(key, value, null);
		}

		public void SetValue(string key, object value, ApplicationItem item)
		{
			this.SetValue(key, value, item, null);
		}

		/// <summary>
		/// Uses the same key rules as GetValue. A null value stores an entry whose Value is null.
		/// The entry is replaced in the map and the whole map is saved straight away, so each call
		/// rewrites the file.
		/// </summary>
		public void SetValue(string key, object value, ApplicationItem item, SerializationCipher cipher)
		{
			Validation.RequireStringValue(nameof(key), key);

			lock (this.theLock)
			{
				if (this.CheckValidity() == false)
				{
					return;
				}
				string storageKey = key.ToUpper();
				if (item != null)
				{
					storageKey = string.Format("{0}_{1}", item.Id, key).ToUpper();
				}
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				byte[] modifiedStream = null;
				using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
				{
					if (value != null)
					{
						try
						{
							// A serialization exception is logged and processing continues with
							// the stream as it stands.
							formatter.Serialize(stream, value);
						}
						catch (Exception ex)
						{
							Nucleus.Abstractions.Log.Verbose(
								"Failed to serialize value. Exception={0}",
								ex.ToString()
							);
						}
						stream.Position = 0;
						if (cipher != null)
						{
							using (System.IO.MemoryStream modStream = new System.IO.MemoryStream())
							{
								cipher.Encrypt(stream, modStream);
								modStream.Position = 0;
								modifiedStream = modStream.ToArray();
							}
						}
						else
						{
							modifiedStream = stream.ToArray();
						}
					}
					PersistentValues persistentValue =
						new PersistentValues
						{
							Key = key,
							StorageKey = storageKey,
							Value = modifiedStream
						};
					if (item != null)
					{
						// Tags the entry with the item id so GetAll can find it.
						persistentValue.ApplicationItemId = item.Id;
					}

					this.cacheMap.Value[storageKey] = persistentValue;

					this.SaveAndFlush();

					return;
				}
			}
		}

		/// <summary>
		/// Returns null when there is no current application; otherwise it converts the
		/// application's ApplicationUser with StringUtilities.Wrap and reads the stored user.
		/// </summary>
		public ApplicationUser GetApplicationUser()
		{
			ApplicationInfo app = this.currentApp;
			if(app == null)
			{
				return null;
			}
			return this.GetApplicationUser(StringUtilities.Wrap(app.ApplicationUser));
		}

		/// <summary>
		/// The id only goes into the default user, which is returned when nothing is stored. The
		/// stored user is read from one fixed key whatever the id.
		/// </summary>
		public ApplicationUser GetApplicationUser(Guid id)
		{
			
			var applicationUser =
				new Pelvedor.DataModel.ApplicationUser
				{
					Id = StringUtilities.Wrap(id),
					Token = this.currentApp.ApplicationUser
				};

			return (Pelvedor.DataModel.ApplicationUser)this.GetValue(PersistedValues.StoreApplicationUser, applicationUser, null, this.persistLogin);
		}

		/// <summary>
		/// Stores the user, then records whether AuthorizationLevel is above 0. Each of the two
		/// SetValue calls saves the file.
		/// </summary>
		public void SetApplicationUser(ApplicationUser user)
		{
			Validation.Require(nameof(user), user);

			this.SetValue(PersistedValues.StoreApplicationUser, user, null, this.persistLogin);
			if(user.AuthorizationLevel > 0 )
			{
				this.SetValue(PersistedValues.LoggedIn, true, null, this.persistLogin);
				return;
			}
			this.SetValue(PersistedValues.LoggedIn, false, null, this.persistLogin);
		}
	}

}
