/*
 * Declares a broad service contract. Most members return a DataSet and are keyed by application,
 * item or user Guids. It also has two progress events and several setters that return nothing.
 * Several queries take a UInt64 modified value, and push and chat calls allow an optional item or
 * send date.
 */
using Pelvedor.Services;
using System;
using System.Data;
using System.Security.Cryptography;
using System.Security.Principal;

namespace A
{
    internal interface SGE
    {
        void C (string H);
        bool W (Guid H, DataSet O);
        void N (Guid H, DataSet O);
        void Q (Guid H, DataSet O);
        DataSet Y (Guid H, Guid O, Guid I, DataTable D);
        /// <summary>
        /// U and X are progress events with different delegate types: TransferProgressDelegate and
        /// Pelvedor's ProgressCallback.
        /// </summary>
        event TransferProgressDelegate U;
        event Pelvedor.ProgressCallback X;
        /// <summary>
        /// R takes two decimals and returns nothing; HE has the same shape with doubles.
        /// </summary>
        void R (decimal H, decimal O);
        DataSet T ();
        DataSet J ();
        DataSet G (Guid H);
        DataSet Z (Guid H);
        void HE (double H, double O);
        DataSet NotificationGetCategories ();
        DataSet EE ();
        DataSet LE (DataTable H);
        DataSet OE (ulong H);
        DataSet IE ();
        /// <summary>
        /// The two ME overloads take a Guid followed by seven or five strings.
        /// </summary>
        DataSet ME (Guid H, string O, string I, string D, string V, string C, string W);
        DataSet ME (Guid H, string O, string I, string D, string V);
        DataSet DE (Guid H, string O, string I);
        DataSet PE (Guid H);
        DataSet VE (Guid H, string O, Guid I);
        DataSet CE (Guid H, string O, string I, string D);
        DataSet BE (Guid H, string O);
        DataSet WE (Guid H, string O, string I, string D);
        DataSet SE (string H, Guid O);
        /// <summary>
        /// Gets the registered users.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        DataSet GetRegisteredUsers (Guid applicationId);
        /// <summary>
        /// Gets the details about a user.
        /// </summary>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="customerAccountId">The customer account identifier.</param>
        DataSet GetUserInfo (Guid? customerId, Guid? customerAccountId);
        /// <summary>
        /// Gets the details of a user within an Pelvedor Application.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="applicationUserId">The user identifier.</param>
        DataSet GetUserAccountInfo (Guid applicationId, Guid applicationUserId);
        /// <summary>
        /// Updates the authorization level of the targeted Application User to the given value.
        /// </summary>
        /// <param name="targetApplicationUserId">The target application user identifier.</param>
        /// <param name="authorizationLevel">The authorization level.</param>
        DataSet UpdateAuthorizationLevel (Guid targetApplicationUserId, int authorizationLevel);
        /// <summary>
        /// Takes a customer's application user Guid and a plain int value.
        /// </summary>
        DataSet UpdateAccount (Guid customerApplicationUserId, int value);
        /// <summary>
        /// campagneType and usageType are plain ints, and both validity bounds are nullable
        /// DateTimeOffset values.
        /// </summary>
        DataSet CreateCampaign (Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);
        /// <summary>
        /// GetCampaigns, GetChats, GetChatMessages and GetPushMessages all take the same UInt64
        /// modified parameter.
        /// </summary>
        DataSet GetCampaigns (Guid applicationItemId, UInt64 modified);
        DataSet RedeemCampaign (Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);
        DataSet GetAccountHistory (Guid customerApplicationUserId);
        DataSet NE (Guid H, string O, int I);
        /// <summary>
        /// applicationItemId is nullable here and in the other chat calls.
        /// </summary>
        DataSet GetChats (Guid applicationId, Guid? applicationItemId, string userIdentifier, UInt64 modified);
        /// <summary>
        /// Adds page and count int parameters to the chat lookup.
        /// </summary>
        DataSet GetChatMessages (Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, UInt64 modified, int page, int count);
        DataSet SendChatMessage (Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);
        /// <summary>
        /// The two SendPushMessage overloads differ only in the extra targetApplicationUserId;
        /// sendDate is nullable in both.
        /// </summary>
        DataSet SendPushMessage (Guid applicationId, string message, DateTimeOffset? sendDate);
        DataSet SendPushMessage (Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);
        DataSet GetPushMessages (Guid applicationId, Guid applicationUserId, UInt64 modified);
        DataSet DeletePushMessage (Guid applicationId, Guid pushMessageId);
        DataSet KE (Guid H);
    }
}
