using Xunit;

namespace Tests.Screens
{
	// Jobs 91 and 90 with a pin: an item under a pin lock (LockType 7) shows the lock's pin field; the first pin entered
	// (the keyboard's Done) is the one the lock keeps and opens the item. On the next start of the app the lock is closed
	// again: a wrong pin is refused with an alert, the kept one opens the item.
	public class PinLockTests
	{
		[Fact]
		public void TheFirstPinIsKeptAndOnlyThatPinOpensTheItemLater()
		{
			var app = new AppDefinition();
			var lockItem = app.Add(AppDefinition.Menu, "Lock", "LockContent", "LockType=7");
			app.Item(lockItem)["WidgetId"] = "B810A398-1C6D-4E02-A4B6-6A54BFD34EFD";
			app.Add(lockItem, "Secret", "Informatie", "text=<p>secret</p>");
			using var device = new Device(app);

			var first = device.Run("click Secret", "type EditText[0] 1234", "enter EditText[0]", "show \"secret\"");
			var later = device.Run("click Secret", "type EditText[0] 9999", "enter EditText[0]", "click Retry", "type EditText[0] 1234",
				"enter EditText[0]", "show \"secret\"");

			Tree.Shows(first, "DWWebView <about:blank> \"secret\"");
			Assert.Contains("host: dialog \"Invalid pincode\" \"The pincode you've entered is incorrect.\" [Retry]", later);
			Tree.Shows(later.Substring(later.IndexOf("chose Retry")), "DWWebView <about:blank> \"secret\"");
		}
	}
}
