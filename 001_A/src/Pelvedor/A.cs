/*
 * Keeps the input and output parameters of one web-service provider and persists their values in
 * preference stores, and runs a token-based authentication request against that provider. Input
 * parameters are parsed lazily from an XML string on the application item, then filled from a
 * UI-level preference, or else from the application preference store under a provider-scoped key.
 * SetRequestAuthentification maps a deserialized authorization token onto those parameters and
 * writes each one back through SetParameter. WSAuthentificationProvider uses a shared static
 * result set to send the request, decodes the JSON reply into a token, applies it, and raises
 * Result or Error.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;

using Pelvedor;
using Pelvedor.DataModel;

using Org.Json;
using Newtonsoft.Json;
using System.Xml;
using System.Xml.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Holds a single basic-authentication string, exposed through an internal property.
	/// </summary>
	struct WSBasicAuthentication
	{
		string _basicAuth;

		internal string BasicAuth { get { return _basicAuth; } set { _basicAuth = value; } }
	}

	[System.Diagnostics.DebuggerDisplay("{ApplicationItem.Caption} [{ApplicationItem.IdDbg}]")]
	class WSServiceProviderParameterCollections
	{
		/// <summary>
		/// Null until first read through RequestParameters, and reset to null to force a reload on
		/// the next read.
		/// </summary>
		ReadOnlyCollection<WSInputParameter> _requestParameters;
		IPelvedorApplication _applicationItem;
		/// <summary>
		/// Stays null when the application item has no parameter list, so HasOutputParameter then
		/// answers false for any name.
		/// </summary>
		ReadOnlyCollection<string> _outputParameters;

		WSServiceProviderParameterCollections()
		{

		}

		/// <summary>
		/// Only the application item is copied from value; request parameters are not shared but
		/// rebuilt lazily from the same item.
		/// </summary>
		protected WSServiceProviderParameterCollections(WSServiceProviderParameterCollections value) : this()
		{
			Check.NotNull("value == null", value);
			this.ApplicationItem = value.ApplicationItem;
			InitializeOutputParameters();
		}

		public WSServiceProviderParameterCollections(IPelvedorApplication value) : this()
		{
			Check.NotNull("value == null", value);
			this.ApplicationItem = value;
			InitializeOutputParameters();
		}

		internal Guid WSServiceProviderId
		{
			get { return (ApplicationItem.Id); }
		}

		internal IPelvedorApplication ApplicationItem
		{
			get { return (_applicationItem); }
			private set { _applicationItem = value; }
		}

		// --------

		internal string SourceId
		{
			get
			{
				// The provider id is formatted into the service URL template;
				// InitiateAuthentification appends "/users/{token}" to this.
				return (string.Format(App.MitaDex.ServiceProviderUrl, ApplicationItem.Id));
			}
		}

		internal ReadOnlyCollection<WSInputParameter> RequestParameters
		{
			get
			{
				// Lazy load: once InitializeRequestParameters has run, the field is non-null
				// (empty at worst), so later reads do not parse again.
				if ((_requestParameters) == null)
				{
					InitializeRequestParameters();
				}

				return (_requestParameters);
			}
		}

		internal bool ContainsMissingRequiredParameter
		{
			get
			{
				// A required parameter counts as missing when value and default are both null, or
				// both convert to empty strings. ShouldAuthenticate uses only the null test.
				return (RequestParameters.Any(t => t.IsRequired && ((t.Value == null && t.DefaultValue == null) || (string.IsNullOrEmpty(Convert.ToString(t.Value)) && string.IsNullOrEmpty(Convert.ToString(t.DefaultValue))))));
			}
		}

		internal ServiceProviderType WSConnectionType
		{
			get
			{
				// The stored setting is replaced by SV.DefaultWSConnectionType when empty, read as
				// an integer and cast to the enum.
				return ((ServiceProviderType) Enum.ToObject(typeof(ServiceProviderType), Convert.ToInt32(StringHelper.IfNullOrEmpty(ApplicationItem[SV.WSConnectionType], SV.DefaultWSConnectionType))));
			}
		}

		// --------

		/// <summary>
		/// The parameter name is accessible from the indexer accessor, it can be lowercase or uppercase, it does not matter. 
		/// The operation is case insensitive.
		/// </summary>
		/// <returns>The ws input parameter option.</returns>
		/// <param name="index">Index.</param>
		internal WSInputParameter this[string index]
		{
			get
			{
				// Unknown names give null rather than an exception; callers such as SetValue and
				// InitiateAuthentification check for it.
				if (HasRequestParameter(index))
				{
					// Case insensitive comparison
					return (RequestParameters.FirstOrDefault(t => t.Name.Equals(index, StringComparison.OrdinalIgnoreCase)));
				}

				return (null);
			}
		}

		internal void CreateMissingParameters()
		{
			if (Convert.IsNullOrEmpty(ApplicationItem[SV.WSRequestParameters]))
			{
				// No parameter list provided by the Web Sevice
				return;
			}

			RequestParameters.All(t => { CreateMissingParameter(ref t); return true; });
		}

		string GetServiceProviderParameterName(string parameterName)
		{
			// The name is lowercased, so "UserId" and "userid" map to the same stored key; the
			// format, chosen by connection type, also carries the provider id.
			Check.NotNullOrEmpty("string.IsNullOrEmpty(name) == true", parameterName);

			if (WSConnectionType == ServiceProviderType.Salesforce)
			{
				return (string.Format(SV.SalesForcePreferencesParametersFormat, WSServiceProviderId, parameterName.ToLowerInvariant()));
			}

			return (string.Format(SV.HTTPAPIPreferencesParametersFormat, WSServiceProviderId, parameterName.ToLowerInvariant()));
		}

		void InitializeOutputParameters()
		{
			string parameterList = ApplicationItem[SV.ParamList];

			if (!(string.IsNullOrEmpty(parameterList)))
			{
				// Entries are split on ';' and trimmed, so "Token; UserId" gives ["Token",
				// "UserId"]; a trailing ';' leaves an empty entry.
				OutputParameters = new ReadOnlyCollection<string>(parameterList.Split(';').Select(t => t.Trim()).ToList());
			}
		}

		internal bool HasRequestParameter(string parameterName)
		{
			return (RequestParameters.Any(t => string.Equals(t.Name, parameterName, StringComparison.OrdinalIgnoreCase)));
		}

		static string GetUIParameterName(string value)
		{
			// Gives the UI preference key, e.g. "UserId" becomes "app-userid"; SetParameter writes
			// this key for Salesforce providers.
			return (string.Format("App-{0}", value)).ToLower();
		}

		protected virtual void CreateMissingParameter(ref WSInputParameter value)
		{
			Check.NotNull("value == null", value);

			// The parameter's default is passed as the fallback, so a non-empty result may be that
			// default.
			string valueFromApplication = Pelvedor.PersistentStore.Preferences.ValueFor(GetUIParameterName(value.Name), Convert.ToString(value.DefaultValue));

			// Is a preferences value available for the parameter name
			if (!string.IsNullOrEmpty(valueFromApplication))
			{
				value.SetValue(valueFromApplication, true);
			}

			// still no value ? then set it to its context object default
			if ((value.Value == null) || (value.DefaultValue != null && value.DefaultValue.Equals(value.Value)))
			{
				IPreferenceStore configuration = PreferenceStores.Current.Get<IPreferenceStore>(App.MitaDex.Application.Id);

				value.SetValue(configuration.ValueFor(GetServiceProviderParameterName(value.Name), value.DefaultValue), true);
			}
		}

		internal void SetRequestAuthentification(Dictionary<string, string> value)
		{
			WSAuthorizationToken auth = new WSAuthorizationToken();

			foreach (KeyValuePair<string, string> entry in value)
			{
				// Dictionary keys are matched to token properties by name; keys with no matching
				// property are skipped, and values are assigned as strings.
				PropertyInfo pi = ReflectionManager.Instance.PropertiesForType(typeof(WSAuthorizationToken), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, entry.Key);

				if (pi != null)
				{
					pi.SetValue(auth, entry.Value, null);
				}
			}

			SetRequestAuthentification(auth);
		}

		internal void SetRequestAuthentification(WSAuthorizationToken value)
		{
			Check.NotNull("value == null", value);

			// Only properties marked with DataMemberAttribute take part; with none, the method
			// returns without touching any parameter.
			var propertiesCollection = ReflectionManager.Instance.PropertiesForType(typeof(WSAuthorizationToken), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, typeof(DataMemberAttribute));

			if (propertiesCollection == null || propertiesCollection.Count == 0)
			{
				return;
			}

			foreach (PropertyInfo item in propertiesCollection)
			{
				List<string> parameterNameList = new List<string>();

				if (HasRequestParameter(item.Name))
				{
					parameterNameList.Add(item.Name);
				}

				// The DataMember name is the JSON key, e.g. "access_token", which may differ from
				// the property name.
				if (HasRequestParameter(item.GetPropertyInfoAttribute<DataMemberAttribute>().Name))
				{
					parameterNameList.Add(item.GetPropertyInfoAttribute<DataMemberAttribute>().Name);
				}

				// Also collects parameters whose ValueTemplate contains "{PropertyName}", compared
				// lowercase; e.g. template "Bearer {AccessToken}" matches property AccessToken.
				if (RequestParameters.Any(t => !(String.IsNullOrEmpty(t.ValueTemplate) == true) && t.ValueTemplate.ToLower().Contains(string.Format("{{{0}}}", item.Name).ToLower())) == true)
				{				
					List<WSInputParameter> parameterCollection = RequestParameters.Where(t => !(String.IsNullOrEmpty(t.ValueTemplate) == true) && t.ValueTemplate.ToLower().Contains(string.Format("{{{0}}}", item.Name).ToLower())).ToList();

					if (parameterCollection != null)
					{
						parameterNameList.AddRange(parameterCollection.Select(t => t.Name));
					}
				}

				if (parameterNameList.Count != 0)
				{					
					// Distinct is case-sensitive, but the lookup below ignores case, so names
					// differing only in case resolve to the same parameter.
					parameterNameList = parameterNameList.Distinct().ToList();

					foreach (string name in parameterNameList)
					{
						WSInputParameter parameter = RequestParameters.FirstOrDefault(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

						if (parameter != null)
						{
							// Templated parameters receive the whole token so they can fill their
							// template; others take only this property's value.
							if (!(String.IsNullOrEmpty(parameter.ValueTemplate) == true))
							{
								parameter.SetValue(value);
							}
							else
							{
								object propertyValue = item.GetValue(value, null);

								if (propertyValue != null)
								{
									// Empty strings are skipped so they do not overwrite a value
									// already present; non-string values are set even when they
									// are defaults.
									if ((propertyValue is string == true && string.IsNullOrEmpty(Convert.ToString(propertyValue)) == false) || (propertyValue is string == false))
									{
										parameter.SetValue(item.GetValue(value, null), true);
									}
								}
							}

							SetParameter(parameter);
						}
					}
				}
			}

			// Other Salesforce providers drop their cached parameters so their next
			// RequestParameters read reloads them from the stores just written.
			if (WSConnectionType == ServiceProviderType.Salesforce)
			{
				foreach (var item in App.MitaDex.Application.ServiceProviders.Where(predPelvedor => (predPelvedor.WSConnectionType == ServiceProviderType.Salesforce && predPelvedor != this)).ToList())
				{
					// Invalidate all Salesforce configuration
					item._requestParameters = null;
				}
			}
		}

		void InitializeRequestParameters()
		{
			try
			{
				string parameterList = (string) ApplicationItem[SV.WSParameters];

				if (string.IsNullOrEmpty(parameterList) == true)
				{
					return;
				}

				using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(parameterList)))
				{
					using (XmlTextReader reader = new XmlTextReader(stream))
					{
						// DTDs are ignored and no resolver is set, so the parameter XML cannot
						// pull in external entities.
						reader.DtdProcessing = DtdProcessing.Ignore;
						reader.XmlResolver = null;

						XDocument xDocument = XDocument.Load(reader);

						if (xDocument != null)
						{
							// Only direct children of the root named SV.ParameterElement become
							// parameters.
							IEnumerable<XElement> xElementCollection = xDocument.Root.Elements(XName.Get(SV.ParameterElement));

							if (xElementCollection != null && xElementCollection.Count() > 0)
							{
								// The field is assigned before the fill below, so the
								// RequestParameters read on the next line returns it instead of
								// re-entering this method.
								_requestParameters = new ReadOnlyCollection<WSInputParameter>((xElementCollection.Select(t => WSInputParameter.FromElement(t, null))).ToList());

								RequestParameters.All(t => { CreateMissingParameter(ref t); return true; });
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Parse errors are logged, not thrown; the finally block still leaves a usable
				// collection.
				DE.LogException(ex);
			}
			finally
			{
				if (_requestParameters == null)
				{
					// An empty collection rather than null marks the list as loaded. When this
					// runs through ResetRequestParameters and nothing is parsed, the earlier
					// collection stays in place.
					_requestParameters = new List<WSInputParameter>(0).AsReadOnly();
				}
			}
		} 

		internal void ResetRequestParameters()
		{
			InitializeRequestParameters();
		}

		protected virtual void SetParameter(WSInputParameter value)
		{
			Check.NotNull("value == null", value);

			// Stored in the application's store under the provider-scoped key, which
			// CreateMissingParameter and GetOutputParameter read back.
			IPreferenceStore configuration = PreferenceStores.Current.Get<IPreferenceStore>(App.MitaDex.Application.Id);

			configuration.SetValue(GetServiceProviderParameterName(value.Name), value.Value);

			if (WSConnectionType == ServiceProviderType.Salesforce)
			{
				// Salesforce values are also mirrored under the UI key, which
				// CreateMissingParameter checks first.
				Pelvedor.PersistentStore.Preferences.SetValue(GetUIParameterName(value.Name), Convert.ToString(value.Value));
			}
		}

		internal void SetValue(string name, object value, bool syncPreferences = true)
		{
			Check.NotNullOrEmpty("string.IsNullOrEmpty(name) == true", name);

			WSInputParameter parameter = this[name];

			// An unknown name is traced and ignored; nothing is persisted.
			if (parameter == null)
			{
				DE.TraceFormat("Parameter \"{0}\" not found");
				return;
			}
				
			parameter.SetValue(value, syncPreferences);
			SetParameter(parameter);
		}

		internal virtual WebHeaderCollection GetRequestParameterCollection(IIOPreferenceFeeder value)
		{
			Check.NotNull("value == null", value);

			// Only HTTPHeader parameters become headers, each using its value or, if null, its
			// default.
			var itemList = RequestParameters.Where(t => t.ParameterType == ParameterType.HTTPHeader);

			if (itemList != null)
			{
				if (itemList.Count() > 0)
				{
					WebHeaderCollection headerCollection = new WebHeaderCollection();

					foreach (WSInputParameter item in itemList)
					{
						headerCollection.Add(item.Name, Convert.ToString(item.Value ?? item.DefaultValue));
					}

					return (headerCollection);
				}
			}

			// Null, not an empty collection, when the provider has no header parameters.
			return (null);
		}

		internal bool HasOutputParameter(string name)
		{
			Check.NotNullOrEmpty("string.IsNullOrEmpty(name) == true", name);

			return (OutputParameters != null && OutputParameters.Contains(name, StringComparer.OrdinalIgnoreCase));
		}

		internal void SetOutputParameters(Dictionary<string, string> value)
		{
			Check.NotNull("value == null", value);

			// Undeclared output keys are logged and dropped, so the KeyNotFoundException in
			// SetOutputParameter is not reached from here.
			foreach (KeyValuePair<string, string> item in value)
			{
				if (HasOutputParameter(item.Key))
				{
					this.SetOutputParameter(item.Key, item.Value);
				}
				else
				{
					DE.InfoFormat("SetOutputParameters > Parameter \"{0}\" XML de sortie non supporté...", item.Key);
				}
			}
		}

		internal void SetOutputParameter(string name, string/*may be null*/ value)
		{
			Check.NotNullOrEmpty("string.IsNullOrEmpty(name) == true", name);

			if (!HasOutputParameter(name))
			{
				throw (new KeyNotFoundException(string.Format("Output parameter \"{0}\" not found", name)));
			}

			IPreferenceStore configuration = PreferenceStores.Current.Get<IPreferenceStore>(App.MitaDex.Application.Id);

			configuration.SetValue(this.GetServiceProviderParameterName(name), value);
		}

		internal string GetOutputParameter(string name, string defaultValue = "")
		{
			Check.NotNullOrEmpty("string.IsNullOrEmpty(name) == true", name);

			if (!HasOutputParameter(name))
			{
				throw (new KeyNotFoundException(string.Format("Output parameter \"{0}\" not found", name)));
			}

			return (Convert.ToString(PreferenceStores.Current.Get<IPreferenceStore>(App.MitaDex.Application.Id).ValueFor(this.GetServiceProviderParameterName(name), defaultValue)));
		}

		internal ReadOnlyCollection<string> OutputParameters
		{
			get { return (_outputParameters); }
			private set { _outputParameters = value; }
		}

		internal static WSServiceProviderParameterCollections FromConfigurationEntry(IPelvedorApplication configurationEntry)
		{
			Check.NotNull("value == null", configurationEntry);

			// The entry carries the id of its provider; the matching shared instance from the
			// application's provider list is returned, not a new one.
			Guid? webservice_id = Convert.ToGuid(configurationEntry[SV.WSServiceId]);

			if (webservice_id.HasValue)
			{
				WSServiceProviderParameterCollections webService = App.MitaDex.Application.ServiceProviders.FirstOrDefault(t => t.WSServiceProviderId == webservice_id.Value);

				if (webService == null)
				{
					DE.TraceFormat("WSServiceProviderParameterCollections::FromConfigurationEntry > No webService with id {0} was found for the configurationEntry {1}", webservice_id.Value, configurationEntry.Id);

					return (null);
				}

				return (webService);
			}

			return (null);
		}
	}

	class WSAuthentificationProvider : WSServiceProviderParameterCollections
	{
		/// <summary>
		/// Shared by every authentication provider: results are decoded with DumbBroker, no encoder
		/// is set, responses are cached in the authentication folder, and requests time out after
		/// 60 seconds.
		/// </summary>
		static WSResultSet<string, string> WSResultSetInstance = new WSResultSet<string, string>(string.Empty, new WSResultDecoder<string, string>(DumbBroker), (WSResultEncoder<string, string>) null, Path.Combine(AppEnvironment.Current.BaseDir, SV.AuthentificationCacheFolder)) { Timeout = new TimeSpan(0, 0, 60) };

		/// <summary>
		/// Static, so the 10-second throttle in InitiateAuthentification applies across all
		/// provider instances.
		/// </summary>
		static DateTime BurstTimer = DateTime.MinValue;

		const int BurstCollectionPeriodBetwennTokenAskSeconds = 10;

		public WSAuthentificationProvider(WSServiceProviderParameterCollections value) : base(value)
		{
		}

		public string AuthorizationToken
		{
			get
			{
				// The token is stored under SV.ServiceToken, scoped to this provider's application
				// item.
				return (Convert.ToString(PreferenceStores.Current.Get<IPreferenceStore>(App.MitaDex.Application.Id).ValueFor(SV.ServiceToken, null, ApplicationItem)));
			}
			set
			{
				PreferenceStores.Current.Get<IPreferenceStore>(App.MitaDex.Application.Id).SetValue(SV.ServiceToken, value, ApplicationItem);
			}
		}

		internal bool ShouldAuthenticate
		{
			get
			{
				return (RequestParameters.Any(t => t.IsRequired && t.Value == null && t.DefaultValue == null));
			}
		}

		internal event EventHandler Result;

		internal event EventHandler Error;

		void OnServiceProviderResponse(object sender, WSResultEventArgs<string> e)
		{
			// A transport failure raises Error and returns before the response is read.
			if (e.Exception != null)
			{
				EventHandler handler = this.Error;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}

				return;
			}

			// The response body is taken from the shared result set, keyed by the request that
			// completed.
			string responseContent = WSResultSetInstance[e.Request];

			if (!string.IsNullOrEmpty(responseContent))
			{
				WSAuthorizationToken result = null;
				try
				{
					result = JsonConvert.DeserializeObject<WSAuthorizationToken>(responseContent);
				}
				catch (Exception ex)
				{
					// This is a normal response if it's an HTTP-API and the response has been recorded once
					DE.LogException("WSAuthentificationProvider::OnServiceProviderResponse > JsonException=\"{0}\"", ex.ToString());
				}

				// An empty body or a failed parse raises neither Result nor Error.
				if (result != null)
				{
					this.SetRequestAuthentification(result);

					// Notify the clients that authentification has succeeded
					EventHandler handler = this.Result;
					if (handler != null)
					{
						handler(this, EventArgs.Empty);
					}
				}
			}

			e.Request.Result -= this.OnServiceProviderResponse;
		}

		internal virtual void InitiateAuthentification(WSServiceProviderParameterCollections value)
		{
			string token = (this[SV.ServiceToken] != null ? Convert.ToString(this[SV.ServiceToken].Value) : string.Empty);

			bool condition = string.IsNullOrEmpty(token);
			// In any mock mode the request is never sent.
			if (App.MockMode != MockMode.None)
			{
				condition = true;
			}

			DateTime burstBarrier = BurstTimer.AddSeconds(BurstCollectionPeriodBetwennTokenAskSeconds);

			// With a token present, a call within 10 seconds of the previous one is refused. E.g.
			// last call at 12:00:00, this one at 12:00:04: the barrier is 12:00:10, later than
			// now.
			if (condition == false && burstBarrier > DateTime.Now)
			{
				DE.WarningFormat("WSAuthentificationProvider::InitiateAuthentification > Too many request in a short time. Please wait 10 seconds");
				condition = true;
			}

			// Updated on every call, refused ones included, so calls every few seconds keep
			// pushing the window forward.
			BurstTimer = DateTime.Now;

			if (condition == true)
			{
				// Error is raised only outside the burst window; inside it, the call returns
				// silently even when the token is empty.
				if (burstBarrier <= DateTime.Now)
				{
					// Notify the clients that authentification has failed
					EventHandler handler = this.Error;
					if (handler != null)
					{
						handler(this, EventArgs.Empty);
					}
				}

				return;
			}

			// Authentification is required
			string requestUri = value.SourceId + "/users/" + token;

			// The request name and cache file name come from the URI's hash code, so the same URI
			// maps to the same cache entry.
			WSNamedRequest namedRequest = new WSNamedRequest(requestUri.GetHashCode().ToString(), requestUri, requestUri.GetHashCode().ToString() + SV.WSRequestCacheExtension, "")
			{
				// Save the result token only
				SaveEncrypted = true,
				EncryptionToken = (WSServiceProviderId.ToString()),
			};

			namedRequest.Result += this.OnServiceProviderResponse;

			WSResultSetInstance.WSRequestInsert(namedRequest, true);
		}

		internal static string DumbBroker(byte[] value, WSRequest<string> request, out byte[] decrypted)
		{
			// The raw bytes are passed on unchanged as the decrypted output.
			decrypted = value;

			Check.NotNull("value == null", value);

			// This is done with the result of an authentication process. The answer must be understandable by an human when the cache is inspected.. so do not crypt it!
			return (System.Text.Encoding.Default.GetString(value));
		}
	}
}
