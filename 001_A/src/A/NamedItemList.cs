/*
 * Mutable struct pairing a name with settings rows; copies share one list.
 */
using System.Collections.Generic;
namespace A
{
    struct NamedItemList
    {
        public string Name;
        public List<Pelvedor.SettingsRow> Items;
    }
}
