/*
 * Declares a contract for a remote application back end. It covers posting form data and feedback,
 * fetching applications, settings, items and DataTable-filtered data, reporting location, user
 * accounts, notifications, campaigns, scores, chats and push messages. Most calls return a
 * DataSet, so callers read results by table and column names that the interface does not fix.
 * SetServiceUrl sets the endpoint, and two events report progress.
 */
using System;
using System.Data;
using Pelvedor;

namespace A
{
	internal interface IApplicationService
	{
		void SetServiceUrl(string url);

		/// <summary>
		/// Returns a bool, unlike PostFormData, which returns nothing, so a caller using this
		/// method can branch on the outcome.
		/// </summary>
		bool TryPostFormData(Guid applicationItemId, DataSet data);

		void PostFormData(Guid applicationItemId, DataSet data);

		void PostFeedback(Guid applicationItemId, DataSet data);

		DataSet GetData(Guid applicationId, Guid applicationItemId, Guid userId, DataTable filter);

		event TransferProgressDelegate TransferProgress;

		event ProgressCallback Progress;

		/// <summary>
		/// Takes decimal coordinates, while UpdateLocation takes doubles, so callers must convert
		/// to the matching type.
		/// </summary>
		void ReportLocation(decimal latitude, decimal longitude);

		DataSet GetApplications();

		DataSet GetSettings();

		DataSet GetApplication(Guid applicationId);

		DataSet GetApplicationItems(Guid applicationId);

		void UpdateLocation(double latitude, double longitude);

		DataSet NotificationGetCategories();

		DataSet NotificationGetSubscriptions();

		DataSet NotificationSetSubscriptions(DataTable subscriptions);

		/// <summary>
		/// Takes a ulong modified value, as GetCampaigns, GetChats, GetChatMessages and
		/// GetPushMessages also do; GetChatMessages also pages by page and count.
		/// </summary>
		DataSet GetNotifications(ulong modified);

		DataSet GetUserProfile();

		DataSet RegisterUser(Guid applicationId, string name, string email, string password, string phoneNumber);

		/// <summary>
		/// Adds ageGroup and gender after the five parameters of the overload above.
		/// </summary>
		DataSet RegisterUser(Guid applicationId, string name, string email, string password, string phoneNumber, string ageGroup, string gender);

		DataSet LoginUser(Guid applicationId, string email, string password);

		DataSet LogoutUser(Guid applicationId);

		DataSet RegisterExternalUser(Guid applicationId, string externalId, Guid applicationItemId);

		DataSet ChangePassword(Guid applicationId, string email, string oldPassword, string newPassword);

		DataSet ResetPassword(Guid applicationId, string email);

		DataSet RegisterDevice(Guid applicationId, string deviceId, string platform, string pushToken);

		DataSet ValidateAppCode(string appCode, Guid applicationId);

		DataSet GetRegisteredUsers(Guid applicationId);

		/// <summary>
		/// Both ids are nullable, so a caller may pass either one, both or neither.
		/// </summary>
		DataSet GetUserInfo(Guid? customerId, Guid? customerAccountId);

		DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);

		DataSet UpdateUserInfo(Guid applicationId, Guid applicationUserId, Guid applicationUserAccountId, string name, string email, string agegroup, string phonenumber);

		DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);

		DataSet UpdateAccount(Guid customerApplicationUserId, int value);

		DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);

		DataSet GetCampaigns(Guid applicationItemId, ulong modified);

		DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);

		DataSet GetAccountHistory(Guid customerApplicationUserId);

		DataSet SubmitScore(Guid applicationItemId, string userIdentifier, int score);

		DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified);

		DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);

		DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);

		/// <summary>
		/// Takes no target user id, unlike the next overload; sendDate is nullable in both.
		/// </summary>
		DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate);

		DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);

		DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);

		DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);

		DataSet GetLeaderboard(Guid applicationItemId);
	}
}
