/*
 * Value type pairing a name with a list of settings rows.
 */
namespace A
{
    using System.Collections.Generic;

    internal struct ItemGroup
    {
        public string Name;
        public List<Pelvedor.SettingsRow> Items;
    }
}
