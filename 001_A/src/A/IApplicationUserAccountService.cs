using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace A
{
    /// <summary>
    /// Account contract with paired synchronous and Task-based forms of each operation, so both
    /// styles of call have the same operations available.
    /// </summary>
    internal interface IApplicationUserAccountService
    {
        ReadOnlyCollection<Pelvedor.Services.ApplicationUserAccountLoginProvider> LoginProviders
        {
            get;
        }

        IRB FindAccount(string userName, string value);

        Task<bool> AccountExistsAsync(string userName);

        Task<IRB> FindAccountAsync(string userName, string value);

        bool HasAuthorization(CP.AuthorizationLevel level);

        /// <summary>
        /// The interactive flag defaults to true when omitted.
        /// </summary>
        bool RequireAuthorization(CP.AuthorizationLevel level, bool interactive = true);

        Task<bool> RequireAuthorizationAsync(CP.AuthorizationLevel level, bool interactive = true);

        /// <summary>
        /// Username and password login, returning a CP.u value.
        /// </summary>
        CP.u Login(string userName, string password);

        Task<CP.u> LoginAsync(string userName, string password);

        CP.u LoginWithProvider(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, Pelvedor.ApplicationItem state);

        Task<CP.u> LoginWithProviderAsync(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, Pelvedor.ApplicationItem state);

        CP.u LoginAsGuest();

        Task<CP.u> LoginAsGuestAsync();

        bool VerifyIdentifier(string identifier);

        Task<bool> VerifyIdentifierAsync(string identifier);

        /// <summary>
        /// Progress callback receives an int and two strings; their meaning is set by the
        /// implementation.
        /// </summary>
        bool Register(string userName, string password, string email, string firstName, string lastName, string extra, Action<int, string, string> progress);

        Task<bool> RegisterAsync(string userName, string password, string email, string firstName, string lastName, string extra, Action<int, string, string> progress);

        bool ResetPassword(string userName, Action<int, string, string> progress);

        Task<bool> ResetPasswordAsync(string userName, Action<int, string, string> progress);
    }
}
