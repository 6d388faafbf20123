/*
 * Registered for two Twitter widget types; before initialization it hands any non-null page item
 * to TwitterFactory.Set.
 */
namespace Pelvedor
{
    [CustomWidget("Twitter", CustomWidgetType.Hashlist, "Hashlist")]
    [CustomWidget("Twitter", CustomWidgetType.Timeline, "timeline")]
    internal sealed class TwitterWidget
    {
        public static void PreInitializeWidget(PageItem item)
        {
            if (item == null)
            {
                return;
            }
            TwitterFactory.Set(item);
        }
    }
}
