/*
 * Declares two Guid-returning R overloads and an O member that takes a type either as a Type value
 * or as a type argument limited to ICommandMethodLibrary. Four bool members each have a Task<bool>
 * counterpart: T/H, N/U, X/C and G/Y.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Location;
using Pelvedor;
namespace A
{
    internal interface FZW
    {
        bool V { get; set; }
        string J { get; set; }
        Task Q(ApplicationInfo I = null);
        /// <summary>
        /// The final CZW parameter defaults to CZW.I, so callers that omit it get the enum's first
        /// member.
        /// </summary>
        Guid R(string I, DateTime W, string V, Pelvedor.ArgumentStore J, CZW Q = CZW.I);
        Guid R(Guid I, string W, DateTime V, string J, Pelvedor.ArgumentStore Q, CZW R = CZW.I);
        void D(Guid I);
        void Z(string I);
        void O(Type I);
        void O<I>() where I : ICommandMethodLibrary;
        bool T(Guid I);
        Task<bool> H(Guid I);
        bool N(Guid I);
        Task<bool> U(Guid I);
        bool X();
        Task<bool> C();
        bool G();
        Task<bool> Y();
    }
}
