/*
 * Contract for per-application account handling: login with credentials or an external login
 * provider, logout, registration, password reset and change, account deletion, and
 * authorization-level checks. Most operations come in sync and Task-returning async pairs that
 * take the same arguments.
 */
using static Pelvedor.Environment;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace A
{
    internal interface IAccountService
    {
        /// <summary>
        /// A list of the login providers that we are logged into
        /// </summary>
        ReadOnlyCollection<Pelvedor.Services.ApplicationUserAccountLoginProvider> LoginProviders { get; }
        /// <summary>
        /// Get the account that is associated with a login
        /// </summary>
        YMN GetAccount(string applicationId, string provider);
        /// <summary>
        /// Determines whether a user is logged in.
        /// </summary>
        Task<bool> IsLoggedInAsync(string applicationId);
        /// <summary>
        /// Async form of GetAccount, taking the same application ID and provider name.
        /// </summary>
        Task<YMN> GetAccountAsync(string applicationId, string provider);
        bool HasAuthorizationLevel(AuthorizationLevel level);
        /// <summary>
        /// showLogin and theme are optional with defaults; C# copies default values into each
        /// calling site at compile time, so changing them needs callers rebuilt.
        /// </summary>
        bool EnsureAuthorizationLevel(AuthorizationLevel level, bool showLogin = true, string theme = "application");
        Task<bool> EnsureAuthorizationLevelAsync(AuthorizationLevel level, bool showLogin = true, string theme = "application");
        LoginResult Login(string userName, string password);
        Task<LoginResult> LoginAsync(string userName, string password);
        /// <summary>
        /// Provider-based login also takes an ApplicationItem, unlike the user name and password
        /// overload.
        /// </summary>
        LoginResult Login(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, Pelvedor.ApplicationItem item);
        Task<LoginResult> LoginAsync(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, Pelvedor.ApplicationItem item);
        LoginResult Logout();
        Task<LoginResult> LogoutAsync();
        bool ResetPassword(string email);
        Task<bool> ResetPasswordAsync(string email);
        /// <summary>
        /// Register and DeleteAccount return a bool and also report through an onCompleted callback
        /// taking an int and two strings.
        /// </summary>
        bool Register(string name, string email, string userName, string password, System.Action<int, string, string> onCompleted);
        Task<bool> RegisterAsync(string name, string email, string userName, string password, System.Action<int, string, string> onCompleted);
        bool DeleteAccount(string userName, System.Action<int, string, string> onCompleted);
        Task<bool> DeleteAccountAsync(string userName, System.Action<int, string, string> onCompleted);
        bool ChangePassword(string userName, string oldPassword, string newPassword);
    }
}
