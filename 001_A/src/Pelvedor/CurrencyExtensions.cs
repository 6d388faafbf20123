/*
 * Turns a price string into display text that starts with a currency symbol. FormatCurrency
 * resolves the application service, parses the price, then picks the symbol in a fixed order: the
 * application widget's CurrencySelector code, then the item with the given widget id (its symbol
 * cached on that item), then the euro sign. Both currency-code paths go through
 * CurrencyCodeToSymbol, which searches the platform's cultures.
 */
using System;
using System.Globalization;
using System.Linq;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Predefined CultureInfo classes are not available in PCL.
	/// </summary>
	/// <see cref="http://stackoverflow.com/questions/4095418/how-do-i-find-the-culture-info-of-a-particular-currency"/>
	/// <see cref="http://stackoverflow.com/questions/1081164/how-to-find-out-which-currency-a-culture-uses"/>
	internal static class CurrencyExtensions
	{
		/// <summary>
		/// Matching is case-insensitive. If no culture matches, the code itself is returned. The
		/// euro sign is returned only when the code is null or empty.
		/// </summary>
		internal static string CurrencyCodeToSymbol(string code)
		{
			string result = "";
			// Exceptions from building cultures or regions are swallowed, so the fallbacks below
			// still apply.
			try
			{
				result = CultureInfo.GetCultures(CultureTypes.AllCultures)
									.Where(culture => culture.Name.Length > 0 && !culture.IsNeutralCulture)
									.Select(culture => new { culture, region = new RegionInfo(culture.Name) })
									.Where(a => string.Equals(a.region.ISOCurrencySymbol, code, StringComparison.OrdinalIgnoreCase))
									.Select(a => CultureInfo.GetCultureInfoByIetfLanguageTag(a.culture.Name).NumberFormat.CurrencySymbol)
									.FirstOrDefault();
			}
			catch
			{
				//try with other method, but don't log this error
			}
			if (string.IsNullOrEmpty(result))
			{
				result = code;
			}
			if (string.IsNullOrEmpty(result))
			{
				return "€"; //The shell/global resources doesn't contain anything with a currency so use Euro as a default.
			}

			return result;
		}

		internal static string FormatCurrency(this string price)
		{
			try
			{
				IApplicationService applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
				// Without a service, or when the current application is missing or has the empty
				// application's DrawingNo, the input is returned unformatted.
				if (applicationService == null || ApplicationInfo.Empty.DrawingNo.Equals((applicationService.CurrentApplication ?? ApplicationInfo.Empty).DrawingNo, StringComparison.OrdinalIgnoreCase))
				{
					return price;
				}

				IFormatProvider nfi = new CultureInfo("en-US");
				decimal priceDecimal = 0.00m;
				// Commas become dots before the en-US parse. For example, "12,5" parses as 12.5
				// and is shown as the symbol followed by 12.50. Unparseable input is returned as
				// given.
				if (!decimal.TryParse((price ?? string.Empty).Replace(",", "."), NumberStyles.Currency, nfi, out priceDecimal))
				{
					return price;
				}

				var appCurrency = applicationService.CurrentApplication.ApplicationWidget["CurrencySelector"];
				if (!string.IsNullOrEmpty(appCurrency))
				{
					return String.Format(CultureInfo.CurrentCulture, "{0}{1:0.00}", CurrencyCodeToSymbol(appCurrency), priceDecimal);
				}

				var environment = applicationService.CurrentApplication.Items.FirstOrDefault(applicationItem => string.Equals(applicationItem.WidgetId, "EC674817-F772-4FFA-A8FC-53FD49703E17", StringComparison.OrdinalIgnoreCase));
				if (environment != null)
				{
					// The symbol is stored in the item's "__CurrencySymbol" property, so later
					// calls skip the culture scan.
					var currency = environment.CustomProperties.AllKeys.Contains("__CurrencySymbol");
					if (!currency)
					{
						// An empty Currency property uses "6" before the enum conversion.
						var currencyCode = (Environment.Currency)Enum.ToObject(typeof(Environment.Currency), MitaDex.Global.DBInt(environment["Currency"].OrWhenNullOrEmpty("6")));
						environment["__CurrencySymbol"] = CurrencyCodeToSymbol(currencyCode.ToString());
					}
					
					return String.Format(CultureInfo.CurrentCulture, "{0}{1:0.00}", environment["__CurrencySymbol"], priceDecimal);
				}

				return String.Format(CultureInfo.CurrentCulture, "€{0:0.00}", priceDecimal); /*Return default euro*/
			}
			catch
			{
				// On any failure the caller gets the original string back.
				Log.Warning("FormatCurrency errored. Return unformatted");
				return price;
			}
		}
	}

}
