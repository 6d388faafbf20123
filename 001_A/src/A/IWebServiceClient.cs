/*
 * Contract for a web service client where most calls return a DataSet: application and module
 * downloads, change sync, form submission, locations, notifications and subscriptions, login and
 * user accounts, campaigns, ratings, chats, push messages and statistics. TransferProgress and
 * Progress events report progress, and SetServiceUrl sets the endpoint.
 */
using System;
using System.Data;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
    internal interface IWebServiceClient
    {
        void SetServiceUrl(string url);
        /// <summary>
        /// Change sync works on a caller-provided DataSet: HasChanges tests it, and UploadChanges
        /// and DownloadChanges take it with no return value.
        /// </summary>
        bool HasChanges(Guid applicationId, DataSet data);
        void UploadChanges(Guid applicationId, DataSet data);
        void DownloadChanges(Guid applicationId, DataSet data);
        DataSet SubmitForm(Guid applicationId, Guid applicationItemId, Guid formId, DataTable values);
        event TransferProgressDelegate TransferProgress;
        event ProgressCallback Progress;
        /// <summary>
        /// SetLocation takes decimal coordinates, while UpdateLocation takes double.
        /// </summary>
        void SetLocation(decimal latitude, decimal longitude);
        DataSet GetApplications();
        DataSet GetModules();
        DataSet GetApplication(Guid applicationId);
        DataSet GetApplicationData(Guid applicationId);
        void UpdateLocation(double latitude, double longitude);
        DataSet NotificationGetCategories();
        DataSet GetNotificationSubscriptions();
        DataSet UpdateNotificationSubscriptions(DataTable subscriptions);
        /// <summary>
        /// GetNotifications, GetCampaigns, GetChats, GetChatMessages and GetPushMessages each take
        /// a ulong modified value.
        /// </summary>
        DataSet GetNotifications(ulong modified);
        DataSet GetSettings();
        DataSet Login(Guid applicationId, string userName, string password);
        /// <summary>
        /// The second Login overload adds a provider name and token alongside the user name and
        /// password.
        /// </summary>
        DataSet Login(Guid applicationId, string userName, string password, string provider, string token);
        DataSet Register(Guid applicationId, string userName, string password);
        DataSet Logout(Guid applicationId);
        DataSet GetUserData(Guid applicationId, string userIdentifier, Guid applicationItemId);
        DataSet ChangePassword(Guid applicationId, string userName, string oldPassword, string newPassword);
        DataSet ResetPassword(Guid applicationId, string email);
        DataSet UpdateProfile(Guid applicationId, string userIdentifier, string name, string email);
        /// <summary>
        /// GetUser takes userIdentifier before applicationId, the reverse of the other user calls.
        /// </summary>
        DataSet GetUser(string userIdentifier, Guid applicationId);
        DataSet GetRegisteredUsers(Guid applicationId);
        /// <summary>
        /// Both GetUserInfo IDs are nullable Guids.
        /// </summary>
        DataSet GetUserInfo(Guid? customerId, Guid? customerAccountId);
        DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);
        DataSet UpdateUserInfo(Guid applicationId, Guid applicationUserId, Guid applicationUserAccountId, string name, string email, string phonenumber);
        DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);
        DataSet UpdateAccount(Guid customerApplicationUserId, int value);
        /// <summary>
        /// CreateCampaign takes optional DateTimeOffset validity bounds plus an int usage type and
        /// count.
        /// </summary>
        DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);
        DataSet GetCampaigns(Guid applicationItemId, ulong modified);
        DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);
        DataSet GetAccountHistory(Guid customerApplicationUserId);
        DataSet RateItem(Guid applicationItemId, string userIdentifier, int rating);
        DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified);
        /// <summary>
        /// Chat messages are paged by page and count; applicationItemId is optional here and in
        /// GetChats and SendChatMessage.
        /// </summary>
        DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);
        DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);
        /// <summary>
        /// The three-argument SendPushMessage has no target user, and the next overload adds
        /// targetApplicationUserId; both take an optional send date.
        /// </summary>
        DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate);
        DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);
        DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);
        DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);
        DataSet GetStatistics(Guid applicationId);
    }
}
