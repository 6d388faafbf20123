/*
 * Sends application commands to a remote usage web service and returns the replies as DataSets.
 * Each public command method builds a named request and its parameters through
 * MitaDexManager.MitaDex.Request, then passes it to GetDataSet. GetDataSet serializes the request,
 * posts the bytes through the single shared webService client and deserializes the reply.
 * SetServiceUri must run first: until then, or after it gets an empty URI, webService is null and
 * every GetDataSet call returns null. Per-request timeouts are written onto the shared client and
 * restored in a finally block, and progress events from the client are relayed to subscribers and
 * turned into local progress text.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Threading;

namespace Pelvedor.Addins
{
    /// <summary>
    /// One client instance serves every command, so all calls share its Timeout, its MaxUpload and
    /// its event subscriptions.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal sealed class LocalService : AddinProxy, ICommandMethodLibrary
    {
        /// <summary>
        /// Null until SetServiceUri gets a non-empty URI, and set back to null by an empty one.
        /// GetDataSet checks it before every request, and the TransferProgress and Progress events
        /// forward straight to it.
        /// </summary>
        protected Pelvedor.SollevanUsage.UsageWebService webService;

        /// <summary>
        /// Leaves webService null, so nothing can be sent until SetServiceUri is called.
        /// </summary>
        public LocalService()
        {
        }

	    public void SetServiceUri(string serviceUri)
	    {
            // A null or empty URI also drops any earlier client, so later requests return null
            // from GetDataSet instead of going to an old address.
            if (String.IsNullOrEmpty(serviceUri))
            {
                LogService.LogFatal("Could not setup the service, because the Application was not configured correctly.");
                webService = null;
                return;
            }

            // Each call builds a fresh client, so handlers added through TransferProgress or
            // Progress on an earlier client are not carried over and must be added again.
            webService = new Pelvedor.SollevanUsage.UsageWebService();
            webService.Uri = serviceUri;
            try
            {
                // A URI that cannot be parsed throws here. The catch below only logs a warning, so
                // the client is kept with that URI and still gets the progress handler.
                var uri = new Uri(webService.Uri);
                var sp = System.Net.ServicePointManager.FindServicePoint(uri);
                if (sp != null)
                {
                    // Turning off Expect100Continue on the service point makes POSTs to this host
                    // send their body at once, instead of first waiting for a 100 Continue reply.
                    if (sp.Expect100Continue)
                    {
                        LogService.LogDebug("Service Point was configured with 'Expect100Continue'. Set to 'false'. (URI = {0})", webService.Uri);
                        sp.Expect100Continue = false;
                    }
                }
            }
            catch 
            {
                LogService.LogWarn("Could not configure the Service Point (ENG-020-016).");
            }
            

            // connect the event handler for progress events.
            webService.ProgressReport += new TransferProgressDelegate(webService_ProgressReport);
	    }

        #region CommandMethods

        /// <summary>
        /// Unlike the other commands, this one passes applicationId into Request itself. It reports
        /// success from the request's GotError flag rather than from whether a DataSet came back.
        /// </summary>
        public bool LogApstraUsage(Guid applicationId, DataSet data)
	    {
	        var request = MitaDexManager.MitaDex.Request("LogApstraUsage", applicationId)
	            .SetParameter(data, "data");

            var response = GetDataSet(request);
	        return !request.GotError;
	    }
        
		public void AddLogMessages(Guid applicationId, DataSet data)
		{
		    var request = MitaDexManager.MitaDex.Request("AddLogMessages")
		        .SetParameter(data, "data");

		    var response = GetDataSet(request);
		}
        

		public void AddErrors(Guid applicationId, DataSet data)
		{
		    var request = MitaDexManager.MitaDex.Request("AddErrors")
		        .SetParameter(data, "data");

		    var response = GetDataSet(request);
		}

	    /// <summary>
	    /// Goes through GetDataSetOrLongTimeOut, whose only effect in GetDataSet is to accept an
	    /// empty Guid as the application id. A missing id still stops the request.
	    /// </summary>
	    public void AddLocation(decimal latitude, decimal longitude)
	    {
	        var request = MitaDexManager.MitaDex.Request("AddLocation")
	            .SetParameter("latitude", latitude)
	            .SetParameter("longitude", longitude);

            var response = GetDataSetOrLongTimeOut(request);
	    }

        /// <summary>
        /// Takes the id from MitaDexManager.MitaDex.Application and returns before building a
        /// request when that is null or ApplicationInfo.Empty. This way GetDataSet is never handed
        /// a request from here without an id.
        /// </summary>
        public void AddDeviceLocation(double latitude, double longitude)
        {
            if ((MitaDexManager.MitaDex.Application == null) || 
                (MitaDexManager.MitaDex.Application == ApplicationInfo.Empty))
            {
                LogService.LogDebug("Could not Update Device Location, because the Application was not configured correctly.");
                return;
            }

            var response = GetDataSet(
                MitaDexManager.MitaDex.Request("AddDeviceLocation")
                    .SetParameter("applicationId", MitaDexManager.MitaDex.Application.Id)
                    .SetParameter("latitude", latitude)
                    .SetParameter("longitude", longitude)
            );
        }

        public DataSet GetApplication()
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetApplication"));
            return response;
        }

        public DataSet GetAlert()
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetAlert"));
            return response;
        }

        public DataSet GetSollevanAlert(Guid alertId)
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetSollevanAlert")
                .SetParameter("alertId", alertId));

            return response;
        }

	    public DataSet GetAlertMessage(Guid alertId)
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetAlertMessage")
                .SetParameter("alertId", alertId));

            return response;
        }

	    [UserCommandMethod]
	    public DataSet NotificationGetCategories()
	    {
            var request = MitaDexManager.MitaDex.Request("GetCategories");
	        var response = GetDataSet(request);
	        return response;
	    }

        /// <summary>
        /// All three GetImage overloads send the same command name and differ only in their
        /// parameters: none, an unnamed table, or a modified stamp.
        /// </summary>
        public DataSet GetImage()
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetImage"));
            return response;
        }

        public DataSet GetImage(DataTable dataTable)
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetImage").SetParameter(dataTable));
            return response;
        }

		public DataSet GetImage(ulong Modified)
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetImage")
                .SetParameter("modified", Modified));

            return response;
        }

        public DataSet GetSollevanImage(Guid imageId, Guid applicationItemId, Guid applicationUserId, DataTable subsetItems)
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetSollevanImage")
                .SetParameter("applicationItemId", applicationItemId)
                .SetParameter("imageId", imageId)
                .SetParameter("applicationUserId", applicationUserId)
                .SetParameter(subsetItems));

            return response;
        }

        /// <summary>
        /// Like AddLocation, this uses GetDataSetOrLongTimeOut, so an empty Guid application id is
        /// let through.
        /// </summary>
        public DataSet RegisterDevice()
        {
            var response = GetDataSetOrLongTimeOut(MitaDexManager.MitaDex.Request("RegisterDevice"));
            return response;
        }

        /// <summary>
        /// A null phone number or birthday is sent as an empty string. Email and name are passed on
        /// exactly as given.
        /// </summary>
        public DataSet UserRegister(Guid applicationId, string email, string name, string phonenumber, string birthday)
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("UserRegister")
                .SetParameter("applicationId", applicationId)
                .SetParameter("email", email)
                .SetParameter("name", name)
                .SetParameter("phonenumber", phonenumber ?? string.Empty)
                .SetParameter("birthday", birthday ?? string.Empty));

            return response;
        }

        /// <summary>
        /// Adds password and login to the shorter overload's parameters; a null login is also sent
        /// as an empty string.
        /// </summary>
        public DataSet UserRegister(Guid applicationId, string email, string password, string name, string phonenumber, string birthday, string login)
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("UserRegister")
                .SetParameter("applicationId", applicationId)
                .SetParameter("email", email)
                .SetParameter("password", password)
                .SetParameter("name", name)
                .SetParameter("phonenumber", phonenumber ?? string.Empty)
                .SetParameter("birthday", birthday ?? string.Empty)
                .SetParameter("login", login ?? string.Empty));

            return response;
        }

        /// <summary>
        /// Arguments are checked through Guard before the request is built; the email check is
        /// reported under the name login.
        /// </summary>
        public DataSet UserLogin(Guid applicationId, string email, string password)
        {
            Guard.AssertParameterNotEmpty("applicationId", applicationId);
            Guard.AssertParameterStringEmpty("login", email);
            Guard.AssertParameterStringEmpty("password", password);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("UserLogin")
                .SetParameter("applicationId", applicationId)
                .SetParameter("email", email)
                .SetParameter("password", password));

            return response;
        }

        public DataSet UserLogout(Guid applicationId)
        {
            Guard.AssertParameterNotEmpty("applicationId", applicationId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("UserLogout")
                .SetParameter("applicationId", applicationId));

            return response;
        }

        public DataSet ChangePassword(Guid applicationId, string email, string oldPassword, string newPassword)
        {
            Guard.AssertParameterNotEmpty("applicationId", applicationId);
            Guard.AssertParameterStringEmpty("login", email);
            Guard.AssertParameterStringEmpty("oldPassword", oldPassword);
            Guard.AssertParameterStringEmpty("newPassword", newPassword);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("ChangePassword")
                .SetParameter("applicationId", applicationId)
                .SetParameter("email", email)
                .SetParameter("oldPassword", oldPassword)
                .SetParameter("newPassword", newPassword));

            return response;
        }

        public DataSet ResetPassword(Guid applicationId, string email)
        {
            Guard.AssertParameterNotEmpty("applicationId", applicationId);
            Guard.AssertParameterStringEmpty("login", email);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("ResetPassword")
                .SetParameter("applicationId", applicationId)
                .SetParameter("email", email));

            return response;
        }

        public DataSet ConnectUser(Guid applicationId, string userId, Guid providerId)
        {
            Guard.AssertParameterNotEmpty("applicationId", applicationId);
            Guard.AssertParameterNotEmpty("userId", userId);
            Guard.AssertParameterNotEmpty("providerId", providerId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("ConnectUser")
                .SetParameter("applicationId", applicationId)
                .SetParameter("userId", userId)
                .SetParameter("providerId", providerId));

            return response;
        }

        /// <summary>
        /// The guard reports the id under the name targetUserId, and casting to object selects the
        /// object-taking overload. The token is sent without any check.
        /// </summary>
        public DataSet RegisterToken(string token, Guid userId)
        {
            Guard.AssertParameterNotEmpty("targetUserId", (object)userId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("RegisterToken")
                .SetParameter("token", token)
                .SetParameter("userId", userId));

            return response;
        }

        /// <summary>
        /// Only applicationId and token are checked; a null login or password is sent as an empty
        /// string.
        /// </summary>
        public DataSet UserLoginWithToken(Guid applicationId, string token, string login, string password)
        {
            Guard.AssertParameterNotEmpty("applicationId", applicationId);
            Guard.AssertParameterNotEmpty("token", token);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("UserLoginWithToken")
                .SetParameter("applicationId", applicationId)
                .SetParameter("token", token)
                .SetParameter("login", login ?? string.Empty)
                .SetParameter("password", password ?? string.Empty));

            return response;
        }

        [UserCommandMethod]
        public DataSet GetRegisteredUsers(Guid applicationId)
        {
            Guard.AssertParameterNotEmpty("applicationId", (object)applicationId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetRegisteredUsers")
                .SetParameter("applicationId", applicationId));

            return response;
        }

        [UserCommandMethod]
        public DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel)
        {
            Guard.AssertParameterNotEmpty("targetApplicationUserId", (object)targetApplicationUserId);
            Guard.AssertParameterIntGreaterThan("authorizationLevel", authorizationLevel, -1);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("UpdateAuthorizationLevel")
                .SetParameter("targetApplicationUserId", targetApplicationUserId)
                .SetParameter("authorizationLevel", authorizationLevel));

            return response;
        }

        /// <summary>
        /// Both ids are nullable and are handed to SetParameter as they are, with no guard here.
        /// </summary>
        [UserCommandMethod]
        public DataSet GetUserInfo(Guid? applicationUserId, Guid? applicationUserAccountId)
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetUserInfo")
                .SetParameter("applicationUserId", applicationUserId)
                .SetParameter("applicationUserAccountId", applicationUserAccountId));

            return response;
        }

        [UserCommandMethod]
        public DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId)
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetUserAccountInfo")
                .SetParameter("applicationId", applicationId)
                .SetParameter("applicationUserId", applicationUserId));

            return response;
        }

        [UserCommandMethod]
        public DataSet UpdateUserInfo(Guid applicationId, Guid applicationUserId, Guid applicationUserAccountId, string name, string email, string agegroup, string phonenumber)
        {
            var response = GetDataSet(MitaDexManager.MitaDex.Request("UpdateUserInfo")
                .SetParameter("applicationId", applicationId)
                .SetParameter("applicationUserId", applicationUserId)
                .SetParameter("applicationUserAccountId", applicationUserAccountId)
                .SetParameter("name", name)
                .SetParameter("email", email)
                .SetParameter("agegroup", agegroup)
                .SetParameter("phonenumber", phonenumber));

            return response;
        }

        [UserCommandMethod]
        public DataSet UpdateAccount(Guid customerApplicationUserId, int value)
        {
            // The value is sent as given, with no range check in this method.
            Guard.AssertParameterNotEmpty("customerApplicationUserId", (object)customerApplicationUserId);
            var response = GetDataSet(MitaDexManager.MitaDex.Request("UpdateAccount")
                .SetParameter("customerApplicationUserId", customerApplicationUserId)
                .SetParameter("value", value));

            return response;
        }

        /// <summary>
        /// Only applicationItemId is checked. validFrom and validUntill may be null, and imageId is
        /// sent without a check.
        /// </summary>
        [UserCommandMethod]
        public DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campaignType, string campaignTypeValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount)
        {
            Guard.AssertParameterNotEmpty("applicationItemId", applicationItemId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("CreateCampaign")
                .SetParameter("applicationItemId", applicationItemId)
                .SetParameter("name", name)
                .SetParameter("imageId", imageId)
                .SetParameter("campaignType", campaignType)
                .SetParameter("campaignTypeValue", campaignTypeValue)
                .SetParameter("condition", condition)
                .SetParameter("validFrom", validFrom)
                .SetParameter("validUntill", validUntill)
                .SetParameter("usageType", usageType)
                .SetParameter("usageCount", usageCount));

            return response;
        }

        [UserCommandMethod]
        public DataSet GetCampaigns(Guid applicationItemId, ulong modified)
        {
            Guard.AssertParameterNotEmpty("applicationItemId", applicationItemId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetCampaigns")
                .SetParameter("applicationItemId", applicationItemId)
                .SetParameter("modified", modified));

            return response;
        }
        
        [UserCommandMethod]
        public DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId)
	    {
            Guard.AssertParameterNotEmpty("loyaltyCardApplicationItemId", loyaltyCardApplicationItemId); 
            Guard.AssertParameterNotEmpty("campaignId", campaignId); 
            Guard.AssertParameterNotEmpty("customerApplicationUserId", customerApplicationUserId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("RedeemCampaign")
                .SetParameter("loyaltyCardApplicationItemId", loyaltyCardApplicationItemId)
                .SetParameter("campaignId", campaignId)
                .SetParameter("customerApplicationUserId", customerApplicationUserId));

            return response;
	    }

        [UserCommandMethod]
        public DataSet GetAccountHistory(Guid customerApplicationUserId)
	    {
            Guard.AssertParameterNotEmpty("customerApplicationUserId", customerApplicationUserId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetAccountHistory")
                .SetParameter("customerApplicationUserId", customerApplicationUserId));

            return response;
	    }

        /// <summary>
        /// Only the email is checked here. An empty Guid applicationId is still stopped later by
        /// GetDataSet's own id test.
        /// </summary>
        public DataSet SetPass(Guid applicationId, string email, int pincode)
        {
            Guard.AssertParameterStringEmpty("email", email);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("SetPass")
                .SetParameter("applicationId", applicationId)
                .SetParameter("email", email)
                .SetParameter("pincode", pincode));

            return response;
        }

        /// <summary>
        /// Both SendPushMessage overloads use the same command name. This one sends no
        /// targetApplicationUserId; the next overload adds it.
        /// </summary>
        [UserCommandMethod]
        public DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate)
        {
            Guard.AssertParameterNotEmpty("applicationId", applicationId);
            Guard.AssertParameterStringEmpty("message", message);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("SendPushMessage")
                .SetParameter("applicationId", applicationId)
                .SetParameter("message", message)
                .SetParameter("sendDate", sendDate));

            return response;
        }

        [UserCommandMethod]
        public DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate)
        {
            Guard.AssertParameterNotEmpty("applicationId", applicationId);
            Guard.AssertParameterNotEmpty("targetApplicationUserId", targetApplicationUserId);
            Guard.AssertParameterStringEmpty("message", message);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("SendPushMessage")
                .SetParameter("applicationId", applicationId)
                .SetParameter("targetApplicationUserId", targetApplicationUserId)
                .SetParameter("message", message)
                .SetParameter("sendDate", sendDate));

            return response;
        }

        [UserCommandMethod]
        public DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified)
        {
            Guard.AssertParameterNotEmpty("applicationId", applicationId);
            Guard.AssertParameterNotEmpty("applicationUserId", applicationUserId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetPushMessages")
                .SetParameter("applicationId", applicationId)
                .SetParameter("applicationUserId", applicationUserId)
                .SetParameter("modified", modified));
            
            return response;
        }

        [UserCommandMethod]
        public DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId)
	    {
            Guard.AssertParameterNotEmpty("applicationId",applicationId);
            Guard.AssertParameterNotEmpty("pushMessageId", pushMessageId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("DeletePushMessage")
                .SetParameter("applicationId", applicationId)
                .SetParameter("pushMessageId", pushMessageId));

            return response;
	    }

        public DataSet GetMessage(Guid applicationId)
        {
            Guard.AssertParameterNotEmpty("applicationId", applicationId);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetMessage")
                .SetParameter("applicationId", applicationId));

            return response;
        }

        /// <summary>
        /// applicationItemId may be null and is passed on as a nullable value.
        /// </summary>
        [UserCommandMethod]
        public DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified)
        {
            Guard.AssertParameterNotEmpty("applicationId",applicationId);
            Guard.AssertParameterNotEmpty("userIdentifier",userIdentifier);

            var response = GetDataSet(MitaDexManager.MitaDex.Request("GetChats")
                .SetParameter("applicationId", applicationId)
                .SetParameter("applicationItemId", applicationItemId)
                .SetParameter("userIdentifier", userIdentifier)
                .SetParameter("modified", modified));

            return response;
        }

        [UserCommandMethod]
        public DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified,int page,int count)
        {
            Guard.AssertParameterNotEmpty("applicationId",applicationId);
            Guard.AssertParameterNotEmpty("userIdentifier",userIdentifier);
            // targetUserIdentifier is checked and sent under the name chatId. The same mapping is
            // used in SendChatMessage.
            Guard.AssertParameterNotEmpty("chatId",targetUserIdentifier);

            var v = MitaDexManager.MitaDex.Request("GetChatMessages")
                .SetParameter("applicationId", applicationId)
                .SetParameter("applicationItemId", applicationItemId)
                .SetParameter("userIdentifier", userIdentifier)
                .SetParameter("chatId", targetUserIdentifier)
                .SetParameter("modified", modified)
                .SetParameter("page", page)
                .SetParameter("count", count);

            // GetDataSet applies this to the shared client as 30000 ms for this call only, and its
            // finally block restores the earlier value.
            v.Timeout = TimeSpan.FromSeconds(30);
            var response = GetDataSet(v);

            return response;
        }

        [UserCommandMethod]
        public DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message)
        {
            Guard.AssertParameterNotEmpty("applicationId",applicationId);
            Guard.AssertParameterNotEmpty("fromUserIdentifier",fromUserIdentifier);
            Guard.AssertParameterNotEmpty("chatId",targetUserIdentifier);
            Guard.AssertParameterNotEmpty("message",message);
            
            var v = MitaDexManager.MitaDex.Request("SendChatMessage")
                .SetParameter("applicationId", applicationId)
                .SetParameter("applicationItemId", applicationItemId)
                .SetParameter("userIdentifier", fromUserIdentifier)
                .SetParameter("chatId", targetUserIdentifier)
                .SetParameter("message", message);

            // 20 seconds becomes 20000 ms on the shared client and is put back after the call.
            v.Timeout = TimeSpan.FromSeconds(20);
            var response = GetDataSet(v);

            return response;
        }

        #endregion

        #region Public Interface Members

        /// <summary>
        /// gets the Exposure of the contained Commands
        /// </summary>
        public ExposureLevel LevelOfExposure { get { return ExposureLevel.Public; } }

        /// <summary>
        /// gets the name of the library
        /// </summary>
        public string Name { get { return "Pelvedor.Services.Library"; } }

        /// <summary>
        /// Nothing to set up here; the client is configured only through SetServiceUri.
        /// </summary>
        public void Initialize()
        {
        }

        #endregion

        #region Internals

        /// <summary>
        /// Maps a transfer report onto an overall figure: 10 as a base, 30 more once succeeded is
        /// true, plus 30 times the share of bytes moved. For example, 500 of 1000 bytes not yet
        /// succeeded gives percentDetail 50 and total 10 + 15 = 25. With succeeded true and 1000 of
        /// 1000 bytes, the result is 100 and 70.
        /// </summary>
        public void webService_ProgressReport(int bytesTransfered, int totalBytes, int percentLocal, bool succeeded)
        {
            int total = 10;
            int percentDetail = 0;
            if (succeeded)
            {
                total = total + 30;
            }
            // When totalBytes is zero or negative, both figures keep their start values, which
            // also keeps the divisions from running.
            if (totalBytes > 0)
            {
                percentDetail = (bytesTransfered * 100) / totalBytes;
                total = total + ((30 * bytesTransfered) / totalBytes);
            }
            // What percentage to we have accumulated?
            if (percentDetail > 0)
            {
                // Reached only when percentDetail is at least 1. Integer division truncates, so 1
                // of 1000 bytes gives 0 and nothing is reported before the first whole percent.
                webService.ReportLocalProgress(total, String.Format("{0}% (total {1})", percentDetail, Utils.FormatBytes(totalBytes)));
            }
        }

        /// <summary>
        /// Subscribe to this event for progress reporting.
        /// </summary>
        public event TransferProgressDelegate TransferProgress
        {
            // Subscribing needs the client that SetServiceUri creates, and the handler is attached
            // to the current client only.
            add
            {
                webService.ProgressReport += value;
            }
            remove
            {
                webService.ProgressReport -= value;
            }
        }

        /// <summary>
        /// Subscribe to this event for progress reporting.
        /// </summary>
        public event ProgressCallback Progress 
        { 
            // Forwards in the same way as TransferProgress, but to the client's
            // ProgressReportLocal event.
            add 
            {
                webService.ProgressReportLocal += value;
            }
            remove
            {
                webService.ProgressReportLocal -= value;
            }
        }

        /// <summary>
        /// The normal path for commands: an empty Guid application id stops the request.
        /// </summary>
        internal DataSet GetDataSet(ApstraWebServiceRequest dataSource)
        {
            return GetDataSet(dataSource, false);
        }

        /// <summary>
        /// Passes true as longTimeout, which in GetDataSet only lets an empty Guid application id
        /// through. The timeout used still comes from the request's own Timeout.
        /// </summary>
        internal DataSet GetDataSetOrLongTimeOut(ApstraWebServiceRequest dataSource)
	    {
	        return GetDataSet(dataSource, true);
	    }

	    /// <summary>
	    /// Runs one request from end to end: it checks the client and the application id, applies
	    /// any per-request timeout, serializes the request into memory, posts the bytes through
	    /// GetContentUpdate and deserializes the reply. It returns null when there is no client or
	    /// no id, after a transfer exception passed to TroubleShootingError, or for a reply under 5
	    /// bytes.
	    /// </summary>
	    private DataSet GetDataSet(ApstraWebServiceRequest dataSource, bool longTimeout = false)
        {
            if (webService == null)
            {
                LogService.LogError("Could not execute datasource request, because the application was not configured correctly.");
                return null;
            }

            // Saved before the try so the finally block can put the shared client's timeout back,
            // including after the early returns.
            int orgin = webService.Timeout;
            try
            {
                // Read back from the request's own data, so the value must have been set on the
                // request as applicationId before this call.
                Guid? applicationId = dataSource.Data.GetValue("applicationId").ToNullableGuid();
                // With longTimeout false, both a missing id and Guid.Empty are rejected; with
                // true, only a missing id is.
                if (!applicationId.HasValue || (!longTimeout && applicationId == Guid.Empty))
                {
                    LogService.LogError("Could not execute datasource request '{0}': Application ID not set", dataSource.Name);
                    return null;
                }

                // TimeSpan.Zero means no custom timeout. Otherwise, for example, 30 seconds
                // becomes 30000 ms on the shared client.
                if (dataSource.Timeout != TimeSpan.Zero)
                {
                    webService.Timeout = (int)dataSource.Timeout.TotalMilliseconds;
                    LogService.LogDebug("Timeout customised to {0} (before: {1})",
                                        webService.Timeout, orgin);
                }

                using (var trace = new RequestTrace(dataSource.Name, false))
                {
                    using (var fs = new MemoryStream())
                    {
                        // The whole request is serialized into memory first, so its length is
                        // known and set as MaxUpload before sending.
                        dataSource.SerializeRequest(fs);
                        fs.Position = 0;

                        webService.MaxUpload = (int)fs.Length;
                        byte[] buffer = null;
                        try
                        {
                            // Every catch below leaves buffer null, so after the handlers the
                            // method falls through to the null return for short replies.
                            buffer = webService.GetContentUpdate(fs.ToArray());
                        }
                        catch (WebException wex)
                        {
                            HttpWebResponse response = wex.Response as HttpWebResponse;

                            // One exception can log several warnings: an HTTP 503 reply arrives
                            // with status ProtocolError, so both the server and the protocol
                            // messages are written.
                            if ((response != null) && ((int)response.StatusCode >= 500))
                            {
                                LogService.LogWarn("Server Services not available");
                            }

                            if (wex.Status == WebExceptionStatus.ProtocolError)
                            {
                                LogService.LogWarn("Client request failed with a protocol error.");
                            }

                            if (wex.Status == WebExceptionStatus.Timeout)
                            {
                                LogService.LogWarn("Client request was timed out");
                            }
                            dataSource.TroubleShootingError(wex);
                        }
                        catch (System.Net.Http.HttpRequestException httpEx)
                        {
                            // This exception is first turned into another form by
                            // NetworkErrorParser; the other branches pass their exception on
                            // unchanged.
                            dataSource.TroubleShootingError(NetworkErrorParser.ParseHttpRequestException(httpEx));
                        }
                        catch (ThreadAbortException)
                        {
                        }
                        catch (System.Net.Sockets.SocketException socketEx)
                        {
                            dataSource.TroubleShootingError(socketEx);
                        }
                        catch (Exception ex)
                        {
                            // This general catch comes last so the specific handlers above take
                            // precedence. Only here is the exception itself written to the log.
                            LogService.LogWarn(ex);
                            dataSource.TroubleShootingError(ex);
                        }

                        // A reply shorter than 5 bytes is treated like a failed transfer and gives
                        // null.
                        if ((buffer == null) || (buffer.Length < 5))
                        {
                            return null;
                        }

                        using (MemoryStream stream = new MemoryStream(buffer))
                        {
                            // Returning here disposes both streams and the RequestTrace on the way
                            // out, and the finally block still restores the timeout.
                            return dataSource.DeserializeResponse(stream);
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // service.Timeout is resetted in finally block
            }
            finally
            {
                //set back, because of single webservice object.
                if (webService.Timeout != orgin)
                {
                    // Runs on every exit from the try, including the early null returns.
                    LogService.LogDebug(" Timeout resetted to {0}", orgin);
                    webService.Timeout = orgin;
                }
            }
            // Only the outer ThreadAbortException catch leads here; every other path returns or
            // throws earlier.
            return null;
        }

        #endregion
    }
}
