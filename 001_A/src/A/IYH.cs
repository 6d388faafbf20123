/*
 * Declares IYH, whose members mostly return a System.Data DataSet for Guid, string, int and ulong
 * arguments. These cover user, account, campaign, chat and push-message calls alongside
 * short-named ones. It also raises a TransferProgressDelegate event and a ProgressCallback event.
 * A few methods return void or bool instead of a DataSet.
 */
using System;
using System.Data;
using Android.OS;
using Pelvedor;

namespace A
{
	internal interface IYH
	{
		void Q(string H);
		bool X(Guid H, DataSet T);
		void G(Guid H, DataSet T);
		void U(Guid H, DataSet T);
		DataSet D(Guid H, Guid T, Guid O, DataTable Q);
		event TransferProgressDelegate SH;
		event ProgressCallback VH;
		/// <summary>
		/// Y takes two decimals and C takes two doubles. Neither returns a value.
		/// </summary>
		void Y(decimal H, decimal T);
		DataSet V();
		DataSet J();
		DataSet R(Guid H);
		DataSet N(Guid H);
		void C(double H, double T);
		DataSet NotificationGetCategories();
		DataSet Z();
		DataSet I(DataTable H);
		DataSet W(ulong H);
		DataSet BH();
		DataSet HH(Guid H, string T, string O, string Q, string X);
		/// <summary>
		/// This HH overload takes the five arguments of the one above plus two more strings, G and
		/// U.
		/// </summary>
		DataSet HH(Guid H, string T, string O, string Q, string X, string G, string U);
		DataSet TH(Guid H, string T, string O);
		DataSet OH(Guid H);
		DataSet GH(Guid H, string T, Guid O);
		DataSet QH(Guid H, string T, string O, string Q);
		DataSet XH(Guid H, string T);
		DataSet UH(Guid H, string T, string O, string Q);
		DataSet AH(string H, Guid T);
		DataSet GetRegisteredUsers(Guid applicationId);
		/// <summary>
		/// Both Guid arguments are nullable, so callers may pass null for either.
		/// </summary>
		DataSet GetUserInfo(Nullable<Guid> customerId, Nullable<Guid> customerAccountId);
		DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);
		DataSet UpdateUserInfo(Guid applicationId, Guid applicationUserId, Guid applicationUserAccountId, string name, string email, string agegroup, string phonenumber);
		DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);
		DataSet UpdateAccount(Guid customerApplicationUserId, int value);
		/// <summary>
		/// validFrom and validUntill are nullable DateTimeOffset values, so callers may pass null
		/// for either. campagneType and usageType are plain ints.
		/// </summary>
		DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, Nullable<DateTimeOffset> validFrom, Nullable<DateTimeOffset> validUntill, int usageType, int usageCount);
		/// <summary>
		/// GetCampaigns, GetChats, GetChatMessages and GetPushMessages each take a ulong modified,
		/// as W does.
		/// </summary>
		DataSet GetCampaigns(Guid applicationItemId, ulong modified);
		DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);
		DataSet GetAccountHistory(Guid customerApplicationUserId);
		DataSet YH(Guid H, string T, int O);
		DataSet GetChats(Guid applicationId, Nullable<Guid> applicationItemId, string userIdentifier, ulong modified);
		/// <summary>
		/// GetChatMessages takes the GetChats arguments plus a targetUserIdentifier and the ints
		/// page and count.
		/// </summary>
		DataSet GetChatMessages(Guid applicationId, Nullable<Guid> applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);
		DataSet SendChatMessage(Guid applicationId, Nullable<Guid> applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);
		/// <summary>
		/// The two SendPushMessage overloads differ only by targetApplicationUserId. sendDate is
		/// nullable in both.
		/// </summary>
		DataSet SendPushMessage(Guid applicationId, string message, Nullable<DateTimeOffset> sendDate);
		DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, Nullable<DateTimeOffset> sendDate);
		DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);
		DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);
		DataSet CH(Guid H);
	}
}
