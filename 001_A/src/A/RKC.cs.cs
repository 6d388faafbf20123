/*
 * Contract for scheduling titled, dated messages with an attached command, each identified by a
 * Guid that the caller can supply or get back. Scheduled entries can later be executed, retried or
 * cancelled singly, cancelled by tag, or run as pending or failed batches. Every run call has a
 * synchronous and a Task-based form. Command method libraries are registered by type, either
 * through a Type argument or a generic parameter constrained to ICommandMethodLibrary.
 */
using System;
using System.Threading.Tasks;
namespace A
{
    internal interface ICommandScheduler
    {
        Boolean IsEnabled { get; set; }
        String BaseUrl { get; set; }
        Task InitializeAsync(Pelvedor.ApplicationInfo applicationInfo = null);
        /// <summary>
        /// mode defaults to OKC.Z in both Schedule overloads.
        /// </summary>
        Guid Schedule(String title, DateTime date, String message, Pelvedor.ArgumentStore command, OKC mode = OKC.Z);
        Guid Schedule(Guid id, String title, DateTime date, String message, Pelvedor.ArgumentStore command, OKC mode = OKC.Z);
        void Cancel(Guid id);
        void CancelAll(String tag);
        void RegisterLibrary(Type libraryType);
        void RegisterLibrary<TLibrary>() where TLibrary : Pelvedor.ICommandMethodLibrary;
        Boolean Execute(Guid id);
        Task<Boolean> ExecuteAsync(Guid id);
        Boolean Retry(Guid id);
        Task<Boolean> RetryAsync(Guid id);
        Boolean ExecutePending();
        Task<Boolean> ExecutePendingAsync();
        Boolean RetryFailed();
        Task<Boolean> RetryFailedAsync();
    }
}
