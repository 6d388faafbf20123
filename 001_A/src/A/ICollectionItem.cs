/*
 * Read-only view of a list entry: Guid identity, display strings, an optional date, and named
 * property lookup through GetProperty.
 */
namespace A {
    internal interface ICollectionItem {
        System.Guid Id { get; }
        string Title { get; }
        string Image { get; }
        string Description { get; }
        System.Nullable<System.DateTime> Date { get; }
        string Subtitle { get; }
        string Url { get; }
        // Get the value of the specified property.
        Pelvedor.CMSListContent GetProperty(string name);
    }
}
