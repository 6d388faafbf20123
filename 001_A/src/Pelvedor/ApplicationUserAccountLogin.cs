using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Pelvedor.IoC;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.StaticResources;
using Pelvedor.UI;
using Pelvedor.Utilities;
using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// Represents the various methods associated with signing into an app.
	/// </summary>
	[Register(typeof(IApplicationUserAccountLogin), RegistrationType.Singleton)]
	sealed class ApplicationUserAccountLogin
		: IApplicationUserAccountLogin
	{
		readonly ApplicationSingleton _applicationSingleton;
		readonly AcsConsumer Info;
		ReadOnlyCollection<ApplicationUserAccountLoginProvider> _accountLoginProviders;

		/// <summary>
		/// Reserverd for system use.
		/// </summary>
		private ApplicationUserAccountLogin()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ApplicationUserAccountLogin class.
		/// </summary>
		/// <param name="info">The account service consumer.</param>
		public ApplicationUserAccountLogin(AcsConsumer info)
			: this()
		{
			Enforce.ArgumentNotNull(EncryptedStrings.Get(509851), info);

			_applicationSingleton = IocContainer.Current.Resolve<ApplicationSingleton>();
			_applicationSingleton.NewApplication += app_NewApplication;
			Info = info;

			// The NewApplication event only covers later changes, so the providers for the
			// application that is already current are loaded here, once the fields are set.
			app_NewApplication(_applicationSingleton.CurrentApplicationInfo);
		}

		/// <summary>
		/// Gets the cms URI.
		/// </summary>
		/// <value>
		/// The cms URI.
		/// </value>
		protected ServiceUri CmsUri
		{
			get
			{
				var app = _applicationSingleton.CurrentApplicationInfo;

				return new ServiceUri(String.Format(EncryptedStrings.Get(509213), app.Id));
			}
		}

		/// <summary>
		/// Gets the application login provider list.
		/// </summary>
		/// <value>
		/// The application login provider list.
		/// </value>
		public ReadOnlyCollection<ApplicationUserAccountLoginProvider> AccountLoginProviders
		{
			get { return _accountLoginProviders; }
		}

		/// <summary>
		/// Invokes the error callback, if any.
		/// </summary>
		void RaiseError(Action<int, string, string> onError, int code, string title, string message)
		{
			if (onError != null)
			{
				onError.Invoke(code, title, message);
			}
		}

		/// <summary>
		/// ON NEW APP
		/// </summary>
		/// <param name="eventArgs">Event arguments.</param>
		void app_NewApplication(object sender, ApplicationSingleton.NewApplicationEventArgs eventArgs)
		{
			app_NewApplication(eventArgs.NewApplication);
		}

		/// <summary>
		/// On New Application
		/// </summary>
		/// <param name="app">App.</param>
		void app_NewApplication(ApplicationInfo app)
		{
			// The list is cleared before anything else. A list left over from the previous
			// application never survives a switch, and it stays empty when no application is
			// loaded.
			_accountLoginProviders = new ReadOnlyCollection<ApplicationUserAccountLoginProvider>(new List<ApplicationUserAccountLoginProvider>());

			app = app ?? ApplicationInfo.Empty;
			// A drawing number equal to that of ApplicationInfo.Empty means no real application is
			// loaded. In that case no provider request is sent and the list stays empty.
			if (app.DrawingNo.Equals(ApplicationInfo.Empty.DrawingNo, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			// The list arrives later through the callback. Until then AccountLoginProviders is the
			// empty list set above.
			LoginProviderService.GetAccountLoginProviderList(app.ApplicationWidget[EncryptedStrings.Get(509266)], app_ApplicationUserAccountLoginProviderList);
		}

		/// <summary>
		/// Application User Account Login Provider List.
		/// </summary>
		/// <param name="result">Result.</param>
		void app_ApplicationUserAccountLoginProviderList(string result)
		{
			try
			{
				// A null result keeps the empty list set earlier rather than leaving the field
				// null.
				var list = JsonConvert.DeserializeObject<List<ApplicationUserAccountLoginProvider>>(result);
				if (list != null)
				{
					// Providers with a null or empty Name are dropped. The single-provider path
					// and the provider dialog both rely on the name.
					list = list.Where((g) => { return !String.IsNullOrEmpty(g.Name); }).ToList();
					_accountLoginProviders = new ReadOnlyCollection<ApplicationUserAccountLoginProvider>(list);
				}
			}
			catch (Exception)
			{
				// Any failure to parse the response, including malformed JSON, leaves an empty
				// provider list instead of throwing into the service callback.
				_accountLoginProviders = new ReadOnlyCollection<ApplicationUserAccountLoginProvider>(new List<ApplicationUserAccountLoginProvider>());
			}
		}

		/// <summary>
		/// Hashes the password before it is sent to the service.
		/// </summary>
		/// <returns>The Base64-encoded hash.</returns>
		/// <param name="password">Password.</param>
		string HashPassword(string password)
		{
			// The fixed suffix is appended before hashing, so the same password always gives the
			// same value. SHA-256 gives 32 bytes, which is 44 Base64 characters. A null password
			// hashes the same as an empty one, because concatenation treats null as empty.
			var bytes = Encoding.UTF8.GetBytes(password + EncryptedStrings.Get(509295));
			var sha = new SHA256Managed();
			var hash = sha.ComputeHash(bytes);
			return Convert.ToBase64String(hash);
		}

		/// <summary>
		/// Registers the user without a password and stores the registration token.
		/// </summary>
		/// <returns><c>true</c>, if the registration was accepted, <c>false</c> otherwise.</returns>
		bool RegisterWithoutPassword(string emailAddress, string fullName, string phone, string organization, Action<int, string, string> onError)
		{
			var app = _applicationSingleton.CurrentApplicationInfo;
			// The store is resolved per application id, so stored values are kept apart for each
			// application.
			var fileStore = IocContainer.Current.Resolve<MvFile>(app.Id);

			try
			{
				fileStore.SetValue(EncryptedStrings.Get(181376), emailAddress);
				fileStore.SetValue(EncryptedStrings.Get(181294), fullName);
				// Phone and organization are stored only when given, so an earlier stored value is
				// kept when the caller leaves them empty.
				if (!String.IsNullOrEmpty(phone))
				{
					fileStore.SetValue(EncryptedStrings.Get(181523), phone);
				}
				if (!String.IsNullOrEmpty(organization))
				{
					fileStore.SetValue(EncryptedStrings.Get(181580), organization);
				}
				var data = Info.Register(app.Id, emailAddress, fullName, phone, organization);
				// The response only counts when the table holds exactly one row. Zero rows or
				// several rows fall through to false.
				if (data != null
					&& data.Tables.Contains(EncryptedStrings.Get(182664))
					&& data.Tables[EncryptedStrings.Get(182664)].Rows.Count == 1)
				{
					var row = data.Tables[EncryptedStrings.Get(182664)].Rows[0];
					if (row != null)
					{
						var status = (AuthenticationStatus)ResourceLoader.DeserializeIntString(row[EncryptedStrings.Get(182845)]);
						switch (status)
						{
							// MissingApplicationUser, and any status not listed, ends in false
							// without calling onError.
							case AuthenticationStatus.MissingApplicationUser:
								break;
							case AuthenticationStatus.EmailSent:
							case AuthenticationStatus.AlreadyRegisteredOnOtherDevice:
								// The registration token saved here is the one
								// TryUpdateApplicationActivationCode reads later to complete the
								// registration.
								fileStore.SetValue(EncryptedStrings.Get(508566), row[EncryptedStrings.Get(509326)], null, CmsUri);
								return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Warn(ex);
			}

			return false;
		}

		/// <summary>
		/// Shows the built-in login dialog and waits until it is dismissed.
		/// </summary>
		/// <param name="app">App.</param>
		/// <param name="allowClose">Whether the dialog may be closed by the user.</param>
		void ShowDefaultLoginDialog(ApplicationInfo app, bool allowClose)
		{
			// The calling thread blocks on this event while the dialog runs on the main thread. It
			// must therefore not be called from the main thread, because the presentation is
			// queued there.
			var resetEvent = new ManualResetEvent(false);
			var dialog = LoginDialogBuilder.Build(app.ApplicationWidget, Localizer.Strings[EncryptedStrings.Get(91353)], null, null, app.IsUserRegistrationEnabled, null, () => resetEvent.Set());
			if (dialog != null)
			{
				var presenter = IocContainer.Current.Resolve<IModalViewPresenter>();
				var modalView = new ModalViewOptions
				{
					IsAnimated = true
					, IsStylingEnabled = true
					, ModalViewStyle = ModalViewStyle.CoverVertical
					, HideCloseButton = !allowClose
				};
				// This tracks whether the user closed the view. If so, the presenter has already
				// removed it and no second dismiss is sent.
				var isOpen = true;
				modalView.OnClose += (sender, e) =>
				{
					isOpen = false;
					resetEvent.Set();
				};
				object tokenReceived = null;

				ViewHelper.InvokeOnMainThread(() =>
					{
						tokenReceived = ViewHelper.CreateView(dialog);
						presenter.Present(tokenReceived, modalView);
					});
				// This wakes either on the dialog's completion callback or on the view's OnClose.
				resetEvent.WaitOne();
				// The event is reset so the same event can signal the end of the dismiss below.
				resetEvent.Reset();

				if (isOpen)
				{
					ViewHelper.InvokeOnMainThread(() =>
						{
							presenter.Dismiss(tokenReceived, () => resetEvent.Set());
						});
					resetEvent.WaitOne();
				}
			}
		}

		/// <summary>
		/// Shows the login dialog, or signs in through the only available provider when registration is disabled.
		/// </summary>
		/// <param name="app">App.</param>
		/// <param name="attemptRegistrationIfPossible">Whether the dialog may be closed by the user.</param>
		void ShowUserLoginDialog(ApplicationInfo app, bool attemptRegistrationIfPossible)
		{
			// This path is taken only when registration is off and exactly one named provider is
			// offered, other than the one excluded by name. Then that provider's sign-in opens
			// directly instead of the built-in dialog.
			if (!IocContainer.Current.Resolve<ApplicationSingleton>().CurrentApplicationInfo.IsUserRegistrationEnabled
				&& AccountLoginProviders != null
				&& AccountLoginProviders.Count == 1
				&& !String.Equals(AccountLoginProviders.First().Name, EncryptedStrings.Get(197846), StringComparison.OrdinalIgnoreCase))
			{
				var result = GetUILoginDialogStyle(AccountLoginProviders.First(), app.ApplicationWidget.CreateWidgetNode(Localizer.Strings[EncryptedStrings.Get(91353)], typeof(int), new KeyValuePair<string, string>[0]));
				// Failure and PendingActivation each show a message. Data, Aborted and the other
				// results return silently.
				if (result == AwaitedResultType.Failure)
				{
					IocContainer.Current.Resolve<IDialogService>().ShowMessage(Localizer.Strings[EncryptedStrings.Get(161497)], Localizer.Strings[EncryptedStrings.Get(197284)], new string[] { Localizer.Strings[EncryptedStrings.Get(105097)] }, null, false);
					return;
				}
				if (result == AwaitedResultType.PendingActivation)
				{
					IocContainer.Current.Resolve<IDialogService>().ShowMessage(Localizer.Strings[EncryptedStrings.Get(161497)], Localizer.Strings[EncryptedStrings.Get(197397)], new string[] { Localizer.Strings[EncryptedStrings.Get(105097)] }, null, false);
				}
				return;
			}

			ShowDefaultLoginDialog(app, attemptRegistrationIfPossible);
		}

		/// <summary>
		/// Attempts to complete a pending registration with the stored registration token and the activation code
		/// </summary>
		/// <returns><c>true</c>, if the registration was completed, <c>false</c> otherwise.</returns>
		/// <param name="activationCode">The activation code.</param>
		/// <param name="onError">Response callback when there is an error with the activation code response</param>
		bool TryUpdateApplicationActivationCode(string activationCode, Action<int, string, string> onError)
		{
			var app = _applicationSingleton.CurrentApplicationInfo;

			var fileStore = IocContainer.Current.Resolve<MvFile>(app.Id);
			// This is the token saved by RegisterWithoutPassword. Without it the method reports
			// code -1 and returns false.
			var registrationToken = ResourceLoader.DeserializeGuidString(fileStore.GetValue(EncryptedStrings.Get(508566), null, null, CmsUri));
			if (registrationToken.HasValue)
			{
				try
				{
					var response = IocContainer.Current.Resolve<AcsConsumer>().GetRegistrationStatus(activationCode, registrationToken.Value);
					if (response != null)
					{
						// The response is expected to hold the result table with at least one row.
						// Otherwise an exception is raised, which ends up as error code 1.
						var data = response.Tables[EncryptedStrings.Get(182664)].Rows[0];
						if (data != null)
						{
							var status = (RegistrationStatus)ResourceLoader.DeserializeIntString(data[EncryptedStrings.Get(182845)]);
							switch (status)
							{
								case RegistrationStatus.RegistrationCompleted:
									// The registration is marked complete before the user is
									// built, so the flag is set even if building the user throws.
									fileStore.SetValue(EncryptedStrings.Get(508605), true, null, CmsUri);
									var user = new ApplicationUser
									{
										Id = ResourceLoader.DeserializeGuid(app.ApplicationUser),
										Token = app.ApplicationUser,
										EmailAddress = ResourceLoader.DeserializeString(fileStore.GetValue(EncryptedStrings.Get(181376), String.Empty)),
										FullName = ResourceLoader.DeserializeString(fileStore.GetValue(EncryptedStrings.Get(181294), String.Empty)),
										AuthorizationLevel = ResourceLoader.DeserializeIntString(ResourceLoader.GetColumnValue(data, EncryptedStrings.Get(184133)))
									};
									app.ApplicationUserInstance = user;
									// Persisting is started but not awaited. The method returns
									// true before the save finishes.
									app.ApplicationUserInstance.PersistAsync().ConfigureAwait(false);
									return true;
								case RegistrationStatus.InvalidOperation:
								default:
									return false;
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Code 1 marks an exception during the status request. Code -1 below marks a
					// missing registration token.
					RaiseError(onError, 1, string.Empty, ex.Message);
					Logger.Error(ex);
				}
			}
			else
			{
				RaiseError(onError, -1, string.Empty, EncryptedStrings.Get(509359));
			}

			return false;
		}

		/// <summary>
		/// Changes the password of the signed-in user.
		/// </summary>
		/// <returns>The outcome of the change.</returns>
		/// <param name="oldPassword">Current password.</param>
		/// <param name="newPassword">New password.</param>
		public OperationResult ChangePassword(string oldPassword, string newPassword)
		{
			Enforce.ArgumentNotNullOrEmpty(EncryptedStrings.Get(196393), oldPassword);
			Enforce.ArgumentNotNullOrEmpty(EncryptedStrings.Get(196453), newPassword);

			var result = default(OperationResult);
			// The result stays unsuccessful unless the service answers with code 0.
			result.Success = false;

			var app = IocContainer.Current.Resolve<ApplicationSingleton>().CurrentApplicationInfo;
			if (app == null)
			{
				return result;
			}
			var user = app.ApplicationUserInstance;
			// Only a user with an account id can change a password. Otherwise the unsuccessful
			// result is returned without a service call.
			if (user.AccountId == Guid.Empty)
			{
				return result;
			}

			try
			{
				// Both passwords are hashed in the same way as at sign-in, so the service compares
				// hashed values.
				var data = IocContainer.Current.Resolve<AcsConsumer>().ChangePassword(app.Id, user.EmailAddress, HashPassword(oldPassword), HashPassword(newPassword));
				if (data != null && data.Tables.Contains(EncryptedStrings.Get(182664)))
				{
					var table = data.Tables[EncryptedStrings.Get(182664)];
					if (table != null)
					{
						var responseCode = ResourceLoader.DeserializeIntString(ResourceLoader.GetColumnValue(table, EncryptedStrings.Get(182845)));
						if (responseCode == 0)
						{
							// The user is saved before success is reported, so the caller never
							// sees success ahead of the save.
							Task.WaitAll(user.PersistAsync());
							result.Success = true;
							return result;
						}
						var message = ResourceLoader.DeserializeString(ResourceLoader.GetColumnValue(table, EncryptedStrings.Get(166835)));
						// The service's message is preferred. The localized text is used when the
						// service sends none.
						result.FailureReason = TextHelper.Coalesce(message, Localizer.Strings[EncryptedStrings.Get(318293)]);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}

			return result;
		}

		/// <summary>
		/// Shows the account dialog for the signed-in user.
		/// </summary>
		/// <returns>Always <c>false</c>.</returns>
		/// <param name="parameter">The value handed to the dialog.</param>
		public Task<bool> ShowAccountDialogAsync(string parameter)
		{
			// This runs on a worker thread because ShowAccountDialog blocks until the dialog is
			// closed.
			return Task.Run(() => ShowAccountDialog(parameter));
		}

		/// <summary>
		/// Shows the account dialog and waits until it is dismissed.
		/// </summary>
		bool ShowAccountDialog(string parameter)
		{
			var app = IocContainer.Current.Resolve<ApplicationSingleton>().CurrentApplicationInfo;
			if (app == null)
			{
				return false;
			}
			var user = app.ApplicationUserInstance;
			if (user.AccountId == Guid.Empty)
			{
				return false;
			}

			var dialogType = TypeRegistry.Find(EncryptedStrings.Get(196692));
			if (dialogType != null && dialogType != TypeRegistry.Unknown)
			{
				var resetEvent = new ManualResetEvent(false);
				// The show method is located by reflection, using the name in its ExportedMethod
				// attribute. If the type or method is not found, nothing is shown and the method
				// returns false.
				var showMethod = TypeResolver.Current.GetMethods<ExportedMethodAttribute>(dialogType, TypeResolver.PublicStaticFlags, (attribute) =>
					{
						return attribute.MethodName == EncryptedStrings.Get(597303);
					}).FirstOrDefault();
				if (showMethod != null)
				{
					try
					{
						// Both callbacks and OnClose set the same event, so completing, cancelling
						// or closing all end the wait.
						var dialog = showMethod.Invoke(null, new object[]
							{
								IocContainer.Current.Resolve<ApplicationSingleton>().CurrentContext,
								Localizer.Strings[EncryptedStrings.Get(196661)],
								parameter,
								new Action(() => resetEvent.Set()),
								new Action(() => resetEvent.Set())
							}) as XmlNodeInfo;
						if (dialog != null)
						{
							var modalView = new ModalViewOptions
							{
								IsAnimated = true
								, IsStylingEnabled = true
								, ModalViewStyle = ModalViewStyle.CoverVertical
								, HideCloseButton = false
							};
							modalView.OnClose += (sender, e) => resetEvent.Set();
							object tokenReceived = null;

							ViewHelper.InvokeOnMainThread(() =>
								{
									tokenReceived = ViewHelper.CreateView(dialog);
									IocContainer.Current.Resolve<IModalViewPresenter>().Present(tokenReceived, modalView);
								});
							resetEvent.WaitOne();
							// The event is reset so it can signal the end of the dismiss.
							resetEvent.Reset();

							// Unlike ShowDefaultLoginDialog, this always dismisses, including
							// after the user closed the view.
							ViewHelper.InvokeOnMainThread(() =>
								{
									IocContainer.Current.Resolve<IModalViewPresenter>().Dismiss(tokenReceived, () => resetEvent.Set());
								});
							resetEvent.WaitOne();
						}
					}
					catch (Exception ex)
					{
						Logger.Info(ex);
					}
				}
			}

			// The result is false on every path, whatever happened in the dialog.
			return false;
		}

		/// <summary>
		/// Changes the password of the signed-in user asynchronously.
		/// </summary>
		/// <returns>The outcome of the change.</returns>
		/// <param name="oldPassword">Current password.</param>
		/// <param name="newPassword">New password.</param>
		public Task<OperationResult> ChangePasswordAsync(string oldPassword, string newPassword)
		{
			return Task.Run(() => ChangePassword(oldPassword, newPassword));
		}

		/// <summary>
		/// Gets a value indicating whether this instance has user auth level.
		/// </summary>
		/// <value><c>true</c> if this instance has user auth level; otherwise, <c>false</c>.</value>
		public bool HasUserAuthLevel(AuthorizationLevel authorizationLevel)
		{
			// Public access needs no user at all.
			if (authorizationLevel == AuthorizationLevel.Public)
			{
				return true;
			}
			var app = _applicationSingleton.CurrentApplicationInfo;
			if (app == null || (app != null && (app.ApplicationUserInstance == null)))
			{
				return false;
			}
			var user = app.ApplicationUserInstance;

			if (user.AccountId == Guid.Empty)
			{
				return false;
			}

			// Levels are compared as numbers. For example, a stored level of 2 satisfies a
			// required level whose value is 1 or 2, but not 3.
			return user.AuthorizationLevel >= (int)authorizationLevel;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has valid user credentials
		/// </summary>
		/// <param name="authorizationLevel">The authorization level required</param>
		public bool HasValidUserCredentials(AuthorizationLevel authorizationLevel
			, bool attemptRegistrationIfPossible = true)
		{
			if (authorizationLevel == AuthorizationLevel.Public)
			{
				return true;
			}
			var app = _applicationSingleton.CurrentApplicationInfo;
			if (app == null || (app != null && (app.ApplicationUserInstance == null)))
			{
				return false;
			}
			var user = app.ApplicationUserInstance;
			// Outside single-app mode, a user who already has an account and a positive level is
			// answered at once without any dialog. In single-app mode the checks below always run.
			if (!AppConfiguration.Current.SingleAppMode)
			{
				if (user.AccountId != Guid.Empty
					&& user.AuthorizationLevel > 0)
				{
					return user.AuthorizationLevel >= (int)authorizationLevel;
				}
			}
			if (user.AccountId == Guid.Empty)
			{
				// This may block while the login dialog is open. The user is read again afterwards
				// because sign-in can replace ApplicationUserInstance.
				ShowUserLoginDialog(app, attemptRegistrationIfPossible);
				user = app.ApplicationUserInstance;
			}
			// A user who signed in with too low a level gets false even though an account id is
			// now set.
			if (user.AuthorizationLevel < (int)authorizationLevel)
			{
				return false;
			}

			// Reaching this point still requires an account id, so a dismissed dialog yields
			// false.
			return user.AccountId != Guid.Empty;
		}

		/// <summary>
		/// Invokes the validate credentials checking async.
		/// </summary>
		/// <returns>The validate credentials checking async.</returns>
		public Task<bool> HasValidUserCredentialsAsync(AuthorizationLevel authorizationLevel, bool attemptRegistrationIfPossible = true)
		{
			return Task.Run(() => HasValidUserCredentials(authorizationLevel, attemptRegistrationIfPossible));
		}

		/// <summary>
		/// Login the specified emailAddress and password.
		/// </summary>
		/// <returns>The login result.</returns>
		/// <param name="emailAddress">Email address.</param>
		/// <param name="password">Password.</param>
		public AwaitedResultType Login(string emailAddress, string password)
		{
			Enforce.ArgumentNotNullOrEmpty(EncryptedStrings.Get(221688), emailAddress);
			Enforce.ArgumentNotNullOrEmpty(EncryptedStrings.Get(221602), password);

			var app = _applicationSingleton.CurrentApplicationInfo;
			var fileStore = IocContainer.Current.Resolve<MvFile>(app.Id);

			try
			{
				var data = Info.Login(app.Id, emailAddress, HashPassword(password));
				if (data != null && data.Tables.Contains(EncryptedStrings.Get(182664)))
				{
					var table = data.Tables[EncryptedStrings.Get(182664)];
					// Only the first row is read. An empty table throws and ends as Failure.
					var result = (AwaitedResultType)ResourceLoader.DeserializeIntString(table.Rows[0][EncryptedStrings.Get(182845)]);
					if (result == AwaitedResultType.Success || result == AwaitedResultType.Authenticated)
					{
						var accountId = ResourceLoader.DeserializeGuidString(table.Rows[0][EncryptedStrings.Get(509426)]);
						if (accountId.HasValue)
						{
							// The user is read again from the singleton rather than taken from the
							// local app reference.
							var applicationUser = IocContainer.Current.Resolve<ApplicationSingleton>().CurrentApplicationInfo.ApplicationUserInstance;
							if (applicationUser != null)
							{
								applicationUser.AccountId = accountId.Value;
								applicationUser.IsCMSUser = true;
								Task.WaitAll(applicationUser.PersistAsync());
								return result;
							}
						}
						// A successful status without an account id, or without a user to attach
						// it to, is reported as Failure.
						return AwaitedResultType.Failure;
					}
					if (result == AwaitedResultType.PendingActivation)
					{
						var activationToken = ResourceLoader.DeserializeGuidString(table.Rows[0][EncryptedStrings.Get(509445)]);
						if (activationToken.HasValue)
						{
							// This token is what ActivateAccount later sends with the activation
							// code.
							fileStore.SetValue(EncryptedStrings.Get(509445), activationToken.Value, null, CmsUri);
						}
						return AwaitedResultType.PendingActivation;
					}
					if (result == AwaitedResultType.Denied)
					{
						return AwaitedResultType.Denied;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}

			return AwaitedResultType.Failure;
		}

		/// <summary>
		/// Login async the specified emailAddress and password.
		/// </summary>
		/// <returns>The login result.</returns>
		/// <param name="emailAddress">Email address.</param>
		/// <param name="password">Password.</param>
		public Task<AwaitedResultType> LoginAsync(string emailAddress, string password)
		{
			return Task.Run(() => Login(emailAddress, password));
		}

		/// <summary>
		/// Gets a value indicating whether this instance is registered device.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is registered device; otherwise, <c>false</c>.
		/// </value>
		public AwaitedResultType DoesRegistrationExistForDevice()
		{
			var app = _applicationSingleton.CurrentApplicationInfo;
			if (app != null)
			{
				var resultsDataSet = Info.GetRegistered(app.Id);
				if (resultsDataSet != null)
				{
					// Any non-null response counts as a registration. Its contents are not
					// inspected.
					return AwaitedResultType.Data;
				}
			}
			return AwaitedResultType.Failure;
		}

		/// <summary>
		/// Checks asynchronously whether a registration exists for this device.
		/// </summary>
		/// <returns>The registration result.</returns>
		public Task<AwaitedResultType> DoesRegistrationExistForDeviceAsync()
		{
			return Task.Run(() => DoesRegistrationExistForDevice());
		}

		/// <summary>
		/// Requests a password reset for the specified email address.
		/// </summary>
		/// <returns><c>true</c>, if the request was accepted, <c>false</c> otherwise.</returns>
		/// <param name="emailAddress">Email address.</param>
		public bool ResetPassword(string emailAddress)
		{
			Enforce.ArgumentNotNullOrEmpty(EncryptedStrings.Get(221688), emailAddress);

			try
			{
				var app = IocContainer.Current.Resolve<ApplicationSingleton>().CurrentApplicationInfo;
				if (app == null)
				{
					return false;
				}
				var data = IocContainer.Current.Resolve<AcsConsumer>().ResetPassword(app.Id, emailAddress);
				if (data != null && data.Tables.Contains(EncryptedStrings.Get(182664)))
				{
					var table = data.Tables[EncryptedStrings.Get(182664)];
					if (table != null)
					{
						var responseCode = ResourceLoader.DeserializeIntString(ResourceLoader.GetColumnValue(table, EncryptedStrings.Get(182845)));
						if (responseCode == 0)
						{
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}

			return false;
		}

		/// <summary>
		/// Requests a password reset for the specified email address asynchronously.
		/// </summary>
		/// <returns><c>true</c>, if the request was accepted, <c>false</c> otherwise.</returns>
		/// <param name="emailAddress">Email address.</param>
		public Task<bool> ResetPasswordAsync(string emailAddress)
		{
			return Task.Run(() => ResetPassword(emailAddress));
		}

		/// <summary>
		/// Registers a new user account; without a password only the registration request is sent.
		/// </summary>
		/// <returns><c>true</c>, if the registration was accepted, <c>false</c> otherwise.</returns>
		/// <param name="emailAddress">Email address.</param>
		/// <param name="password">Password.</param>
		/// <param name="fullName">Full name.</param>
		/// <param name="phone">Phone.</param>
		/// <param name="organization">Organization.</param>
		/// <param name="reference">Reference.</param>
		/// <param name="onError">On error callback.</param>
		public bool Register(string emailAddress, string password, string fullName, string phone, string organization, string reference, Action<int, string, string> onError)
		{
			// An empty password goes to registration without a password before the argument checks
			// below, so those checks apply only to password registration.
			if (String.IsNullOrEmpty(password))
			{
				Logger.Info(EncryptedStrings.Get(509504));
				return RegisterWithoutPassword(emailAddress, fullName, phone, organization, onError);
			}

			Enforce.ArgumentNotNullOrEmpty(EncryptedStrings.Get(221688), emailAddress);
			Enforce.ArgumentNotNullOrEmpty(EncryptedStrings.Get(221602), password);
			Enforce.ArgumentNotNullOrEmpty(EncryptedStrings.Get(222101), fullName);

			var app = _applicationSingleton.CurrentApplicationInfo;
			var fileStore = IocContainer.Current.Resolve<MvFile>(app.Id);
			// Only the hash is sent. The plain password is not written to the store.
			password = HashPassword(password);

			try
			{
				fileStore.SetValue(EncryptedStrings.Get(181376), emailAddress);
				fileStore.SetValue(EncryptedStrings.Get(181294), fullName);
				// Unlike RegisterWithoutPassword, all values are stored here even when null or
				// empty, which replaces earlier values.
				fileStore.SetValue(EncryptedStrings.Get(181523), phone);
				fileStore.SetValue(EncryptedStrings.Get(181580), organization);
				fileStore.SetValue(EncryptedStrings.Get(181451), reference);
				var data = Info.Register(app.Id, emailAddress, password, fullName, phone, organization, reference);
				if (data != null && data.Tables.Contains(EncryptedStrings.Get(182664)))
				{
					var row = data.Tables[EncryptedStrings.Get(182664)].Rows[0];
					var responseCode = ResourceLoader.DeserializeIntString(row[EncryptedStrings.Get(182845)]);
					if (responseCode == 0)
					{
						var accountId = ResourceLoader.DeserializeGuid(row[EncryptedStrings.Get(509426)]);
						var activationToken = ResourceLoader.DeserializeGuid(row[EncryptedStrings.Get(509445)]);
						// The account id and activation token are kept for ActivateAccount.
						fileStore.SetValue(EncryptedStrings.Get(509426), accountId, null, CmsUri);
						fileStore.SetValue(EncryptedStrings.Get(509445), activationToken, null, CmsUri);
						return true;
					}
					// The service's own response code is passed to onError. Exceptions use -1, and
					// a response without the result table uses -100 below.
					RaiseError(onError, responseCode, string.Empty, ResourceLoader.DeserializeString(row[EncryptedStrings.Get(166835)]));
					return false;
				}
			}
			catch (Exception ex)
			{
				Logger.Warn(ex);
				RaiseError(onError, -1, string.Empty, ex.Message);
				return false;
			}

			RaiseError(onError, -100, Localizer.Strings[EncryptedStrings.Get(161497)], Localizer.Strings[EncryptedStrings.Get(315699)]);
			return false;
		}

		/// <summary>
		/// Registers a new user account asynchronously.
		/// </summary>
		/// <returns><c>true</c>, if the registration was accepted, <c>false</c> otherwise.</returns>
		public Task<bool> RegisterAsync(string emailAddress, string password, string fullName, string phone, string organization, string reference, Action<int, string, string> onError)
		{
			return Task.Run(() => Register(emailAddress, password, fullName, phone, organization, reference, onError));
		}

		/// <summary>
		/// Activates the user account with the specified activation code.
		/// </summary>
		/// <returns><c>true</c>, if the account was activated, <c>false</c> otherwise.</returns>
		/// <param name="activationCode">The activation code.</param>
		/// <param name="onError">On error callback.</param>
		public bool ActivateAccount(string activationCode, Action<int, string, string> onError)
		{
			Enforce.ArgumentNotNull(EncryptedStrings.Get(221838), activationCode);

			var app = _applicationSingleton.CurrentApplicationInfo;
			var fileStore = IocContainer.Current.Resolve<MvFile>(app.Id);

			try
			{
				var activationToken = ResourceLoader.DeserializeGuidString(fileStore.GetValue(EncryptedStrings.Get(509445), null, null, CmsUri));
				// A missing token or Guid.Empty means no password registration is pending, so
				// activation falls back to the registration-token path.
				if (activationToken.HasValue && activationToken.Value != Guid.Empty)
				{
					var data = Info.ActivateAccount(app.Id, activationCode, activationToken.Value);
					if (data != null && data.Tables.Contains(EncryptedStrings.Get(182664)))
					{
						var row = data.Tables[EncryptedStrings.Get(182664)].Rows[0];
						var responseCode = ResourceLoader.DeserializeIntString(row[EncryptedStrings.Get(182845)]);
						if (responseCode == 0)
						{
							// The account is marked activated before the user object is built.
							fileStore.SetValue(EncryptedStrings.Get(508605), true, null, CmsUri);
							var user = new ApplicationUser
							{
								Id = ResourceLoader.DeserializeGuid(app.ApplicationUser),
								Token = app.ApplicationUser,
								EmailAddress = ResourceLoader.DeserializeString(fileStore.GetValue(EncryptedStrings.Get(181376), String.Empty)),
								FullName = ResourceLoader.DeserializeString(fileStore.GetValue(EncryptedStrings.Get(181294), String.Empty)),
								AuthorizationLevel = ResourceLoader.DeserializeIntString(ResourceLoader.GetColumnValue(row, EncryptedStrings.Get(184133))),
								AccountId = ResourceLoader.DeserializeGuid(ResourceLoader.GetColumnValue(row, EncryptedStrings.Get(509426)))
							};
							app.ApplicationUserInstance = user;
							// Persisting is not awaited, so true is returned before the save
							// completes.
							app.ApplicationUserInstance.PersistAsync().ConfigureAwait(false);
							return true;
						}
						RaiseError(onError, responseCode, string.Empty, ResourceLoader.DeserializeString(row[EncryptedStrings.Get(166835)]));
					}
					// A non-zero code, or a missing table, returns false. onError is called only
					// when a row was read.
					return false;
				}
				return TryUpdateApplicationActivationCode(activationCode, onError);
			}
			catch (Exception ex)
			{
				RaiseError(onError, -1, string.Empty, ex.Message);
			}

			return false;
		}

		/// <summary>
		/// Activates the user account with the specified activation code asynchronously.
		/// </summary>
		/// <returns><c>true</c>, if the account was activated, <c>false</c> otherwise.</returns>
		public Task<bool> ActivateAccountAsync(string activationCode, Action<int, string, string> onError)
		{
			// This also catches argument exceptions thrown by ActivateAccount, so the task yields
			// false instead of faulting.
			return Task.Run(() =>
			{
				try
				{
					return ActivateAccount(activationCode, onError);
				}
				catch (Exception ex)
				{
					Logger.Warn(ex);
				}
				return false;
			});
		}

		/// <summary>
		/// Signs the user in through the specified login provider, showing its login dialog.
		/// </summary>
		/// <returns>The login result.</returns>
		/// <param name="provider">Provider.</param>
		/// <param name="claims">Claims.</param>
		public AwaitedResultType GetUILoginDialogStyle(ApplicationUserAccountLoginProvider provider, XmlNodeInfo claims)
		{
			Enforce.ArgumentNotNull(EncryptedStrings.Get(146970), provider);
			Enforce.ArgumentNotNull(EncryptedStrings.Get(509583), claims);

			// An AutoResetEvent is enough here because the method waits only once.
			var resetEvent = new AutoResetEvent(false);
			var result = AwaitedResultType.Failure;

			// The sign-in view type is found by a fixed id. If it is missing, the method returns
			// Aborted, not Failure.
			var activityType = TypeResolver.FindType(new Guid(EncryptedStrings.Get(509634)));
			if (activityType == null)
			{
				Logger.Info(EncryptedStrings.Get(509707));
				return AwaitedResultType.Aborted;
			}
			var mMethod = TypeResolver.Current.GetMethods<ExportedMethodAttribute>(activityType, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, (attribute) =>
				{
					return String.Equals(attribute.MethodName, EncryptedStrings.Get(509786), StringComparison.OrdinalIgnoreCase);
				}).FirstOrDefault();
			if (mMethod == null)
			{
				return AwaitedResultType.Aborted;
			}

			// The provider view calls this when sign-in finishes. Guid.Empty means the provider
			// did not produce an account.
			Action<object, Guid, Dictionary<string, string>> acsStartActivity = async (sender, accountId, tokens) =>
			{
				if (accountId == Guid.Empty)
				{
					result = AwaitedResultType.Failure;

					resetEvent.Set();
					return;
				}

				var applicationUser = IocContainer.Current.Resolve<ApplicationSingleton>().CurrentApplicationInfo.ApplicationUserInstance;
				if (applicationUser != null)
				{
					applicationUser.AccountId = accountId;
					applicationUser.Tokens = tokens;
					// A provider sign-in marks the user as not a CMS user, unlike Login.
					applicationUser.IsCMSUser = false;
					applicationUser.Provider = provider;
					applicationUser.VerifySubscriptionStatus();
					// The user is saved before the view is dismissed, so state is stored by the time
					// the result is reported.
					await applicationUser.PersistAsync();
				}

				IocContainer.Current.Resolve<IModalViewPresenter>().Dismiss(sender, () =>
				{
					// Data is set only once the dismiss has finished, which then releases the
					// wait.
					result = AwaitedResultType.Data;
					resetEvent.Set();
				});
			};

			var data = mMethod.Invoke(null, new object[] { claims, provider.Name, acsStartActivity }) as XmlNodeInfo;
			if (data == null)
			{
				return AwaitedResultType.Aborted;
			}

			var modalView = new ModalViewOptions
			{
				IsAnimated = true
				, IsStylingEnabled = true
				, ModalViewStyle = ModalViewStyle.CoverVertical
				, OnClose = (sender, e) =>
				{
					// Closing the view from the UI reports Aborted.
					result = AwaitedResultType.Aborted;
					resetEvent.Set();
				}
			};

			ViewHelper.InvokeOnMainThread(() =>
			{
				IocContainer.Current.Resolve<IModalViewPresenter>().Present(data, modalView);
			});

			// This blocks the calling thread until success, failure or close. Like the other
			// dialogs, it must not run on the main thread.
			resetEvent.WaitOne();
			return result;
		}

		/// <summary>
		/// Signs the user in through the specified login provider asynchronously.
		/// </summary>
		/// <returns>The login result.</returns>
		/// <param name="provider">Provider.</param>
		/// <param name="claims">Claims.</param>
		public Task<AwaitedResultType> GetUILoginDialogStyleAsync(ApplicationUserAccountLoginProvider provider, XmlNodeInfo claims)
		{
			return Task.Run(() => GetUILoginDialogStyle(provider, claims));
		}
	}
}
