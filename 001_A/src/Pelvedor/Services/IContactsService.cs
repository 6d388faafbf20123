/*
 * Contract for adding contacts one at a time or in lists, as list content, strings or property
 * bags, or from vCard text.
 */
using System.Collections.Generic;

namespace Pelvedor.Services
{    
    internal interface IContactsService
    {
        void Add(CMSListContent contact);
        void Add(string contact);
        void Add(PropertyBag contact);
        void Add(CMSList contacts);
        void Add(List<string> contacts);
        void Add(List<PropertyBag> contacts);
        void AddFromVCard(string vcardData);
    }
}
