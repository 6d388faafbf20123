/*
 * Fetches an authorization token for the configured account through a cache shared by all
 * instances, then applies it to the logger. RefreshToken builds and submits a request with
 * CategoryInfo_Completed attached. That handler decodes the cached JSON, calls SetAuthorization
 * and raises AccountIdCompletionHandler. The static last-fetch time gives every instance one
 * shared 10-second repeat guard.
 */
using System;
using System.IO;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.ManagedLite;

namespace Pelvedor
{
	internal class AccessTokenLogger : CMSLogger
	{
		private static CacheManagedAsyncLogic<string, string> CacheItem;
		private static DateTime fetchDateTime;

		public AccessTokenLogger(CMSLogger l)
			: base(l)
		{ }

		static AccessTokenLogger()
		{
			// Cached responses are kept under tokencache in the storage base directory, with a
			// 60-second timeout.
			CacheItem = new CacheManagedAsyncLogic<string, string>(string.Empty, new ResourceConverter<string, string>(Converter), null, Path.Combine(AMStorage.Current.BaseDir, "tokencache")) { Timeout = new TimeSpan(0, 0, 60) };
			fetchDateTime = DateTime.MinValue;
		}

		public string AccountId
		{
			get
			{
				var config = AMConfig.Current.GetModule<AppModuleConfig>(Application.MitaDex.App.Id);
				return ValueConverter.AsString(config.GetValue(ACCOUNT_ID, null, this.ApplicationItem));
			}
			set
			{
				var config = AMConfig.Current.GetModule<AppModuleConfig>(Application.MitaDex.App.Id);
				config.SetValue(ACCOUNT_ID, value, this.ApplicationItem);
			}
		}

		internal bool HasAccountId
		{
			get
			{
				return Parameters.Any(IsRequired);
			}
		}
		internal event EventHandler AccountIdCompletionHandler;
		internal event EventHandler CompletedHandler;

		private void CategoryInfo_Completed(object sender, ResourceEventArgs<string> e)
		{
			if (e.Exception != null)
			{
				if (CompletedHandler != null)
					CompletedHandler(this, EventArgs.Empty);
				return;
			}
			var json = CacheItem[e.Request];
			if (!string.IsNullOrEmpty(json))
			{
				WSAuthorizationToken authToken = null;
				try
				{
					authToken = Newtonsoft.Json.JsonConvert.DeserializeObject<WSAuthorizationToken>(json);
				}
				catch (Exception ex)
				{
					// A JSON parse failure is logged as a warning and leaves authToken null, so no
					// authorization is applied.
					var entry = DiagLog.LogWarningFormat("Failed to retrieve App Access token, {0}", new object[] { ex.ToString() });
				}
				if (authToken != null)
				{
					SetAuthorization(authToken);
					if (this.AccountIdCompletionHandler != null)
						this.AccountIdCompletionHandler(this, EventArgs.Empty);
				}
			}
			e.Request.Completed -= CategoryInfo_Completed;
		}

		internal virtual void RefreshToken(CMSLogger l)
		{
			var parameter = this[ACCOUNT_ID];
			string value = parameter == null ? string.Empty : ValueConverter.AsString(this[ACCOUNT_ID].Value);
			bool skipFetch = string.IsNullOrEmpty(value);

			if (Application.Environment != AMEnvironment.Production)
				skipFetch = true;

			// Fetching is skipped for an empty account value, outside production, or within 10
			// seconds of the previous call. The time is stamped on every call, and a skip raises
			// CompletedHandler only when the previous call was 10 or more seconds ago. For
			// example, with calls at 0 s and 5 s, the second sees a limit of 10 s and skips
			// silently.
			var repeatLimit = fetchDateTime.AddSeconds(10);
			if (!skipFetch && repeatLimit > DateTime.Now)
			{
				var entry = DiagLog.LogErrorFormat("*\n*\n*\n* MobApp: Repeated calling AccessToke SVC \n*\n*\n*", new object[0]);
				skipFetch = true;
			}
			fetchDateTime = DateTime.Now;

			if (skipFetch)
			{
				if (!(repeatLimit > DateTime.Now))
				{
					if (CompletedHandler != null)
						CompletedHandler(this, EventArgs.Empty);
				}
				return;
			}
			var appKey = l.SelectionKey;
			var requestId = appKey + "/" + value;
			var key = requestId.GetHashCode();
			// The key is the hash code of SelectionKey, a slash and the account value. The entry
			// is saved encrypted, using this logger's Id as the token.
			var request = new CacheManagedAsyncItem(key.ToString(), requestId, key + REQUST_POST, "") { SaveEncrypted = true };
			request.EncryptionToken = this.Id.ToString();
			request.Completed += CategoryInfo_Completed;
			var text = CacheItem.Get(request, true);
		}
		internal static string Converter(byte[] responseBuffer, ResourceLogic<string> L, out byte[] buffer)
		{
			buffer = responseBuffer;
			GlobalConfig.Log("DEBUG_COPY_CMSFILE", responseBuffer);
			return System.Text.Encoding.Default.GetString(responseBuffer);
		}
		private static bool IsRequired(WSInputParameter parameter)
		{
			return (parameter.IsRequired && parameter.Value == null && parameter.DefaultValue == null);
		}
	}
}
