/*
 * Contract for running an external web call, either synchronously or as an awaitable task that
 * returns the same result type.
 */
namespace A
{
    internal interface IExternalWebCallService
    {
        Pelvedor.Services.ExternalWebCallResult Execute(Pelvedor.ExternalWebCall request);
        System.Threading.Tasks.Task<Pelvedor.Services.ExternalWebCallResult> ExecuteAsync(Pelvedor.ExternalWebCall request);
    }
}
