/*
 * Contract for a synchronous client of an application web service in which most calls return their
 * response as a DataSet. The calls cover applications and items, user accounts and login,
 * notifications, loyalty accounts and campaigns, and chat and push messages. SetUrl sets the
 * server address, and location can be reported with SetLocation or UpdatePosition. Progress comes
 * through the TransferProgress and Progress events. Validate, Save and Delete each take a whole
 * DataSet for an application, while Synchronize sends a DataTable of changes for a given
 * application, item and user.
 */
using System;
using System.Data;
namespace A
{
    internal interface IAppWebService
    {
        void SetUrl(String url);
        Boolean Validate(Guid applicationId, DataSet data);
        void Save(Guid applicationId, DataSet data);
        void Delete(Guid applicationId, DataSet data);
        DataSet Synchronize(Guid applicationId, Guid applicationItemId, Guid userId, DataTable changes);
        event TransferProgressDelegate TransferProgress;
        event Pelvedor.ProgressCallback Progress;
        /// <summary>
        /// Location is taken as Decimal here but as Double in UpdatePosition, so callers convert
        /// values depending on which call they use.
        /// </summary>
        void SetLocation(Decimal latitude, Decimal longitude);
        DataSet GetApplications();
        DataSet GetApplicationSettings();
        DataSet GetApplicationItems(Guid applicationId);
        DataSet GetApplicationItem(Guid applicationItemId);
        void UpdatePosition(Double latitude, Double longitude);
        DataSet NotificationGetCategories();
        DataSet GetNotificationSubscriptions();
        DataSet SetNotificationSubscriptions(DataTable subscriptions);
        /// <summary>
        /// The notification, campaign, chat and push message queries take an unsigned 64-bit
        /// modified value rather than a DateTime.
        /// </summary>
        DataSet GetNotifications(UInt64 modified);
        DataSet GetCurrentUser();
        /// <summary>
        /// The longer RegisterUser overload also passes a first and last name.
        /// </summary>
        DataSet RegisterUser(Guid applicationId, String userName, String password, String email, String displayName);
        DataSet RegisterUser(Guid applicationId, String userName, String password, String email, String displayName, String firstName, String lastName);
        DataSet Login(Guid applicationId, String userName, String password);
        DataSet Logout(Guid applicationId);
        DataSet LoginExternal(Guid applicationId, String externalId, Guid providerId);
        DataSet UpdateUser(Guid applicationId, String userName, String email, String displayName);
        DataSet ResetPassword(Guid applicationId, String email);
        DataSet ChangePassword(Guid applicationId, String userName, String oldPassword, String newPassword);
        DataSet GetUser(String userIdentifier, Guid applicationId);
        DataSet GetRegisteredUsers(Guid applicationId);
        /// <summary>
        /// Both identifiers are nullable Guids, so callers can pass null for either.
        /// </summary>
        DataSet GetUserInfo(Guid? customerId, Guid? customerAccountId);
        DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);
        DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);
        DataSet UpdateAccount(Guid customerApplicationUserId, int value);
        /// <summary>
        /// validFrom and validUntill are nullable offsets, so either can be passed as null; the two
        /// counts are plain ints with no range stated here.
        /// </summary>
        DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);
        DataSet GetCampaigns(Guid applicationItemId, UInt64 modified);
        DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);
        DataSet GetAccountHistory(Guid customerApplicationUserId);
        DataSet UpdateAccountByIdentifier(Guid applicationId, string userIdentifier, int value);
        /// <summary>
        /// applicationItemId is nullable in all three chat calls, while user identifiers are plain
        /// strings.
        /// </summary>
        DataSet GetChats(Guid applicationId, Guid? applicationItemId, String userIdentifier, UInt64 modified);
        /// <summary>
        /// Unlike GetChats, this call also takes a target user identifier plus page and count.
        /// </summary>
        DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, String targetUserIdentifier, UInt64 modified, int page, int count);
        DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);
        /// <summary>
        /// One SendPushMessage overload has no target user and the other takes
        /// targetApplicationUserId; sendDate is nullable in both.
        /// </summary>
        DataSet SendPushMessage(Guid applicationId, String message, DateTimeOffset? sendDate);
        DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, String message, DateTimeOffset? sendDate);
        DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, UInt64 modified);
        DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);
        DataSet GetUserSettings(Guid applicationUserId);
    }
}
