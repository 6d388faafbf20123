using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using static Android.Manifest;

namespace Pelvedor.Services
{
    /// <summary>
    /// Environment here resolves to Pelvedor.Environment, not System.Environment, because names in
    /// the enclosing Pelvedor namespace are found before the file-level using System. Most
    /// operations come as a synchronous method and a Task-returning twin with the same parameters
    /// and result type, so change both together. IsInRole and IsInRoleAsync are documented to show
    /// the login screen when no user is logged in, so they involve UI and are more than a plain
    /// check. HasRequiredAuthorizationLevel is the member whose documentation mentions no login
    /// screen.
    /// </summary>
    internal interface IApplicationUserAccountService
    {
        /// <summary>
        /// Gets the list of supported login providers.
        /// </summary>
        /// <value>The list of supported login providers.</value>
        ReadOnlyCollection<ApplicationUserAccountLoginProvider> SupportedLoginProviders { get; }
        
        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="currentPassword">The current password.</param>
        /// <param name="newPassword">The new password.</param>
        ApplicationUserAccountChangePasswordResult ChangePassword(string currentPassword, string newPassword);

        /// <summary>
        /// Unlike the overload that takes both passwords, this one takes a single reason string,
        /// returns only a bool and has no synchronous twin. Both overloads share a name, so a call
        /// with two strings binds to the other one.
        /// </summary>
        Task<bool> ChangePasswordAsync(string reason);

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="currentPassword">The current password.</param>
        /// <param name="newPassword">The new password.</param>
        /// <returns>The change password result.</returns>
        Task<ApplicationUserAccountChangePasswordResult> ChangePasswordAsync(string currentPassword, string newPassword);


        /// <summary>
        /// Determines whether this instance has required authorization level.
        /// </summary>
        /// <param name="requiredAuthorizationLevel">The required authorization level.</param>
        bool HasRequiredAuthorizationLevel(Environment.AuthorizationLevel requiredAuthorizationLevel);


        /// <summary>
        /// Determines whether the specified minimum authorization level is met.
        /// If no user is logged in, the login screen is displayed.
        /// </summary>
        /// <param name="requiredAuthorizationLevel">The minimum authorization level.</param>
        /// <param name="allowUserToCancelLogin">if set to <c>true</c> [allow user to cancel login].</param>
        /// <param name="loginContext">The login context, which will be displayed in the login screen header.</param>
        /// <returns><c>True</c> if the user meets the authorization level; otherwise <c>false</c></returns>
        bool IsInRole(Environment.AuthorizationLevel requiredAuthorizationLevel, bool allowUserToCancelLogin = true, string loginContext = "application");

        /// <summary>
        /// Determines whether the specified minimum authorization level is met.
        /// If no user is logged in, the login screen is displayed.
        /// </summary>
        /// <param name="requiredAuthorizationLevel">The minimum authorization level.</param>
        /// <param name="allowUserToCancelLogin">if set to <c>true</c> [allow user to cancel login].</param>
        /// <param name="loginContext">The login context types defined in the CMS.</param>
        /// <returns><c>True</c> if the user meets the authorization level; otherwise <c>false</c></returns>
        Task<bool> IsInRoleAsync(Environment.AuthorizationLevel requiredAuthorizationLevel, bool allowUserToCancelLogin = true, string loginContext = "application");



        /// <summary>
        /// Authenticates the user.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="password">The password.</param>
        /// <returns>The login result.</returns>
        Pelvedor.Environment.LoginResult Login(string emailAddress, string password);

        /// <summary>
        /// Authenticates the user.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="password">The password.</param>
        /// <returns>The login result.</returns>
        Task<Environment.LoginResult> LoginAsync(string emailAddress, string password);

        /// <summary>
        /// Authenticates the user with an external login provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="requestingApplicationItem">The requesting application item.</param>
        /// <returns>The login ressult</returns>
        Pelvedor.Environment.LoginResult LoginWithExternalProvider(ApplicationUserAccountLoginProvider provider, ApplicationItem requestingApplicationItem);

        /// <summary>
        /// Authenticates the user with an external login provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="requestingApplicationItem">The requesting application item.</param>
        /// <returns>The login ressult</returns>
        Task<Environment.LoginResult> LoginWithExternalProviderAsync(ApplicationUserAccountLoginProvider provider,
                                                                     ApplicationItem requestingApplicationItem);

        /// <summary>
        /// Logs out the current logged on user.
        /// </summary>
        /// <returns>The login result.</returns>
        Environment.LoginResult LogOff();

        /// <summary>
        /// Logs out the current logged on user.
        /// </summary>
        /// <returns>The login result.</returns>
        Task<Environment.LoginResult> LogOffAsync();

        /// <summary>
        /// Resets the user's password
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        bool ResetPassword(string emailAddress);

        /// <summary>
        /// Deletes the user account
        /// </summary>
        bool DeletePelvedorUserAccount();

        /// <summary>
        /// Resets the user's password
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        Task<bool> ResetPasswordAsync(string emailAddress);

        /// <summary>
        /// Creates a new user based on the specified parameters.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="password">The password.</param>
        /// <param name="fullName">The full name.</param>
        /// <param name="phoneNumber">The phone number.</param>
        /// <param name="onError">The on error.</param>
        bool SignUp(string emailAddress, string password, string fullName, string phoneNumber, Action<int, string, string> onError);

        /// <summary>
        /// Creates a new user based on the specified parameters.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="password">The password.</param>
        /// <param name="fullName">The full name.</param>
        /// <param name="phoneNumber">The phone number.</param>
        /// <param name="onError">The on error.</param>
        Task<bool> SignUpAsync(string emailAddress, string password, string fullName, string phoneNumber, Action<int, string, string> onError);

        /// <summary>
        /// Verifies the signed up user with the specified verifiation code.
        /// </summary>
        /// <param name="verifiationCode">The verifiation code.</param>
        /// <param name="onError">The on error.</param>
        bool Verify(string verifiationCode, Action<int, string, string> onError);

        /// <summary>
        /// Verifies the signed up user with the specified verifiation code.
        /// </summary>
        /// <param name="verificationCode">The verifiation code.</param>
        /// <param name="onError">The on error.</param>
        Task<bool> VerifyAsync(string verificationCode, Action<int, string, string> onError);


        /// <summary>
        /// Synchronous only, with no Task-returning twin unlike most members here. It takes the
        /// profile fields as three plain strings, so the compiler cannot catch arguments passed in
        /// the wrong order.
        /// </summary>
        bool UpdateUserProfile(string name, string email, string phonenumber);
    }
}
