using System;
using System.Threading.Tasks;
namespace A
{
    /// <summary>
    /// Runs an external web call either blocking, as a task, or with success and error callbacks.
    /// </summary>
    interface IExternalWebCaller
    {
        Pelvedor.Services.ExternalWebCallResult Execute(SOQ call);
        Task<Pelvedor.Services.ExternalWebCallResult> ExecuteAsync(SOQ call);
        /// <summary>
        /// Both callbacks default to null, so a caller may pass neither.
        /// </summary>
        [Obsolete("Please use ExecuteAsync instead")]
        void BeginExecute(SOQ call, System.Action onSuccess = null, System.Action<Exception> onError = null);
    }
}
