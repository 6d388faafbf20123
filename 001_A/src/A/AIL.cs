/*
 * Stores per-page text entries and on/off flags as items of one CMS list fixed by a Guid. Each
 * item holds a page key in its Name, a unique key in its Url and the text in its Description.
 * Every lookup goes through one of the Find overloads, and PageMarker repeats the same calls with
 * the Default key, so a mark is just an item under the empty key. Every change to the list sets
 * the shared static changed flag and then passes the list to QWL.Y, and HasChanged reports that
 * flag and clears it.
 */
namespace A
{
    using System;
    using System.Linq;

    using Pelvedor;
    using Pelvedor.DataModel;


    internal static class PageTranslations
    {
        private static Boolean changed = false;

        /// <summary>
        /// Read-and-clear: returns whether any change happened since the previous read and resets
        /// the flag, so a second read returns false until the next change.
        /// </summary>
        internal static Boolean HasChanged
        {
            get
            {
                var nv = PageTranslations.changed;
                PageTranslations.changed = false;
                return nv;
            }
        }

        private static readonly Guid TranslationListId = new Guid("74fd0f12-8919-4dde-9440-7cd980e47da7");

        /// <summary>
        /// Returns the page's Id unless the page is list content whose list is found in QN.CmsData,
        /// which is read under a lock on that same dictionary. For such content the key comes from
        /// the chosen column, and it falls back to the Id when no column qualifies or no value is
        /// found.
        /// </summary>
        private static Object GetPageKey(AMObject amo)
        {
            var conObj = amo as CMSListContent;
            if (conObj == null) { return amo.Id; }

            LJL x = null;

            lock (QN.CmsData)
            {
                var res = QN.CmsData.TryGetValue(conObj.CMSListId, out x);
            }

            if (x != null)
            {
                // Takes the first Guid column whose name avoids the excluded
                // substrings; its value on this content item becomes the page key, which lets
                // entries follow the item rather than its Id.
                var a = x.DataFields.Where
                    (x1 => Object.Equals(x1.DataTypeId, Pelvedor.Environment.DataTypes.Guid) &&
                        !
                        (x1.Name.Contains(OJK.N(563830)) || x1.Name.Contains(OJK.N(563851)) || x1.Name.Contains(OJK.N(10832)) ||
                         x1.Name.Contains(OJK.N(95261))
                        )
                    )
                    .ToList();
                if (a.Count() > 0)
                {
                    var y = a.First();
                    var val = conObj[y.Name];

                    // A null indexer value falls back to QWL.Y for the item's type and column
                    // name; if that result is also null, control drops to the Id return below.
                    if (val != null) { return val;}
                    else
                    {
                        var pi =
                            QWL.Y(conObj.GetType(), y.Name);
                        if (null != pi) { return pi.GetValue(conObj, null); }
                    }                    
                }

                return amo.Id;
            }

            return amo.Id;
        }

        private static LJL TranslationList
        {
            get { return QWL.apg(TranslationListId); }
        }

        /// <summary>
        /// Matches the unique key ignoring case, with a null Url treated as empty, and matches Name
        /// parsed as a Guid. For example, an item with Name "abc" and a null Url parses to
        /// Guid.Empty, so Find(Guid.Empty, Keys.Default) returns it.
        /// </summary>
        private static CMSListContent Find(Guid pageId, String uniqueKey)
        {
            var retVal = TranslationList.FirstOrDefault(
                                x => (x.Url ?? String.Empty).Equals(uniqueKey, StringComparison.OrdinalIgnoreCase) 
                                && ParsePageId(x) == pageId
                                );
            return retVal;
        }

        /// <summary>
        /// Unlike the Guid overload, compares Name as an exact, case-sensitive string with the page
        /// key passed through BN.aeo, the same conversion used when items are created. This means
        /// items keyed by a content column value are found here.
        /// </summary>
        private static CMSListContent Find(AMObject page, String uniqueKey)
        {
            var pageKey = BN.aeo(GetPageKey(page));
            var retVal = TranslationList.FirstOrDefault(
                                x => (x.Url ?? String.Empty).Equals(uniqueKey, StringComparison.OrdinalIgnoreCase) 
                                && String.Equals(x.Name, pageKey)
                                );
            return retVal;
        }

        internal static Boolean Exists(Guid page, String uniqueKey)
        {
            var translationValue = PageTranslations.Find(page, uniqueKey);
            var retVal = (translationValue != null);

            return retVal;
        }

        internal static Boolean Exists(AMObject page, String uniqueKey)
        {
            var translationValue = PageTranslations.Find(page, uniqueKey);
            var retVal = (translationValue != null);

            return retVal;
        }

