/*
 * Returns the trimmed Text entry of an ApplicationListItem, or an empty string when the item is
 * null or TextHelper.TryGetValue finds no value in it.
 */
using Pelvedor.Framework.Tools;
using Pelvedor.StaticResources;

namespace Pelvedor.Droid.WebDataTypes.DataRetrieval
{
    internal static class ApplicationListItemHelper
    {
        internal static string GetTrimmedText(ApplicationListItem item)
        {
            if (item == null)
            {
                return string.Empty;
            }
            string text;
            if (TextHelper.TryGetValue(ConvertHelper.GetString(item[ApplicationListItemKeys.Text]), out text))
            {
                return text.Trim();
            }
            return string.Empty;
        }
    }
}
