using System;
using System.Linq;
using Pelvedor;
using Xunit;
using Method = Pelvedor.Environment.DataProviderMethod;

namespace Tests.Checkout
{
	// The shop's manual checkout (100, 101) against the app builder's server's API (stubs/AppServer), through the app's
	// own web calls as the confirmation screen sends them.
	[Collection("Device")]
	public class ManualCheckoutTests
	{
		static Pelvedor.Services.ExternalWebCallResult Send(ExternalWebCall call) => AppData.Services.IWebWorkerService.ExecuteAsync(call).Result;

		[Fact]
		public void AnOrderIsPlacedWithTheServer()
		{
			using var server = new ServerHost(new AppDefinition());
			var app = server.Connect();
			var url = $"{AppData.MitaDex.ApiUrl}/checkout/manual/{app.Id}/{Guid.NewGuid()}";

			var placed = Send(new ExternalWebCall(url, Method.POST).SetBody("{\"Products\":[{\"Name\":\"Tea\",\"Amount\":2}],\"Email\":\"ann@example.org\"}"));
			Assert.Null(placed.Error);
			Assert.Contains("\"Tea\"", (string)server.Server.Store.Saved.Single(s => s.Key == "Order").Value.Rows[0]["Order"]);
			Assert.Contains("not JSON", Send(new ExternalWebCall(url, Method.POST).SetBody("not json")).Result);
			Assert.Single(server.Server.Store.Saved, s => s.Key == "Order");
		}
	}
}
