/*
 * Sends named remote calls to a web service endpoint and returns each reply as a DataSet.
 * SetServiceUrl creates the service object held in webService, and it must run with a non-empty
 * URL before anything else: without it every request returns null and the event accessors
 * dereference a null field. Each public request method builds a WebCall through
 * AppData.MitaDex.BuildCall, attaches parameters or tables, and hands it to Execute or
 * ExecuteIgnoringContext, both of which lead into Send. Send checks the call's context id and
 * applies any per-call timeout. It then posts the serialized call, routes transport failures into
 * the call's ProcessServerError, parses the reply and restores the original timeout.
 */
using Pelvedor;
using Pelvedor.SollevanUsage;
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Web.Services.Protocols;

namespace A
{
	[DK(AllMembers = true)]
	internal sealed class UsageCommandMethodLibrary : OIL, ICommandMethodLibrary
	{
		/// <summary>
		/// Every SetServiceUrl call replaces this field with a new instance, so handlers added
		/// through TransferProgress or Progress stay on the old instance and do not carry over to
		/// the new URL.
		/// </summary>
		protected UsageWebService webService;

		public UsageCommandMethodLibrary()
		{
		}

		/// <summary>
		/// A null or empty URL clears the service, and Send then returns null for every call; any
		/// other value builds a fresh service instance rather than reusing the current one.
		/// </summary>
		public void SetServiceUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				YK.G(OJK.N(82539), new object[0]);
				// From here on every request method returns null, because Send checks this field
				// first.
				this.webService = null;
			}
			else
			{
				this.webService = new UsageWebService();
				this.webService.R = url;
				try
				{
					// FindServicePoint returns the process-wide ServicePoint for the URL's scheme
					// and host, so turning off Expect100Continue affects every request to that
					// endpoint: request bodies go out without first waiting for a 100-Continue
					// reply.
					System.Net.ServicePoint servicePoint = System.Net.ServicePointManager.FindServicePoint(new Uri(this.webService.R));
					if (servicePoint != null)
					{
						bool expect100Continue = servicePoint.Expect100Continue;
						if (expect100Continue)
						{
							YK.H(OJK.N(81636), new object[]
							{
								this.webService.R
							});
							servicePoint.Expect100Continue = false;
						}
					}
				}
				catch
				{
					// A malformed URL makes the Uri constructor throw, and that failure only skips
					// the ServicePoint change; the new service is still kept with the URL already
					// assigned to R.
					YK.U(OJK.N(81717), new object[0]);
				}
				this.webService.I += new TransferProgressDelegate(this.OnTransferProgress);
			}
		}

		public bool SubmitChanges(Guid applicationId, DataSet changeset)
		{
			// This is the only request that passes the application id into BuildCall; every other
			// method here passes null.
			WebCall command = AppData.MitaDex.BuildCall(OJK.N(82652), new Guid?(applicationId)).AddDataTable(changeset, OJK.N(82679));
			DataSet dataSet = this.Execute(command);
			// The reply DataSet is not used; success is read from the command's GotError flag
			// after Execute has returned.
			return !command.GotError;
		}

		public void SendDataSet(Guid applicationId, DataSet data)
		{
			DataSet dataSet = this.Execute(AppData.MitaDex.BuildCall(OJK.N(82698), null).AddDataTable(data, OJK.N(10770)));
		}

		public void SendAlternateDataSet(Guid applicationId, DataSet data)
		{
			DataSet dataSet = this.Execute(AppData.MitaDex.BuildCall(OJK.N(82717), null).AddDataTable(data, OJK.N(13318)));
		}

		public void SendLocation(decimal lat, decimal lng)
		{
			// Goes through ExecuteIgnoringContext, so it is still sent when the call's context id
			// is Guid.Empty, unlike SendApplicationLocation below, which uses Execute and takes
			// doubles instead of decimals.
			DataSet dataSet = this.ExecuteIgnoringContext(AppData.MitaDex.BuildCall(OJK.N(82734), null).AddParameter(OJK.N(16528), lat).AddParameter(OJK.N(16552), lng));
		}

		public void SendApplicationLocation(double lat, double lng)
		{
			// When UBL.MitaDex.QN is null or equal to ApplicationInfo.Empty, no call is built or
			// sent and the caller gets no return value to tell the difference.
			if (UBL.MitaDex.QN == null || UBL.MitaDex.QN == ApplicationInfo.Empty)
			{
				YK.H(OJK.N(82781), new object[0]);
			}
			else
			{
				DataSet dataSet = this.Execute(AppData.MitaDex.BuildCall(OJK.N(82985), null).AddParameter(OJK.N(83028), UBL.MitaDex.QN.Id).AddParameter(OJK.N(16528), lat).AddParameter(OJK.N(16552), lng));
			}
		}

		public DataSet GetMerchants()
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83055), null));
		}

		public DataSet GetMerchantCategories()
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83096), null));
		}

		public DataSet GetMerchantDetails(Guid merchantId)
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83141), null).AddParameter(OJK.N(83200), merchantId));
		}

		public DataSet GetMerchantOffers(Guid merchantId)
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83221), null).AddParameter(OJK.N(83200), merchantId));
		}

		[UN]
		public DataSet NotificationGetCategories()
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83284), null));
		}

		public DataSet GetNotificationSubscriptions()
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83335), null));
		}

		public DataSet SaveNotificationSettings(DataTable changeset)
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83392), null).AddDataTable(changeset));
		}

		public DataSet GetNotifications(ulong modified)
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83441), null).AddParameter(OJK.N(82297), modified));
		}

		public DataSet SaveItemTable(Guid ownerId, Guid applicationItemId, Guid targetId, DataTable changeset)
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83488), null).AddParameter(OJK.N(83513), applicationItemId).AddParameter(OJK.N(20834), ownerId).AddParameter(OJK.N(83548), targetId).AddDataTable(changeset));
		}

		public DataSet GetStatus()
		{
			// Like SendLocation, this is accepted with an empty context id but is still refused
			// when the id is absent.
			return this.ExecuteIgnoringContext(AppData.MitaDex.BuildCall(OJK.N(83589), null));
		}

		/// <summary>
		/// This shorter overload sends email and name without a password, plus two further
		/// parameters fixed to empty strings; the longer overload below uses the same call name and
		/// the same two empty parameters.
		/// </summary>
		public DataSet RegisterUser(Guid applicationId, string email, string name)
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83618), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(15841), email).AddParameter(OJK.N(18023), name).AddParameter(OJK.N(83643), string.Empty).AddParameter(OJK.N(83656), string.Empty));
		}

		public DataSet RegisterUser(Guid applicationId, string email, string password, string name, string phonenumber)
		{
			// A null phone number is sent as an empty string; the other string arguments are
			// passed exactly as given.
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83618), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(15841), email).AddParameter(OJK.N(83673), password).AddParameter(OJK.N(18023), name).AddParameter(OJK.N(83643), string.Empty).AddParameter(OJK.N(83656), string.Empty).AddParameter(OJK.N(83690), phonenumber ?? string.Empty));
		}

		public DataSet Login(Guid applicationId, string email, string password)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.N(OJK.N(83713), email);
			PEL.N(OJK.N(83673), password);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(18865), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(15841), email).AddParameter(OJK.N(83673), password));
		}

		public DataSet Logout(Guid applicationId)
		{
			PEL.Q(OJK.N(83028), applicationId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83746), null).AddParameter(OJK.N(83028), applicationId));
		}

		public DataSet ChangePassword(Guid applicationId, string email, string oldPassword, string newPassword)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.N(OJK.N(83759), email);
			PEL.N(OJK.N(83784), oldPassword);
			PEL.N(OJK.N(83807), newPassword);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83830), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(15841), email).AddParameter(OJK.N(83859), oldPassword).AddParameter(OJK.N(83882), newPassword));
		}

		public DataSet ResetPassword(Guid applicationId, string email)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.N(OJK.N(83759), email);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(83905), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(15841), email));
		}

		public DataSet SubmitUserCode(Guid applicationId, string code, Guid applicationUserId)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.Q(OJK.N(83932), code);
			PEL.Q(OJK.N(83965), applicationUserId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84024), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(83932), code).AddParameter(OJK.N(83965), applicationUserId));
		}

		public DataSet ValidateCode(string identifier, Guid code)
		{
			PEL.Q(OJK.N(84051), code);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84088), null).AddParameter(OJK.N(84125), identifier).AddParameter(OJK.N(83932), code));
		}

		public DataSet RequestCode(Guid applicationId, string identifier, string email, string message)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.Q(OJK.N(84125), identifier);
			// Null email or message values are sent as empty strings, so the server always
			// receives both parameters.
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84148), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(84125), identifier).AddParameter(OJK.N(83759), email ?? string.Empty).AddParameter(OJK.N(84195), message ?? string.Empty));
		}

		[UN]
		public DataSet GetRegisteredUsers(Guid applicationId)
		{
			PEL.Q(OJK.N(83028), applicationId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84212), null).AddParameter(OJK.N(83028), applicationId));
		}

		[UN]
		public DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel)
		{
			PEL.Q(OJK.N(84249), targetApplicationUserId);
			PEL.T(OJK.N(84296), authorizationLevel, -1);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84333), null).AddParameter(OJK.N(84249), targetApplicationUserId).AddParameter(OJK.N(84296), authorizationLevel));
		}

		/// <summary>
		/// Either id may be null; both are added as given, and AddParameter decides how a missing
		/// value is sent.
		/// </summary>
		[UN]
		public DataSet GetUserInfo(Guid? applicationUserId, Guid? applicationUserAccountId)
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84382), null).AddParameter(OJK.N(84405), applicationUserId).AddParameter(OJK.N(84440), applicationUserAccountId));
		}

		[UN]
		public DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId)
		{
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84489), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(84405), applicationUserId));
		}

		[UN]
		public DataSet UpdateUserInfo(Guid applicationId, Guid applicationUserId, Guid applicationUserAccountId, string name, string email, string phonenumber)
		{
			// The parameter added between email and phone number is always an empty string,
			// whatever the arguments.
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84526), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(84405), applicationUserId).AddParameter(OJK.N(84440), applicationUserAccountId).AddParameter(OJK.N(18023), name).AddParameter(OJK.N(15841), email).AddParameter(OJK.N(84555), string.Empty).AddParameter(OJK.N(15926), phonenumber));
		}

		[UN]
		public DataSet UpdateAccount(Guid customerApplicationUserId, int value)
		{
			PEL.Q(OJK.N(84572), customerApplicationUserId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84623), null).AddParameter(OJK.N(84572), customerApplicationUserId).AddParameter(OJK.N(48580), value));
		}

		[UN]
		public DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campaignType, string campaignTypeValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount)
		{
			PEL.Q(OJK.N(83513), applicationItemId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84650), null).AddParameter(OJK.N(83513), applicationItemId).AddParameter(OJK.N(18023), name).AddParameter(OJK.N(84679), imageId).AddParameter(OJK.N(84694), campaignType).AddParameter(OJK.N(84719), campaignTypeValue).AddParameter(OJK.N(84754), condition).AddParameter(OJK.N(84773), validFrom).AddParameter(OJK.N(84792), validUntill).AddParameter(OJK.N(84815), usageType).AddParameter(OJK.N(84834), usageCount));
		}

		[UN]
		public DataSet GetCampaigns(Guid applicationItemId, ulong modified)
		{
			PEL.Q(OJK.N(83513), applicationItemId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84855), null).AddParameter(OJK.N(83513), applicationItemId).AddParameter(OJK.N(82297), modified));
		}

		[UN]
		public DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId)
		{
			PEL.Q(OJK.N(84880), loyaltyCardApplicationItemId);
			PEL.Q(OJK.N(84937), campaignId);
			PEL.Q(OJK.N(84572), customerApplicationUserId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84958), null).AddParameter(OJK.N(84880), loyaltyCardApplicationItemId).AddParameter(OJK.N(84937), campaignId).AddParameter(OJK.N(84572), customerApplicationUserId));
		}

		[UN]
		public DataSet GetAccountHistory(Guid customerApplicationUserId)
		{
			PEL.Q(OJK.N(84572), customerApplicationUserId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(84987), null).AddParameter(OJK.N(84572), customerApplicationUserId));
		}

		public DataSet QueryItems(Guid applicationId, string where, int count)
		{
			PEL.N(OJK.N(85022), where);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(85043), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(85022), where).AddParameter(OJK.N(85116), count));
		}

		[UN]
		public DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.N(OJK.N(54468), message);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(85145), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(54468), message).AddParameter(OJK.N(85176), sendDate));
		}

		[UN]
		public DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.Q(OJK.N(84249), targetApplicationUserId);
			PEL.N(OJK.N(54468), message);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(85193), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(84249), targetApplicationUserId).AddParameter(OJK.N(54468), message).AddParameter(OJK.N(85176), sendDate));
		}

		[UN]
		public DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.Q(OJK.N(84405), applicationUserId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(85272), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(84405), applicationUserId).AddParameter(OJK.N(82297), modified));
		}

		[UN]
		public DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.Q(OJK.N(85319), pushMessageId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(85346), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(85319), pushMessageId));
		}

		public DataSet GetApplicationData(Guid applicationId)
		{
			PEL.Q(OJK.N(83028), applicationId);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(85381), null).AddParameter(OJK.N(83028), applicationId));
		}

		[UN]
		public DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.Q(OJK.N(85458), userIdentifier);
			return this.Execute(AppData.MitaDex.BuildCall(OJK.N(85487), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(83513), applicationItemId).AddParameter(OJK.N(85458), userIdentifier).AddParameter(OJK.N(82297), modified));
		}

		[UN]
		public DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.Q(OJK.N(85458), userIdentifier);
			PEL.Q(OJK.N(85504), targetUserIdentifier);
			WebCall command = AppData.MitaDex.BuildCall(OJK.N(85545), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(83513), applicationItemId).AddParameter(OJK.N(85458), userIdentifier).AddParameter(OJK.N(85504), targetUserIdentifier).AddParameter(OJK.N(82297), modified).AddParameter(OJK.N(85576), page).AddParameter(OJK.N(85585), count);
			// Send converts this to 30000 ms on the service for this call only and puts the
			// previous timeout back afterwards.
			command.Timeout = TimeSpan.FromSeconds(30.0);
			return this.Execute(command);
		}

		[UN]
		public DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message)
		{
			PEL.Q(OJK.N(83028), applicationId);
			PEL.Q(OJK.N(85596), fromUserIdentifier);
			PEL.Q(OJK.N(85504), targetUserIdentifier);
			PEL.Q(OJK.N(54468), message);
			// fromUserIdentifier is added under the same parameter name that GetChats and
			// GetChatMessages use for userIdentifier, although the check above uses a different
			// name for it.
			WebCall command = AppData.MitaDex.BuildCall(OJK.N(85633), null).AddParameter(OJK.N(83028), applicationId).AddParameter(OJK.N(83513), applicationItemId).AddParameter(OJK.N(85458), fromUserIdentifier).AddParameter(OJK.N(85504), targetUserIdentifier).AddParameter(OJK.N(54468), message);
			// Sending gets 20 seconds against 30 for fetching messages; Send's finally block
			// reverts either value.
			command.Timeout = TimeSpan.FromSeconds(20.0);
			return this.Execute(command);
		}

		public ExposureLevel LevelOfExposure
		{
			get
			{
				// Constant, so it does not vary with the configured service or URL.
				return ExposureLevel.Public;
			}
		}

		public string Name
		{
			get
			{
				return OJK.N(85664);
			}
		}

		/// <summary>
		/// Empty; all setup happens in SetServiceUrl.
		/// </summary>
		public void Initialize()
		{
		}

		/// <summary>
		/// Maps transfer progress onto an overall value that starts at 10, adds 30 once the final
		/// phase is reached, and adds up to 30 more in proportion to bytes processed. For example,
		/// 500 of 1000 bytes gives percent 50 and progress 25 outside the final phase, or 55 inside
		/// it.
		/// </summary>
		public void OnTransferProgress(int bytesProcessed, int totalBytesExpected, int progressPhase, bool isFinalPhase)
		{
			int progress = 10;
			int percent = 0;
			bool finalPhase = isFinalPhase;
			if (finalPhase)
			{
				progress += 30;
			}
			// A total of zero or less skips the division and leaves percent at 0, which suppresses
			// the report entirely.
			bool hasTotal = totalBytesExpected > 0;
			if (hasTotal)
			{
				percent = 100 * bytesProcessed / totalBytesExpected;
				progress += 30 * bytesProcessed / totalBytesExpected;
			}
			bool hasPercent = percent > 0;
			// Integer division truncates, so early updates such as 5 of 1000 bytes give percent 0
			// and are not reported.
			if (hasPercent)
			{
				this.webService.R(progress, string.Format(OJK.N(81820), percent, IU.T((long)totalBytesExpected)));
			}
		}

        public event TransferProgressDelegate TransferProgress
        {
            add
            {
                this.webService.I += value;
            }
            remove
            {
                this.webService.I -= value;
            }
        }

        /// <summary>
        /// Forwards to the current service's J event, with the same dependence on webService being
        /// set and being lost when it is replaced.
        /// </summary>
        public event ProgressCallback Progress
        {
            add
            {
                this.webService.J += value;
            }
            remove
            {
                this.webService.J -= value;
            }
        }

        /// <summary>
        /// This is the default path, which requires the call's context id to be present and not
        /// Guid.Empty.
        /// </summary>
        internal DataSet Execute(WebCall command)
		{
			return this.Send(command, false);
		}

		/// <summary>
		/// Accepts a context id of Guid.Empty but still rejects a call whose id is absent.
		/// </summary>
		internal DataSet ExecuteIgnoringContext(WebCall command)
		{
			return this.Send(command, true);
		}

		/// <summary>
		/// Returns null whenever no reply is parsed: no service, a missing context id, a transport
		/// failure, or a reply shorter than five bytes.
		/// </summary>
		private DataSet Send(WebCall command, bool ignoreMissingContext = false)
		{
			bool noService = this.webService == null;
			if (noService)
			{
				YK.QL(OJK.N(85713), new object[0]);
				return null;
			}
			// protocol keeps the instance that was current on entry, so the finally block restores
			// the timeout on that same object even if SetServiceUrl swaps the field during the
			// call.
			WebClientProtocol protocol = this.webService;
			int timeout = protocol.Timeout;
			try
			{
				// The id is read from command.Data through BN.R and BN.aem, and the rules below
				// decide whether it is acceptable.
				Guid? contextId = BN.aem(BN.R(command.Data, OJK.N(24877), OJK.N(81902)));
				// With no id, missingContext is true for both entry points; with Guid.Empty it is
				// true only when called through Execute; any other id passes.
				bool missingContext = !contextId.HasValue || (!ignoreMissingContext && contextId == Guid.Empty);
				if (missingContext)
				{
					YK.QL(OJK.N(81921), new object[]
					{
						command.Name
					});
					return null;
				}
				// TimeSpan.Zero means the call keeps the service's current timeout; any other
				// value is cast to whole milliseconds, so 20 seconds becomes 20000.
				bool hasTimeout = command.Timeout != TimeSpan.Zero;
				if (hasTimeout)
				{
					protocol.Timeout = (int)command.Timeout.TotalMilliseconds;
					YK.H(OJK.N(85764), new object[]
					{
						protocol.Timeout,
						timeout
					});
				}
				using (new LOL(command.Name, false))
				{
					using (MemoryStream memoryStream = new MemoryStream())
					{
						// The call is serialized into memory first so that its length can be
						// stored on the service before the bytes are sent as one array.
						command.WriteTo(memoryStream);
						memoryStream.Position = 0L;
						this.webService.X = (int)memoryStream.Length;
						byte[] array = null;
						try
						{
							array = this.webService.GetContentUpdate(memoryStream.ToArray());
						}
						catch (System.Net.WebException ex)
						{
							// The status-code, protocol-error and timeout checks are independent,
							// so one exception can match several of them, for example an HTTP 503
							// response that is also a protocol error; every WebException ends in
							// ProcessServerError.
							System.Net.HttpWebResponse httpWebResponse = ex.Response as System.Net.HttpWebResponse;
							bool hasResponse = httpWebResponse != null;
							if (hasResponse)
							{
								if ((int)httpWebResponse.StatusCode >= 500)
								{
									YK.U(OJK.N(81974), new object[0]);
								}
							}
							bool protocolError = ex.Status == System.Net.WebExceptionStatus.ProtocolError;
							if (protocolError)
							{
								YK.U(OJK.N(81999), new object[0]);
							}
							bool timedOut = ex.Status == System.Net.WebExceptionStatus.Timeout;
							if (timedOut)
							{
								YK.U(OJK.N(85869), new object[0]);
							}
							command.ProcessServerError(ex);
						}
						catch (System.Net.Http.HttpRequestException requestException)
						{
							// An HttpRequestException goes through VTL.Q first, and
							// ProcessServerError receives that result rather than the original
							// exception.
							command.ProcessServerError(VTL.Q(requestException));
						}
						catch (ThreadAbortException)
						{
						}
						catch (System.Net.Sockets.SocketException socketException)
						{
							command.ProcessServerError(socketException);
						}
						catch (Exception ex2)
						{
							// Any other exception goes to YK.U and then to ProcessServerError; in
							// every handled failure array stays null, so the check below returns
							// null.
							YK.U(ex2);
							command.ProcessServerError(ex2);
						}
						// A reply shorter than five bytes, for example a 4-byte body, counts as no
						// result and is never parsed.
						if (array == null || array.Length < 5)
						{
							return null;
						}
						using (MemoryStream memoryStream2 = new MemoryStream(array))
						{
							// The reply bytes get their own stream and are passed to command.aoo,
							// whose DataSet becomes the result.
							return command.aoo(memoryStream2);
						}
					}
				}
			}
			catch (ThreadAbortException)
			{
			}
			finally
			{
				// This runs on every exit, including the early returns above, so a per-call
				// timeout such as 30000 ms from GetChatMessages never carries over to later calls.
				bool timeoutChanged = protocol.Timeout != timeout;
				if (timeoutChanged)
				{
					YK.H(OJK.N(85904), new object[]
					{
						timeout
					});
					protocol.Timeout = timeout;
				}
			}
			return null;
		}
	}
}
