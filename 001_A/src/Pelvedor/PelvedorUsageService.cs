using System;
using System.Diagnostics;
using System.IO;
using System.Json;
using System.Reflection;
using System.Threading;
using MitaDex;
using System.Data;
using System.Net;
using Pelvedor.SollevanUsage;
using System.Net.Sockets;
using System.ComponentModel;
using System.Net.Http;
using System.Web.Services.Protocols;
using Pelvedor;

namespace Pelvedor
{
    [Foundation.Preserve(AllMembers = true)]
    internal class PelvedorUsageService : IPelvedorUsageService, ICommandMethodLibrary
    {
        protected UsageWebService client;

        #region Public methods

        /// <summary>
        /// Initialize
        /// </summary>
        public void Start(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                // With no URL the service stays offline: client is cleared and every later call
                // returns null.
                Log.Error("The usagewebservice is not defined. Statistics disabled.");
                client = null;
                return;
            }

            // Each Start replaces the client; handlers attached earlier through Transfer or
            // Progress stay on the old instance.
            client = new UsageWebService
            {
                Url = url,
            };

            try
            {
                // Expect100Continue makes the client wait for a 100 response before sending the
                // body; it is turned off for this service's endpoint so each request goes out in
                // one round trip.
                var s = ServicePointManager.FindServicePoint(new Uri(client.Url));
                if (s != null && s.Expect100Continue)
                {
                    Log.Debug("Disabling Expect100Continue for URL: {0}", client.Url);
                    s.Expect100Continue = false;
                }
            }
            catch
            {
                Log.Warning("Failed to check and set the Expect100Continue value");
            }
            
            // Byte-level transfer events from the client are turned into percentage progress
            // notifications by HandleTransferProgress.
            client.Transfer += HandleTransferProgress;
        }

        /// <summary>
        /// Stores analytics attached to the specified DataSet changed on server.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="changes">The changes.</param>
        /// <returns></returns>
        public bool SaveAnalytics(Guid applicationId, DataSet changes)
        {
            var call = AppData.MitaDex.BuildCall("SaveAnalytics", applicationId).
                AddDataTable(changes, "Analytics");
            Call(call);
            // The result is true when the call recorded no error, including when the service is
            // offline and nothing was sent.
            return !call.GotError;
        }

        /// <summary>
        /// Stores the likes attached to the specified DataSet changed on server.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="changes">The changes.</param>
        public void SaveLikes(Guid applicationId, DataSet changes)
        {
            // Unlike SaveAnalytics, applicationId is not sent with this call.
            Call(AppData.MitaDex.BuildCall("SaveLikes")
                .AddDataTable(changes, "Likes"));

        }

        /// <summary>
        /// Stores logs attached to the specified DataSet changed on server.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="changes">The changes.</param>
        public void SaveLogs(Guid applicationId, DataSet changes)
        {
            Call(AppData.MitaDex.BuildCall("SaveLogs")
                .AddDataTable(changes, "Log"));
        }

        /// <summary>
        /// Registers the geo location for the push service, also without a user.
        /// </summary>
        /// <param name="latitude">Location latitude</param>
        /// <param name="longitude">Location longitude</param>
        public void NotificationRegisterGeo(decimal latitude, decimal longitude)
        {
            // Sent through CallWithoutUser, so an empty user token is accepted for geo
            // registration.
            CallWithoutUser(AppData.MitaDex.BuildCall("NotificationRegisterGeo")
                            .AddParameter("latitude", latitude)
                            .AddParameter("longitude", longitude));
        }

        /// <summary>
        /// Updates the location of the user used for push message notification.
        /// </summary>
        /// <param name="latitude">New latitude</param>
        /// <param name="longitude">New longitude</param>
        public void NotificationUpdateGeo(double latitude, double longitude)
        {
            // Without a current application there is no Id to send, so the update is skipped.
            if (AppData.MitaDex.DreamApp == null || AppData.MitaDex.DreamApp == ApplicationInfo.Empty)
            {
                Log.Debug("Cannot update the last known user location for push message because there is no application available");
                return;
            }
            Call(AppData.MitaDex.BuildCall("NotificationUpdateGeo")
                            .AddParameter("applicationId", AppData.MitaDex.DreamApp.Id)
                            .AddParameter("latitude", latitude)
                            .AddParameter("longitude", longitude));
        }

        /// <summary>
        /// Register the user to the push notification service on the usagewebservice.
        /// </summary>
        /// <returns>DataSet containing the connection details.</returns>
        public DataSet NotificationRegister()
        {
            return Call(AppData.MitaDex.BuildCall("NotificationRegister"));
        }

