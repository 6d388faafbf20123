/*
 * Contract for a service whose calls take ids, strings and numbers and mostly hand their results
 * back as DataSet objects. Five members return nothing, and G alone returns a bool. Two events of
 * progress delegate types sit alongside the calls. Implementations decide how each call is carried
 * out, and callers get whatever DataSet the implementation builds.
 */
using System;
using System.Data;

namespace A
{
	internal interface CHU
	{
		event TransferProgressDelegate T;

		event Pelvedor.ProgressCallback O;

		void V(string value);

		/// <summary>
		/// G, D and Z share the same Guid-plus-DataSet signature; only G reports a result, as a
		/// bool.
		/// </summary>
		bool G(Guid id, DataSet data);

		void D(Guid id, DataSet data);

		void Z(Guid id, DataSet data);

		DataSet Y(Guid firstId, Guid secondId, Guid thirdId, DataTable table);

		void J(decimal first, decimal second);

		DataSet W();

		DataSet X();

		DataSet H(Guid id);

		DataSet C(Guid id);

		void NU(double first, double second);

		DataSet NotificationGetCategories();

		DataSet UU();

		DataSet IU(DataTable table);

		DataSet BU(ulong value);

		DataSet RU();

		DataSet LU(Guid id, string first, string second, string third, string fourth);

		/// <summary>
		/// Overload of LU that adds a fifth and a sixth string after the same four.
		/// </summary>
		DataSet LU(Guid id, string first, string second, string third, string fourth, string fifth, string sixth);

		DataSet QU(Guid id, string first, string second);

		DataSet VU(Guid id);

		DataSet EU(Guid id, string text, Guid otherId);

		DataSet GU(Guid id, string first, string second, string third);

		DataSet DU(Guid id, string text);

		DataSet KU(Guid id, string first, string second, string third);

		DataSet ZU(string text, Guid id);

		DataSet GetRegisteredUsers(Guid applicationId);

		/// <summary>
		/// Both ids are nullable Guid, so either one may be passed as null.
		/// </summary>
		DataSet GetUserInfo(Guid? customerId, Guid? customerAccountId);

		DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);

		DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);

		DataSet UpdateAccount(Guid customerApplicationUserId, int value);

		DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);

		DataSet GetCampaigns(Guid applicationItemId, ulong modified);

		DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);

		DataSet GetAccountHistory(Guid customerApplicationUserId);

		DataSet YU(Guid id, string text, int number);

		/// <summary>
		/// applicationItemId is nullable here, in GetChatMessages and in SendChatMessage alike.
		/// </summary>
		DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified);

		DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);

		DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);

		DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate);

		/// <summary>
		/// Differs from the other SendPushMessage only by targetApplicationUserId; the other
		/// overload names no target user.
		/// </summary>
		DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);

		DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);

		DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);

		DataSet TU(Guid id);
	}
}
