/*
 * Turns a numeric string into a display amount prefixed with a currency symbol. FormatCurrency
 * resolves QIN from the service locator and parses the number. It takes the symbol from the
 * "Currency" widget setting, then from a main-menu item's stored properties, and otherwise uses a
 * fixed euro sign. GetCurrencySymbol maps an ISO code to a symbol by scanning the installed
 * cultures.
 */
using System;
using System.Globalization;
using System.Linq;
using Pelvedor;

namespace A
{
    internal static class CurrencyFormatter
	{
        internal static string GetCurrencySymbol(string isoCurrencyCode)
		{
			string text = "";
			try
			{
				// Neutral and invariant cultures are skipped because RegionInfo needs a specific
				// culture name.
				var list = from culture in CultureInfo.GetCultures(CultureTypes.AllCultures)
					where culture.Name.Length > 0 && !culture.IsNeutralCulture
					select culture;
				text = (from region
					in list.Select(culture => new G<CultureInfo, RegionInfo>(culture, new RegionInfo(culture.Name)))
					where string.Equals(region.region.ISOCurrencySymbol, isoCurrencyCode, StringComparison.OrdinalIgnoreCase)
					select CultureInfo.GetCultureInfoByIetfLanguageTag(region.culture.Name).NumberFormat.CurrencySymbol).FirstOrDefault<string>();
			}
			catch
			{
			}
			// A lookup failure or an unmatched code leaves text empty, so the ISO code itself is
			// returned; "€" is returned only when the code is null or empty too.
			if (string.IsNullOrEmpty(text))
			{
				text = isoCurrencyCode;
			}
			if (string.IsNullOrEmpty(text))
			{
				return "€";
			}
			return text;
		}
		
		internal static string FormatCurrency(string value)
		{
			string text;
			try
			{
				var data = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();

				// A null G is compared as ApplicationInfo.Empty, so a missing or empty application
				// returns the input unformatted.
				if (data == null
					|| ApplicationInfo.Empty.DrawingNo.Equals((data.G ?? ApplicationInfo.Empty).DrawingNo, StringComparison.OrdinalIgnoreCase))
				{
					return value;
				}
				
				var num = new decimal(0, 0, 0, false, 2);
				// "+" is read as the decimal point under invariant culture, so "12+50" parses as
				// 12.50; unparseable input comes back unchanged.
				if (!decimal.TryParse((value ?? string.Empty).Replace("+", "."), NumberStyles.Currency, CultureInfo.InvariantCulture, out num))
				{
					return value;
				}
				text = data.G.ApplicationWidget["Currency"];
				if (!string.IsNullOrEmpty(text))
				{
					return string.Format(CultureInfo.CurrentCulture, "{0} {1}", new object[]
					{
						CurrencyFormatter.GetCurrencySymbol(text),
						num
					});
				}

				var currentInfo = data.G.Items.FirstOrDefault(x => string.Equals(x.WidgetId, NoticesViewManager.MainMenuId, StringComparison.OrdinalIgnoreCase));
				if (currentInfo != null)
				{
					// The symbol is worked out once from "currencyCode" (default "0") and stored
					// under "currency", so later calls reuse it.
					if (!currentInfo.CustomProperties.AllKeys.Contains("currency"))
					{
						Pelvedor.Environment.Currency currency = (Pelvedor.Environment.Currency)Enum.ToObject(typeof(Pelvedor.Environment.Currency), BN.aen(currentInfo["currencyCode"].OrDefault("0")));
						currentInfo["currency"] = CurrencyFormatter.GetCurrencySymbol(currency.ToString());
					}
					return string.Format(CultureInfo.CurrentCulture, "{0} {1}", new object[]
					{
						currentInfo["currency"],
						num
					});
				}
				return string.Format(CultureInfo.CurrentCulture, "{0} €", new object[]
				{
					num
				});
			}
			catch
			{
				YK.U("Unable to Format Currency", Array.Empty<object>());
				return value;
			}
			
		}
    }
}
