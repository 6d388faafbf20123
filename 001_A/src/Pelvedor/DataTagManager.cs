/*
 * Stores per-object tags as rows of one local CMS list: a row's Name holds the object's identifier
 * string, its Url the tag name and its Description an optional value. Lookups scan that list for a
 * row matching both, comparing tags case-insensitively. Setters add, change or remove the row,
 * then raise the change flag and save the list through DataManager. For CMS list content the
 * identifier comes from its first non-internal Guid column when one is found, with obj.Id as the
 * fallback.
 */
using Pelvedor.DataModel;
using System;
using MitaDex;
using System.Linq;
using System.Reflection;

namespace Pelvedor {

    internal static class DataTagManager {
        /// <summary>
        /// Read-and-clear: returns whether a setter saved a change since the last read and resets
        /// the flag, so two reads after one change give true, then false.
        /// </summary>
        internal static bool IsDataChanged { get { bool changed = DataChanged; DataChanged = false; return changed; } }

        /// <summary>
        /// Non-CMS objects, content whose list is missing from CmsData, and lists with no
        /// qualifying Guid column all fall back to obj.Id; CmsData is locked only for the lookup.
        /// </summary>
        private static object ReadIdFromCmsListContent(AMObject obj) {
            var cmsItem = obj as CMSListContent;
            if (null == cmsItem) return obj.Id;

            CMSList list = null;
            lock (AppData.MitaDex.DreamApp.CmsData) {
                AppData.MitaDex.DreamApp.CmsData.TryGetValue(cmsItem.CMSListId, out list);
            }

            if (null != list) {

                // Find the first non-internal Guid column
                var candidates = (from i in list.DataFields
                                  where (i.DataTypeId == Environment.DataTypes.Guid)
                                  && (!i.Name.Contains("aminternal")
                                      && !i.Name.Contains("CmsListId")
                                      && !i.Name.Contains("ApplicationItemId")
                                      && !i.Name.Contains("ApplicationId"))
                                  select i).ToList();

                if (candidates.Count() > 0) {
                    string columnName = candidates.First().Name;
                    // The indexer value is preferred; only when it is null is the same column read
                    // through a reflected property, which may itself yield null.
                    object value = cmsItem[columnName];
                    if (null != value) return value;
                    PropertyInfo propInfo = DataManager.GetProperty(cmsItem.GetType(), columnName);
                    if (null != propInfo) {
                        return propInfo.GetValue(cmsItem, null);
                    }
                }
                return obj.Id;
            }
            return obj.Id;
        }

        private static readonly System.Guid MyCmsListId = new System.Guid("3C9359ED-C2C8-4DA0-BB5B-E75E457963AD");
        public struct Types {
            public static readonly string Favorite = string.Empty;
            public static readonly string Shaken = "Shake";
        }

        static bool DataChanged = false;

        static private CMSList TagList {
            get {
                return DataManager.GetLocalCmsList(MyCmsListId);
            }
        }

        /// <summary>
        /// Rows whose Name is empty or not a Guid read as Guid.Empty here, so passing Guid.Empty
        /// matches those rows as well.
        /// </summary>
        static private CMSListContent ReadTag(Guid guid, string tag) {
            return (from item in TagList
                    where ((item.Url ?? string.Empty).Equals(tag, StringComparison.InvariantCultureIgnoreCase)
                            && (GuidFromCmsItem(item) == guid)) select item).FirstOrDefault();
        }

        /// <summary>
        /// Name is compared ordinally and case-sensitively with the identifier's DBString form, the
        /// same form SetTag and SetTagWithValue write, so rows stored another way are not found.
        /// </summary>
        static private CMSListContent ReadTag(AMObject obj, string tag) {
            string id = ReadIdFromCmsListContent(obj).DBString();
            return (from item in TagList
                    where ((item.Url ?? string.Empty).Equals(tag, StringComparison.InvariantCultureIgnoreCase)
                            && (string.Equals(item.Name, id))) select item).FirstOrDefault();
        }

        static internal bool HasTag(Guid guid, string tag) {
            return ReadTag(guid, tag) != null;
        }

        static internal bool HasTag(AMObject obj, string tag) {
            return ReadTag(obj, tag) != null;
        }

        /// <summary>
        /// A missing tag yields an empty string.
        /// </summary>
        static internal string GetTagValue(AMObject obj, string tag) {

            CMSListContent cmsItem = ReadTag(obj, tag);

            return (null != cmsItem) ? cmsItem.Description : string.Empty;
        }

        static private Guid GuidFromCmsItem(CMSListContent content) {
            if (null == content) return Guid.Empty;
            if (string.IsNullOrEmpty(content.Name)) return Guid.Empty;
            Guid retVal = Guid.Empty;
            if (!Guid.TryParse(content.Name, out retVal)) return Guid.Empty;
            return retVal;
        }
        /// <summary>
        /// A null or empty value removes the tag instead. Otherwise the row is created if missing
        /// and its Description replaced, and the list is saved and flagged even when the value did
        /// not change.
        /// </summary>
        static internal void SetTagWithValue(AMObject obj, string tag, string value) {
            CMSListContent cmsItem = ReadTag(obj, tag);
            if (string.IsNullOrEmpty(value)) {
                SetTag(obj, false, tag);
                return;
            }
            if (null == cmsItem) {
                cmsItem = new CMSListContent {
                    CMSListId = TagList.Id,
                    Name = ReadIdFromCmsListContent(obj).DBString(),
                    Url = tag
                };
                TagList.Add(cmsItem);
            }

            cmsItem.Description = value;
            DataChanged = true;
            DataManager.SaveCmsList(TagList);
        }

        /// <summary>
        /// Adding an existing tag or removing an absent one neither saves nor sets the flag; only a
        /// real insertion or removal does both.
        /// </summary>
        static internal void SetTag(AMObject obj, bool value, string tag) {
            CMSListContent cmsItem = ReadTag(obj, tag);
            if (!value) {
                if (cmsItem != null) {
                    TagList.Remove(cmsItem);
                    DataChanged = true;
                    DataManager.SaveCmsList(TagList);
                }
            }
            else {
                if (cmsItem == null) {
                    cmsItem = new CMSListContent {
                        CMSListId = TagList.Id,
                        Name = ReadIdFromCmsListContent(obj).DBString(),
                        Url = tag
                    };
                    TagList.Add(cmsItem);
                    DataChanged = true;
                    DataManager.SaveCmsList(TagList);
                }
            }
        }

        static internal void MarkAs(AMObject instance, string tag) {
            Arg.NotNull("instance", instance);
            SetTag(instance, true, tag);
        }

        static internal void UnmarkAs(AMObject instance, string tag) {
            Arg.NotNull("instance", instance);
            SetTag(instance, false, tag);
        }

    }
}
