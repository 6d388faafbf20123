/*
 * Turns an ISO 4217 currency code into a display symbol by searching the specific cultures whose
 * region uses that code, and uses it to format price strings. Y reads the branding object, parses
 * the price with a culture named by a stored string, and then takes the symbol from a widget
 * setting or from a property cached on a matching item; otherwise it formats the amount with no
 * symbol. Both routes call V to get the symbol. When there is no branding, the text cannot be
 * parsed, or anything throws, the original price is returned.
 */
using System;
using System.Globalization;
using System.Linq;

namespace A
{
  internal static class LRY
  {
    /// <summary>
    /// Takes the given ISO 4217 currency code and loops through all of the cultures, trying
    /// to find one that best matches.
    /// </summary>
    internal static String V(string isoCode)
    {
      // Starting empty means the fallback to the code itself applies both when no culture matches
      // and when the lookup throws.
      string symbol = "";

      try
      {
        // Cultures with an empty name (the invariant culture) and neutral cultures are dropped
        // because RegionInfo needs a specific culture name. Regions whose ISOCurrencySymbol
        // matches case-insensitively are kept, and the currency symbol of the first match found is
        // used. For example, "eur" yields the symbol of whichever euro culture is enumerated
        // first.
        symbol = CultureInfo
           .GetCultures(CultureTypes.AllCultures)

           .Where(
               (CultureInfo cultureInfo) =>
                    cultureInfo.Name.Length > 0 && !cultureInfo.IsNeutralCulture)

           .Select(
               (CultureInfo cultureInfo) =>
                  new YQH<CultureInfo, RegionInfo>(
                      cultureInfo,
                      new RegionInfo(cultureInfo.Name)))

           .Where(
               (YQH<CultureInfo, RegionInfo> values) =>
                  string.Equals(
                      values.region.ISOCurrencySymbol, isoCode, StringComparison.OrdinalIgnoreCase))

           .Select(
               (YQH<CultureInfo, RegionInfo> values) =>
                  CultureInfo.GetCultureInfoByIetfLanguageTag(values.culture.Name)
                      .NumberFormat.CurrencySymbol)

           .FirstOrDefault();
      }
      catch
      {
      }

      // With no match the code itself is shown, so "XYZ" comes back as "XYZ".
      if (string.IsNullOrEmpty(symbol))
      {
        symbol = isoCode;
      }

      // Reached only when isoCode itself is null or empty.
      if (string.IsNullOrEmpty(symbol))
      {
        return ZQH.V(456194);
      }

      return symbol;
    }

    /// <summary>
    /// Formats a price string with the application's currency symbol.
    /// </summary>
    internal static String Y(String price)
    {
      try
      {
        ZHY branding = CSY.cg_.J<ZHY>();

        // A missing branding object, or one whose DrawingNo equals that of ApplicationInfo.Empty,
        // leaves the price untouched.
        if (branding == null || Pelvedor.ApplicationInfo.Empty.DrawingNo.Equals(
            (branding.Y ?? Pelvedor.ApplicationInfo.Empty).DrawingNo,
            StringComparison.OrdinalIgnoreCase))
        {
          return price;
        }

        decimal amount = (0.00M);

        // A null price becomes an empty string, fails to parse and is returned as null, and any
        // other unparsable text is also returned unchanged.
        if (!decimal.TryParse(

                (price ?? String.Empty).Replace(
                    ZQH.V(74786),
                    ZQH.V(80911)),
                NumberStyles.Currency,
                new CultureInfo(ZQH.V(71759)),
                out amount))
        {
          return price;
        }

        // A currency code in the widget settings takes precedence over the item lookup below.
        string currencyCode = branding.Y.ApplicationWidget[
            ZQH.V(456197)];

        if (!String.IsNullOrEmpty(currencyCode))
        {
          return String.Format(

            CultureInfo.CurrentCulture,
            ZQH.V(456230),
            LRY.V(currencyCode),
            amount);
        }

        JEA currencyItem = branding.Y.Items.FirstOrDefault(
              (JEA candidate) =>
                  string.Equals(
                      candidate.WidgetId, ZQH.V(18873),
                      StringComparison.OrdinalIgnoreCase));

        if (currencyItem != null)
        {
          // The symbol is worked out once and stored on the item under this key, so later calls
          // reuse the stored text.
          if (!currencyItem.CustomProperties.AllKeys.Contains(ZQH.V(456253)))
          {
            WX.Currency currency;

            // The item's value is converted into a WX.Currency, and the member name is looked up
            // by V as a currency code. If the number matches no member, ToString gives its digits,
            // no region matches, and those digits become the symbol.
            currency = (

              (WX.Currency)Enum.ToObject(
                  typeof(WX.Currency),

                  BAY.jty(
                      (object)IRY.V(
                  currencyItem[
              ZQH.V(158846)],
                        ZQH.V(158863)))));

            currencyItem[
                ZQH.V(456253)
            ] = LRY.V(currency.ToString());
          }

          return String.Format(

              CultureInfo.CurrentCulture,
              ZQH.V(456230),
              currencyItem[ZQH.V(456253)],
              amount);
        }

        // Used when neither a setting nor an item supplies a currency, so the amount is formatted
        // on its own.
        return String.Format(

            CultureInfo.CurrentCulture,
            ZQH.V(456286),
            amount);
      }
      catch
      {
        // Any exception is logged and the caller gets the original price text.
        MSY error = MSY.Y(

            ZQH.V(456305), new object[] { });

        return price;
      }
    }
  }
}
