/*
 * Contract for calling an external web endpoint, either blocking or as a Task, with the same
 * result type.
 */
namespace A
{
    using Pelvedor;
    using Pelvedor.Services;
    using CLU;
    using System.Threading.Tasks;

    internal interface IExternalWebCaller
    {
        ExternalWebCallResult Call(FHI request);
        Task<ExternalWebCallResult> CallAsync(FHI request);
    }
}
