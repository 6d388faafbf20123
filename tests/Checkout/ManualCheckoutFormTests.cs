using System;
using System.Linq;
using Xunit;

namespace Tests.Checkout
{
	[Collection("Device")]
	public class ManualCheckoutFormTests
	{
		// Jobs 100 and 101: a product added to the cart from a data list's detail; the cart's "Checkout >" (manual payment)
		// opens the order form (Widgets/Checkout/Templates/CHOManualTemplate.xml), whose service and delivery-address
		// drop-downs are picked from their lists; "Next" shows the confirmation, and "Confirm order" places the order with
		// the server under the cart's checkout id and shows the thank-you message.
		[Fact]
		public void AnOrderFromTheCartIsPlacedThroughTheManualCheckoutForm()
		{
			var app = new AppDefinition();
			var shop = app.Add(AppDefinition.Menu, "Shop", "DataList");
			app.AddFields(app.AddList(shop, "Name=Tea;Price=2.50"), "Name", "Price");
			app.Item(app.Add(shop, "Detail", "LijstDetail", "template=<container direction=\"vertical\" />"))["WidgetId"] = Guid.NewGuid();
			var cart = app.Add(AppDefinition.Menu, "Cart", "Checkout", "PaymentProvider=3", "ThankYouMessage=Thanks for your order");
			app.Item(cart)["WidgetId"] = new Guid("EC674817-F772-4FFA-A8FC-53FD49703E17");
			using var server = new ServerHost(app);
			using var device = server.Device(app);

			var output = device.Run("click Shop", "click Add to cart", "show $2.50", "click Checkout >", "type DWTextField[0] Ann", "type DWTextField[1] Lee",
				"type DWTextField[2] 0612345678", "type DWTextField[3] ann@example.org", "type DWTextField[6] Mainstreet", "type DWTextField[8] 1234AB",
				"type DWTextField[9] Utrecht", "type DWTextField[10] NL", "click Pickup or delivery", "click Delivery", "click DWPickerWheelView[1]",
				"click Same as above", "click Next", "click Confirm order", "tree");

			// The cart shows the price with its currency's symbol, not its code.
			Assert.Contains("DWLabel \"$2.50\"", output);
			Assert.Contains("host: dialog \"\" \"\" {Pickup|Delivery}", output);
			Assert.Contains("DWWebView #wvContent <about:blank> \"Thanks for your order\"", output);
			var order = (string)server.Server.Store.Saved.Single(s => s.Key == "Order").Value.Rows[0]["Order"];
			Assert.Contains("Tea", order);
			Assert.Contains("Mainstreet", order);
			Assert.Contains($"POST checkout/manual/{AppDefinition.ApplicationId}/{cart} 200", server.Log);
		}

		// Job 101: with pickup chosen and no address asked for (RequireAddress false), the hidden invoice and delivery
		// addresses are not required: a new customer fills the visible fields, and the order goes through.
		[Fact]
		public void PickupNeedsNoAddress()
		{
			var app = new AppDefinition();
			var shop = app.Add(AppDefinition.Menu, "Shop", "DataList");
			app.AddFields(app.AddList(shop, "Name=Tea;Price=2.50"), "Name", "Price");
			app.Item(app.Add(shop, "Detail", "LijstDetail", "template=<container direction=\"vertical\" />"))["WidgetId"] = Guid.NewGuid();
			var cart = app.Add(AppDefinition.Menu, "Cart", "Checkout", "PaymentProvider=3", "RequireAddress=false", "ThankYouMessage=Thanks for your order");
			app.Item(cart)["WidgetId"] = new Guid("EC674817-F772-4FFA-A8FC-53FD49703E17");
			using var server = new ServerHost(app);
			using var device = server.Device(app);

			var output = device.Run("click Shop", "click Add to cart", "click Checkout >", "type DWTextField[0] Ann", "type DWTextField[1] Lee",
				"type DWTextField[2] 0612345678", "type DWTextField[3] ann@example.org", "click Pickup or delivery", "click Pickup", "click Next",
				"click Confirm order", "show Thanks for your order");

			Assert.DoesNotContain("Please enter all the required fields.", output);
			Assert.Contains("Tea", (string)server.Server.Store.Saved.Single(s => s.Key == "Order").Value.Rows[0]["Order"]);
			Assert.Contains($"POST checkout/manual/{AppDefinition.ApplicationId}/{cart} 200", server.Log);
		}

		// Job 100: a product's line in the cart opens the cart item screen (CHODetailsController), with the amount
		// stepper and the button that removes it from the cart.
		[Fact]
		public void ACartLineOpensItsItemScreen()
		{
			var app = new AppDefinition();
			var shop = app.Add(AppDefinition.Menu, "Shop", "DataList");
			app.AddFields(app.AddList(shop, "Name=Tea;Price=2.50"), "Name", "Price");
			app.Item(app.Add(shop, "Detail", "LijstDetail", "template=<container direction=\"vertical\" />"))["WidgetId"] = Guid.NewGuid();
			var cart = app.Add(AppDefinition.Menu, "Cart", "Checkout", "PaymentProvider=3");
			app.Item(cart)["WidgetId"] = new Guid("EC674817-F772-4FFA-A8FC-53FD49703E17");
			using var server = new ServerHost(app);
			using var device = server.Device(app);

			var output = device.Run("click Shop", "click Add to cart", "show Checkout >", "click Tea", "show Remove from cart", "tree");

			Assert.Contains("DWButton \"Continue shopping\"", output);
		}
	}
}
