/*
 * Declares the service contract the client uses to exchange DataSet changes with a server and to
 * query applications, notifications, user locations, loyalty campaigns, chats and push messages.
 * It also declares an enum that picks modified or all rows. Nearly every query returns its answer
 * as a DataSet, and transfer progress comes through the Sending and Receiving events.
 */
using System;
using System.Data;
using Pelvedor;


namespace A
{
	interface IAMWebservice
	{
		void StopSending(string id);
		/// <summary>
		/// Get is the only method here that returns a bool, and it takes the DataSet named modified
		/// as an argument; Modify and Aknowledge take the same target and DataSet pair.
		/// </summary>
		bool Get(Guid target, DataSet modified);
		void Modify(Guid target, DataSet modified);
		void Aknowledge(Guid target, DataSet received);
		DataSet GetForeignData(Guid target, Guid primaryKey, Guid foreignKey, DataTable tableModel);
		event TransferProgressDelegate Sending;
		event ProgressCallback Receiving;
		void DebugLogThroughput(decimal before, decimal after);
		DataSet GetApplications();
		DataSet GetCategories();
		DataSet GetTemplates(Guid applicationId);
		DataSet GetApplicationItems(Guid applicationId);
		/// <summary>
		/// This overload takes double values; callers with decimal figures bind to the other
		/// DebugLogThroughput overload instead.
		/// </summary>
		void DebugLogThroughput(double before, double after);
		DataSet NotificationGetCategories();
		DataSet GetNotificationMessages();
		DataSet GetNotificationMessages(DataTable objectArray);
		/// <summary>
		/// The three overloads take nothing, a DataTable or a ulong modified value; ulong is also
		/// the type of the modified argument in GetCampaigns, GetChats and GetPushMessages.
		/// </summary>
		DataSet GetNotificationMessages(ulong modified);
		DataSet GetMediaFileNames();
		/// <summary>
		/// Coordinates, accuracy and bearing are passed as strings rather than numeric types.
		/// </summary>
		DataSet PostUserLocation(Guid userId, string latitude, string longitude, string accuracy, string bearing);
		/// <summary>
		/// Takes the same arguments as the five-argument overload, with speed and altitude added,
		/// also as strings.
		/// </summary>
		DataSet PostUserLocation(Guid userId, string latitude, string longitude, string accuracy, string bearing, string speed, string altitude);
		DataSet GetNearbyUsers(Guid userId, string latitude, string longitude);
		DataSet GetUserLocation(Guid userId);
		DataSet ShareUserLocation(Guid userId, string value, Guid targetUserId);
		DataSet GetLocationByRadiusFilter(Guid userId, string latitude, string longitude, string radius);
		DataSet GetUserLocations(Guid userId, string interval);
		DataSet GetLocationByDistanceFilter(Guid userId, string latitude, string longitude, string distance);
		DataSet GetCustomerByPhoneNumber(string phoneNumber, Guid applicationId);
		DataSet GetRegisteredUsers(Guid applicationId);
		/// <summary>
		/// Both ids are nullable Guid values, so a caller may pass null for either.
		/// </summary>
		DataSet GetUserInfo(Guid? customerId, Guid? customerAccountId);

		DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);
		DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);
		DataSet UpdateAccount(Guid customerApplicationUserId, int value);
		DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);
		DataSet GetCampaigns(Guid applicationItemId, ulong modified);
		DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);
		DataSet GetAccountHistory(Guid customerApplicationUserId);
		DataSet GetCustomerByEancode(Guid applicationId, string eancode, int type);
		DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified);
		DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);
		DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);
		DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate);
		DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);
		DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);
		DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);
		DataSet GetSupportedWebSocketServers(Guid applicationId);
	}

	/// <summary>
	/// Chooses whether a result carries only the modified rows or every row.
	/// </summary>
	enum ReturnRowsEnum
	{
		ModifiedRows,
		AllRows
	}
}
