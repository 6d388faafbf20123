/*
 * Interface with Call returning ExternalWebCallResult and CallAsync returning it in a Task, both
 * taking FRA.
 */
using System.Threading.Tasks;
using Pelvedor.Services;
namespace A {
    interface IExternalWebCaller {
        ExternalWebCallResult Call (FRA call);
        Task<ExternalWebCallResult> CallAsync (FRA call);
    }
}