        /// <summary>
        /// This method can only work after NotificationRegister method has been called. This user will
        /// be unregistered to the push notification service on the usagewebservice.
        /// </summary>
        /// <returns>Unregistration result.</returns>
        public DataSet NotificationUnregister()
        {
            return Call(AppData.MitaDex.BuildCall("NotificationUnregister"));
        }

        /// <summary>
        /// This method can only work after NotificationRegister method has been called. This will 
        /// add a category to the list of categories the user subscribed to.
        /// </summary>
        /// <param name="categoryId">Category Id that would be subscribed.</param>
        /// <returns>DataSet of the subscribed category data.</returns>
        public DataSet NotificationSubscribeCategory(Guid categoryId)
        {
            return Call(AppData.MitaDex.BuildCall("NotificationSubscribeCategory")
                            .AddParameter("categoryId", categoryId));
        }

        /// <summary>
        /// This method can only work after NotificationRegister method has been called. This will 
        /// remove a category from the list of categories the user subscribed to.
        /// </summary>
        /// <param name="categoryId">Category Id to unsubscribe.</param>
        /// <returns>DataSet of unscribed category data.</returns>
        public DataSet NotificationUnsubscribeCategory(Guid categoryId)
        {
            return Call(AppData.MitaDex.BuildCall("NotificationUnsubscribeCategory")
                            .AddParameter("categoryId", categoryId));
        }

        /// <summary>
        /// This method can only work after NotificationRegister method has been called. This will 
        /// get the list of categories that user can subscribe to.
        /// </summary>
        /// <returns>DataSet of the categories list.</returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet NotificationGetCategories()
        {
            return Call(AppData.MitaDex.BuildCall("NotificationGetCategories"));
        }

        /// <summary>
        /// This method can only work after NotificationRegister method has been called. This will 
        /// get the list of categories that user subscribed.
        /// </summary>
        /// <returns>DataSet of the subscribed categories list.</returns>
        public DataSet NotificationGetSubscriptions()
        {
            return Call(AppData.MitaDex.BuildCall("NotificationGetSubscriptions"));
        }

        /// <summary>
        /// Mark the messages as read to the push notification service on the usagewebservice.
        /// </summary>
        /// <param name="messages">Messages that would be read. A table consists of Id and Ticket columns, 
        /// should be get from calling of NotificationGetMessages.</param>
        /// <returns>DataSet read result.</returns>
        public DataSet NotificationReadMessages(DataTable messages)
        {
            return Call(AppData.MitaDex.BuildCall("NotificationReadMessages")
							.AddDataTable(messages));
        }

        /// <summary>
        /// Get all the notification messages after a certain time stamp, results will contain all delivered messages if parameter is 0.
        /// </summary>
        /// <param name="ticket">The timestamp.</param>
        /// <returns>All messages.</returns>
        public DataSet NotificationGetMessages(ulong ticket)
        {
            return Call(AppData.MitaDex.BuildCall("NotificationGetMessages")
                            .AddParameter("modified", ticket));
        }

        /// <summary>
        /// Submit survey result to the related widget storage.
        /// </summary>
        /// <param name="widgetId">Widget Id that would be used as the result proxy.</param>
        /// <param name="applicationItemId">Application Item Id that keeps the input.</param>
        /// <param name="surveyId">The Survey Id.</param>
        /// <param name="input">Provide a table that stores the survey result and answer (<see cref="AppData.ItemDataTable"/>).</param>
        /// <returns>Survey saving result.</returns>
        public DataSet SaveItemData(Guid widgetId, Guid applicationItemId, Guid surveyId, DataTable input)
        {
            return Call(AppData.MitaDex.BuildCall("SaveItemData")
                            .AddParameter("applicationItemId", applicationItemId)
                            .AddParameter("widgetId", widgetId)
                            .AddParameter("votingQuestionListId", surveyId)
                            .AddDataTable(input));
        }

        public DataSet RegisterDevice()
        {
            // Device registration may run before any user exists, so it goes through
            // CallWithoutUser.
            return CallWithoutUser(AppData.MitaDex.BuildCall("RegisterDevice"));
        }

        /// <summary>
        /// Register an user through MitaDex.Pelvedor. After registration, an email will be sent to the address specified containing an
        /// upgrade code that an administrator can use to upgrade the user.
        /// </summary>
        /// <param name="applicationId">The application the user belongs to.</param>
        /// <param name="userEmailAddress">The user's email address.</param>
        /// <param name="userFullName">The users's full name.</param>
        /// <returns>DataSet containing the information for an authenticated user.</returns>
        /// <remarks>This method is depricated, the other registeruser should be used.</remarks>
        public DataSet RegisterUser(Guid applicationId, string userEmailAddress, string userFullName)
        {
            return Call(AppData.MitaDex.BuildCall("RegisterUser")
                .AddParameter("applicationId", applicationId)
                .AddParameter("email", userEmailAddress)
                .AddParameter("name", userFullName)
                .AddParameter("gender", string.Empty)
                .AddParameter("ageGroup", string.Empty));
        }

