/*
 * Declares a data-access contract in which most members return a System.Data.DataSet. Their
 * parameters are Guid identifiers, strings, numeric values, ulong modified markers and nullable
 * DateTimeOffset values. Two events are typed as TransferProgressDelegate and ProgressCallback.
 * The remaining members return void or bool.
 */
using System;
using System.Security.Cryptography;
using System.Resources;
using System.Data;
using System.Data.SqlClient;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A
{
	interface QJT
	{
		void G(string T);

		// 'ApplicationUserCreated' on TransferEvent(s)
		bool Y(Guid T, DataSet C);

		// 'ApplicationUserDeleted' on TransferEvent(s)
		void I(Guid T, DataSet C);

		// 'EmailVerified' on TransferEvent(s)
		void J(Guid T, DataSet C);

		/// <summary>
		/// R and O accept a whole DataTable as input, whereas the other members take only scalar
		/// values.
		/// </summary>
		DataSet R(Guid T, Guid C, Guid D, DataTable G);

		event TransferProgressDelegate XT;
		event ProgressCallback WT;
		
		
		void N(decimal T, decimal C);

		DataSet W();
		
		DataSet U();

		DataSet Z(Guid T);
		
		DataSet H(Guid T);

		void X(double T, double C);

		DataSet NotificationGetCategories();

		DataSet Q();
		
		DataSet O(DataTable T);

		DataSet V(ulong T);

		DataSet BT();

		DataSet TT(Guid T, string C, string D, string G, string Y);

		/// <summary>
		/// This TT overload extends the five-argument form with two more strings, and both forms
		/// return a DataSet.
		/// </summary>
		DataSet TT(Guid T, string C, string D, string G, string Y, string I, string J);
		
		DataSet CT(Guid T, string C, string D);

		DataSet FT(Guid T);
		
		DataSet YT(Guid T, string C, Guid D);

		DataSet DT(Guid T, string C, string D, string G);
		
		DataSet GT(Guid T, string C);

		DataSet JT(Guid T, string C, string D, string G);

		DataSet IT(string T, Guid C);

		DataSet GetRegisteredUsers(Guid applicationId);

		/// <summary>
		/// Both ids are nullable Guids, so either or both may be passed as null.
		/// </summary>
		DataSet GetUserInfo(Guid? customerId, Guid? customerAccountId);

		DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);
		
		DataSet UpdateUserInfo(Guid applicationId, Guid applicationUserId, Guid applicationUserAccountId, string name, string email, string agegroup, string phonenumber);

		DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);

		DataSet UpdateAccount(Guid customerApplicationUserId, int value);

		/// <summary>
		/// validFrom and validUntill are nullable, so either bound can be null. campagneType and
		/// usageType are plain ints rather than an enum.
		/// </summary>
		DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId,
			int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill,
			int usageType, int usageCount);

		/// <summary>
		/// modified is a ulong here, as it is in V, GetChats, GetChatMessages and GetPushMessages.
		/// </summary>
		DataSet GetCampaigns(Guid applicationItemId, ulong modified);

		DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);

		DataSet GetAccountHistory(Guid customerApplicationUserId);

		DataSet NT(Guid T, string C, int D);

		DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified);

		/// <summary>
		/// page and count are plain ints, and the signature sets no range on them.
		/// </summary>
		DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);

		DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);

		DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate);

		/// <summary>
		/// This overload adds targetApplicationUserId, and both overloads take a nullable sendDate.
		/// </summary>
		DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);

		DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);

		DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);

		DataSet KT(Guid T);
	}
}
