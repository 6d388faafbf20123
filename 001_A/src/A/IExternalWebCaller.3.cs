/*
 * Contract for running an external web call synchronously, as a Task, or through the obsolete
 * callback-based BeginExecute.
 */
using System;
using System.Threading.Tasks;
namespace A
{
    interface IExternalWebCaller
    {
        Pelvedor.Services.ExternalWebCallResult Execute(Pelvedor.ExternalWebCall call);
        Task<Pelvedor.Services.ExternalWebCallResult> ExecuteAsync(Pelvedor.ExternalWebCall call);
        /// <summary>
        /// Both callbacks are optional and default to null.
        /// </summary>
        [Obsolete("Please use ExecuteAsync instead")]
        void BeginExecute(Pelvedor.ExternalWebCall call, System.Action onSuccess = null, System.Action<Exception> onError = null);
    }
}
