/*
 * Refreshes cached content by CMSListContent, key, HXR, PKR, or lists of keys or HXR items;
 * removal goes by key only.
 */
using System.Collections.Generic;
using Pelvedor;

namespace A
{
    internal interface IContentCache
    {
        void Refresh(CMSListContent content);
        void Refresh(string key);
        void Refresh(HXR item);
        void Refresh(PKR item);
        void Refresh(List<string> keys);
        void Refresh(List<HXR> items);
        void Remove(string key);
    }
}
