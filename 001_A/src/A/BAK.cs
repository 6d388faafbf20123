/*
 * Keeps a per-application store of serialized objects, loaded lazily from a data table and written
 * back in full after every set. Values are serialized with BinaryFormatter, can be passed through
 * a PI protector, and are held in XOK entries under an upper-cased key, which is prefixed with an
 * item id when an item is given. Every operation locks syncRoot and does nothing, or returns null
 * or the default, once the store is inactive. The store is inactive when the application is null
 * or Empty, or after an application-change event has torn it down. A stored user record and a
 * boolean flag are kept in step with the user's authorization level.
 */
namespace A {
	using Pelvedor;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Runtime.Serialization.Formatters.Binary;
	internal sealed class BAK : WLK {
		private static BAK instance;
		private readonly ZAK applicationManager;
		/// <summary>
		/// A Lazy, so the table read in Y runs only on first access; J swaps in a new Lazy to force
		/// a fresh read.
		/// </summary>
		private Lazy<Dictionary<string, XOK>> storage;
		private PI storageProtector;
		private PI valueProtector;
		private ApplicationInfo application;
		private bool applicationChanged;
		/// <summary>
		/// Set when Y throws; D then declines to write, so the fallback empty dictionary never
		/// overwrites the stored table.
		/// </summary>
		private bool loadFailed;
		private object syncRoot;
		public BAK(ZAK applicationManager) {
			// Only this constructor sets Instance, so Instance holds the most recent object built
			// from a ZAK.
			Instance = this;
			BHI.Q(MBZ.I(210841), (object)applicationManager);
			this.syncRoot = new object();
			this.applicationManager = applicationManager;
			this.applicationManager.X += new EventHandler<DBK>(this.OnApplicationChanged);
			this.application = this.applicationManager.H.XE();
			this.storageProtector = new PI(string.Format(MBZ.I(219565), this.application.Id));
			this.valueProtector = new PI(string.Format(MBZ.I(219622), this.application.Id));
			this.storage = new Lazy<Dictionary<string, XOK>>(this.Y);
		}
		public BAK(ApplicationInfo application) {
			BHI.Q(MBZ.I(210992), (object)application);
			this.syncRoot = new object();
			this.application = application.XE();
			this.storageProtector = new PI(string.Format(MBZ.I(219565), this.application.Id));
			this.valueProtector = new PI(string.Format(MBZ.I(219622), this.application.Id));
			this.storage = new Lazy<Dictionary<string, XOK>>(this.Y);
		}
		internal static BAK Instance {
			get {
				return instance;
			}
			private set {
				instance = value;
			}
		}
		/// <summary>
		/// Teardown runs only when the new and old applications are different instances. It
		/// unregisters the service, unsubscribes, clears any loaded entries and nulls the
		/// application. applicationChanged is never reset, so this object stays inactive from then
		/// on.
		/// </summary>
		private void OnApplicationChanged(object sender, DBK args) {
			lock (this.syncRoot) {
				if (!ReferenceEquals(args.NewApplication, args.OldApplication)) {
					this.applicationChanged = true;
					if (this.application != null) {
						Pelvedor.IoC.ServiceLocator.Default.RemoveInstance(typeof(WLK), (object)this.application.Id);
					}
					this.applicationManager.X -= new EventHandler<DBK>(this.OnApplicationChanged);
					if (this.storage != null) {
						if (this.storage.IsValueCreated) {
							this.storage.Value.Clear();
						}
					}
					this.application = null;
					this.storageProtector = null;
				}
			}
		}
		private bool IsActive() {
			lock (this.syncRoot) {
				if (!this.applicationChanged) {
					if (this.application != null && !ReferenceEquals(this.application, ApplicationInfo.Empty)) {
						return true;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Reads every entry's value through H with this item and no protector; an unreadable value
		/// maps to null.
		/// </summary>
		public Dictionary<string, object> G(DPI item) {
			BHI.Q(MBZ.I(107314), (object)item);
			lock (this.syncRoot) {
				return this.storage.Value.Values.Where((XOK entry) => {
					if (entry.ApplicationItemId.HasValue) {
						return entry.ApplicationItemId.Value == item.Id;
					}
					return false;
				}).ToDictionary(entry => entry.Key, entry => this.H(entry.Key, null, item));
			}
		}
		public bool X() {
			lock (this.syncRoot) {
				if (!this.IsActive()) {
					return false;
				}
				// The value under this key is read through valueProtector and passed to SK.ael; R
				// overwrites the same key with an empty string.
				return SK.ael(this.H(MBZ.I(218975), null, null, this.valueProtector)).HasValue;
			}
		}
		public void R() {
			this.V(MBZ.I(218975), string.Empty, null, this.valueProtector);
		}
		/// <summary>
		/// An authorization level of 1 or more stores true; otherwise RequiresLogin stores false.
		/// In every other case the previously stored flag is returned, with false as its default.
		/// </summary>
		public bool T() {
			ApplicationInfo current = this.application;
			if (current != null) {
				if (current.ApplicationUserInstance != null) {
					if (current.ApplicationUserInstance.AuthorizationLevel >= 1) {
						this.V(MBZ.I(219014), true, null, this.valueProtector);
						return true;
					}
					if (current.ApplicationUserInstance.RequiresLogin) {
						this.V(MBZ.I(219014), false, null, this.valueProtector);
						return false;
					}
				}
			}
			return SK.R(this.H(MBZ.I(219014), false, null, this.valueProtector));
		}
		public Dictionary<string, XOK> Y() {
			lock (this.syncRoot) {
				if (!this.IsActive()) {
					return null;
				}
				try {
					Dictionary<string, XOK> items = new Dictionary<string, XOK>();
					TAI.O(delegate {
						// Reads the table only when TAI.anf reports it for this application;
						// otherwise an empty dictionary is returned.
						if (TAI.anf(this.application, MBZ.I(97445))) {
							DataTable dataTable = QGI.MitaDex.VI(MBZ.I(97445), this.storageProtector, this.application);
							if (dataTable != null) {
								items = NK.W<XOK>(dataTable, null).ToDictionary(entry => entry.StorageKey, entry => entry);
							}
						}
					});
					return items;
				} catch (Exception exception) {
					this.loadFailed = true;
					CZ.J(exception);
				}
			}
			return new Dictionary<string, XOK>(StringComparer.OrdinalIgnoreCase);
		}
		public object H(string key, object defaultValue) {
			return this.H(key, defaultValue, null);
		}
		public object H(string key, object defaultValue, DPI item) {
			return this.H(key, defaultValue, item, null);
		}
		public object H(string key, object defaultValue, DPI item, PI protector) {
			BHI.I(MBZ.I(50360), key);
			lock (this.syncRoot) {
				if (!this.IsActive()) {
					return null;
				}
				// With an item, its id and the key are formatted together, so the same key on two
				// items gives two distinct entries.
				string storageKey = key.ToUpper();
				if (item != null) {
					storageKey = string.Format(MBZ.I(219047), item.Id, key).ToUpper();
				}
				// A missing key logs and returns defaultValue, but an entry whose Value is null
				// returns null.
				if (!this.storage.Value.ContainsKey(storageKey)) {
					CZ.D(MBZ.I(11572), MBZ.I(219070), new object[] { key });
					return defaultValue;
				}
				XOK entry = this.storage.Value[storageKey];
				BinaryFormatter formatter = new BinaryFormatter();
				if (entry.Value == null) {
					return null;
				}
				try {
					using (MemoryStream stored = new MemoryStream(entry.Value)) {
						// The stored bytes pass through protector.O before deserializing. If that
						// fails, the raw stored bytes are deserialized instead. Any remaining
						// failure is logged, and defaultValue is returned.
						if (protector != null) {
							using (MemoryStream unprotected = new MemoryStream()) {
								protector.O(stored, unprotected);
								unprotected.Position = 0;
								try {
									return formatter.Deserialize(unprotected);
								} catch (Exception deserializeException) {
									CZ.D(MBZ.I(219129), new object[] { deserializeException.ToString() });
								}
							}
						}
						try {
							return formatter.Deserialize(stored);
						} catch {
							throw;
						}
					}
				} catch (Exception exception) {
					CZ.J(exception);
				}
			}
			return defaultValue;
		}
		/// <summary>
		/// Writes an empty table over the stored one, then clears loadFailed and replaces the Lazy
		/// so the next access reloads. Failures are logged only when QGI.TI is set.
		/// </summary>
		public void J() {
			lock (this.syncRoot) {
				if (!this.IsActive()) {
					return;
				}
				try {
					using (DataTable dataTable = NK.G<XOK>(new List<XOK>(), MBZ.I(219228))) {
						QGI.MitaDex.VI(dataTable, MBZ.I(97445), this.storageProtector, this.application);
					}
				} catch {
					if (QGI.TI) {
						CZ.J(MBZ.I(219245), Array.Empty<object>());
					}
				}
				this.loadFailed = false;
				this.storage = new Lazy<Dictionary<string, XOK>>(this.Y);
			}
		}
		public void D() {
			lock (this.syncRoot) {
				if (!this.IsActive()) {
					return;
				}
				// Nothing has changed in memory if the store was never loaded, and a failed load
				// must not be persisted.
				if (!this.storage.IsValueCreated || this.loadFailed) {
					return;
				}
				try {
					// Writes all entries at once; exceptions are logged and not rethrown.
					using (DataTable dataTable = NK.G<XOK>(this.storage.Value.Values.ToList(), MBZ.I(219228))) {
						QGI.MitaDex.VI(dataTable, MBZ.I(97445), this.storageProtector, this.application);
					}
					return;
				} catch (Exception exception) {
					CZ.D(exception);
					if (QGI.TI) {
						CZ.J(MBZ.I(219332), Array.Empty<object>());
					}
					return;
				}
			}
		}
		public void V(string key, object value) {
			this.V(key, value, (DPI)null);
		}
		public void V(string key, object value, DPI item) {
			this.V(key, value, item, (PI)null);
		}
		public void V(string key, object value, DPI item, PI protector) {
			BHI.I(MBZ.I(50360), key);
			lock (this.syncRoot) {
				if (!this.IsActive()) {
					return;
				}
				string storageKey = key.ToUpper();
				if (item != null) {
					storageKey = string.Format(MBZ.I(219047), item.Id, key).ToUpper();
				}
				BinaryFormatter formatter = new BinaryFormatter();
				byte[] data = null;
				using (MemoryStream serialized = new MemoryStream()) {
					// A null value leaves data null, which H later reads back as null. If
					// serialization throws, the entry is still stored with whatever bytes the
					// stream holds.
					if (value != null) {
						try {
							formatter.Serialize(serialized, value);
						} catch (Exception exception) {
							CZ.D(MBZ.I(219409), new object[] { exception.ToString() });
						}
						serialized.Position = 0;
						if (protector != null) {
							using (MemoryStream encrypted = new MemoryStream()) {
								protector.N(serialized, encrypted);
								encrypted.Position = 0;
								data = encrypted.ToArray();
							}
						} else {
							data = serialized.ToArray();
						}
					}
					// Key keeps the caller's casing; StorageKey is what the dictionary and Y index
					// by.
					XOK entry = new XOK {
						Key = key,
						StorageKey = storageKey,
						Value = data
					};
					if (item != null) {
						entry.ApplicationItemId = item.Id;
					}
					this.storage.Value[storageKey] = entry;
					// Persists the whole store on every set, so each call rewrites the full table.
					this.D();
				}
			}
		}
		public Pelvedor.DataModel.ApplicationUser QI() {
			// When no user record is stored, QI returns a record built from the application's
			// ApplicationUser, with the id coming from SK.aek.
			return this.QI(SK.aek((object)this.application.ApplicationUser));
		}
		public Pelvedor.DataModel.ApplicationUser QI(Guid userId) {
			Pelvedor.DataModel.ApplicationUser defaultUser = new Pelvedor.DataModel.ApplicationUser {
				Id = SK.aek((object)userId),
				Token = this.application.ApplicationUser
			};
			return (Pelvedor.DataModel.ApplicationUser)this.H(MBZ.I(219534), defaultUser, null, this.valueProtector);
		}
		/// <summary>
		/// Stores the user, then sets the same flag T reads: true when AuthorizationLevel is above
		/// zero, false otherwise.
		/// </summary>
		public void II(Pelvedor.DataModel.ApplicationUser user) {
			BHI.Q(MBZ.I(38096), (object)user);
			this.V(MBZ.I(219534), user, null, this.valueProtector);
			if (user.AuthorizationLevel > 0) {
				this.V(MBZ.I(219014), true, null, this.valueProtector);
				return;
			}
			this.V(MBZ.I(219014), false, null, this.valueProtector);
		}
	}
}
