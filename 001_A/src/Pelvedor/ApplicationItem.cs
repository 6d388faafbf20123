/*
 * Represents a node in a tree of application items. Each item has caption and display fields, a
 * parent and children, and a case-insensitive bag of named string properties that many members
 * read, such as CreatedFromTemplate. CreateChild builds new items, links them both ways and
 * registers them with AppData.MitaDex.DreamApp when that is set. UpdateFrom, CopyProperties, Copy
 * and CreateTemplated refresh or copy items. Server identity is worked out from IsClientOnly, the
 * CreatedFromTemplate property and the parent chain. Scripts read and write properties by name
 * through GetProperty and SetProperty, which look first at the item's widget view or controller
 * type, then at this class's script properties, then at the property bag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using static Pelvedor.Environment;
using MitaDex;

namespace Pelvedor
{
    [DebuggerDisplay("{Caption} [{IdDbg}]({ControllerType.Name},{VariableName})")]
    internal partial class ApplicationItem
        : AMObject
        , IScriptableProperties
    {
        /// <summary>
        /// Cached style, filled lazily by the Style getter or replaced through SetStyle, and not
        /// serialized.
        /// </summary>
        [NonSerialized]
        private Style style;

        internal Guid? ParentID { get; set; }
        /// <summary>
        /// Id of the template this item was made from: the CreatedFromTemplate property when it
        /// parses as a Guid, else the item's own Id. A missing value and a value such as "abc" both
        /// yield Id.
        /// </summary>
        internal Guid OriginalId
        {
            get
            {
                if (this["CreatedFromTemplate"] != null)
                {
                    var origId = Guid.Empty;
                    if (Guid.TryParse(this["CreatedFromTemplate"], out origId))
                    {
                        return origId;
                    }
                }
                return Id;
            }
        }
        public string Caption { get; set; }
        public string Description { get; set; }
        internal bool IsLikable { get; set; }
        public string Hint { get; set; }
        internal int? Order { get; set; }
        public string Image { get; set; }

        [XmlIgnore]
        internal List<ApplicationItem> Children { get; set; }
        [XmlIgnore]
        internal ApplicationItem Parent { get; set; }

        [XmlIgnore]
        internal ApplicationItem CustomBlockDefinition { get; set; }

        [XmlIgnore]
        internal string Widget { get; set; }
        [XmlIgnore]
        internal string WidgetId { get; set; }
        [XmlIgnore]
        internal string Theme { get; set; }
        [XmlIgnore]
        internal string Script { get; set; }

        [XmlIgnore]
        internal string VariableName { get; set; }

        private bool visible = true;
        [XmlIgnore]
        [ScriptProperty("Visible")]
        [Obfuscation(Exclude = true)]
        internal bool Visible { get { return visible; } set { visible = value; } }

        /// <summary>
        /// Shortcut to CustomProperties, whose keys compare case-insensitively, so this["caption"]
        /// and this["Caption"] reach the same entry; a missing key reads as null.
        /// </summary>
        internal string this[string key]
        {
            get { return CustomProperties[key]; }
            set { CustomProperties[key] = value; }
        }

        /// <summary>
        /// Replaces the cached style; passing null makes the next Style read build a new one.
        /// </summary>
        public void SetStyle(Style style)
        {
            this.style = style;
        }

        /// <summary>
        /// Built on first read and then kept until SetStyle changes it. It is built from
        /// CustomBlockDefinition when one is set, else from this item.
        /// </summary>
        [XmlIgnore]
        public Style Style
        {
            get
            {
                if (style == null)
                {
                    style = (CustomBlockDefinition != null) ? new Style(CustomBlockDefinition) : new Style(this);
                }

                return style;
            }
        }

        /// <summary>
        /// Read from the RequiredAuthorizationLevel property on every access; when Global.DBIntNull
        /// gives null the result stays Unauthorized.
        /// </summary>
        [XmlIgnore]
        internal AuthorizationLevel RequiredAuthorizationLevel
        {
            get
            {
                AuthorizationLevel aLevel = AuthorizationLevel.Unauthorized;

                var level = Global.DBIntNull(this["RequiredAuthorizationLevel"]);
                if (level != null)
                {
                    try
                    {
                        // The cast keeps any integer, so a stored "7" yields (AuthorizationLevel)7
                        // even when no member has that value; any exception here is logged at
                        // debug level and Unauthorized is kept.
                        aLevel = (AuthorizationLevel)level.Value;
                    }
                    catch (Exception ex)
                    {
                        Log.Debug("Erorr checking RequiredAuthorizationLevel. Current level {0}. {1}", level.Value, ex);
                    }
                }

                return aLevel;
            }
        }

        /// <summary>
        /// Like ServerId but never looks at the widget or the parent. Items that are not
        /// client-only give their Id, and client-only ones give the CreatedFromTemplate Guid when
        /// it is not Guid.Empty; everything else falls back to the item's own Id.
        /// </summary>
        internal Guid ServerIdWithoutParent
        {
            get
            {
                if (!IsClientOnly)
                {
                    return Id;
                }

                var guid = Global.DBGuid(this["CreatedFromTemplate"]);
                if (guid != Guid.Empty)
                {
                    return guid;
                }

                return Id;
            }
        }

        /// <summary>
        /// Id this item is known by on the server, or null. Items that are not client-only use
        /// their own Id. Client-only ones use the CreatedFromTemplate Guid when it is not
        /// Guid.Empty, then the one widget check below, and otherwise walk up the Parent chain. The
        /// result is null when the root is reached without a match.
        /// </summary>
        [XmlIgnore]
        internal Guid? ServerId
        {
            get
            {
                if (!IsClientOnly)
                {
                    return Id;
                }

                var guid = Global.DBGuid(this["CreatedFromTemplate"]);
                if (guid != Guid.Empty)
                {
                    return guid;
                }

                // Items of this widget keep their own Id although they are client-only; the
                // comparison ignores case.
                if (!string.IsNullOrEmpty(WidgetId) && WidgetId.Equals("158C8518-69B3-4FAC-9BE2-941CF4D1C60C", StringComparison.OrdinalIgnoreCase))
                {
                    Log.Trace("Entity, but also clientonly???");
                    return Id;
                }

                if (Parent != null)
                {
                    return Parent.ServerId;
                }

                return null;
            }
        }

        [XmlIgnore]
        internal string KeyValue { get; set; }

        /// <summary>
        /// True only for client-only items with a non-empty CreatedFromTemplate; the value is not
        /// checked to be a Guid here.
        /// </summary>
        [XmlIgnore]
        internal bool IsTemplated
        {
            get
            {
                return IsClientOnly && !string.IsNullOrEmpty(this["CreatedFromTemplate"]);
            }
        }

        internal bool IsClientOnly { get; set; }

        internal bool IsDataSource { get; set; }

        [XmlIgnore]
        internal List<ApplicationItem> DataSources { get; set; }

        [XmlIgnore]
        internal List<ApplicationItem> Entities { get; set; }

        [XmlIgnore]
        internal ContentLock ContentLock { get; set; }

        public System.Type ControllerType { get; set; }

        [XmlIgnore]
        public bool IsActive { get; set; }

        [XmlIgnore]
        public DWZoomOption ZoomOptions { get; set; }

        [XmlIgnore]
        public object DataObject { get; set; }

        [XmlIgnore]
        internal Dictionary<string, object> Arguments { get; set; }

        /// <summary>
        /// Case-insensitive store behind the string indexer; CopyProperties and UpdateFrom copy it
        /// key by key.
        /// </summary>
        [DebuggerDisplay("{AllKeys.Count} items")]
        public NameValueCollection CustomProperties { get; set; }

        /// <summary>
        /// Empty Guid, empty caption and no parent; all other defaults come from the main
        /// constructor.
        /// </summary>
        public ApplicationItem()
            : this(Guid.Empty, string.Empty, null)
        { }

        /// <summary>
        /// Creates every collection, so callers can add to Children, DataSources, Entities,
        /// Arguments and CustomProperties at once; new items start as client-only and active.
        /// </summary>
        public ApplicationItem(Guid id, string caption, Guid? parentId = null)
        {
            Id = id;
            Caption = caption;
            ParentID = parentId;

            CustomProperties =
                new NameValueCollection(
                    StringComparer.OrdinalIgnoreCase);

            Children = new List<ApplicationItem>();
            DataSources = new List<ApplicationItem>();
            Entities = new List<ApplicationItem>();
            Arguments = new Dictionary<string, object>();

            IsClientOnly = true;
            IsActive = true;
        }

        /// <summary>
        /// Builds an item with a fresh Guid and this item as both ParentID and Parent. The given
        /// properties are applied in order, so a repeated key ends with its last value. A null
        /// controller type creates nothing and returns null.
        /// </summary>
        private ApplicationItem InternalCreateChild(string caption, Type controllerType, params KeyValuePair<string, string>[] customProperties)
        {
            if (controllerType == null)
            {
                return null;
            }

            var ai =
                new ApplicationItem(Guid.NewGuid(), caption, Id)
                {
                    ControllerType = controllerType,
                    IsClientOnly = true,
                    IsActive = true
                };

            ai.Parent = this;

            if (customProperties != null)
            {
                foreach (var customProp in customProperties)
                {
                    ai[customProp.Key] = customProp.Value;
                }
            }


            Children.Add(ai);

            // With no current app only the tree holds the child; otherwise the app's item list
            // gets it too.
            var app = AppData.MitaDex.DreamApp;
            if (app != null)
            {
                app.Items.Add(ai);
            }

            return ai;
        }

        /// <summary>
        /// Public entry point; delegates with no data object.
        /// </summary>
        public virtual ApplicationItem CreateChild(string caption, Type controllerType, params KeyValuePair<string, string>[] customProperties)
        {
            return CreateChild(caption, controllerType, true, null, customProperties);
        }

        /// <summary>
        /// Same as the public overload but can attach a data object; a null dataObject leaves the
        /// child's DataObject untouched.
        /// </summary>
        internal ApplicationItem CreateChild(string caption, Type controllerType, bool appendToApp = true, object dataObject = null, params KeyValuePair<string, string>[] customProperties)
        {
            if (controllerType == null)
            {
                return null;
            }

            var theChild = InternalCreateChild(caption, controllerType, customProperties);

            if (dataObject != null)
            {
                theChild.DataObject = dataObject;
            }

            return theChild;
        }

        /// <summary>
        /// Copies the property bag of the given item, or of Parent when none is given, onto this
        /// one. Keys that exist on both are overwritten, and keys only this item has are kept. Keys
        /// in the exclusion list are never copied. With no source nothing changes, and this is
        /// returned for chaining.
        /// </summary>
        internal ApplicationItem CopyProperties(ApplicationItem instanceToCopyFrom = null)
        {
            instanceToCopyFrom = instanceToCopyFrom ?? Parent;

            if (instanceToCopyFrom == null)
            {
                return this;
            }

            foreach (var key in instanceToCopyFrom.CustomProperties.AllKeys)
            {
                if (createChildCustomPropertiesExclusionList.Contains(key))
                {
                    continue;
                }

                CustomProperties[key] = instanceToCopyFrom[key];

            }

            return this;
        }

        /// <summary>
        /// Keys that CopyProperties never copies and that UpdateFrom removes after merging.
        /// </summary>
        private static readonly string[] createChildCustomPropertiesExclusionList = new[]
        {
            "TopImage", 
            "ShowContentInHeader",
            "CreatedFromTemplate",
        };

        /// <summary>
        /// Overwrites this item's display, widget, script and flag fields with those of other. It
        /// leaves Id, ParentID, Parent, Children, ControllerType, DataObject, KeyValue and the data
        /// source and entity lists alone. A null other changes nothing.
        /// </summary>
        public ApplicationItem UpdateFrom(ApplicationItem other, bool excludeIsClientOnly = false, bool includeArguments = false, bool includeCustomProperties = true)
        {
            if (other == null)
            {
                return this;
            }

            Caption = other.Caption;
            Description = other.Description;
            Hint = other.Hint;
            Image = other.Image;
            Order = other.Order;
            Widget = other.Widget;
            WidgetId = other.WidgetId;
            IsDataSource = other.IsDataSource;
            IsLikable = other.IsLikable;
            IsActive = other.IsActive;
            Script = other.Script;
            VariableName = other.VariableName;
            Visible = other.Visible;
            ContentLock = other.ContentLock;
            CustomBlockDefinition = other.CustomBlockDefinition;
            ZoomOptions = other.ZoomOptions;

            if (!excludeIsClientOnly)
            {
                IsClientOnly = other.IsClientOnly;
            }

            // The merge overwrites matching keys and keeps the rest; the exclusion keys are then
            // removed from this item even when it held them before the merge.
            if (includeCustomProperties)
            {
                foreach (var key in other.CustomProperties.AllKeys)
                {
                    this[key] = other[key];
                }

                foreach (var item in createChildCustomPropertiesExclusionList)
                {
                    if (CustomProperties.AllKeys.Contains(item))
                    {
                        CustomProperties.Remove(item);
                    }
                }
            }

            // Arguments merge the same way: a matching key is overwritten, others are kept.
            if (includeArguments)
            {
                foreach (var argumentPair in other.Arguments)
                {
                    Arguments[argumentPair.Key] = argumentPair.Value;
                }
            }

            return this;
        }

        /// <summary>
        /// Arg.NotNull checks Parent first. DataManager.MakeTemplatedItems then builds the copy
        /// with this item as source and Parent as parent, passing true where CreateTemplated passes
        /// false.
        /// </summary>
        public ApplicationItem Copy()
        {
            Arg.NotNull("ApplicationItem.Parent", Parent);
            return DataManager.MakeTemplatedItems(null, null, this, Parent, true);
        }

        /// <summary>
        /// Without a parent this returns the item itself, not a copy, and marks nothing.
        /// </summary>
        public ApplicationItem CreateSibling()
        {
            if (Parent != null)
            {
                return SetSiblingRecursive(Copy());
            }

            return this;
        }

        /// <summary>
        /// Sets IsSiblingItem to "True" (bool.ToString) on the item and on every descendant, depth
        /// first.
        /// </summary>
        private ApplicationItem SetSiblingRecursive(ApplicationItem item)
        {
            item["IsSiblingItem"] = true.ToString();
            item.Children.ForEach(c => SetSiblingRecursive(c));

            return item;
        }

        internal ApplicationItem CreateTemplated(ApplicationItem parent)
        {
            return DataManager.MakeTemplatedItems(null, null, this, parent, false);
        }

        /// <summary>
        /// Value of the named property from the first alternate that has it, skipping null items,
        /// or null when none has it. For example, FindFirst("Image", null, a, b) returns b's Image
        /// when a has none.
        /// </summary>
        internal static string FindFirst(string name, params ApplicationItem[] alternates)
        {
            return alternates.Where(item => item != null && item[name] != null).Select(item => item[name]).FirstOrDefault();
        }

        /// <summary>
        /// Finds the accessor for a script property. It searches the view type found from Widget
        /// and the "Weergave" property (read as 0 when empty), or ControllerType when no widget is
        /// set. A FindScriptProp hit wins. Otherwise a property from FindScriptProperty gives its
        /// getter or setter, non-public ones included, but only when it can be read or written as
        /// asked.
        /// </summary>
        private MethodInfo FindWidgetPropertyMethod(string name, bool setter)
        {
            Type type = !string.IsNullOrEmpty(Widget) ? Pelvedor.Widget.FindView(Widget, Global.DBInt(this["Weergave"].OrWhenNullOrEmpty("0"))) : ControllerType;
            if (type != null)
            {
                var method = type.FindScriptProp(name, setter);
                if (method != null)
                {
                    return method;
                }

                var prop = type.FindScriptProperty(name);
                if (prop != null)
                {
                    if ((setter && prop.CanWrite) || !setter && prop.CanRead)
                    {
                        if (!setter)
                        {
                            return prop.GetGetMethod(true);
                        }

                        return prop.GetSetMethod(true);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves in three steps. A static widget getter is called with no arguments, or with
        /// this item as its one argument. Next comes a readable script property of ApplicationItem
        /// itself, such as Visible, and last the raw CustomProperties string, null when absent. A
        /// non-static widget method is passed over.
        /// </summary>
        public object GetProperty(string name)
        {
            var results = FindWidgetPropertyMethod(name, false);
            if (results != null && results.IsStatic)
            {
                return results.Invoke(null, results.GetParameters().Length == 0 ? null : new object[] { this });
            }

            var me = typeof(ApplicationItem);
            var iprop = me.FindScriptProperty(name);
            if (iprop != null && iprop.CanRead)
            {
                return iprop.GetValue(this, null);
            }

            return this[name];
        }

        public Type GetPropertyType(string name)
        {
            return null;
        }

        /// <summary>
        /// Mirrors GetProperty. A static widget setter is called with this item and the value;
        /// otherwise a writable ApplicationItem script property is set. Otherwise the value is
        /// stored as text via Global.DBString, so an unknown name creates a new custom property.
        /// </summary>
        public void SetProperty(string name, object value)
        {
            var results = FindWidgetPropertyMethod(name, true);
            if (results != null && results.IsStatic)
            {
                results.Invoke(null, new object[] { this, value });
                return;
            }

            // ApplicationItem props
            var me = typeof(ApplicationItem);
            var iprop = me.FindScriptProperty(name);
            if (iprop != null && iprop.CanWrite)
            {
                iprop.SetValue(this, value, null);
                return;
            }

            this[name] = Global.DBString(value);
        }

        /// <summary>
        /// Uses the same view-or-controller type as FindWidgetPropertyMethod. FindScriptMethod is
        /// tried with true and then with false, and the first non-null result is returned.
        /// </summary>
        public MethodInfo GetMethod(string name, List<Type> types)
        {
            var type = !string.IsNullOrEmpty(this.Widget) ? Pelvedor.Widget.FindView(this.Widget, Global.DBInt(this["Weergave"].OrWhenNullOrEmpty("0"))) : this.ControllerType;
            if (type != null)
            {
                var method = type.FindScriptMethod(name, types, true);
                if (method == null)
                {
                    method = type.FindScriptMethod(name, types, false);
                }

                return method;
            }

            // Reached only when neither a widget view nor a controller type is found.
            Log.Trace("Could not find an implementing class for ApplicaitonItem '{0}'", ToString());
            return null;
        }
    }
}
