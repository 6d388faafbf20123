/*
 * Declares a service contract whose calls mostly return DataSet results. The calls cover
 * registered users and their accounts, authorization levels, campaigns, chats and push messages.
 * Transfer-progress and progress-callback events let callers observe work reported by the
 * implementing class. The contract fixes no order of calls, so each method stands on its own.
 */
using System;
using System.Data;
using Pelvedor;

namespace A
{
	internal interface CDE
	{
		event TransferProgressDelegate ME;
		event ProgressCallback OE;
		void J(string I);
		bool Q(Guid I, DataSet W);
		void R(Guid I, DataSet W);
		void D(Guid I, DataSet W);
		DataSet Y(Guid I, Guid W, Guid V, DataTable J);
		void Z(decimal I, decimal W);
		DataSet T();
		DataSet H();
		DataSet N(Guid I);
		DataSet U(Guid I);
		void O(double I, double W);
		DataSet NotificationGetCategories();
		DataSet X();
		DataSet C(DataTable I);
		DataSet G(ulong I);
		DataSet IE();
		DataSet EE(Guid I, string W, string V);
		DataSet EE(Guid I, string W, string V, string J, string Q);
		DataSet WE(Guid I, string W, string V);
		DataSet VE(Guid I);
		DataSet SE(Guid I, string W, Guid V);
		DataSet JE(Guid I, string W, string V, string J);
		DataSet KE(Guid I, string W);
		DataSet RE(Guid I, string W, string V, string J);
		DataSet QE(string I, Guid W);
		DataSet GetRegisteredUsers(Guid applicationId);
		/// <summary>
		/// Both identifiers are nullable, so a caller may supply only one of them; this signature
		/// does not say how an implementation treats a null.
		/// </summary>
		DataSet GetUserInfo(Guid? customerId,Guid? customerAccountId);
        DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);
        DataSet UpdateUserInfo(Guid applicationId, Guid applicationUserId, Guid applicationUserAccountId, string name, string email, string phonenumber);
		DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);
		DataSet UpdateAccount(Guid customerApplicationUserId, int value);
		/// <summary>
		/// validFrom and validUntill are nullable DateTimeOffset values, while campagneType and
		/// usageType are plain int codes rather than an enum, so any int value compiles here.
		/// </summary>
		DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);
		DataSet GetCampaigns(Guid applicationItemId, ulong modified);
		DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);
		DataSet GetAccountHistory(Guid customerApplicationUserId);
		DataSet DE(Guid I, string W, int V);
		DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified);
		/// <summary>
		/// Takes a page and a count next to the modified value, and the int type lets any value,
		/// including a negative one, compile.
		/// </summary>
		DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);
		DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);
		DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate);
		/// <summary>
		/// Overloads the call above with a target user id; sendDate is nullable in both forms.
		/// </summary>
		DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);
		DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);
		DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);
		DataSet ZE(Guid I);
	}
}
