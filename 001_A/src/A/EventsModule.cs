/*
 * Module subclass of QMI whose overrides map an item to an Id-based string and to a BHI instance.
 */
namespace A
{
    [UV("Events", 1, "Pelvedor CMS")]
    internal sealed class EventsModule : QMI<THI>
    {
        public EventsModule()
        {
        }

        protected override string QBV(CMI item)
        {
            // The item's Id fills the format string that YTB.V returns.
            return string.Format(YTB.V(177269), (object)item.Id);
        }

        protected override THI YBV(CMI item)
        {
            // Wrapping TT.XM.WI in a Nullable means the Guid passed always has a value.
            return new BHI(item, new System.Nullable<System.Guid>(TT.XM.WI), true);
        }
    }
}
