using Xunit;

namespace Tests.Checkout
{
	public class ManualCheckoutFormTests
	{
		// The manual checkout form (Widgets/Checkout/Templates/CHOManualTemplate.xml): contact and address fields, the
		// pickup-or-delivery choice shown for the default service type, and its submit button.
		[Fact]
		public void ManualCheckoutShowsTheOrderForm()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Order", "InternalCheckoutManual");
			using var device = new Device(app);

			var output = device.Run("click Order", "tree");

			Assert.Contains("DWLabel \"First name\"", output);
			Assert.Contains("DWLabel \"Postal code\"", output);
			Assert.Contains("DWLabel \"Service\"", output);
			Assert.Contains("DWButton \"Next\"", output);
		}
	}
}
