/*
 * Declares the account contract: existence checks, account lookup, authorization checks, and login
 * by password, external provider or guest, plus registration and password reset. Almost every
 * operation has a blocking form and a Task-returning Async form with the same parameters, so an
 * implementer must keep the two behaving alike. Registration and reset report progress through a
 * callback taking an int and two strings.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace A
{
    internal interface IApplicationUserAccountService
    {
        /// <summary>
        /// ReadOnlyCollection gives callers no way to add or remove providers through this
        /// property.
        /// </summary>
        ReadOnlyCollection<Pelvedor.Services.ApplicationUserAccountLoginProvider> LoginProviders
        {
            get;
        }

        /// <summary>
        /// Lookup takes a user name and a second value and returns a change-password result type
        /// rather than a plain account.
        /// </summary>
        Pelvedor.Services.ApplicationUserAccountChangePasswordResult FindAccount(string userName, string value);

        Task<bool> AccountExistsAsync(string userName);

        Task<Pelvedor.Services.ApplicationUserAccountChangePasswordResult> FindAccountAsync(string userName, string value);

        bool HasAuthorization(Pelvedor.Environment.AuthorizationLevel level);

        /// <summary>
        /// When interactive is omitted it defaults to true; the Async overload uses the same
        /// default.
        /// </summary>
        bool RequireAuthorization(Pelvedor.Environment.AuthorizationLevel level, bool interactive = true);

        Task<bool> RequireAuthorizationAsync(Pelvedor.Environment.AuthorizationLevel level, bool interactive = true);

        /// <summary>
        /// Username and password login, returning a Pelvedor.Environment.LoginResult value.
        /// </summary>
        Pelvedor.Environment.LoginResult Login(string userName, string password);

        Task<Pelvedor.Environment.LoginResult> LoginAsync(string userName, string password);

        /// <summary>
        /// The ApplicationItem travels with the provider as the state argument of the provider
        /// login.
        /// </summary>
        Pelvedor.Environment.LoginResult LoginWithProvider(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, Pelvedor.ApplicationItem state);

        Task<Pelvedor.Environment.LoginResult> LoginWithProviderAsync(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, Pelvedor.ApplicationItem state);

        Pelvedor.Environment.LoginResult LoginAsGuest();

        Task<Pelvedor.Environment.LoginResult> LoginAsGuestAsync();

        bool VerifyIdentifier(string identifier);

        Task<bool> VerifyIdentifierAsync(string identifier);

        /// <summary>
        /// Progress receives an int and two strings while registration runs; the bool reports
        /// overall success.
        /// </summary>
        bool Register(string userName, string password, string email, string firstName, string lastName, string extra, Action<int, string, string> progress);

        Task<bool> RegisterAsync(string userName, string password, string email, string firstName, string lastName, string extra, Action<int, string, string> progress);

        bool ResetPassword(string userName, Action<int, string, string> progress);

        Task<bool> ResetPasswordAsync(string userName, Action<int, string, string> progress);
    }
}
