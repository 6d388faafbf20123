/*
 * Keeps per-application user settings in memory and persists them to an encrypted "settings.dat"
 * blob for the current application. The whole file is read lazily into a dictionary keyed by an
 * upper-cased storage key, each value being a BinaryFormatter-serialized object that may also be
 * encrypted with a separate registration cipher. Every SaveValue rewrites the whole file at once.
 * When the application service reports a different application, the instance invalidates itself
 * for good, and every guarded method then returns early. Reads and writes of the shared dictionary
 * are serialized through one lock object.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data;
using Pelvedor.IoC;
using Pelvedor.DataModel;
using MitaDex;

namespace Pelvedor.Services
{
	internal class ApplicationSettingsService : IApplicationSettingsService
	{
		internal static ApplicationSettingsService Instance { get; private set; }

		private readonly IApplicationService applicationService;
		/// <summary>
		/// Filled on first access by reading the file, and replaced by Reset so that the next
		/// access reads the file again.
		/// </summary>
		private Lazy<Dictionary<string, AMUserSetting>> userSettings;

		/// <summary>
		/// Encrypts the whole settings file, while userRegistrationCrypto is applied per value on
		/// top of it for registration and authentication entries.
		/// </summary>
		private CoffeeEncryption currentCrypto;
		private CoffeeEncryption userRegistrationCrypto;

		private ApplicationInfo currentApplication;
		/// <summary>
		/// Once set this is never cleared, so an instance that has seen an application change stays
		/// unusable.
		/// </summary>
		private bool didInvalidate;
		/// <summary>
		/// Set when reading the file throws, and it stops SaveSettingsForCurrentApplication from
		/// overwriting the file with an incomplete dictionary.
		/// </summary>
		private bool loadFailed;

		/// <summary>
		/// Every lock in the class uses this object, and nested calls such as SaveValue into
		/// SaveSettingsForCurrentApplication re-enter it on the same thread.
		/// </summary>
		private object synchronizationToken;

		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.Services.ApplicationSettingsService"/> class.
		/// </summary>
		/// <param name="applicationService">Application service.</param>
		public ApplicationSettingsService(IApplicationService applicationService)
		{
			// The static Instance is assigned here, before the argument check; the other
			// constructor never assigns it.
			ApplicationSettingsService.Instance = this;

			Arg.NotNull("applicationService", applicationService);

			synchronizationToken = new object();

			this.applicationService = applicationService;
			this.applicationService.CurrentApplicationChanged += HandleApplicationChanged;

			// A shallow copy is kept, so the service's own application object is not shared; both
			// cipher keys are then built from a fixed prefix plus this application's Id.
			currentApplication = this.applicationService.CurrentApplication.ShallowCopy();
			currentCrypto = new CoffeeEncryption(string.Format("{0} {1}", "SETTINGS_KEY_PLACEHOLDER", currentApplication.Id));

			userRegistrationCrypto = new CoffeeEncryption(string.Format("{0} {1}", "REGISTRATION_KEY_PLACEHOLDER", currentApplication.Id));

			// Nothing is read from storage until userSettings.Value is first touched.
			userSettings = new Lazy<Dictionary<string, AMUserSetting>>(() => LoadSettingsForCurrentApplication());
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.Services.ApplicationSettingsService"/> class.
		/// </summary>
		/// <param name="applicationInstance">The related app instance.</param>
		public ApplicationSettingsService(ApplicationInfo applicationInstance)
		{
			Arg.NotNull("applicationInstance", applicationInstance);

			synchronizationToken = new object();

			// This constructor does not subscribe to application changes, so such an instance is
			// never invalidated by an application switch.
			currentApplication = applicationInstance.ShallowCopy();
			currentCrypto = new CoffeeEncryption(string.Format("{0} {1}", "SETTINGS_KEY_PLACEHOLDER", currentApplication.Id));

			userRegistrationCrypto = new CoffeeEncryption(string.Format("{0} {1}", "REGISTRATION_KEY_PLACEHOLDER", currentApplication.Id));
			userSettings = new Lazy<Dictionary<string, AMUserSetting>>(() => LoadSettingsForCurrentApplication());
		}

		/// <summary>
		/// Handles the application changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void HandleApplicationChanged(object sender, ApplicationChangedEventArgs e)
		{
			lock (synchronizationToken)
			{
				// On a change it marks the instance invalid, removes the registration keyed by the
				// old application's Id from the service locator, unsubscribes, empties any loaded
				// dictionary and drops the application and settings cipher.
				if (e.NewApplication != e.OldApplication)
				{
					didInvalidate = true;

					// Remove singleton instance
					if (currentApplication != null)
					{
						ServiceLocator.Default.RemoveInstance(typeof(IApplicationSettingsService), currentApplication.Id);
					}

					applicationService.CurrentApplicationChanged -= HandleApplicationChanged;

					// Destroy the dictionary
					if (userSettings != null && userSettings.IsValueCreated)
					{
						userSettings.Value.Clear();

					}
					currentApplication = null;
					currentCrypto = null;
				}
			}
		}

		/// <summary>
		/// Ensures that the instance is currently valid before performing a task on its data.
		/// </summary>
		/// <returns><c>true</c>, if valid instance was ensured, <c>false</c> otherwise.</returns>
		private bool EnsureValidInstance()
		{
			lock (synchronizationToken)
			{
				// This is false after invalidation or when no application, or
				// ApplicationInfo.Empty, is set, and the other members treat false as "do
				// nothing".
				if (didInvalidate || (!didInvalidate && (currentApplication == null || currentApplication == ApplicationInfo.Empty)))
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Gets the settings for application item.
		/// </summary>
		/// <returns>The settings for application item.</returns>
		/// <param name="applicationItem">Application item.</param>
		public Dictionary<string, object> GetSettingsForApplicationItem(ApplicationItem applicationItem)
		{
			Arg.NotNull("applicationItem", applicationItem);

			lock (synchronizationToken)
			{
				// Picks the settings tied to the item's Id and maps each plain Key to its decoded
				// value, which LoadValue finds again by rebuilding the item-scoped storage key; no
				// cipher is passed here.
				return userSettings.Value.Values.Where(setting => setting.ApplicationItemId.HasValue && setting.ApplicationItemId.Value == applicationItem.Id).ToDictionary(setting => setting.Key, setting => LoadValue(setting.Key, null, applicationItem));
			}
		}

		/// <summary>
		/// Determines whether there's a pending authentication.
		/// </summary>
		/// <returns><c>true</c> if there's a pending authentication; otherwise, <c>false</c>.</returns>
		public bool HasPendingAuthentication()
		{
			lock (synchronizationToken)
			{
				if (!EnsureValidInstance())
				{
					return false;
				}

				// Reads the token through the registration cipher, and it counts as pending when
				// Global.DBGuidNull turns it into a non-null value.
				return Global.DBGuidNull(LoadValue("AuthenticationToken", null, null, userRegistrationCrypto)) != null;
			}
		}

		/// <summary>
		/// Resets the pending authentication.
		/// </summary>
		public void ResetPendingAuthentication()
		{
			// Writing an empty string replaces the token and rewrites the settings file.
			SaveValue("AuthenticationToken", string.Empty, null, userRegistrationCrypto);
		}

		/// <summary>
		/// Determines whether the user is authorized.
		/// </summary>
		/// <returns><c>true</c>, if user is authorized, <c>false</c> otherwise.</returns>
		public bool IsUserAuthorized()
		{
			// The field is read once into a local, so one consistent reference is checked, and
			// this method takes no lock of its own.
			ApplicationInfo app = currentApplication;

			if (app != null)
			{
				if (app.ApplicationUserInstance != null)
				{
					// A live authorization level wins and is cached; a user who requires login is
					// cached as unauthorized. In every other case the last cached flag is
					// returned, or false when none was stored.
					if (app.ApplicationUserInstance.AuthorizationLevel > 0)
					{
						// Just store for caching purpose
						SaveValue("UserDidAuthorize", true, null, userRegistrationCrypto);
						return true;
					}

					if (app.ApplicationUserInstance.RequiresLogin)
					{
						SaveValue("UserDidAuthorize", false, null, userRegistrationCrypto);
						return false;
					}
				}
			}

			return Global.DBBool(LoadValue("UserDidAuthorize", false, null, userRegistrationCrypto));
		}

		public Dictionary<string, AMUserSetting> LoadSettingsForCurrentApplication()
		{
			lock (synchronizationToken)
			{
				if (!EnsureValidInstance())
				{
					return null;
				}

				try
				{
					// This stays empty when the blob does not exist or the read returns no table,
					// so a first run starts with no settings.
					Dictionary<string, AMUserSetting> dictionary = new Dictionary<string, AMUserSetting>();

					FileManager.PerformOperation(() =>
					{
						if (FileManager.BlobExists(currentApplication, "settings.dat"))
						{
							DataTable dataTable = AppData.MitaDex.ReadEncryptedDataTable("settings.dat", currentCrypto, currentApplication);

							if (dataTable != null)
							{
								// Entries are keyed by StorageKey, the same upper-cased key that
								// LoadValue and SaveValue build.
								dictionary = DBHelper.ConvertTo<AMUserSetting>(dataTable).ToDictionary(setting => setting.StorageKey, setting => setting);
							}
						}
					});

					return dictionary;
				}
				catch (Exception ex)
				{
					loadFailed = true;
					Log.Warning(ex);
				}
			}

			// Reached only when the read throws; loadFailed is set by then, so later saves are
			// skipped until Reset.
			return new Dictionary<string, AMUserSetting>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Loads the value.
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		public object LoadValue(string key, object defaultValue)
		{
			return LoadValue(key, defaultValue, null);
		}

		/// <summary>
		/// Loads the value.
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <param name="relatedApplicationItem">Related application item.</param>
		public object LoadValue(string key, object defaultValue, ApplicationItem relatedApplicationItem)
		{
			return LoadValue(key, defaultValue, relatedApplicationItem, null);
		}

		/// <summary>
		/// Loads the value.
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <param name="relatedApplicationItem">Related application item.</param>
		/// <param name="crypto">Crypto.</param>
		public object LoadValue(string key, object defaultValue, ApplicationItem relatedApplicationItem, CoffeeEncryption crypto)
		{
			Arg.NotNullOrWhiteSpace("key", key);

			lock (synchronizationToken)
			{
				if (!EnsureValidInstance())
				{
					return null;
				}

				// Keys match without regard to case because they are upper-cased. With a related
				// item the key is scoped: key "Theme" with an item whose Id formats as 42 becomes
				// "[42]>[THEME]".
				string storageKey = key.ToUpper();

				if (relatedApplicationItem != null)
				{
					storageKey = string.Format("[{0}]>[{1}]", relatedApplicationItem.Id, key).ToUpper();
				}

				// A missing key gives defaultValue, but an invalid instance gives null rather than
				// the default.
				if (!userSettings.Value.ContainsKey(storageKey))
				{
					Log.InfoWithCategory("Data", "User setting '{0}' not found.", key);
					return defaultValue;
				}

				AMUserSetting setting = userSettings.Value[storageKey];

				BinaryFormatter binaryFormatter = new BinaryFormatter();

				// A null value was stored by SaveValue with a null value, and it is returned as
				// null, not the default.
				if (setting.Value == null)
				{
					return null;
				}

				try
				{
					using (MemoryStream ms = new MemoryStream(setting.Value))
					{
						if (crypto != null)
						{
							using (MemoryStream dms = new MemoryStream())
							{
								// The bytes are decrypted first; if the decrypted stream fails to
								// deserialize, the error is logged and the raw bytes are tried
								// below.
								crypto.DecryptStream(ms, dms);

								dms.Position = 0;

								try
								{
									return binaryFormatter.Deserialize(dms);
								}
								catch (Exception ex)
								{
									Log.Debug("Error deserializing stream for user settings: {0}", ex.ToString());
								}
							}
						}

						try
						{
							// The raw bytes are read from the start. Any failure here reaches the
							// outer catch, which logs a warning and returns defaultValue.
							ms.Position = 0;

							return binaryFormatter.Deserialize(ms);
						}
						catch
						{
							throw;
						}
					}
				}
				catch (Exception ex)
				{
					Log.Warning(ex);
				}
			}

			return defaultValue;
		}

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public void Reset()
		{
			lock (synchronizationToken)
			{
				if (!EnsureValidInstance())
				{
					return;
				}

				try
				{
					// Saving an empty table overwrites the stored settings with nothing.
					using (DataTable dataTable = DBHelper.ConvertToDataTable(new List<AMUserSetting>(), "settings"))
					{
						AppData.MitaDex.SaveEncryptedDataTable(dataTable, "settings.dat", currentCrypto, currentApplication);
					}
				}
				catch
				{
					if (AppData.IsHosted)
					{
						Log.Warning("Unable to reset usersettings. Will continue");
					}
				}

				// Re-initialize
				loadFailed = false;
				// A new Lazy drops the cached dictionary, so the next access reads the file again,
				// and clearing loadFailed makes saving possible again.
				userSettings = new Lazy<Dictionary<string, AMUserSetting>>(() => LoadSettingsForCurrentApplication());
			}
		}

		/// <summary>
		/// Saves the settings.
		/// </summary>
		public void SaveSettingsForCurrentApplication()
		{
			lock (synchronizationToken)
			{
				if (!EnsureValidInstance())
				{
					return;
				}
				
				// With no dictionary loaded there is nothing to write, and after a failed load,
				// writing would replace the file's real contents with the partial in-memory set.
				if (!userSettings.IsValueCreated || loadFailed)
				{
					return;
				}
				
				try
				{
					// All entries are written at once, because the file is always rewritten as a
					// whole table.
					using (DataTable dataTable = DBHelper.ConvertToDataTable(userSettings.Value.Values.ToList(), "settings"))
					{
						AppData.MitaDex.SaveEncryptedDataTable(dataTable, "settings.dat", currentCrypto, currentApplication);
					}
				}
				catch (Exception ex)
				{
					Log.Debug(ex);

					if (AppData.IsHosted)
					{
						Log.Warning("Unable to save settings. Will continue");
					}
				}
			}
		}

		/// <summary>
		/// Saves the value.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public void SaveValue(string key, object value)
		{
			SaveValue(key, value, null);
		}

		/// <summary>
		/// Saves the value.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="relatedApplicationItem">Related application item.</param>
		public void SaveValue(string key, object value, ApplicationItem relatedApplicationItem)
		{
			SaveValue(key, value, relatedApplicationItem, null);
		}

		/// <summary>
		/// Saves the value.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="relatedApplicationItem">Related application item.</param>
		/// <param name="crypto">Crypto.</param>
		public void SaveValue(string key, object value, ApplicationItem relatedApplicationItem, CoffeeEncryption crypto)
		{
			Arg.NotNullOrWhiteSpace("key", key);

			lock (synchronizationToken)
			{
				if (!EnsureValidInstance())
				{
					return;
				}

				string storageKey = key.ToUpper();

				if (relatedApplicationItem != null)
				{
					storageKey = string.Format("[{0}]>[{1}]", relatedApplicationItem.Id, key).ToUpper();
				}

				BinaryFormatter binaryFormatter = new BinaryFormatter();

				byte[] serializedBytes = null;

				using (MemoryStream ms = new MemoryStream())
				{
					if (value != null)
					{
						try
						{
							binaryFormatter.Serialize(ms, value);
						}
						catch (Exception ex)
						{
							// A failed serialization is only logged, and whatever the stream
							// holds, possibly nothing, is still stored.
							Log.Debug("Error saving application setting while serializing stream: {0}", ex.ToString());
						}

						ms.Position = 0;

						if (crypto != null)
						{
							using (MemoryStream ems = new MemoryStream())
							{
								// The value is encrypted here, and the file cipher is applied
								// again when the whole table is saved.
								crypto.EncryptStream(ms, ems);

								ems.Position = 0;

								serializedBytes = ems.ToArray();
							}
						}
						else
						{
							serializedBytes = ms.ToArray();
						}
					}

					AMUserSetting setting = new AMUserSetting()
					{
						Key = key,
						StorageKey = storageKey,
						Value = serializedBytes
					};

					// ApplicationItemId is what GetSettingsForApplicationItem filters on, so
					// item-scoped values must carry it.
					if (relatedApplicationItem != null)
					{
						setting.ApplicationItemId = relatedApplicationItem.Id;
					}

					// Add to or replace in the user settings
					userSettings.Value[storageKey] = setting;

					// The new value reaches storage at once, so every SaveValue costs a full
					// rewrite of the file.
					SaveSettingsForCurrentApplication();
				}
			}
		}

		/// <summary>
		/// Loads the application user.
		/// </summary>
		/// <returns>The application user.</returns>
		public ApplicationUser LoadApplicationUser()
		{
			return LoadApplicationUser(currentApplication.ApplicationUser.DBGuid());
		}

		/// <summary>
		/// Loads the application user.
		/// </summary>
		/// <returns>The application user.</returns>
		/// <param name="applicationUserId">Application user identifier.</param>
		public ApplicationUser LoadApplicationUser(Guid applicationUserId)
		{
			// This stands in as the default, so a missing stored user yields a new user built from
			// the current application's user reference.
			ApplicationUser loadedApplicationUser = new ApplicationUser()
			{
				Id = applicationUserId.DBGuid(),
				Token = currentApplication.ApplicationUser
			};

			return (ApplicationUser)LoadValue("ApplicationUser", loadedApplicationUser, null, userRegistrationCrypto);
		}

		/// <summary>
		/// Saves the application user.
		/// </summary>
		/// <param name="instance">Instance.</param>
		public void SaveApplicationUser(ApplicationUser instance)
		{
			Arg.NotNull("instance", instance);

			// The user is stored with the registration cipher, and UserDidAuthorize is updated to
			// match its level, as IsUserAuthorized does. Each call rewrites the file.
			SaveValue("ApplicationUser", instance, null, userRegistrationCrypto);

			if (instance.AuthorizationLevel > 0)
			{
				SaveValue("UserDidAuthorize", true, null, userRegistrationCrypto);
			}
			else
			{
				SaveValue("UserDidAuthorize", false, null, userRegistrationCrypto);
			}
		}
	}
}
