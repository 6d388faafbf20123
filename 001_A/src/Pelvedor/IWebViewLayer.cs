/*
 * Web view contract: clear content, toggle zoom, list available functions, and raise start-request
 * and script-error events.
 */
using Android.Webkit;
using Pelvedor.Scripting;
using System.Collections.Generic;
namespace Pelvedor
{
	interface IWebViewLayer
	{
		void ClearContent(bool complete=false);
		event JavascriptTriggeredStartHandler StartRequested;
		event ScriptExecutionErrorHandler ScriptExecutionError;
		void ToggleZoomControl();
		List<WebViewFunctionInfo> GetAvailableFunctions();
	}
}
