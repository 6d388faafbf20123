/*
 * Contract with six O overloads that accept CMS list content, a string, a property bag, a CMS
 * list, or lists of strings or property bags, plus J taking a string.
 */
using System.Collections.Generic;

namespace A
{
    internal interface SRO
    {
        void O(Pelvedor.CMSListContent content);
        void O(string value);
        void O(Pelvedor.PropertyBag item);
        void O(Pelvedor.CMSList item);
        void O(List<string> values);
        void O(List<Pelvedor.PropertyBag> items);
        void J(string value);
    }
}
