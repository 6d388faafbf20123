namespace Pelvedor {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using System.IO;
	using Pelvedor.DataModel;
	using System.Net;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Text;
	using System.Xml;
	using System.Xml.Linq;
	using System.Linq;
	using MitaDex;
	using Pelvedor.IoC;
	using Pelvedor.Services;

	/// <summary>
	/// Holds one preformatted Basic authorization header value.
	/// </summary>
	internal struct SPBasicAuth {
		internal string BasicAuth { get; set; }
		}

	[DebuggerDisplay("{ApplicationItem.Caption} [{ApplicationItem.IdDbg}]")]
	internal class ServiceProvider {
		/// <summary>
		/// Filled lazily on first read of DataProviderAuthorizationParameters. Setting it to null
		/// (as line 286 does for sibling Salesforce providers) forces a re-read from the
		/// application item and storage on next access.
		/// </summary>
		private ReadOnlyCollection<WSInputParameter> dataProviderAuthorizationParameters;

		/// <summary>
		///   Gets the id of the application item
		/// </summary>
		/// <value>The id.</value>
		internal Guid Id {
			get { return ApplicationItem.Id; }
		}

		/// <summary>
		///   Gets the application item.
		/// </summary>
		/// <value>The application item.</value>
		internal ApplicationItem ApplicationItem {
			get;
			private set;
		}

		/// <summary>
		/// Gets the PelveDor service url to request information about the service provider.
		/// </summary>
		/// <value>The app machine service url.</value>
		internal string PelveDorServiceUrl {
			get {
				// ServiceProviderUrl is a format string whose {0} receives the application item
				// id.
				return String.Format(AppData.MitaDex.ServiceProviderUrl, ApplicationItem.Id);
				}
			}

		/// <summary>
		/// Gets the data provider authorization parameters.
		/// </summary>
		/// <value>The data provider authorization parameters.</value>
		internal ReadOnlyCollection<WSInputParameter> DataProviderAuthorizationParameters {
			get {
				// Once ReadDataProviderAuthorizationParameters has run, this field is never null,
				// even after a parse failure.
				if (dataProviderAuthorizationParameters == null)
					ReadDataProviderAuthorizationParameters();

				return dataProviderAuthorizationParameters;
				}
			}

		/// <summary>
		/// Gets a value indicating whether this instance is user interaction required.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is user interaction required; otherwise, <c>false</c>.
		/// </value>
		internal bool IsUserInteractionRequired {
			// A required parameter needs user input when Value and DefaultValue are both null, or
			// both are empty after DBString conversion. A non-empty DefaultValue alone is enough
			// to skip interaction.
			get { return DataProviderAuthorizationParameters.Any (parameter => parameter.IsRequired && (parameter.Value == null && parameter.DefaultValue == null || string.IsNullOrEmpty (MitaDex.Global.DBString(parameter.Value)) && string.IsNullOrEmpty (MitaDex.Global.DBString(parameter.DefaultValue)))); }
			}

		/// <summary>
		///   Gets the type of the service provider.
		/// </summary>
		/// <value>The type.</value>
		internal ServiceProviderType Type {
			// A missing or empty "Type" entry falls back to "1" before the enum conversion. Any
			// integer is accepted, including values with no named member.
			get { return (ServiceProviderType) Enum.ToObject (typeof (ServiceProviderType), MitaDex.Global.DBInt(ApplicationItem["Type"].OrWhenNullOrEmpty ("1"))); }
			}

		/// <summary>
		///   Gets the credentials.
		/// </summary>
		/// <value>The credentials.</value>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">The given key was not present in the dictionary.</exception>
		internal WSInputParameter this [string authorizationParameterName] {
			get {
				// Lookup ignores case. Unknown names return null rather than throwing, despite the
				// documented KeyNotFoundException.
				if (IsKnownAuthorizationParameter (authorizationParameterName))
					return DataProviderAuthorizationParameters.FirstOrDefault (parameter => parameter.Name.Equals (authorizationParameterName, StringComparison.OrdinalIgnoreCase));

				return null;
				}
			}

		private ServiceProvider() {
			}

		/// <summary>
		///   Initializes a new instance of the <see cref="ServiceProvider" /> class
		///   using another instance of a ServiceProvider class
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		/// <exception cref="System.ArgumentNullException">serviceProvider</exception>
		protected ServiceProvider (ServiceProvider serviceProvider) : this() {
			// Only the application item is shared with the source instance. Parameters and output
			// parameters are rebuilt by Initialize and the lazy read.
			Arg.NotNull ("serviceProvider", serviceProvider);

			ApplicationItem = serviceProvider.ApplicationItem;

			Initialize();
			}

		/// <summary>
		///   Initializes a new instance of the <see cref="ServiceProvider" /> class.
		/// </summary>
		/// <param name="applicationItem">The application item.</param>
		/// <exception cref="System.ArgumentNullException">applicationItem</exception>
		public ServiceProvider (ApplicationItem applicationItem) : this() {
			Arg.NotNull ("applicationItem", applicationItem);

			ApplicationItem = applicationItem;


			// Initialize must run after ApplicationItem is set, because it reads "OutputParams"
			// from it.
			Initialize();
			}

		/// <summary>
		/// Clears the authorization.
		/// </summary>
		internal void ClearAuthorization() {
			// Providers configured to store credentials keep them. Clearing is skipped entirely,
			// including the "login.pending" flag.
			if (MitaDex.Global.DBBool(ApplicationItem["StoreCredentials"])) {
				return;
				}

			ApplicationItem.CustomProperties.Remove ("login.pending");

			// All is used only to iterate; the lambda returns true so every parameter is visited.
			// Each value is set to null and then persisted through
			// SaveAuthorizationParameterValue.
			DataProviderAuthorizationParameters.All (parameter => {
				SetAuthorizationParameterValue(parameter.Name, null, true);

				return true;
				});
			}

		/// <summary>
		///   Gets the storage key to use for a specific key name.
		/// </summary>
		/// <value>The key.</value>
		private string GetStorageKey (string key) {
			Arg.NotNullOrWhiteSpace ("key", key);

			// Salesforce keys leave out the provider id, so every Salesforce provider reads and
			// writes the same "SFAuth.<key>" entries. For example, key "AccessToken" becomes
			// "SFAuth.accesstoken". Other providers use "<id>.<key>", for example
			// "<guid>.accesstoken".
			if (Type == ServiceProviderType.Salesforce) {
				return string.Format ("SFAuth.{1}", Id, key.ToLowerInvariant ());
				}

			return String.Format ("{0}.{1}", Id, key.ToLowerInvariant ());
			}

		private void Initialize() {
			// "OutputParams" is a semicolon-separated list. For example, "a; b ;c" yields a, b, c.
			// An empty or missing entry leaves OutputParameters null, which IsKnownOutputParameter
			// treats as "no known keys".
			string outputParams = ApplicationItem["OutputParams"];

			if (!string.IsNullOrEmpty (outputParams)) {
				OutputParameters = new ReadOnlyCollection<string> (outputParams.Split (';').Select (param => param.Trim()).ToList());
				}
			}

		/// <summary>
		///   Determines whether [is known authorization parameter] [the specified name].
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>
		///   <c>true</c> if [is known authorization parameter] [the specified name]; otherwise, <c>false</c>.
		/// </returns>
		internal bool IsKnownAuthorizationParameter(string name) {
			return DataProviderAuthorizationParameters.Any (parameter => string.Equals (parameter.Name, name, StringComparison.OrdinalIgnoreCase));
			}

		private static string SettingsKey (string key) {
			// Settings names are lowercased. For example, "Token" becomes "sf-oauth-token".
			return String.Format ("SF-OAuth-{0}", key).ToLower();
			}

		/// <summary>
		///   Loads the authorization paramter value.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <returns></returns>
		protected virtual void LoadAuthorizationParamterValue (ref WSInputParameter paramter) {
			Arg.NotNull ("parameter", paramter);

			// The device setting is tried first, with the parameter's default as fallback. An
			// empty result leaves the current value untouched.
			var newValue = SystemInfo.LoadSetting (SettingsKey (paramter.Name), MitaDex.Global.DBString(paramter.DefaultValue));

			if (!string.IsNullOrEmpty (newValue)) {
				paramter.SetValue (newValue, true);
				}

			// Falls back to the application settings store when nothing better than the default
			// was found. This also covers a device setting that equals the default.
			if (paramter.Value == null || (paramter.DefaultValue != null && paramter.DefaultValue.Equals (paramter.Value))) {
				var service = ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.MitaDex.DreamApp.Id);
				paramter.SetValue(service.LoadValue(GetStorageKey(paramter.Name), paramter.DefaultValue), true);
				}
			}


		/// <summary>
		///   Processes the authorization token.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <exception cref="System.Exception">Object is not a Json object</exception>
		internal void ProcessAuthorizationToken (Dictionary<string, string> parameters) {
			// Only keys that match a public WSAuthorizationToken property by name are copied.
			// Other keys are dropped silently.
			var token = new WSAuthorizationToken();
			foreach (var keyValue in parameters) {
				var property = DataManager.TypeFactory.GetPropertyWithName (typeof (WSAuthorizationToken), BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public, keyValue.Key);

				if (property != null) {
					property.SetValue (token, keyValue.Value, null);
					}
				}

			ProcessAuthorizationToken (token);
			}


		/// <summary>
		///   Processes the authorization token.
		/// </summary>
		/// <param name="token">The token.</param>
		/// <exception cref="System.Exception">Object is not a Json object</exception>
		/// <exception cref="System.ArgumentNullException">token</exception>
		internal void ProcessAuthorizationToken (WSAuthorizationToken token) {
			Arg.NotNull ("token", token);

			// Only properties marked with DataMember take part. With none, the token is ignored.
			var tokenProperties = DataManager.TypeFactory.GetPropertiesDefiningAttribute (typeof(WSAuthorizationToken), BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public, typeof (System.Runtime.Serialization.DataMemberAttribute));

			if (tokenProperties == null || tokenProperties.Count == 0)
				return;

			foreach (var property in tokenProperties) {
				var parameterNames = new List<string>();

				if (IsKnownAuthorizationParameter (property.Name))
					parameterNames.Add (property.Name);

				// A property can map to a parameter by its own name, by its DataMember name, or
				// through any parameter whose ValueTemplate contains "{sp:<property>}", compared
				// case-insensitively.
				if (IsKnownAuthorizationParameter (property.FirstOrDefaultAttribute<DataMemberAttribute>().Name))
					parameterNames.Add (property.FirstOrDefaultAttribute<DataMemberAttribute>().Name);

				if (DataProviderAuthorizationParameters.Any (param => !string.IsNullOrEmpty (param.ValueTemplate) && param.ValueTemplate.ToLower ().Contains (string.Format ("{{sp:{0}}}", property.Name).ToLower ()))) {
					var dependentParameters = DataProviderAuthorizationParameters.Where (param => !string.IsNullOrEmpty (param.ValueTemplate) && param.ValueTemplate.ToLower ().Contains (string.Format ("{{sp:{0}}}", property.Name).ToLower ())).ToList ();

					if (dependentParameters != null)
						parameterNames.AddRange (dependentParameters.Select (param => param.Name));
					}

				if (parameterNames.Count == 0)
					continue;

				// A parameter reached through more than one route is written only once for this
				// property.
				parameterNames = parameterNames.Distinct ().ToList();

				foreach (var parameterName in parameterNames) {
					var currentAuthParameter = DataProviderAuthorizationParameters.FirstOrDefault (authParam => authParam.Name.Equals (parameterName, StringComparison.OrdinalIgnoreCase));

					if (currentAuthParameter == null)
						continue;

					// Templated parameters are rebuilt from the whole token. Plain ones take the
					// property value, but null or empty strings never overwrite an existing value.
					if (!string.IsNullOrEmpty (currentAuthParameter.ValueTemplate)) {
						currentAuthParameter.SetValueUsingTemplate (token);
						}
					else {
						var value = property.GetValue (token, null);

						if (value != null && (!(value is string) || !string.IsNullOrEmpty (MitaDex.Global.DBString(value)))) {
							currentAuthParameter.SetValue (property.GetValue (token, null), true);
							}
						}

					// Each touched parameter is persisted immediately, even when its value did not
					// change.
					SaveAuthorizationParameterValue (currentAuthParameter);
					}
				}

			if (Type == ServiceProviderType.Salesforce) {
				// Salesforce providers share storage keys (see GetStorageKey), so the cached
				// parameters of the other Salesforce providers are dropped. They then reload the
				// values just saved here.
				foreach (var provider in AppData.MitaDex.DreamApp.ServiceProviders.Where (provider => provider.Type == ServiceProviderType.Salesforce && provider.Id != Id).ToList ()) {
					provider.dataProviderAuthorizationParameters = null;
					}
				}
			}

		/// <summary>
		/// Reads the data provider authorization parameters.
		/// </summary>
		private void ReadDataProviderAuthorizationParameters() {
			try {
				string dataProviderAuthorizationParameters = ApplicationItem ["DataProviderAuthorizationParameters"];

				if (string.IsNullOrEmpty(dataProviderAuthorizationParameters))
					return;

				using (var stream = new MemoryStream (Encoding.UTF8.GetBytes (dataProviderAuthorizationParameters))) {
					// XmlResolver is null, so no external resources are fetched while parsing the
					// stored XML.
					using (var xmlReader = new XmlTextReader (stream) { XmlResolver = null }) {
						var document = XDocument.Load (xmlReader);

						if (document != null) {
							// Only direct <param> children of the root element are read. A
							// document without them leaves the field null until the finally block
							// runs.
							var paramNodes = document.Root.Elements (XName.Get ("param"));
							if (paramNodes != null && paramNodes.Count () > 0) {
								this.dataProviderAuthorizationParameters = new ReadOnlyCollection<WSInputParameter> (paramNodes.Select (parameter => WSInputParameter.FromXElement (parameter, null)).ToList ());
								// All drives the loop, so each parameter gets its stored value.
								// Returning true keeps it from stopping early.
								this.dataProviderAuthorizationParameters.All (parameter => {
									LoadAuthorizationParamterValue(ref parameter);
									return true;
									});
								}
							}
						}
					}
				}
			catch (Exception ex) {
				// Parse errors are logged, not thrown. The provider then behaves as if it had no
				// authorization parameters.
				Log.Error (ex);
				}
			finally {
				// If we don't have authorization parameters yet we create an empty collection
				if (dataProviderAuthorizationParameters == null) {
					dataProviderAuthorizationParameters = new ReadOnlyCollection<WSInputParameter> (new List<WSInputParameter>());
					}
				}
			}

		/// <summary>
		/// Reloads the data provider authorization parameters. This also re-reads the values.
		/// </summary>
		internal void ReloadDataProviderAuthorizationParameters () {
			// Re-reading replaces the collection and reloads every value from storage, discarding
			// in-memory changes that were not saved.
			ReadDataProviderAuthorizationParameters();
			}

		/// <summary>
		/// Saves the authorization parameter value.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		protected virtual void SaveAuthorizationParameterValue (WSInputParameter parameter) {
			Arg.NotNull ("parameter", parameter);

			var service = ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.MitaDex.DreamApp.Id);
			// Salesforce values are also mirrored into device settings, where
			// LoadAuthorizationParamterValue looks first.
			service.SaveValue (GetStorageKey (parameter.Name), parameter.Value);

			if (Type == ServiceProviderType.Salesforce) {
				SystemInfo.SaveSetting (SettingsKey (parameter.Name), MitaDex.Global.DBString(parameter.Value));
				}
			}

		/// <summary>
		///   Sets the authorization parameter values.
		/// </summary>
		/// <param name="parameterName">Name of the parameter.</param>
		/// <param name="value">The value.</param>
		/// <param name="direct">if set to <c>true</c> [direct].</param>
		/// <exception cref="System.ArgumentNullException">
		///   parameterName
		///   or
		///   value
		/// </exception>
		/// <exception cref="System.Exception">
		///   There was an error setting the authorization parameter for your service provider.
		/// </exception>
		internal void SetAuthorizationParameterValue (string parameterName, object value, bool directValue = true) {
			// Unknown names only log a warning and return. Nothing is stored for them.
			Arg.NotNullOrWhiteSpace ("parameterName", parameterName);

			var parameter = this [parameterName];

			if (parameter == null) {
				Log.Warning ("Paramter with name '{0}' not found", parameterName);
				return;
				}

			parameter.SetValue (value, directValue);

			SaveAuthorizationParameterValue (parameter);
			}

		/// <summary>
		/// Gets the authorization header.
		/// </summary>
		/// <param name="webservice">The web service.</param>
		/// <returns>A http:// webheader object containing all header parameters.</returns>
		internal virtual WebHeaderCollection GetWebHeaderCollection (AMWebservice webservice) {
			Arg.NotNull ("webservice", webservice);

			// Only header-type parameters go into the header. A null Value falls back to
			// DefaultValue.
			var headerParameters = DataProviderAuthorizationParameters.Where (parameter => parameter.ParameterType == WSParamterType.Header);

			if (headerParameters != null && headerParameters.Count () > 0) {
				var header = new WebHeaderCollection ();

				foreach (var parameter in headerParameters) {
					header.Add (parameter.Name, MitaDex.Global.DBString(parameter.Value ?? parameter.DefaultValue));
					}

				return header;
				}

			// Null, not an empty collection, when the provider defines no header parameters.
			// Callers must check for it.
			return null;
			}

		/// <summary>
		///   Gets the output parameters.
		/// </summary>
		/// <value>The output parameters.</value>
		internal ReadOnlyCollection<string> OutputParameters {
			get;
			private set;
		}

		/// <summary>
		///   Determines whether [is known output parameter] [the specified key].
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>
		///   <c>true</c> if [is known output parameter] [the specified key]; otherwise, <c>false</c>.
		/// </returns>
		internal bool IsKnownOutputParameter (string key) {
			Arg.NotNullOrWhiteSpace ("key", key);

			// Comparison ignores case. A null list (no "OutputParams") makes every key unknown.
			return OutputParameters != null && OutputParameters.Contains (key, StringComparer.OrdinalIgnoreCase);
			}


		/// <summary>
		///   Processes the output parameter values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <exception cref="System.ArgumentNullException">values</exception>
		internal void ProcessOutputParameterValues (Dictionary<string, string> values) {
			Arg.NotNull ("values", values);

			foreach (var value in values) {
				// Unknown keys are logged and skipped, so a response with extra fields does not
				// fail.
				if (IsKnownOutputParameter (value.Key)) {
					SaveOutputParameter (value.Key, value.Value);
					}
				else {
					Log.Debug ("Unkown output parameter received: '{0}'", value.Key);
					}
				}
			}

		/// <summary>
		///   Saves the output parameter value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="System.ArgumentNullException">key</exception>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">The specified output parameter '{0}' is unknown with this service provider.</exception>
		internal void SaveOutputParameter (string key, string value) {
			Arg.NotNullOrWhiteSpace ("key", key);

			// Only declared output parameters may be written; this mirrors the check in
			// GetOutputParameter.
			if (!IsKnownOutputParameter (key))
				throw new KeyNotFoundException (string.Format ("The specified output parameter '{0}' is unknown with this service provider.", key));

			var service = ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.MitaDex.DreamApp.Id);
			service.SaveValue (GetStorageKey (key), value);
			}

		/// <summary>
		///   Gets the value of a specific output parameter
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentNullException">key</exception>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">The specified output parameter '{0}' is unknown with this service provider.</exception>
		internal string GetOutputParameter (string key, string defaultValue = "") {
			Arg.NotNullOrWhiteSpace ("key", key);

			if (!IsKnownOutputParameter (key))
				throw new KeyNotFoundException (string.Format ("The specified output parameter '{0}' is unknown with this service provider.", key));

			var service = ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.MitaDex.DreamApp.Id);

			// The stored value passes through DBString, so non-string stored values come back as
			// text.
			return MitaDex.Global.DBString (service.LoadValue (GetStorageKey (key), defaultValue));
			}

		/// <summary>
		///   Finds the service provider for application item.
		/// </summary>
		/// <param name="applicationItem">The application item.</param>
		/// <returns></returns>
		internal static ServiceProvider FindServiceProviderForApplicationItem (ApplicationItem applicationItem) {
			Arg.NotNull ("applicationItem", applicationItem);

			// Items without a "ServiceProviderApplicationItemId" entry return null with no
			// warning. An id with no matching provider logs a warning and also returns null.
			Guid? serviceProviderId = MitaDex.Global.DBGuidNull(applicationItem ["ServiceProviderApplicationItemId"]);

			if (serviceProviderId.HasValue) {
				var serviceProvider = AppData.MitaDex.DreamApp.ServiceProviders.FirstOrDefault (provider => provider.Id == serviceProviderId.Value);

				if (serviceProvider == null) {
					Log.Warning ("The specified service provider with id '{0}' could not be found for application item '{1}'", serviceProviderId.Value, applicationItem.Id);

					return null;
					}

				return serviceProvider;
				}

			return null;
			}
		}

	/// <summary>
	/// Refreshes OAuth2 access tokens through the platform service, using the stored refresh token.
	/// </summary>
	class OAuth2ServiceProvider : ServiceProvider {

		// WSData to load the refreshtoken
		static Cache<string, string> tokenCache = new Cache<string, string>(string.Empty, Process, null, System.IO.Path.Combine (CacheObj.Current.BaseDir, "OAuth2"))
			{ Timeout = new TimeSpan(0, 0, 60)}; // one minute time out for refreshing the access.
		/// <summary>
		/// Static, so all OAuth2 providers in the process share one 10-second refresh window.
		/// </summary>
		static DateTime LastRefreshStamp = DateTime.MinValue; // To avoid too many refreshing of the token from concurrent calls

		public string OAuthRefreshToken
		{
			get
			{
				// Stored per application item under the fixed name "RefreshToken", separately from
				// the authorization parameter with the same name that RefreshAccessToken reads.
				return MitaDex.Global.DBString (ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.MitaDex.DreamApp.Id).LoadValue ("RefreshToken", null, ApplicationItem));
				}
			set
			{
				ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.MitaDex.DreamApp.Id).SaveValue ("RefreshToken", value, ApplicationItem);
				}
			}

		/// <summary>
		/// Gets a value indicating whether this instance is login required.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is login required; otherwise, <c>false</c>.
		/// </value>
		internal bool IsLoginRequired {
			// Unlike IsUserInteractionRequired, empty strings count as present here. Only null
			// Value and null DefaultValue on a required parameter means login is required.
			get { return DataProviderAuthorizationParameters.Any (parameter => parameter.IsRequired && parameter.Value == null && parameter.DefaultValue == null); }
			}

		/// <summary>
		///   Initializes a new instance of the <see cref="OAuth2ServiceProvider" /> class
		///   using another instance of a ServiceProvider class
		/// </summary>
		/// <param name="serviceProvider">The Service Provider.</param>
		public OAuth2ServiceProvider (ServiceProvider serviceProvider) : base(serviceProvider) {
			}
		
		internal event EventHandler AccessTokenDidUpdate;
		internal event EventHandler AccessTokenUpdateFailed;

		// downloading the refresh token did happen
		void HandleRefreshTokenUpdated(object sender, CacheRequestCompletedEventArgs<string> e)
		{
			// On a failed download only the failure event fires. The handler stays subscribed in
			// that case, because the early return skips the unsubscribe.
			if(e.Exception != null)
			{
				if (AccessTokenUpdateFailed != null)
					AccessTokenUpdateFailed(this, EventArgs.Empty);
				return;
				}

			// The response is read back from the cache by request, not from the event args.
			var json = tokenCache[e.Request];
			if (!string.IsNullOrEmpty(json))
			{
				WSAuthorizationToken token = null;
				try{
					token = Newtonsoft.Json.JsonConvert.DeserializeObject<WSAuthorizationToken>(json);
					}
				catch(Exception ex)
				{
					Log.Error("Error deserializing OAuth2 Authorization token: {0}", ex.ToString());
					}
				if(token != null)
				{
					// Token values are stored before listeners hear of the update, so handlers see
					// the new access token.
					ProcessAuthorizationToken(token);
					// we got the new values and can trigger the event
					if (AccessTokenDidUpdate != null)
						AccessTokenDidUpdate(this, EventArgs.Empty);
					}
			}
			e.Request.RequestCompleted -= HandleRefreshTokenUpdated;
		}

		/// <summary>
		///   Refreshes the Access Token using the refresh token. The result is processed in the Session handler
		/// </summary>
		/// <param name="serviceProvider">The Service Provider.</param>
		internal virtual void RefreshAccessToken (ServiceProvider serviceProvider) {
			// The value sent comes from the "RefreshToken" authorization parameter, not from
			// OAuthRefreshToken.
			var refreshToken = (this["RefreshToken"] != null) ? MitaDex.Global.DBString(this["RefreshToken"].Value) : string.Empty;
			bool invalidRefresh = string.IsNullOrEmpty(refreshToken);
			// we just have no working refresh token, this would only work on the server
			if(AppData.Environment != AMEnvironment.Server)
			{
				// Outside the server environment a refresh is never attempted. Callers only get
				// the failure event, subject to the 10-second window.
				invalidRefresh = true;
			}
			// we are in the process of refreshing or got a refresh in the last 10 seconds
			DateTime NotBefore = LastRefreshStamp.AddSeconds(10.0f);
			if(!invalidRefresh && NotBefore > DateTime.Now)
				{
					Log.Trace("skipped a second refresh");
					invalidRefresh = true;
				}
			// The stamp moves on every call, including skipped ones. For example, calls at t=0, 5
			// and 12 seconds: t=0 refreshes, t=5 is skipped, and t=12 is still within 10 s of t=5,
			// so it is skipped too.
			LastRefreshStamp = DateTime.Now;
			// The refresh token is not there so we cannot refresh it
			if(invalidRefresh)
				{
					// it my still be a retry after 10 seconds but without a valid refresh token
					if(!(NotBefore > DateTime.Now))
						{
							// The failure event is raised only when no call happened in the
							// previous 10 seconds. A rapid repeat is skipped without any event.
							if (AccessTokenUpdateFailed != null)
								AccessTokenUpdateFailed(this, EventArgs.Empty);
							}
				}
			else
			{
				// The refresh token is appended to the query escaped.
				var url = serviceProvider.PelveDorServiceUrl + "&RefreshToken="+ Uri.EscapeDataString(refreshToken);
				// The URL hash code names the cache entry, so identical refresh URLs share one
				// cached file. The file is encrypted with the provider id.
				var request = new InternalDataRequest (url.GetHashCode().ToString(), url, url.GetHashCode().ToString() + ".dat", string.Empty){SaveEncrypted = true, EncryptionToken = this.Id.ToString()};
				request.RequestCompleted += HandleRefreshTokenUpdated;
				// Subscription happens before the request starts, so a synchronous completion is
				// still handled.
				tokenCache.RequestData(request, true);
				}
			}

		/// <summary>
		/// processes and saves the stream for the refresh token
		/// </summary>
		/// <returns>The process.</returns>
		/// <param name="input">Input.</param>
		/// <param name="request">Request.</param>
		/// <param name="compressed">Compressed.</param>
		internal static string Process(byte[] input, ICacheRequest<string> request, out byte[] compressed)
		{
			// The raw bytes are returned as the "compressed" form, and the decoded text is what
			// callers receive. Encoding.Default depends on the platform.
			compressed = input;

			Arg.NotNull ("input", input);
			return System.Text.Encoding.Default.GetString(input);
		}
	}
	}
