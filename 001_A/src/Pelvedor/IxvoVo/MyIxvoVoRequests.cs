/*
 * Builds named requests for the usage service and returns its replies as DataSets. The request
 * methods check some arguments with Ignore, create the request with WcfServiceRequest.MitaDex.Set
 * and chained Add calls, and hand it to HandleDataSetMethodCall or FetchDataSetVrm. Both reach the
 * private HandleDataSetMethodCall, which checks usageService and the application id, applies any
 * per-request timeout to the shared usageService, serializes the request, calls GetContentUpdate
 * and parses the reply with the request's Response method. The original timeout is put back in a
 * finally block, and failures are stored on the request through SetError and end in null.
 */
using Appelepap.WCFServiceAgent;
using Pelvedor.SollevanUsage;
using Sollevan;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace Pelvedor.IxvoVo {
	[MyDebug(AllMembers = true)]
	sealed class MyIxvoVoRequests : IxvoVoRequests, ICommandMethodLibrary {
		/// <summary>
		/// Transport for every request; when it is null, any call that reaches
		/// HandleDataSetMethodCall logs UsageServiceMissing and returns null before anything is
		/// sent.
		/// </summary>
		protected UsageWebService usageService;

		/// <summary>
		/// The result reflects only the request's GotError flag after the call; the paths that
		/// return null before sending make no SetError call.
		/// </summary>
		public bool ApproveDeclineApplicationUser(Guid applicationUserId, DataSet data) {
			var response = WcfServiceRequest.MitaDex.Set("ApproveDeclineApplicationUser", applicationUserId)
				.Add(data, "ApplicationUserData");
			var ds = HandleDataSetMethodCall(response);
			return !response.GotError;
		}

		/// <summary>
		/// Unlike ApproveDeclineApplicationUser, the user id travels as an ApplicationUserId
		/// parameter rather than a Set argument, and the method returns nothing, so the caller
		/// learns nothing of the outcome.
		/// </summary>
		public void RegisterApplicationUserPushIdentification(Guid applicationUserId, DataSet data) {
			var response = WcfServiceRequest.MitaDex.Set("RegisterApplicationUserPushIdentification")
				.Add(PelvedorMethodParameterName.ApplicationUserId, applicationUserId)
				.Add(data, "ApplicationUserData");

			var ds = HandleDataSetMethodCall(response);
		}

		/// <summary>
		/// Mirrors the register call under another command name and likewise returns nothing.
		/// </summary>
		public void UnregisterApplicationUserPushIdentification(Guid applicationUserId, DataSet data) {
			var response = WcfServiceRequest.MitaDex.Set("UnregisterApplicationUserPushIdentification")
				.Add(PelvedorMethodParameterName.ApplicationUserId, applicationUserId)
				.Add(data, "ApplicationUserData");

			var ds = HandleDataSetMethodCall(response);
		}

		/// <summary>
		/// Goes through FetchDataSetVrm, the versioned path, so an empty application id passes the
		/// check; no reply is returned.
		/// </summary>
		public void LogUserLocation(decimal xCoordinate, decimal yCoordinate) {
			var response = FetchDataSetVrm(WcfServiceRequest.MitaDex.Set("LogLocationForRegisteredUser")
				.Add(PelvedorMethodParameterName.XCoordinate, xCoordinate)
				.Add(PelvedorMethodParameterName.YCoordinate, yCoordinate)
				);
		}

		public void LogUserLocation2(double xCoordinate, double yCoordinate) {

			// Without application info, or with ApplicationInfo.Empty, nothing is sent and only an
			// info message is logged.
			if (WcfServiceRequest.MitaDex.ApplicationInfo == null || WcfServiceRequest.MitaDex.ApplicationInfo == ApplicationInfo.Empty) {
				MyDebug.WriteInfo(Sollevan.Strings._3T3);
				return;
			}

			// Uses the unversioned path, so the application id check also rejects Guid.Empty; the
			// current application's id is added explicitly.
			var response = HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("LogLocation2")
				.Add(PelvedorMethodParameterName.ApplicationId, WcfServiceRequest.MitaDex.ApplicationInfo.Id)
				.Add(PelvedorMethodParameterName.XCoordinate, xCoordinate)
				.Add(PelvedorMethodParameterName.YCoordinate, yCoordinate)
				);
		}

		public DataSet GetApplicationInfo() {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetApplicationInfo")
				);
		}

		public DataSet GetApplicationUserInfo() {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetApplicationUserInfo")
			);
		}

		public DataSet GetApplicationUserInfo(Guid applicationUserId) {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetApplicationUserInfoForSupportUser")
				.Add(PelvedorMethodParameterName.ApplicationUserId, applicationUserId)
				);
		}

		public DataSet GetApplicationUsers(Guid applicationId) {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetApplicationUsersForSupportUser")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				);
		}

		[GZip]
		public DataSet NotificationGetCategories() {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("NotificationGetCategories")
				);
		}

		/// <summary>
		/// This overload and the next share one command name; this one sends no settings table.
		/// </summary>
		public DataSet NotificationRegisterSettings() {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("NotificationRegisterSettings")
				);
		}

		public DataSet NotificationRegisterSettings(DataTable data) {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("NotificationRegisterSettings")
				.Add(data)
				);
		}

		/// <summary>
		/// The sequence number is sent under the Modified parameter name.
		/// </summary>
		public DataSet NotificationGet(ulong seq) {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("NotificationGet")
				.Add(PelvedorMethodParameterName.Modified, seq)
				);
		}

		public DataSet CommentsAdd(Guid applicationId, Guid applicationItemId, Guid applicationUserId, DataTable data) {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("CommentsAdd")
				.Add(PelvedorMethodParameterName.ApplicationItemId, applicationItemId)
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				.Add(PelvedorMethodParameterName.ApplicationUserId, applicationUserId)
				.Add(data)
				);
		}

		/// <summary>
		/// Versioned path, so an empty application id is accepted.
		/// </summary>
		public DataSet EonsLocationSearch() {
			return FetchDataSetVrm(WcfServiceRequest.MitaDex.Set("EonsLocationSearch")
				);
		}

		/// <summary>
		/// A null kleuren or tags is sent as an empty string, while category and uitgroep are
		/// passed as given.
		/// </summary>
		public DataSet IamgeRecognitionGetCategories(Guid imagePackageId, string category, string uitgroep, string kleuren, string tags) {
			var xDoc = WcfServiceRequest.MitaDex.Set("IamgeRecognitionGetCategories")
				.Add(PelvedorMethodParameterName.ImagePackageId, imagePackageId)
				.Add(ImageRecognitionService.param_Category, category)
				.Add(ImageRecognitionService.param_Uitgroep, uitgroep)
				.Add(ImageRecognitionService.param_Kleuren, kleuren ?? string.Empty)
				.Add(ImageRecognitionService.param_Tags, tags ?? string.Empty);

			return HandleDataSetMethodCall(xDoc);
		}

		/// <summary>
		/// Adds Tag1 and Tag2 to the shorter overload; extraTags goes under Tag2 and, like kleuren
		/// and tags, becomes an empty string when null.
		/// </summary>
		public DataSet IamgeRecognitionGetCategories(Guid imagePackageId, string category, string tag, string uitgroep, string kleuren, string tags, string extraTags) {
			var xDoc = WcfServiceRequest.MitaDex.Set("IamgeRecognitionGetCategories")
				.Add(PelvedorMethodParameterName.ImagePackageId, imagePackageId)
				.Add(ImageRecognitionService.param_Category, category)
				.Add(ImageRecognitionService.param_Tag1, tag)
				.Add(ImageRecognitionService.param_Uitgroep, uitgroep)
				.Add(ImageRecognitionService.param_Kleuren, kleuren ?? string.Empty)
				.Add(ImageRecognitionService.param_Tags, tags ?? string.Empty)
				.Add(ImageRecognitionService.param_Tag2, extraTags ?? string.Empty);

			return HandleDataSetMethodCall(xDoc);
		}

		public DataSet IamgeRecognitionGetPackage(Guid imagePackageId, string category, string tags) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ImagePackageId, imagePackageId);
			Ignore.Contract(ImageRecognitionService.param_Category, category);
			Ignore.Contract(ImageRecognitionService.param_Tags, tags);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("IamgeRecognitionGetPackage")
				.Add(PelvedorMethodParameterName.ImagePackageId, imagePackageId)
				.Add(ImageRecognitionService.param_Category, category)
				.Add(ImageRecognitionService.param_Tags, tags)
				);
		}

		public DataSet IamgeRecognitionGetPackages(Guid imagePackageId) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ImagePackageId, imagePackageId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set(Strings.IamgeRecognitionGetPackages)
				.Add(PelvedorMethodParameterName.ImagePackageId, imagePackageId)
				);
		}

		public DataSet IamgeRecognitionGetLearningRoom(Guid imagePackageId, string category, string uitgroep, string kleuren) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ImagePackageId, imagePackageId);
			Ignore.Contract(ImageRecognitionService.param_Category, category);
			Ignore.Contract(ImageRecognitionService.param_Uitgroep, uitgroep);
			Ignore.Contract(ImageRecognitionService.param_Kleuren, kleuren);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("IamgeRecognitionGetLearningRoom")
				.Add(PelvedorMethodParameterName.ImagePackageId, imagePackageId)
				.Add(ImageRecognitionService.param_Category, category)
				.Add(ImageRecognitionService.param_Uitgroep, uitgroep)
				.Add(ImageRecognitionService.param_Kleuren, kleuren)
				);
		}

		public DataSet IamgeRecognitionGetLearningRoomByCategory(Guid imagePackageId, string category) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ImagePackageId, imagePackageId);
			Ignore.Contract(ImageRecognitionService.param_Category, category);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("IamgeRecognitionGetLearningRoomByCategory")
				.Add(PelvedorMethodParameterName.ImagePackageId, imagePackageId)
				.Add(ImageRecognitionService.param_Category, category)
				);
		}

		/// <summary>
		/// Only the package id and image name are checked; a null category or tags is sent as an
		/// empty string.
		/// </summary>
		public DataSet IamgeRecognitionUpdateImage(Guid imagePackageId, string imageName, string category, string tags) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ImagePackageId, imagePackageId);
			Ignore.InvalidParameter(ImageRecognitionService.param_ImageName, imageName);

			var xDoc = WcfServiceRequest.MitaDex.Set("IamgeRecognitionUpdateImage")
				.Add(PelvedorMethodParameterName.ImagePackageId, imagePackageId)
				.Add(ImageRecognitionService.param_ImageName, imageName)
				.Add(ImageRecognitionService.param_Category, category ?? string.Empty)
				.Add(ImageRecognitionService.param_Tags, tags ?? string.Empty);

			return HandleDataSetMethodCall(xDoc);
		}

		public DataSet IamgeRecognitionDeleteImage(Guid imagePackageId, string category, Guid imageId) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ImagePackageId, imagePackageId);
			Ignore.InvalidParameter(ImageRecognitionService.param_Category, category);
			Ignore.InvalidParameter(ImageRecognitionService.param_ImageId, imageId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("IamgeRecognitionDeleteImage")
				.Add(PelvedorMethodParameterName.ImagePackageId, imagePackageId)
				.Add(ImageRecognitionService.param_Category, category)
				.Add(ImageRecognitionService.param_ImageId, imageId)
				);
		}

		[GZip]
		public DataSet GetRegisteredUsers(Guid applicationId) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationId, applicationId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetRegisteredUsers")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				);
		}

		[GZip]
		public DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationUserId, targetApplicationUserId);
			Ignore.InvalidParameter(PelvedorMethodParameterName.AuthorizationLevel, authorizationLevel, -1);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("UpdateAuthorizationLevel")
				.Add(PelvedorMethodParameterName.ApplicationUserId, targetApplicationUserId)
				.Add(PelvedorMethodParameterName.AuthorizationLevel, authorizationLevel)
				);
		}

		[GZip]
		public DataSet GetUserInfo(Guid? applicationUserId, Guid? applicationUserAccountId) {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetUserInfo")
				.Add(PelvedorMethodParameterName.ApplicationUserId, applicationUserId)
				.Add(PelvedorMethodParameterName.ApplicationUserAccountId, applicationUserAccountId)
				);
		}

		[GZip]
		public DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId) {
			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetUserAccountInfo")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				.Add(PelvedorMethodParameterName.ApplicationUserId, applicationUserId)
				);
		}

		[GZip]
		public DataSet UpdateAccount(Guid customerApplicationUserId, int value) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.CustomerApplicationUserId, customerApplicationUserId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("UpdateAccount")
				.Add(PelvedorMethodParameterName.CustomerApplicationUserId, customerApplicationUserId)
				.Add(PelvedorMethodParameterName.Value, value)
				);
		}

		[GZip]
		public DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campaignType, string campaignTypeValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationItemId, applicationItemId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("CreateCampaign")
				.Add(PelvedorMethodParameterName.ApplicationItemId, applicationItemId)
				.Add(PelvedorMethodParameterName.Name, name)
				.Add(PelvedorMethodParameterName.ImageId, imageId)
				.Add(PelvedorMethodParameterName.CampaignType, campaignType)
				.Add(PelvedorMethodParameterName.CampaignTypeValue, campaignTypeValue)
				.Add(PelvedorMethodParameterName.CsvConditions, condition)
				.Add(PelvedorMethodParameterName.ValidFrom, validFrom)
				.Add(PelvedorMethodParameterName.ValidUntill, validUntill)
				.Add(PelvedorMethodParameterName.UsageType, usageType)
				.Add(PelvedorMethodParameterName.UsageCount, usageCount)
				);
		}

		[GZip]
		public DataSet GetCampaigns(Guid applicationItemId, ulong modified) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationItemId, applicationItemId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetCampaigns")
				.Add(PelvedorMethodParameterName.ApplicationItemId, applicationItemId)
				.Add(PelvedorMethodParameterName.Modified, modified)
				);
		}

		[GZip]
		public DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.LoyaltyCardApplicationItemId, loyaltyCardApplicationItemId);
			Ignore.InvalidParameter(PelvedorMethodParameterName.CampaignId, campaignId);
			Ignore.InvalidParameter(PelvedorMethodParameterName.CustomerApplicationUserId, customerApplicationUserId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("RedeemCampaign")
				.Add(PelvedorMethodParameterName.LoyaltyCardApplicationItemId, loyaltyCardApplicationItemId)
				.Add(PelvedorMethodParameterName.CampaignId, campaignId)
				.Add(PelvedorMethodParameterName.CustomerApplicationUserId, customerApplicationUserId)
				);
		}

		[GZip]
		public DataSet GetAccountHistory(Guid customerApplicationUserId) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.CustomerApplicationUserId, customerApplicationUserId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetAccountHistory")
				.Add(PelvedorMethodParameterName.CustomerApplicationUserId, customerApplicationUserId)
				);
		}

		/// <summary>
		/// faceId is sent under the Value parameter, and only category is checked, not the package
		/// id.
		/// </summary>
		public DataSet IamgeRecognitionAddCelebrity(Guid imagePackageId, string category, int faceId) {
			Ignore.Contract(ImageRecognitionService.param_Category, category);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("IamgeRecognitionAddCelebrity")
				.Add(PelvedorMethodParameterName.ImagePackageId, imagePackageId)
				.Add(ImageRecognitionService.param_Category, category)
				.Add(PelvedorMethodParameterName.Value, faceId)
				);
		}

		[GZip]
		public DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationId, applicationId);
			Ignore.Contract(PelvedorMethodParameterName.Message, message);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("SendPushMessage")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				.Add(PelvedorMethodParameterName.Message, message)
				.Add(PelvedorMethodParameterName.SendDate, sendDate)
				);
		}

		[GZip]
		public DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationId, applicationId);
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationUserId, targetApplicationUserId);
			Ignore.Contract(PelvedorMethodParameterName.Message, message);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("SendPushMessage")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				.Add(PelvedorMethodParameterName.ApplicationUserId, targetApplicationUserId)
				.Add(PelvedorMethodParameterName.Message, message)
				.Add(PelvedorMethodParameterName.SendDate, sendDate)
				);
		}

		[GZip]
		public DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationId, applicationId);
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationUserId, applicationUserId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetPushMessages")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				.Add(PelvedorMethodParameterName.ApplicationUserId, applicationUserId)
				.Add(PelvedorMethodParameterName.Modified, modified)
				);
		}

		[GZip]
		public DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationId, applicationId);
			Ignore.InvalidParameter(PelvedorMethodParameterName.PushMessageId, pushMessageId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("DeletePushMessage")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				.Add(PelvedorMethodParameterName.PushMessageId, pushMessageId)
				);
		}

		public DataSet IamgeRecognitionAddApplicationLogo(Guid applicationId) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationId, applicationId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("IamgeRecognitionAddApplicationLogo")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				);
		}

		public DataSet IamgeRecognitionTestImage(string imageName, Guid imageId) {
			Ignore.InvalidParameter(ImageRecognitionService.param_ImageId, imageId);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("IamgeRecognitionTestImage")
				.Add(ImageRecognitionService.param_ImageName, imageName)
				.Add(ImageRecognitionService.param_ImageId, imageId)
				);
		}

		[GZip]
		public DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationId, applicationId);
			Ignore.InvalidParameter(PelvedorMethodParameterName.UserIdentifier, userIdentifier);

			return HandleDataSetMethodCall(WcfServiceRequest.MitaDex.Set("GetChats")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				.Add(PelvedorMethodParameterName.ApplicationItemId, applicationItemId)
				.Add(PelvedorMethodParameterName.UserIdentifier, userIdentifier)
				.Add(PelvedorMethodParameterName.Modified, modified)
				);
		}

		[GZip]
		public DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationId, applicationId);
			Ignore.InvalidParameter(PelvedorMethodParameterName.UserIdentifier, userIdentifier);
			Ignore.InvalidParameter(PelvedorMethodParameterName.TargetUserIdentifier, targetUserIdentifier);

			var request = WcfServiceRequest.MitaDex.Set("GetChatMessages")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				.Add(PelvedorMethodParameterName.ApplicationItemId, applicationItemId)
				.Add(PelvedorMethodParameterName.UserIdentifier, userIdentifier)
				.Add(PelvedorMethodParameterName.TargetUserIdentifier, targetUserIdentifier)
				.Add(PelvedorMethodParameterName.Modified, modified)
				.Add(PelvedorMethodParameterName.Page, page)
				.Add(PelvedorMethodParameterName.Count, count);
			// A non-zero Timeout makes HandleDataSetMethodCall set usageService.Timeout to 30000
			// ms for this call and restore the previous value afterwards.
			request.Timeout = TimeSpan.FromSeconds(30);

			return HandleDataSetMethodCall(request);
		}

		[GZip]
		public DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message) {
			Ignore.InvalidParameter(PelvedorMethodParameterName.ApplicationId, applicationId);
			Ignore.InvalidParameter(PelvedorMethodParameterName.FromUserIdentifier, fromUserIdentifier);
			Ignore.InvalidParameter(PelvedorMethodParameterName.TargetUserIdentifier, targetUserIdentifier);
			Ignore.InvalidParameter(PelvedorMethodParameterName.Message, message);

			// fromUserIdentifier is checked under FromUserIdentifier but added under
			// UserIdentifier.
			var request = WcfServiceRequest.MitaDex.Set("SendChatMessage")
				.Add(PelvedorMethodParameterName.ApplicationId, applicationId)
				.Add(PelvedorMethodParameterName.ApplicationItemId, applicationItemId)
				.Add(PelvedorMethodParameterName.UserIdentifier, fromUserIdentifier)
				.Add(PelvedorMethodParameterName.TargetUserIdentifier, targetUserIdentifier)
				.Add(PelvedorMethodParameterName.Message, message);
			// Becomes a 20000 ms service timeout for this call only.
			request.Timeout = TimeSpan.FromSeconds(20);

			return HandleDataSetMethodCall(request);
		}

		/// <summary>
		/// LevelOfExposure is fixed at Public, and Name comes from a string resource.
		/// </summary>
		public ExposureLevel LevelOfExposure { get { return ExposureLevel.Public; } }

		public string Name { get { return Strings._3TN; } }


		public void Initialize() {
		}

		/// <summary>
		/// Uses the same formula as IxvoVoProxy.CalculatePercentage, but the message has no
		/// received byte count and progress goes to usageService. Without compression, 50 of 200
		/// bytes sent gives percentageSent 25 and percentage 10 + 7 = 17, since 30 * 50 / 200
		/// truncates 7.5 to 7.
		/// </summary>
		public void CalculatePercentage(int sentBytes, int size, int recBytes, bool compressing) {
			int percentage = 10;
			int percentageSent = 0;

			if (compressing)
				percentage += 30;

			if (size > 0) {
				percentageSent = 100 * sentBytes / size;
				percentage += 30 * sentBytes / size;
			}

			if (percentageSent > 0)
				usageService.InvokePercentageChanged(percentage, string.Format(Strings._3SL, percentageSent, FileHandler.GetBytesReadable(size)));
		}

		/// <summary>
		/// The unversioned entry point used by most request methods.
		/// </summary>
		internal DataSet HandleDataSetMethodCall(SollevanMethodCallParameters callParams) {
			return HandleDataSetMethodCall(callParams, false);
		}

		/// <summary>
		/// The versioned entry point: the application id must be present but may be Guid.Empty.
		/// </summary>
		internal DataSet FetchDataSetVrm(SollevanMethodCallParameters callParams) {
			return HandleDataSetMethodCall(callParams, true);
		}

		/// <summary>
		/// Every outcome other than a parsed reply is null, so the return value alone cannot tell a
		/// refused request from a failed one.
		/// </summary>
		private DataSet HandleDataSetMethodCall(SollevanMethodCallParameters callParams, bool versioned = false) {
			if (usageService == null) {
				MyDebug.MyWriteLine(Strings.UsageServiceMissing);
				return null;
			}

			// The service's timeout is captured before any change, so the finally block can
			// restore it on every exit, including the early returns.
			int timeout = usageService.Timeout;
			try {
				try {
					var applicationId = DataHelper.GetNullableGuid(DataHelper.GetValue(callParams.Data, ParameterDef.ParametersTable, ParameterDef.ApplicationId));
					// Rejects both a missing id and Guid.Empty here; the rejection is only logged
					// through MyWriteLine and calls no SetError.
					if (!applicationId.HasValue || (!versioned && applicationId == Guid.Empty)) {
						MyDebug.MyWriteLine(Strings._3SN, callParams.Name);
						return null;
					}

					// TimeSpan.Zero keeps the service's current timeout; any other value replaces
					// it, for example 30 seconds becomes 30000 ms.
					if (callParams.Timeout != TimeSpan.Zero) {
						// The cast drops any fractional milliseconds.
						usageService.Timeout = (int)callParams.Timeout.TotalMilliseconds;
						MyDebug.WriteInfo(Strings.TimeoutChanged, usageService.Timeout, timeout);
					}

					using (new WaitFor(callParams.Name, false))
					using (MemoryStream from = new MemoryStream()) {
						// The request writes itself into the stream, and its full length is
						// recorded as UploadByteSize before GetContentUpdate runs.
						callParams.ToStream(from);
						from.Position = 0;
						usageService.UploadByteSize = (int)from.Length;

						byte[] result = null;
						// A thread abort is caught here without SetError, but the runtime raises
						// it again at the end of each handler. It therefore passes through the
						// outer handler as well and leaves the method after the finally block
						// restores the timeout.
						try {
							result = usageService.GetContentUpdate(from.ToArray());
						} catch (WebException ex) {
							// Web errors are logged by status (500 or above, protocol error,
							// timeout; more than one can apply), then stored on the request with
							// SetError, and result stays null.
							var wr = ex.Response as HttpWebResponse;
							if (wr != null) {
								if ((int)wr.StatusCode >= 500) {
									MyDebug.WriteError(Strings._3SO);
								}
							}
							if (ex.Status == WebExceptionStatus.ProtocolError) {
								MyDebug.WriteError(Strings._3SP);
							}
							if (ex.Status == WebExceptionStatus.Timeout) {
								MyDebug.WriteError(Strings.RequestTimedOut);
							}
							callParams.SetError(ex);
						} catch (System.Threading.ThreadAbortException) {
						} catch (SocketException ex) {
							// Socket failures are stored without logging, while any other
							// exception is both logged and stored.
							callParams.SetError(ex);
						} catch (Exception ex) {
							MyDebug.WriteError(ex);
							callParams.SetError(ex);
						}

						// Replies under five bytes count as empty, so a four-byte reply returns
						// null unparsed.
						if (result == null || result.Length < 5)
							return null;

						using (MemoryStream mem = new MemoryStream(result)) {
							// The request that wrote the payload also parses the reply.
							return callParams.Response(mem);
						}
					}
				} catch (System.Threading.ThreadAbortException) {
				}
			} finally {
				// The timeout is restored only if it changed, and each restore is logged.
				if (usageService.Timeout != timeout) {
					MyDebug.WriteInfo(Strings.TimeoutRestored, timeout);
					usageService.Timeout = timeout;
				}
			}
			// Reached only when the outer thread-abort handler finishes; every other path returns
			// earlier.
			return null;
		}
	}
}