        /// <summary>
        /// Returns an empty string when no item matches; otherwise returns the item's Description,
        /// which SetFlag never assigns.
        /// </summary>
        internal static String GetTranslation(AMObject page, String uniqueKey)
        {
            const String TranslationValueNotFound = "";

            var translationValue = PageTranslations.Find(page, uniqueKey);
            var retVal = (translationValue == null) ? TranslationValueNotFound : translationValue.Description;

            return retVal;
        }

        /// Interprets the 'Name' property of the CMSListContent object as a string representing a guid
        private static Guid ParsePageId(CMSListContent translation)
        {
            var retVal = System.Guid.Empty; // if translation == null or does not represent a valid Guid: default to Empty Guid

            if (translation == null || String.IsNullOrEmpty(translation.Name))
            {
                return retVal;
            }

            // On failure TryParse sets retVal to Guid.Empty, so a Name that does not parse also
            // yields Empty.
            var res = System.Guid.TryParse(translation.Name, out retVal);
            return retVal;
        }

        internal static void SetTranslation(AMObject page, String uniqueKey, String translation)
        {
            var existingTranslations = PageTranslations.Find(page, uniqueKey);
            // A null or empty translation deletes the item for this page and key instead of
            // storing empty text.
            if (String.IsNullOrEmpty(translation))
            {
                PageTranslations.SetFlag(page, false, uniqueKey);
                return;
            }

            if (existingTranslations == null)
            {
                existingTranslations = new Pelvedor.CMSListContent
                {
                    CMSListId = PageTranslations.TranslationList.Id,
                    Name = BN.aeo(GetPageKey(page)),
                    Url = uniqueKey
                };
                PageTranslations.TranslationList.Add(existingTranslations);
            }

            // Overwrites any earlier text for the same page and key, so repeated calls keep one
            // item per pair.
            existingTranslations.Description = translation;

            PageTranslations.changed = true;
            QWL.Y(PageTranslations.TranslationList);
        }

        /// <summary>
        /// False removes a matching item, and true adds an item without text if none exists. An
        /// existing item is left as it is, keeping its text, and the changed flag is set only when
        /// the list is altered.
        /// </summary>
        internal static void SetFlag(AMObject page, Boolean value, String uniqueKey)
        {
            var existingValue = PageTranslations.Find(page, uniqueKey);

            if (!value)
            {
                if (null != existingValue)
                {
                    var result = TranslationList.Remove(existingValue);
                    PageTranslations.changed = true;
                    QWL.Y(TranslationList);
                }
                return;
            }

            if (null == existingValue)
            {
                existingValue = new Pelvedor.CMSListContent
                {
                    CMSListId = PageTranslations.TranslationList.Id,
                    Name = BN.aeo(GetPageKey(page)),
                    Url = uniqueKey
                };
                PageTranslations.TranslationList.Add(existingValue);
                PageTranslations.changed = true;
                QWL.Y(PageTranslations.TranslationList);
            }
        }

        /// <summary>
        /// Mark and Unmark differ from SetFlag only by first passing the page and its parameter
        /// name to PEL.Q.
        /// </summary>
        internal static void Mark(AMObject page, String uniqueKey)
        {
            PEL.Q(nameof(page), page);
            SetFlag(page, true, uniqueKey);
        }

        internal static void Unmark(AMObject page, String uniqueKey)
        {
            PEL.Q(nameof(page), page);
            SetFlag(page, false, uniqueKey);
        }

        public struct Keys
        {
            /// <summary>
            /// Empty, so with the null-to-empty rule in Find it also matches items whose Url is
            /// null.
            /// </summary>
            public static readonly String Default = String.Empty;
            public static readonly String Secondary = OJK.N(205135);
        }
    }

    /// <summary>
    /// A page counts as marked whenever any item exists under the Default key. So text stored by
    /// SetTranslation with that key also marks the page, and Unmark or SetMarked(false) deletes
    /// that text.
    /// </summary>
    internal static class PageMarker
    {

        internal static Boolean IsMarked(AMObject amo)
        {
            return PageTranslations.Exists(amo, PageTranslations.Keys.Default);
        }

        /// <summary>
        /// Goes through the Guid overload of Find, which parses item Names, so it only sees items
        /// whose page key text parses to this Guid.
        /// </summary>
        internal static Boolean IsMarked(Guid ys)
        {
            return PageTranslations.Exists(ys, PageTranslations.Keys.Default);
        }

        internal static void SetMarked(AMObject amo, Boolean xv)
        {
            PageTranslations.SetFlag(amo, xv, PageTranslations.Keys.Default);
        }

        internal static void Mark(AMObject amo)
        {
            PageTranslations.Mark(amo, PageTranslations.Keys.Default);
        }

        internal static void Unmark(AMObject amo)
        {
            PageTranslations.Unmark(amo, PageTranslations.Keys.Default);
        }
    }
}
