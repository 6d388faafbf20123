/*
 * Keeps marks, each with an optional description, as entries in one content list identified by
 * listId. Each entry's Name holds the item's key, converted to a string through JAA.jwo, and its
 * Url holds the URL, so lookups match on both. GetKeyValue picks that key: the Id for ordinary
 * items, or the value of the first qualifying field for list-content items. Mark, Unmark and
 * SetDescription add or remove entries, pass the list to VXA.H and raise a flag that HasChanged
 * reports once and then clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;
using Pelvedor.DataModel;
namespace A
{
    internal static class ContentMarks
    {
        public struct Keys
        {
            public static readonly string None = string.Empty;

            public static readonly string Default = XFY.H(151070);
        }

        /// <summary>
        /// Built from IsKeyField on first use in GetKeyValue and reused on later calls.
        /// </summary>
        private static Func<NMH, bool> fieldFilter;

        internal static bool HasChanged
        {
            // Reading resets the flag. After one change, the first read returns true and a second
            // read returns false until another change is made.
            get
            {
                bool result = ContentMarks.changed;
                ContentMarks.changed = false;
                return result;
            }
        }

        /// <summary>
        /// Returns the value stored as an entry's Name. Items that are not list content use Id. For
        /// list content, the list definition is looked up in the shared CmsData and the first field
        /// passing IsKeyField is taken. Its value is read through the indexer, then through a
        /// property found by VXA.H. Without a definition or a key field, Id is used.
        /// </summary>
        private static object GetKeyValue(AMObject item)
        {
            Pelvedor.CMSListContent cMSListContent = item as Pelvedor.CMSListContent;
            if (cMSListContent == null)
            {
                return item.Id;
            }
            HSA hSA = null;
            // The lock covers only the dictionary read; the field list is used after the lock is
            // released.
            lock (MCA.MitaDex.H.CmsData)
            {
                MCA.MitaDex.H.CmsData.TryGetValue(cMSListContent.CMSListId, out hSA);
            }
            if (hSA != null)
            {
                List<NMH> ns = ((TJH<Pelvedor.CMSListContent>)hSA).V;
                if (ContentMarks.fieldFilter == null)
                {
                    ContentMarks.fieldFilter = ContentMarks.IsKeyField;
                }
                var list = ns.Where(ContentMarks.fieldFilter).ToList();
                if (list.Count > 0)
                {
                    string text = list.First<NMH>().Name;
                    object obj = cMSListContent[text];
                    if (obj != null)
                    {
                        return obj;
                    }
                    System.Reflection.PropertyInfo propertyInfo = VXA.H(cMSListContent.GetType(), text);
                    if (null != propertyInfo)
                    {
                        return propertyInfo.GetValue(cMSListContent, null);
                    }
                }
                return item.Id;
            }
            return item.Id;
        }

        /// <summary>
        /// Each access calls VXA.kbb with listId again; the result is not kept in a field.
        /// </summary>
        private static HSA List
        {
            get
            {
                return VXA.kbb(ContentMarks.listId);
            }
        }

        private static bool changed = false;

        private static readonly Guid listId = new Guid(XFY.H(242012));

        /// <summary>
        /// Matches an entry whose Url equals url, ignoring case, and whose Name parses to id. A
        /// null url never matches, because a missing Url is compared as an empty string. An entry
        /// with an unparsable Name yields Guid.Empty, so it matches an id of Guid.Empty.
        /// </summary>
        private static Pelvedor.CMSListContent Find(Guid id, string url)
        {
            return ContentMarks.List.FirstOrDefault(delegate(Pelvedor.CMSListContent content)
            {
                var name = content.Url ?? string.Empty;
                return name.Equals(url, StringComparison.OrdinalIgnoreCase) &&
                    ContentMarks.ParseName(content) == id;
            });
        }

        private static Pelvedor.CMSListContent Find(AMObject item, string url)
        {
            // The key comparison is ordinal and case-sensitive, while the URL comparison ignores
            // case.
            string key = JAA.jwo(ContentMarks.GetKeyValue(item));
            return ContentMarks.List.FirstOrDefault(delegate(Pelvedor.CMSListContent content)
            {
                var name = content.Url ?? string.Empty;
                return name.Equals(url, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(content.Name, key);
            });
        }

        internal static bool Exists(Guid id, string url)
        {
            return ContentMarks.Find(id, url) != null;
        }

        internal static bool Exists(AMObject item, string url)
        {
            return ContentMarks.Find(item, url) != null;
        }

        internal static string GetDescription(AMObject item, string url)
        {
            var cmslistContent = Find(item, url);

            return (cmslistContent != null) ? cmslistContent.Description : string.Empty;
        }

        /// <summary>
        /// Returns Guid.Empty for a null entry, an empty Name or a Name that is not a GUID.
        /// </summary>
        private static Guid ParseName(Pelvedor.CMSListContent content)
        {
            if (content == null || string.IsNullOrEmpty(content.Name))
            {
                return Guid.Empty;
            }
            Guid result = Guid.Empty;
            Guid.TryParse(content.Name, out result);
            return result;
        }

        internal static void SetDescription(AMObject item, string url, string description)
        {
            Pelvedor.CMSListContent cMSListContent = Find(item, url);
            // A null or empty description removes the whole entry rather than storing an empty
            // text.
            if (string.IsNullOrEmpty(description))
            {
                ContentMarks.SetMarked(item, false, url);
                return;
            }
            // Creates the entry when the item has no mark yet for this URL, so setting a
            // description also marks the item.
            if (cMSListContent == null)
            {
                cMSListContent = new Pelvedor.CMSListContent
                {
                    CMSListId = ContentMarks.List.Id,
                    Name = JAA.jwo(ContentMarks.GetKeyValue(item)),
                    Url = url
                };
                ContentMarks.List.Add(cMSListContent);
            }
            cMSListContent.Description = description;
            ContentMarks.changed = true;
            VXA.H(ContentMarks.List);
        }

        internal static void SetMarked(AMObject item, bool marked, string url)
        {
            var cMSListContent = Find(item, url);
            // Unmarking an item without an entry does nothing and leaves the changed flag as it
            // was.
            if (!marked)
            {
                if (cMSListContent != null)
                {
                    bool flag = ContentMarks.List.Remove(cMSListContent);
                    ContentMarks.changed = true;
                    VXA.H(ContentMarks.List);
                }
                return;
            }
            // Marking an item that already has an entry adds no duplicate and does not set the
            // changed flag.
            if (cMSListContent == null)
            {
                cMSListContent = new Pelvedor.CMSListContent
                {
                    CMSListId = ContentMarks.List.Id,
                    Name = JAA.jwo(ContentMarks.GetKeyValue(item)),
                    Url = url
                };
                ContentMarks.List.Add(cMSListContent);
                ContentMarks.changed = true;
                VXA.H(ContentMarks.List);
            }
        }

        internal static void Mark(AMObject item, string url)
        {
            // Mark and Unmark differ only in the value passed to SetMarked after this call.
            UTA.H(XFY.H(126394), item);
            ContentMarks.SetMarked(item, true, url);
        }

        internal static void Unmark(AMObject item, string url)
        {
            UTA.H(XFY.H(126394), item);
            ContentMarks.SetMarked(item, false, url);
        }

        /// <summary>
        /// A field counts when its DataTypeId equals BV.AA.W and its name contains none of the four
        /// substrings; Contains is case-sensitive here. GetKeyValue uses the first such field in
        /// the definition's order.
        /// </summary>
        private static bool IsKeyField(NMH field)
        {
            return object.Equals(field.DataTypeId, BV.AA.W) &&
                !field.Name.Contains(XFY.H(241972)) &&
                !field.Name.Contains(XFY.H(241993)) &&
                !field.Name.Contains(XFY.H(150212)) &&
                !field.Name.Contains(XFY.H(241141));
        }
    }
}
