using Pelvedor;
using Pelvedor.Services;
using System.Threading.Tasks;
namespace A
{
    /// <summary>
    /// External web call, in both sync and async form.
    /// </summary>
    internal interface JMW
    {
        ExternalWebCallResult I(Pelvedor.ExternalWebCall I);
        Task<ExternalWebCallResult> W(Pelvedor.ExternalWebCall I);
    }
}
