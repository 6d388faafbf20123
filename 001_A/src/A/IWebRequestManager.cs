using System.Threading.Tasks;

namespace A {
    /// <summary>
    ///     Interface for a web request manager
    /// </summary>
    internal interface IWebRequestManager {
        /// <summary>
        /// Runs the web call and returns its result, and ExecuteAsync is the async variant.
        /// </summary>
        Pelvedor.Services.ExternalWebCallResult Execute(Pelvedor.ExternalWebCall call);
        Task<Pelvedor.Services.ExternalWebCallResult> ExecuteAsync(Pelvedor.ExternalWebCall call);
    }
}
