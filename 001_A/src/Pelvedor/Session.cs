namespace Pelvedor {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DataModel;

	/// <summary>
	///   The Session class keeps global values for a user session
	/// </summary>
	sealed partial class Session {

		/// <summary>
		/// Process-wide session, created lazily and replaceable through Current.
		/// </summary>
		static Session currentContext;

		static object contextLock = new object ();

		object                      syncRoot;
		object                      syncApplications;
		Dictionary<string, object>  sessionObjects;

		/// <summary>
		///   Gets the session unique id.
		/// </summary>
		/// <value>The session id.</value>
		internal Guid SessionId {
			get;
			private set;
			}

		/// <summary>
		///   Gets the current encryption object for the current user.
		/// </summary>
		/// <value>The CoffeeEncryption object.</value>
		internal CoffeeEncryption Crypto {
			get {
				var user = User;

				// Without a user, every call yields a new random key that is not stored, so data
				// encrypted this way cannot be decrypted by a later call.
				if (user == null)
					return new CoffeeEncryption (Guid.NewGuid().ToString());

				var crypto = Get<CoffeeEncryption>("current_user_crypto", null);

				if (crypto != null)
					return crypto;

				// The key combines the lowercased email, the password and the device id. The
				// result is cached until User is set again.
				crypto = new CoffeeEncryption (string.Format ("{0}__{1}__{2}", user.EmailAddress.ToLowerInvariant(), user.Password, SystemInfo.DeviceID));

				this["current_user_crypto"] = crypto;

				return crypto;
				}
			}

		/// <summary>
		///   Gets or sets the user.
		/// </summary>
		/// <value>The user.</value>
		internal AMUser User {
			get {
				return Get<AMUser>("current_user", null);
				}
			set {
				this["current_user"] = value;
				// Dropping the cached crypto forces the next read of Crypto to derive a key for
				// the new user.
				this["current_user_crypto"] = null;
				}
			}
		internal DesignerManager DesignerManager
		{
			get	{ return Get<DesignerManager>("current_designer_manager", null); }
			set	{ this["current_designer_manager"] = value; }
		}

		internal ApplicationInfo CurrentApplication {
		get { return Get<ApplicationInfo>("dream_app", null); }
		set { this["dream_app"] = value; }
		}
		/// <summary>
		///   Gets or sets the designer crypto.
		/// </summary>
		/// <value>The designer crypto.</value>
		internal CoffeeEncryption DesignerCrypto {
			get {
				if (Contains("current_crypto_designer_info"))
					return (CoffeeEncryption) this ["current_crypto_designer_info"];

				// Hosted apps share one fixed designer key across devices. Otherwise the key is
				// tied to this device.
				var newCrypto = new CoffeeEncryption(AppData.IsHosted ? "DESIGNER_SHARED_CRYPTO_KEY_PLACEHOLDER" : SystemInfo.DeviceID);

				this["current_crypto_designer_info"] = newCrypto;

				return newCrypto;
				}
			set {
				// The setter only logs. The designer crypto, once created, stays for the session's
				// lifetime.
				Log.Info ("Designer crypto cannot be altered");
				}
			}

		/// <summary>
		///   Gets the current crypto.
		/// </summary>
		/// <value>The current crypto.</value>
		internal CoffeeEncryption CurrentCrypto {
			get {
				var crypto = Get<CoffeeEncryption>("current_crypto", null);

				if (crypto == null) {
					// The default key is derived from the service URL, so every session using the
					// same URL gets the same key.
					crypto = new CoffeeEncryption (AppData.MitaDex.ServiceUrl);
					this ["current_crypto"] = crypto;
					}

				return crypto;
				}
			set {
				this ["current_crypto"] = value;
				}
			}

		/// <summary>
		///   Gets or sets the current update arguments.
		/// </summary>
		/// <value>The current update arguments.</value>
		internal UpdateArguments CurrentUpdateArguments {
			get {
				return Get<UpdateArguments>("current_update_arguments", null);
				}
			set {
				this ["current_update_arguments"] = value;
				}
			}
			
		/// <summary>
		/// Store the ShoppingCart in the session lazy one CMSlistContent per product
		/// </summary>
		internal List<CMSListContent> ShoppingCart
		{
			// When missing, a fresh list is returned but not stored. Items added to it are lost
			// unless the list is stored by other means.
			get { return Get<List<CMSListContent>>("ShoppingCart", new List<CMSListContent>()); }
			set { this["ShoppingCart"] = value; }
		}
		
		internal static Session Current {
			get {
				lock(contextLock)
					{
					// Lazy creation happens under the lock, so concurrent first reads get the same
					// instance.
					return currentContext ?? (currentContext = new Session());
					}
				}
			set {
				lock(contextLock)
					{
					currentContext = value;
					// Listeners run while contextLock is held. A handler that sets Current on
					// another thread would block until it returns.
					if(SessionChanged != null) SessionChanged(currentContext, EventArgs.Empty);
					}				
				}
			}

			/// <summary>
			/// LocalController are informed when the session has changed
			/// </summary>
			internal static event EventHandler SessionChanged;

		/// <summary>
		///   Initializes a new instance of the <see cref="Session" /> class.
		/// </summary>
		public Session()
			{
			SessionId = Guid.NewGuid();
			
			Log.Debug("Session: {0}", SessionId);
			
			syncRoot = new object();
			syncApplications = new object();
			sessionObjects = new Dictionary<string, object>();
			}

		/// <summary>
		/// Gets the specified key.
		/// </summary>
		/// <typeparam name="TType">The type of the type.</typeparam>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		internal TType Get<TType>(string key, TType defaultValue = default(TType))
			{
			lock (syncRoot) {
				if (sessionObjects.ContainsKey (key)) {
					// A stored value of another type throws InvalidCastException. A stored null
					// returns null, not defaultValue.
					return (TType) sessionObjects[key];
					}
				}

			return defaultValue;
			}

		/// <summary>
		/// Determines whether the session contains the specified key.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentNullException">key</exception>
		internal bool Contains(string key) {
			Arg.NotNullOrWhiteSpace ("key", key);

			lock (syncRoot) {
				return sessionObjects.ContainsKey(key);
			}
		}

		/// <summary>
		/// Gets or sets the session value with the specified key.
		/// </summary>
		/// <value></value>
		internal object this[string key] {
			get {
				lock (syncRoot) {
					// Missing keys read as null. Setting null keeps the key, so Contains still
					// reports it.
					if (sessionObjects.ContainsKey (key)) {
						return sessionObjects[key];
						}
					}

				return null;
				}
			set {
				lock (syncRoot) {
					sessionObjects[key] = value;
					}
				}
			}

		/// <summary>
		///   Removes all where.
		/// </summary>
		/// <param name="expression">The expression.</param>
		internal void RemoveAllWhere (Func<KeyValuePair<string, object>, bool> expression) {
			Arg.NotNull ("expression", expression);

			lock (syncRoot) {
				// Matches are copied with ToList first, because removing entries while enumerating
				// the dictionary would throw.
				foreach (var objectValue in sessionObjects.Where (expression).ToList()) {
					sessionObjects.Remove (objectValue.Key);
					}
				}
			}
		}
		}
