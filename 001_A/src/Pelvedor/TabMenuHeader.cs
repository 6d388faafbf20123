/*
 * Registers MenuTabbar under two widget names and adds only constructors.
 */
namespace Pelvedor
{
    /// <summary>
    /// Tabelitem met widget "Lijst"
    /// </summary>
    [WidgetAttribute("Lijst", 2, "ButtonGroupHeader")]
    [WidgetAttribute("Menu", 4, "buttongroepheader")]
    [System.AppmachineID("33474226-2310-42d6-8e25-3e5ac8e5362a", "Lijst met tabheader")]
    class TabMenuHeader : MenuTabbar
    {
        /// <summary>
        /// Used for serialization
        /// </summary>
        public TabMenuHeader(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership owner) : base(handle, owner)
        {
        }

        /// <summary>
        /// Chains to the ApplicationItem constructor with a null item, unlimited tabs
        /// (int.MaxValue), no icons and no title updates.
        /// </summary>
        public TabMenuHeader() : this(null)
        {

        }

        public TabMenuHeader(ApplicationItem appItem, int maxTabs = int.MaxValue, bool displayIcons = false, bool updateTitle = false) :
            base(appItem, maxTabs, displayIcons, updateTitle)
        {
        }
    }
}