        /// <summary>
        /// Register an user through MitaDex.Pelvedor. After registration, an email will be sent to the address specified containing an
        /// upgrade code that an administrator can use to upgrade the user.
        /// </summary>
        /// <param name="applicationId">The application the user belongs to.</param>
        /// <param name="userEmailAddress">The user's email address.</param>
        /// <param name="password">Password of the user.</param>
        /// <param name="userPhoneNumber">User's phone number.</param>
        /// <param name="userFullName">The users's full name.</param>
        /// <returns>DataSet containing the information for an authenticated user.</returns>
        public DataSet RegisterUser(Guid applicationId, string userEmailAddress, string password, string userFullName,  string userPhoneNumber)
        {
            return Call(AppData.MitaDex.BuildCall("RegisterUser")
                .AddParameter("applicationId", applicationId)
                .AddParameter("email", userEmailAddress)
                .AddParameter("password", password)
                .AddParameter("name", userFullName)
                .AddParameter("gender", string.Empty)
                .AddParameter("ageGroup", string.Empty)
                .AddParameter("phoneNumber", userPhoneNumber ?? string.Empty));
        }

        /// <summary>
        /// Authenticates a user with a password that was ether selected by the
        /// user or obtained through a call to <see cref="PelvedorUsageService.ResetPassword"/> or similar.
        /// </summary>
        /// <param name="applicationId">The application the user belongs to.</param>
        /// <param name="userEmailAddress">The user email address.</param>
        /// <param name="password">The password.</param>
        /// <returns>DataSet containing the information for an authenticated user.</returns>
        public DataSet Login(Guid applicationId, string userEmailAddress, string password)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrWhiteSpace("userEmailAddress", userEmailAddress);
            Arg.NotNullOrWhiteSpace("password", password);

