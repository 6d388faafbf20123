/*
 * Declares how an external web call is run: synchronously, as a Task, or through the obsolete
 * callback-based BeginExecute.
 */
using System;
using System.Threading.Tasks;
using Pelvedor.Services;
namespace A
{
    interface IWebCallResult
    {
        ExternalWebCallResult Execute(Pelvedor.ExternalWebCall information);
        Task <ExternalWebCallResult> ExecuteAsync(Pelvedor.ExternalWebCall information);
        [Obsolete("Please use ExecuteAsync instead")]
        void BeginExecute(Pelvedor.ExternalWebCall information, System.Action completed = null, System.Action<System.Exception> failed = null);
    }
}
