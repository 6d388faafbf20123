/*
 * Declares a web bridge that pushes or sets headers and evaluates scripts, either blocking or
 * returning a task.
 */
namespace A {

	internal interface IWebBridge {

		void PushHeader(string name, string value = null);

		/// <summary>
		/// When omitted, wait defaults to false and timeout to 1000.
		/// </summary>
		string Evaluate(string script, bool wait = false, int timeout = 1000);
		System.Threading.Tasks.Task<string> EvaluateAsync(string script);

		void SetHeader(string header);
	}
}
