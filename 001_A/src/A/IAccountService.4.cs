/*
 * Contract for user account work: credential and authorization checks, sign-in with a password or
 * a login provider, sign-out, password reset, registration and verification. Most operations come
 * as a blocking method paired with a Task-returning twin.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Pelvedor.Services;

namespace A
{
    internal interface IAccountService
    {
        ReadOnlyCollection<ApplicationUserAccountLoginProvider> LoginProviders { get; }

        YHR CheckCredentials(string username, string password);
        /// <summary>
        /// Unlike the two-argument overload, this one takes only a username and yields a bool, not
        /// a YHR.
        /// </summary>
        Task<bool> CheckCredentialsAsync(string username);
        Task<YHR> CheckCredentialsAsync(string username, string password);
        bool HasAuthorization(Pelvedor.Environment.AuthorizationLevel level);
        /// <summary>
        /// Optional defaults such as prompt = true are bound at the call site from the caller's
        /// static type. Calls made through this interface therefore get true, whatever default an
        /// implementation declares.
        /// </summary>
        bool EnsureAuthorization(Pelvedor.Environment.AuthorizationLevel level, bool prompt = true);
        Task<bool> EnsureAuthorizationAsync(Pelvedor.Environment.AuthorizationLevel level, bool prompt = true);
        ST.u SignIn(string username, string password);
        Task<ST.u> SignInAsync(string username, string password);
        ST.u SignInWith(ApplicationUserAccountLoginProvider provider, GKR context);
        Task<ST.u> SignInWithAsync(ApplicationUserAccountLoginProvider provider, GKR context);
        ST.u SignOut();
        Task<ST.u> SignOutAsync();
        bool RequestPasswordReset(string email);
        Task<bool> RequestPasswordResetAsync(string email);
        bool Register(string username, string password, string email, string firstName, string lastName, string extra, Action<int, string, string> onError);
        Task<bool> RegisterAsync(string username, string password, string email, string firstName, string lastName, string extra, Action<int, string, string> onError);
        bool Verify(string code, Action<int, string, string> onError);
        Task<bool> VerifyAsync(string code, Action<int, string, string> onError);
    }
}
