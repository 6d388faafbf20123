/*
 * Contract for a client of a remote service whose operations mostly return DataSet results. It
 * covers applications and their changes, data submission and queuing, notifications, users and
 * accounts, campaigns and codes, chats and push messages. The service URL and the caller's
 * coordinates are set through separate setters. Progress is reported through two events.
 */
namespace A
{
    using Pelvedor;
    using CLU;
    using System;
    using System.Data;

    internal interface IWebServiceClient
    {
        void SetServiceUrl(string url);
        bool CanSubmit(Guid applicationId, DataSet data);
        void Submit(Guid applicationId, DataSet data);
        void SubmitQueued(Guid applicationId, DataSet data);
        /// <summary>
        /// Sends one DataTable tied to an application, an item and a user, and returns a DataSet.
        /// </summary>
        DataSet SaveItemData(Guid applicationId, Guid applicationItemId, Guid applicationUserId, DataTable data);
        event TransferProgressDelegate TransferProgress;
        event ProgressCallback Progress;
        /// <summary>
        /// Coordinates come in two forms: decimal here and double in SetLocation.
        /// </summary>
        void SetCoordinates(decimal latitude, decimal longitude);
        DataSet GetApplications();
        DataSet GetPublicApplications();
        DataSet GetApplication(Guid applicationId);
        DataSet GetApplicationChanges(Guid applicationId);
        void SetLocation(double latitude, double longitude);
        DataSet NotificationGetCategories();
        DataSet NotificationGetSubscriptions();
        /// <summary>
        /// Subscriptions go in as a DataTable and a DataSet comes back.
        /// </summary>
        DataSet NotificationSetSubscriptions(DataTable subscriptions);
        DataSet NotificationGetMessages(ulong modified);
        DataSet NotificationUnregister();
        DataSet RegisterUser(Guid applicationId, string userName, string password, string email, string name);
        /// <summary>
        /// This overload adds phone and address to the five-argument registration.
        /// </summary>
        DataSet RegisterUser(Guid applicationId, string userName, string password, string email, string name, string phone, string address);
        DataSet LoginUser(Guid applicationId, string userName, string password);
        DataSet LogoutUser(Guid applicationId);
        DataSet ActivateUser(Guid applicationId, string code, Guid applicationUserId);
        DataSet ChangePassword(Guid applicationId, string userName, string oldPassword, string newPassword);
        DataSet ResetPassword(Guid applicationId, string userName);
        DataSet UpdateUser(Guid applicationId, string name, string email, string phone);
        /// <summary>
        /// The token comes first here and the application ID second, unlike most calls in this
        /// interface.
        /// </summary>
        DataSet ValidateToken(string token, Guid applicationId);
        DataSet GetRegisteredUsers(Guid applicationId);
        /// <summary>
        /// Both identifiers are nullable, so either may be left out.
        /// </summary>
        DataSet GetUserInfo(Guid? customerId, Guid? customerAccountId);
        DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);
        DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);
        DataSet UpdateAccount(Guid customerApplicationUserId, int value);
        /// <summary>
        /// The validity bounds are nullable offsets, and the campaign type and usage are passed as
        /// integers.
        /// </summary>
        DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);
        DataSet GetCampaigns(Guid applicationItemId, ulong modified);
        DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);
        DataSet GetAccountHistory(Guid customerApplicationUserId);
        DataSet RedeemCode(Guid applicationItemId, string code, int amount);
        DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified);
        /// <summary>
        /// Takes the same arguments as GetChats plus a target user, with page and count added for
        /// paging.
        /// </summary>
        DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);
        DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);
        /// <summary>
        /// This overload has no target user, and the one below adds one; in both, the send date is
        /// nullable.
        /// </summary>
        DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate);
        DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);
        DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);
        DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);
        DataSet GetUserProfile(Guid applicationUserId);
    }
}
