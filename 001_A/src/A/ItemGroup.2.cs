/*
 * Names a group of items; copies of the struct share the same list.
 */
namespace A
{
    using System.Collections.Generic;
    struct ItemGroup {
        public string Name;
        public List<WQG> Items;
    }
}
