/*
 * Declares the session contract for logging in, logging in through a provider, restoring a
 * session, checking credentials and authorization levels, resetting passwords, registering and
 * confirming accounts. Most operations have a blocking form and a Task-based Async twin with the
 * same arguments. The file also declares a delegate that turns a file path and its web call
 * request into a typed result.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Pelvedor.Services;
namespace A
{
    interface ILocalSessionManager
    {
        ReadOnlyCollection <ApplicationUserAccountLoginProvider> LoginProviders {
            get;
        }
        /// <summary>
        /// Credential checks report through the same ApplicationUserAccountChangePasswordResult
        /// type used for password changes, not through a plain bool.
        /// </summary>
        Pelvedor.Services.ApplicationUserAccountChangePasswordResult CheckCredentials(string userName, string password);
        Task <bool> IsRegisteredAsync(string userName);
        Task <Pelvedor.Services.ApplicationUserAccountChangePasswordResult> CheckCredentialsAsync(string userName, string password);
        bool HasAuthorizationLevel(Pelvedor.Environment.AuthorizationLevel level);
        /// <summary>
        /// prompt defaults to true when the caller omits it; HasAuthorizationLevel takes no such
        /// flag.
        /// </summary>
        bool RequireAuthorizationLevel(Pelvedor.Environment.AuthorizationLevel level, bool prompt = true);
        Task <bool> RequireAuthorizationLevelAsync(Pelvedor.Environment.AuthorizationLevel level, bool prompt = true);
        Pelvedor.Environment.LoginResult Login(string userName, string password);
        Task <Pelvedor.Environment.LoginResult> LoginAsync(string userName, string password);
        /// <summary>
        /// Logs in through an external provider with the given Pelvedor.ApplicationItem account.
        /// </summary>
        Pelvedor.Environment.LoginResult LoginWithProvider(ApplicationUserAccountLoginProvider provider, Pelvedor.ApplicationItem account);
        Task <Pelvedor.Environment.LoginResult> LoginWithProviderAsync(ApplicationUserAccountLoginProvider provider, Pelvedor.ApplicationItem account);
        Pelvedor.Environment.LoginResult RestoreSession();
        Task <Pelvedor.Environment.LoginResult> RestoreSessionAsync();
        bool ResetPassword(string email);
        Task <bool> ResetPasswordAsync(string email);
        /// <summary>
        /// Register and ConfirmAccount both return a bool and also take a callback with an int and
        /// two strings.
        /// </summary>
        bool Register(string userName, string password, string email, string firstName, string lastName, string phoneNumber, System.Action <int, string, string> callback);
        Task <bool> RegisterAsync(string userName, string password, string email, string firstName, string lastName, string phoneNumber, System.Action <int, string, string> callback);
        bool ConfirmAccount(string code, System.Action <int, string, string> callback);
        Task <bool> ConfirmAccountAsync(string code, System.Action <int, string, string> callback);
    }
    /// <summary>
    /// Receives the file path and a request whose ID has type TId, and returns a TResult.
    /// </summary>
    internal delegate TResult FileResultReader<TId, TResult>(string filepath, IWebCallRequest<TId> request);
}
