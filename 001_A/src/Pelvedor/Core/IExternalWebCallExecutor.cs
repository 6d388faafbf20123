/*
 * Runs an ExternalWebCall synchronously or as a Task; the background form with optional success
 * and error callbacks is marked obsolete.
 */
using System;
using System.Threading.Tasks;

using Pelvedor.Services;

namespace Pelvedor.Core
{
    internal interface IExternalWebCallExecutor
    {
        ExternalWebCallResult Execute(ExternalWebCall call);
        Task<ExternalWebCallResult> ExecuteAsync(ExternalWebCall call);

        [Obsolete ("Please use ExecuteAsync instead")]
        void ExecuteInBackground(ExternalWebCall call, Action onSuccess = null, Action<Exception> onError = null);
    }
}
