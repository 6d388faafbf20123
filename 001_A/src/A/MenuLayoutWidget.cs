namespace A
{
    [GK("Menu", 8, "Krant")]
    [GK("Menu", 17, "MenuImages")]
    [GK("Menu", 16, "Pretty Lights")]
    [GK("Menu", 19, "Big image menu")]
    internal sealed class MenuLayoutWidget
    {
        public MenuLayoutWidget() { }

        /// <summary>
        /// Hands the item to the shared menu setup (MenuLayoutData.PreInitializeMenuWidget), like the other menu widgets.
        /// </summary>
        public static void PreInitializeWidget(DPI item)
        {
            Pelvedor.MenuLayoutData.PreInitializeMenuWidget(item);
        }
    }
}