            return Call(AppData.MitaDex.BuildCall("Login")
                .AddParameter("applicationId", applicationId)
                .AddParameter("email", userEmailAddress)
                .AddParameter("password", password));
        }

        public DataSet LogOff(Guid applicationId)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            return Call(AppData.MitaDex.BuildCall("LogOff")
                .AddParameter("applicationId", applicationId));
        }

        /// <summary>
        /// Change the password for an authenticated user.
        /// </summary>
        /// <param name="applicationId">The application the user belongs to.</param>
        /// <param name="emailAddress">The email address used by the user to access the application.</param>
        /// <param name="oldPassword">The password that is currently being used by the user.</param>
        /// <param name="newPassword">The new password to use.</param>
        /// <returns>DataSet containing data as described by the help information for the web service.</returns>
        public DataSet ChangePassword(Guid applicationId, string emailAddress, string oldPassword, string newPassword)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrWhiteSpace("emailAddress", emailAddress);
            Arg.NotNullOrWhiteSpace("oldPassword", oldPassword);
            Arg.NotNullOrWhiteSpace("newPassword", newPassword);

            return Call(AppData.MitaDex.BuildCall("ChangePassword")
                .AddParameter("applicationId", applicationId)
                .AddParameter("email", emailAddress)
                .AddParameter("oldpassword", oldPassword)
                .AddParameter("newpassword", newPassword));
        }

        /// <summary>
        /// Reset password for a user will send the new password to the user specified by email address.
        /// </summary>
        /// <param name="applicationId">The application the user belongs to.</param>
        /// <param name="emailAddress">The email address to receive new password information in.</param>
        /// <returns>DataSet whose meaning depends on the mailer setting used by the web server, the call should make that clear.</returns>
        public DataSet ResetPassword(Guid applicationId, string emailAddress)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrWhiteSpace("emailAddress", emailAddress);

            return Call(AppData.MitaDex.BuildCall("ResetPassword")
                .AddParameter("applicationId", applicationId)
                .AddParameter("email", emailAddress));
        }

        /// <summary>
        /// Verifies the account.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="verificationCode">The verification code.</param>
        /// <param name="verificationAuthorizationCode">The verification authorization code.</param>
        /// <returns></returns>
        public DataSet VerifyAccount(Guid applicationId, string verificationCode, Guid verificationAuthorizationCode)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrEmpty("verificationCode", verificationCode);
            Arg.NotNullOrEmpty("verificationAuthorizationCode", verificationAuthorizationCode);

            return Call(AppData.MitaDex.BuildCall("VerifyAccount")
                .AddParameter("applicationId", applicationId)
                .AddParameter("verificationCode", verificationCode)
                .AddParameter("verificationAuthorizationCode", verificationAuthorizationCode));
        }

        /// <summary>
        /// Finishes the user registration.
        /// </summary>
        /// <param name="verificationCode">The verification code.</param>
        /// <param name="authorizationToken">The authorization token.</param>
        /// <returns></returns>
        public DataSet FinishRegisterUser(string verificationCode, Guid authorizationToken)
        {
            // The parameter names are crossed: verificationCode goes out as "upgradeCode" and
            // authorizationToken goes out as "verificationCode".
            Arg.NotNull("authorizationToken", authorizationToken);

            return Call(AppData.MitaDex.BuildCall("FinishRegisterUser")
                .AddParameter("upgradeCode", verificationCode)
                .AddParameter("verificationCode", authorizationToken));
        }

        /// <summary>
        /// Upgrades a user to the specified value.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="upgradeCode">The upgrade code.</param>
        /// <param name="emailAddress">The email address (optional).</param>
        /// <param name="fullName">Full name of the user (optional).</param>
        /// <returns></returns>
        public DataSet UpgradeUsingUpgradeCode(Guid applicationId, string upgradeCode, string emailAddress, string fullName)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrEmpty("upgradeCode", upgradeCode);

            return Call(AppData.MitaDex.BuildCall("UpgradeUsingUpgradeCode")
                .AddParameter("applicationId", applicationId)
                .AddParameter("upgradeCode", upgradeCode)
                .AddParameter("emailAddress", emailAddress ?? string.Empty)
                .AddParameter("fullName", fullName ?? string.Empty));
        }

        /// <summary>
        /// Gets registered users for the specified application.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <returns></returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet GetRegisteredUsers(Guid applicationId)
        {
            Arg.NotNull("applicationId", applicationId);

            return Call(AppData.MitaDex.BuildCall("GetRegisteredUsers")
                .AddParameter("applicationId", applicationId));
        }

        /// <summary>
        /// Updates the authorization level of the specified application user (source must have rights to do this, as determined
        /// based on the callers session with the backend).
        /// </summary>
        /// <param name="targetApplicationUserId">The target application user identifier.</param>
        /// <param name="authorizationLevel">The authorization level.</param>
        /// <returns></returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel)
        {
            Arg.NotNull("targetApplicationUserId", targetApplicationUserId);
            // Accepts levels of 0 and up.
            Arg.GreaterThan("authorizationLevel", authorizationLevel, -1);

            return Call(AppData.MitaDex.BuildCall("UpdateAuthorizationLevel")
                .AddParameter("targetApplicationUserId", targetApplicationUserId)
                .AddParameter("authorizationLevel", authorizationLevel));
        }

        /// <summary>
        /// Gets the information for the user identifier by application user Id or account user Id.
        /// Source must have rights to do this, as determined based on the callers session with the backend.
        /// </summary>
        /// <param name="applicationUserId">The application user identifier.</param>
        /// <param name="applicationUserAccountId">The application user account identifier.</param>
        /// <returns></returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet GetUserInfo(Guid? applicationUserId, Guid? applicationUserAccountId)
        {
            return Call(AppData.MitaDex.BuildCall("GetUserInfo")
                .AddParameter("applicationUserId", applicationUserId)
                .AddParameter("applicationUserAccountId", applicationUserAccountId));
        }

        /// <summary>
        /// Gets the account information for the user.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="applicationUserId">The application user identifier.</param>
        /// <returns></returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId)
        {
            return Call(AppData.MitaDex.BuildCall("GetUserAccountInfo")
                .AddParameter("applicationId", applicationId)
                .AddParameter("applicationUserId", applicationUserId));
        }

        /// <summary>
        /// Updates the user info for the user the current session belongs to and the authorization level allows to edit.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="applicationUserId">The application user identifier.</param>
        /// <param name="applicationUserAccountId">The application user account identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="email">The email.</param>
        /// <param name="phonenumber">The phonenumber.</param>
        /// <returns></returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet UpdateUserInfo(Guid applicationId, Guid applicationUserId, Guid applicationUserAccountId, 
            string name, string email, string phonenumber)
        {
            return Call(AppData.MitaDex.BuildCall("UpdateUserInfo")
                .AddParameter("applicationId", applicationId)
                .AddParameter("applicationUserId", applicationUserId)
                .AddParameter("applicationUserAccountId", applicationUserAccountId)
                .AddParameter("name", name)
                .AddParameter("email", email)
                .AddParameter("agegroup", string.Empty)
                .AddParameter("phonenumber", phonenumber));
        }

        /// <summary>
        /// Updates the account, possibility values are:<para/>
        /// 1 = Active,<para/>
        /// 2 = Blocked<para/>
        /// 3= For Later <para/>
        /// 4 = Super admin<para/>
        /// 5 = Media upload<para/>
        /// </summary>
        /// <param name="customerApplicationUserId">The customer application user identifier.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet UpdateAccount(Guid customerApplicationUserId, int value)
        {
            Arg.NotNull("customerApplicationUserId", customerApplicationUserId);
            
            return Call(AppData.MitaDex.BuildCall("UpdateAccount")
                .AddParameter("customerApplicationUserId", customerApplicationUserId)
                .AddParameter("value", value));
        }

        /// <summary>
        /// Creates a campaign.
        /// </summary>
        /// <param name="applicationItemId">The application item identifier for the loyalty card that applies the created campaign.</param>
        /// <param name="name">The name.</param>
        /// <param name="imageId">The image identifier.</param>
        /// <param name="campaignType">Type of the campaign.</param>
        /// <param name="campaignTypeValue">The campaign type value. What is expected depends on campaign type parameter.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="validFrom">The valid from.</param>
        /// <param name="validUntill">The valid untill.</param>
        /// <param name="usageType"></param>
        /// <param name="usageCount"></param>
        /// <returns>DataSet containing the id of the created campaign member field "Id".</returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campaignType,
            string campaignTypeValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount)
        {
            Arg.NotNullOrEmpty("applicationItemId", applicationItemId);

            return Call(AppData.MitaDex.BuildCall("CreateCampaign")
                .AddParameter("applicationItemId", applicationItemId)
                .AddParameter("name", name)
                .AddParameter("imageId", imageId)
                .AddParameter("campaignType", campaignType)
                .AddParameter("campaignTypeValue", campaignTypeValue)
                .AddParameter("condition", condition)
                .AddParameter("validFrom", validFrom)
                .AddParameter("validUntill", validUntill)
                .AddParameter("usageType", usageType)
                .AddParameter("usageCount", usageCount));
        }

        /// <summary>
        /// Gets the campaigns.
        /// </summary>
        /// <param name="applicationItemId">The application item identifier for the loyalty card that owns the campaign.</param>
        /// <param name="modified">Tick count for when the client has last checked for updates (or 0 for all campaigns).</param>
        /// <returns>DataSet containing campaigns.</returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet GetCampaigns(Guid applicationItemId, ulong modified)
        {
            Arg.NotNullOrEmpty("applicationItemId", applicationItemId);

            return Call(AppData.MitaDex.BuildCall("GetCampaigns")
                .AddParameter("applicationItemId", applicationItemId)
                .AddParameter("modified", modified));
        }

        /// <summary>
        /// Redeems the campaign to the customer that identifies itself (by the client token).
        /// </summary>
        /// <param name="loyaltyCardApplicationItemId">The loyalty card application item identifier that views the campaign and authorizes the redeem (needs not be the same as the campaign item).</param>
        /// <param name="campaignId">The campaign identifier.</param>
        /// <param name="customerApplicationUserId">The customer application user identifier.</param>
        /// <returns>DataSet containing redeem status, error-code for the problem that occured and new balance for customer.</returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId)
        {
            Arg.NotNullOrEmpty("loyaltyCardApplicationItemId", loyaltyCardApplicationItemId);
            Arg.NotNullOrEmpty("campaignId", campaignId);
            Arg.NotNullOrEmpty("customerApplicationUserId", customerApplicationUserId);

            return Call(AppData.MitaDex.BuildCall("RedeemCampaign")
                .AddParameter("loyaltyCardApplicationItemId", loyaltyCardApplicationItemId)
                .AddParameter("campaignId", campaignId)
                .AddParameter("customerApplicationUserId", customerApplicationUserId));
        }

        /// <summary>
        /// Gets the account history for the specified customer.
        /// </summary>
        /// <param name="customerApplicationUserId">The customer application user identifier.</param>
        /// <returns></returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet GetAccountHistory(Guid customerApplicationUserId)
        {
            Arg.NotNullOrEmpty("customerApplicationUserId", customerApplicationUserId);

            return Call(AppData.MitaDex.BuildCall("GetAccountHistory")
                            .AddParameter("customerApplicationUserId", customerApplicationUserId));
        }

        /// <summary>
        /// Registers the application user for external identifier.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="externalId">The external identifier.</param>
        /// <param name="externalServiceId">The external service identifier.</param>
        /// <returns></returns>
        public DataSet RegisterApplicationUserForExternalId(Guid applicationId, string externalId, int externalServiceId)
        {
            Arg.NotNullOrWhiteSpace("externalId", externalId);

            return Call(AppData.MitaDex.BuildCall("RegisterApplicationUserForExternalId")
                .AddParameter("applicationId", applicationId)
                .AddParameter("externalId", externalId)
                .AddParameter("externalTypeId", externalServiceId));
        }
        
        /// <summary>
        /// Sends the push message to the application.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="message">The message.</param>
        /// <param name="sendDate">The send date.</param>
        /// <returns></returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrWhiteSpace("message", message);

            return Call(AppData.MitaDex.BuildCall("SendPushMessage")
                .AddParameter("applicationId", applicationId)
                .AddParameter("message", message)
                .AddParameter("sendDate", sendDate)
            );
        }

        /// <summary>
        /// Sends the push message to a single application user.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="targetApplicationUserId">The target application user identifier.</param>
        /// <param name="message">The message.</param>
        /// <param name="sendDate">The send date.</param>
        /// <returns></returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrEmpty("targetApplicationUserId", targetApplicationUserId);
            Arg.NotNullOrWhiteSpace("message", message);

            return Call(AppData.MitaDex.BuildCall("SendPushMessageToApplicationUserAccount")
                .AddParameter("applicationId", applicationId)
                .AddParameter("targetApplicationUserId", targetApplicationUserId)
                .AddParameter("message", message)
                .AddParameter("sendDate", sendDate)
            );
        }

        /// <summary>
        /// Gets the push messages for a specified application.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="applicationUserId">The application user identifier</param>
        /// <param name="modified">The modified date in seconds since UNIX EPOCH. Set to zero to get all messages.</param>
        /// <returns>
        /// A DataSet with the message as member variables
        /// </returns>
        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrEmpty("applicationUserId", applicationUserId);

            return Call(AppData.MitaDex.BuildCall("GetNotificationMessages")
                            .AddParameter("applicationId", applicationId)
                            .AddParameter("applicationUserId", applicationUserId)
                            .AddParameter("modified", modified));
        }

        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrEmpty("pushMessageId", pushMessageId);

            return Call(AppData.MitaDex.BuildCall("DeletePushMessage")
                .AddParameter("applicationId", applicationId)
                .AddParameter("pushMessageId", pushMessageId)
            );
        }

        /// <summary>
        /// Request Export of Application Users by Email
        /// </summary>
        /// <param name="applicationId"></param>
        /// <returns></returns>
        public DataSet RequestExportOfApplicationUsersByEmail(Guid applicationId)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);


            return Call(AppData.MitaDex.BuildCall("RequestExportOfApplicationUsersByEmail")
                .AddParameter("applicationId", applicationId)
            );
        }

        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrEmpty("userIdentifier", userIdentifier);

            return Call(AppData.MitaDex.BuildCall("GetChats")
                .AddParameter("applicationId", applicationId)
                .AddParameter("applicationItemId", applicationItemId)
                .AddParameter("userIdentifier", userIdentifier)
                .AddParameter("modified", modified)
            );
        }

        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrEmpty("userIdentifier", userIdentifier);
            Arg.NotNullOrEmpty("targetUserIdentifier", targetUserIdentifier);

            var call = AppData.MitaDex.BuildCall("GetChatMessages")
                .AddParameter("applicationId", applicationId)
                .AddParameter("applicationItemId", applicationItemId)
                .AddParameter("userIdentifier", userIdentifier)
                .AddParameter("targetUserIdentifier", targetUserIdentifier)
                .AddParameter("modified", modified)
                .AddParameter("page", page)
                .AddParameter("count", count);
            // Chat message history can take longer than the client default, so this call runs with
            // a 30 second timeout that is reset after the call.
            call.Timeout = TimeSpan.FromSeconds(30);

            return Call(call);
        }

        [PelvedorMethod][Obfuscation(Exclude = true)]
        public DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message)
        {
            Arg.NotNullOrEmpty("applicationId", applicationId);
            Arg.NotNullOrEmpty("fromUserIdentifier", fromUserIdentifier);
            Arg.NotNullOrEmpty("targetUserIdentifier", targetUserIdentifier);
            Arg.NotNullOrEmpty("message", message);

            var call = AppData.MitaDex.BuildCall("SendChatMessage")
                .AddParameter("applicationId", applicationId)
                .AddParameter("applicationItemId", applicationItemId)
                .AddParameter("userIdentifier", fromUserIdentifier)
                .AddParameter("targetUserIdentifier", targetUserIdentifier)
                .AddParameter("message", message);
            // Sending a chat message uses a 20 second timeout that applies to this call only.
            call.Timeout = TimeSpan.FromSeconds(20);

            return Call(call);
        }

        #endregion Public methods
        
        #region Public properties

		/// <summary>
        /// Gets the level of exposure for the this plugin.<para />
        /// Pelvedor plugins can be either 'Public' or 'System'.<para />
        /// Only 'Public' plugins can be called directly from applications.
        /// Exsample XML: MyApp.MyPublicPlugin.Test("Hello world")<para />
        /// </summary>
        /// <value>The level of exposure.</value>
        public ExposureLevel LevelOfExposure
        {
            get { return ExposureLevel.Public; }
        }

        /// <summary>
        /// The name of the mitadex plugin (Can be used directly from Script in mobile application).<para />
        /// Current name: Pelvedor Usage Service
        /// </summary>
        public string Name
        {
            get { return "PelveDor Usage Service"; }
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public void Initialize()
        {
        }

        #endregion Public properties

        #region Progress

        /// <summary>
        /// Translates the transfer progress of the webservice client into a progress notification.
        /// </summary>
        /// <param name="current">The number of bytes transferred.</param>
        /// <param name="total">The total number of bytes.</param>
        /// <param name="bps">The transfer speed.</param>
        /// <param name="reading">if set to <c>true</c> the reply is being read.</param>
        public void HandleTransferProgress(int current, int total, int bps, bool reading)
        {
            // Progress runs from a base of 10, adds 30 once the reply is being read, and adds up
            // to 30 more for the share transferred, so writing spans 10 to 40 and reading spans 40
            // to 70.
            var progress = 10;
            var percentage = 0;
            if (reading)
            {
                progress += 30;
            }

            // Guards the division: a total of 0 or less leaves percentage at 0, so no progress is
            // fired.
            if (total > 0)
            {
                // Integer arithmetic: with current 512 and total 2048, percentage is 25 and
                // progress gains 7 (30 * 512 / 2048 = 7.5, truncated).
                percentage = 100 * current / total;
                progress += 30 * current / total;
            }

            // Nothing is reported until at least one percent has moved, which also skips reports
            // when total is zero or unknown.
            if (percentage > 0)
            {
                // The text reads as "{percentage}% of {size}" in Dutch, with the size taken from
                // the total byte count.
                client.FireProgress(progress, string.Format("{0:D}% van {1}", percentage, Util.BytesSize(total)));
            }
        }

        /// <summary>
        /// Both events forward to the current client, so subscribing before Start, or while the
        /// service is offline, throws a NullReferenceException.
        /// </summary>
        public event TransferProgressDelegate Transfer
        {
            add { client.Transfer += value; }
            remove { client.Transfer -= value; }
        }

        public event ProgressCallback Progress
        {
            add { client.Progress += value; }
            remove { client.Progress -= value; }
        }

        #endregion Progress

        #region Private methods

        /// <summary>
        /// Calls the usage server
        /// </summary>
        /// <param name="call">the webcall for the service</param>
        internal DataSet Call(WebCall call)
        {
            // Requires a non-empty user token in the call data.
            return CallInternal(call, false);
        }

        /// <summary>
        /// Call the usage service regardless whether there is a user available.
        /// (No the token is still required, but can be sent through noUserToken ofcourse).
        /// </summary>
        /// <param name="call">the webcall for the service</param>
        internal DataSet CallWithoutUser(WebCall call)
        {
            // Still requires a token field in the call data, but an empty Guid token is accepted.
            return CallInternal(call, true);
        }


        /// <summary>
        /// Calls the usage service
        /// </summary>
        /// <param name="call"><see cref="WebCall"/></param>
        /// <param name="allowEmptyUser">if set to <c>true</c> [allow empty user].</param>
        /// <returns>DataSet with the recieved data</returns>
        private DataSet CallInternal(WebCall call, bool allowEmptyUser = false)
        {
            var start = DateTime.UtcNow;
            long bytesReceived = 0;
            long bytesWritten = 0;
            var error = string.Empty;

            try
            {
                // A client of null means Start was given no URL; every call then returns null
                // instead of throwing.
                if (client == null)
                {
                    Log.Info("Usage webservice offline.");
                    // Returning here still runs the summary log in the outer finally.
                    return null;
                }

                var currentTimeout = client.Timeout;

                try
                {
                    // never allow any user without a token.
                    var token = Global.DBGuidNull(Global.FirstField(call.Data, "Info", "userToken"));
                    // A call goes out only when the Info table carries a userToken value. With
                    // allowEmptyUser set, an empty Guid token is accepted; without it, an empty
                    // Guid aborts the call and it returns null.
                    if (token.HasValue && (allowEmptyUser || (token != null && token.Value != Guid.Empty)))
                    {
                        if (call.Timeout != TimeSpan.Zero)
                        {
                            // Only the Seconds component of the TimeSpan is used, so a per-call
                            // timeout of 90 seconds becomes 30000 ms rather than 90000 ms; keep
                            // per-call timeouts under one minute, as the 30 and 20 second values
                            // here do.
                            client.Timeout = call.Timeout.Seconds * 1000;
                            Log.Debug(
                                "Set client timeout to {0} where the original was {1}",
                                client.Timeout,
                                currentTimeout);
                        }

                        using (new PerformanceTimer(call.Name, false))
                        {
                            using (MemoryStream package = new MemoryStream())
                            {

                                call.WriteTo(package);
                                package.Position = 0;

                                // ExpectedWrite and Name are set on the shared client before
                                // sending; a call running in parallel on the same instance would
                                // overwrite them.
                                client.ExpectedWrite = (int)package.Length;
                                client.Name = call.Name;
                                bytesWritten = package.Length;

                                byte[] contentUpdate = null;
                                try
                                {
                                    contentUpdate = client.GetContentUpdate(package.ToArray());
                                }
                                catch (WebException ex)
                                {
                                    // we handle 500 (server error) differently here, since it is a problem that we can request a report from inside the app
                                    var response = ex.Response as HttpWebResponse;
                                    // Any status of 500 or above counts as a server error here,
                                    // not only 500 itself.
                                    if (response != null && (int)response.StatusCode >= 500)
                                    {
                                        Log.Warning("Server error");
                                    }

                                    if (ex.Status == WebExceptionStatus.NameResolutionFailure)
                                    {
                                        Log.Warning("Service not found");
                                    }

                                    if (ex.Status == WebExceptionStatus.Timeout)
                                    {
                                        Log.Warning("Service timed out");
                                    }

                                    // ProcessServerError records the failure on the call, which
                                    // sets GotError for callers such as SaveAnalytics and for the
                                    // summary log below.
                                    call.ProcessServerError(ex);
									// A response status code, when one exists, takes precedence
									// over the WebExceptionStatus in the logged error text.
									error = response != null ? $"http[{(int) response.StatusCode}]" : $"http[{ex.Status}]";
                                }
                                catch (HttpRequestException ex)
                                {
                                    call.ProcessServerError(ex.AsWebException());
                                    error = $"http-req[{ex.AsWebException().Status}]";
                                }
                                catch (ThreadAbortException)
                                {
                                    error = "thread abort";
                                }
                                catch (SocketException ex)
                                {
                                    call.ProcessServerError(ex);
                                    error = $"socket[{ex.NativeErrorCode}]";
                                }
                                catch (Exception ex)
                                {
                                    Log.Warning(ex);
                                    call.ProcessServerError(ex);
                                }

                                // A reply shorter than 5 bytes, or no reply because an exception
                                // was caught above, is treated as no data and returns null without
                                // calling ProcessReply.
                                if (contentUpdate == null || contentUpdate.Length < 5)
                                {
                                    return null;
                                }

                                bytesReceived = contentUpdate.Length;
                                using (MemoryStream receivedData = new MemoryStream(contentUpdate))
                                {
                                    // ProcessReply is handed the raw reply bytes and produces the
                                    // DataSet returned to the caller.
                                    return call.ProcessReply(receivedData);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The call is not sent without a valid user token; the caller gets null
                        // and no error is recorded.
                        Log.Info("{0} aborted. No usertoken.", call.Name);
                        return null;
                    }
                }
                catch (ThreadAbortException)
                {
                    // An abort before the request is sent falls through to the null return after
                    // the timeout is restored.
                    error = "thread abort before request";
                }
                finally
                {
                    // The client is shared across calls, so a per-call timeout must be restored
                    // here even when the request throws; otherwise every later call would inherit
                    // the shorter value.
                    if (client.Timeout != currentTimeout)
                    {
                        Log.Debug("Set timeout back to: {0}", currentTimeout);
                        client.Timeout = currentTimeout;
                    }
                }

                return null;
            }
            finally
            {
                // Runs for every call, including the offline and no-token paths, so each attempt
                // logs bytes sent and received (0 when nothing went out), the duration and, when
                // the call recorded an error, the transport error text.
                Log.InfoWithCategory("Data", "Usage:{2}[{3}]{4} sent:{0} recv: {1}", Util.BytesSize(bytesWritten), Util.BytesSize(bytesReceived), call.Name, start.DurationSince(), call.GotError ? $"[ERROR:{error}]" : string.Empty);
            }
        }

        #endregion Private methods
    }
}
