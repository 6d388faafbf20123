using Android.Webkit;
using Java.Interop;

namespace Pelvedor
{
	/// <summary>
	/// The object a custom JS page reaches as window._AMCallback: ExecuteScript wraps each script in
	/// SetReply(...), which stores the value and wakes the wait for it.
	/// </summary>
	internal class JSCallback : Java.Lang.Object
	{
		public string reply;

		[JavascriptInterface]
		[Export("SetReply")]
		public void SetReply(string value)
		{
			this.reply = value;
			var replyEvent = CustomJSViewController.jsReplyEvent;
			if (replyEvent != null)
				replyEvent.Set();
		}
	}
}
