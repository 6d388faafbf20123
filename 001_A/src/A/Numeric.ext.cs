/*
 * Turns ISO currency codes into display symbols and formats price strings with them.
 * GetCurrencySymbol scans the specific .NET cultures for a region that uses the code. FormatPrice
 * parses an amount and looks for a currency code, first on the application widget, then on a
 * currency widget among the items. It then formats the amount with the symbol from
 * GetCurrencySymbol. The static delegate fields are filled on first use and reused by later calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace A
{
    internal static class CurrencyFormatting
    {
        private static Func<CultureInfo, bool> specificCulturePredicate;
        private static Func<CultureInfo, IXG<CultureInfo, RegionInfo>> regionSelector;
        private static Func<IXG<CultureInfo, RegionInfo>, string> symbolSelector;
        private static Func<Pelvedor.ApplicationItem, bool> currencyWidgetPredicate;
        /// <summary>
        /// Runs all cultures through a pipeline: keep the specific ones, pair each with its
        /// RegionInfo, keep those whose ISOCurrencySymbol matches isoCode ignoring case, and take
        /// the first match's CurrencySymbol. When several cultures share a code, the symbol comes
        /// from whichever enumerates first.
        /// </summary>
        internal static string GetCurrencySymbol(string isoCode)
        {
            string result;
            // This delegate stays local because it captures this call's code. The other delegates
            // depend on nothing per call, so they are cached in static fields.
            Func<IXG<CultureInfo, RegionInfo>, bool> isoCodeFilter = null;
            IsoCodeMatcher matcher = new IsoCodeMatcher();
            matcher.IsoCode = isoCode;
            result = "";
            try
            {
                CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
                if (CurrencyFormatting.specificCulturePredicate == null)
                {
                    CurrencyFormatting.specificCulturePredicate = new Func<CultureInfo, bool>(CurrencyFormatting.IsSpecificCulture);
                }
                IEnumerable<CultureInfo> source = Enumerable.Where<CultureInfo>(cultures, CurrencyFormatting.specificCulturePredicate);
                if (CurrencyFormatting.regionSelector == null)
                {
                    CurrencyFormatting.regionSelector = new Func<CultureInfo, IXG<CultureInfo, RegionInfo>>(CurrencyFormatting.ToCultureRegion);
                }
                IEnumerable<IXG<CultureInfo, RegionInfo>> source2 = Enumerable.Select<CultureInfo, IXG<CultureInfo, RegionInfo>>(source, CurrencyFormatting.regionSelector);
                if (isoCodeFilter == null)
                {
                    isoCodeFilter = new Func<IXG<CultureInfo, RegionInfo>, bool>(matcher.Matches);
                }
                IEnumerable<IXG<CultureInfo, RegionInfo>> source3 = Enumerable.Where<IXG<CultureInfo, RegionInfo>>(source2, isoCodeFilter);
                if (CurrencyFormatting.symbolSelector == null)
                {
                    CurrencyFormatting.symbolSelector = new Func<IXG<CultureInfo, RegionInfo>, string>(CurrencyFormatting.GetSymbol);
                }
                result = Enumerable.FirstOrDefault<string>(Enumerable.Select<IXG<CultureInfo, RegionInfo>, string>(source3, CurrencyFormatting.symbolSelector));
            }
            catch
            {
            }
            // With no match, the ISO code itself is returned, so "XYZ" with no matching region
            // yields "XYZ". Only a null or empty code reaches the fixed default.
            if (string.IsNullOrEmpty(result))
            {
                result = matcher.IsoCode;
            }
            if (string.IsNullOrEmpty(result))
            {
                return UXG.I(464759);
            }
            return result;
        }

        /// <summary>
        /// Returns the input unchanged whenever it can't format the price: no provider, an
        /// application matching Empty's drawing number, an unparsable amount, or any exception.
        /// </summary>
        internal static string FormatPrice(string amount)
        {
            try
            {
                PRI provider = Pelvedor.IoC.ServiceLocator.Default.Resolve<PRI>();
                // When QJ is null, Empty stands in for it in the comparison, so the amount comes
                // back before QJ is dereferenced below.
                if (provider == null || Pelvedor.ApplicationInfo.Empty.DrawingNo.Equals((provider.QJ ?? Pelvedor.ApplicationInfo.Empty).DrawingNo, StringComparison.OrdinalIgnoreCase))
                {
                    return amount;
                }
                decimal num = new decimal(0, 0, 0, false, 2);
                // Parsing uses a fixed culture, after one substring of the amount is replaced,
                // while the output below is formatted in the current culture.
                if (!decimal.TryParse((amount ?? string.Empty).Replace(UXG.I(133534), UXG.I(87252)), NumberStyles.Currency, new CultureInfo(UXG.I(81506)), out num))
                {
                    return amount;
                }
                // A currency code on the application widget takes precedence over any currency
                // widget among the items.
                string text = provider.QJ.ApplicationWidget[UXG.I(464762)];
                if (!string.IsNullOrEmpty(text))
                {
                    return string.Format(CultureInfo.CurrentCulture, UXG.I(464795), CurrencyFormatting.GetCurrencySymbol(text), num);
                }
                List<Pelvedor.ApplicationItem> items = provider.QJ.Items;
                if (CurrencyFormatting.currencyWidgetPredicate == null)
                {
                    CurrencyFormatting.currencyWidgetPredicate = new Func<Pelvedor.ApplicationItem, bool>(CurrencyFormatting.IsCurrencyWidget);
                }
                Pelvedor.ApplicationItem currencyWidget = Enumerable.FirstOrDefault<Pelvedor.ApplicationItem>(items, CurrencyFormatting.currencyWidgetPredicate);
                if (currencyWidget != null)
                {
                    // The symbol is computed once and stored on the widget as a custom property,
                    // so later calls read it instead of scanning cultures again. The code is read
                    // from one widget property through RCI.J and VVI.amt, then cast to
                    // BR.Currency, and the enum name is looked up.
                    if (!Enumerable.Contains<string>(currencyWidget.CustomProperties.AllKeys, UXG.I(464818)))
                    {
                        BR.Currency currency = (BR.Currency)Enum.ToObject(typeof(BR.Currency), VVI.amt((object)RCI.J(currencyWidget[UXG.I(166837)], UXG.I(166854))));
                        currencyWidget[UXG.I(464818)] = CurrencyFormatting.GetCurrencySymbol(currency.ToString());
                    }
                    return string.Format(CultureInfo.CurrentCulture, UXG.I(464795), currencyWidget[UXG.I(464818)], num);
                }
                // When no code is found anywhere, the amount is formatted without a symbol.
                return string.Format(CultureInfo.CurrentCulture, UXG.I(464851), num);
            }
            catch
            {
                GMI logEntry = GMI.Q(UXG.I(464870), new object[0]);
                return amount;
            }
        }
        private static bool IsSpecificCulture(CultureInfo culture)
        {
            // Keeps named, non-neutral cultures, and the next step builds a RegionInfo from each
            // of their names.
            return culture.Name.Length > 0 && !culture.IsNeutralCulture;
        }
        private static IXG<CultureInfo, RegionInfo> ToCultureRegion(CultureInfo culture)
        {
            return new IXG<CultureInfo, RegionInfo>(culture, new RegionInfo(culture.Name));
        }
        private static string GetSymbol(IXG<CultureInfo, RegionInfo> cultureRegion)
        {
            // The symbol comes from a culture fetched again by its name as an IETF language tag.
            return CultureInfo.GetCultureInfoByIetfLanguageTag(cultureRegion.culture.Name).NumberFormat.CurrencySymbol;
        }
        private static bool IsCurrencyWidget(Pelvedor.ApplicationItem widget)
        {
            return string.Equals(widget.WidgetId, UXG.I(23291), StringComparison.OrdinalIgnoreCase);
        }

        private sealed class IsoCodeMatcher
        {
            public string IsoCode;
            public IsoCodeMatcher()
            {
            }
            public bool Matches(IXG<CultureInfo, RegionInfo> cultureRegion)
            {
                return string.Equals(cultureRegion.region.ISOCurrencySymbol, this.IsoCode, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
