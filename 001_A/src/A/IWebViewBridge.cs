/*
 * Contract for running script in a web view, either fire-and-forget with an optional callback or
 * evaluated synchronously or asynchronously, and for navigating.
 */
namespace A
{
    using Pelvedor;
    using System.Threading.Tasks;

    internal interface IWebViewBridge
    {
        void Execute(string script, string callback = null);
        string Evaluate(string script, bool wait = false, int timeout = 1000);
        Task<string> EvaluateAsync(string script);
        void Navigate(string url);
    }
}
