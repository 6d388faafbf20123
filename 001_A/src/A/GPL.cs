/*
 * GPL is a node in a tree of definition items. Each node holds display fields, a case-insensitive
 * bag of string custom properties, and lists of children, data sources and entities. Children are
 * built through AddChild and CreateChild, which link the child to its parent by id and reference,
 * add it to Children, and register it with the current application info when one exists. Identity
 * values such as DefinitionID, SynchRootID, SynchID and IsNew are derived from the "DefinitionId"
 * custom property, and SynchID can walk up through Parent. Scripted reads and writes of a name try
 * a static accessor on the widget or controller type first, then a GPL property, and finally the
 * custom property bag.
 */
namespace A
{
    using Pelvedor;
    using Pelvedor.DataModel;
    using Pelvedor.GeoLocation;
    using Pelvedor.People;
    using Pelvedor.Reporting;
    using Pelvedor.Scripting;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    [DebuggerDisplay("{Caption} [{IdDbg}]({ControllerType.Name},{VariableName})")]
    internal sealed class GPL : AMObject, IScriptableProperties
    {
        /// <summary>
        /// Cache behind the Style getter. It is built on first read, and SetStyle replaces it.
        /// </summary>
        [NonSerialized]
        private Style _style;
        /// <summary>
        /// Keys that InheritCustomProperties never copies and that CopyFrom strips after copying.
        /// Because of this, the receiving item keeps falling back to its own Id in DefinitionID.
        /// The match is by the exact stored key spelling.
        /// </summary>
        private static readonly string[] InheritanceExcludedKeys = new string[] { "DefinitionId", "DataSource_DisplayLabel", "_ListLikeCount" };

        #region constructors

        /// <summary>
        /// Creates a root item with an empty Guid, an empty caption and no parent, running the same
        /// initialisation as the full constructor.
        /// </summary>
        public GPL() : this(Guid.Empty, string.Empty, null)
        {
        }

        private bool _visible = true;

        /// <summary>
        /// All collections are created here, so later code can add to them without null checks.
        /// Custom properties ignore key case, so "definitionid" and "DefinitionId" are the same
        /// entry.
        /// </summary>
        public GPL(Guid id, string caption, Guid? parentId)
        {
            Id = id;
            Caption = caption;
            ParentID = parentId;
            CustomProperties = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            Children = new List<GPL>();
            DataSources = new List<GPL>();
            Entities = new List<GPL>();
            Arguments = new Dictionary<string, object>();
            IsClientOnly = true;
            IsActive = true;
        }

        #endregion

        #region properties

        internal Guid? ParentID { get; set; }

        /// <summary>
        /// Returns the parsed "DefinitionId" property when it is present and parses as a Guid;
        /// otherwise it returns Id. For example, a value of "abc" fails TryParse and yields Id.
        /// </summary>
        internal Guid DefinitionID
        {
            get
            {
                if (this["DefinitionId"] != null)
                {
                    Guid definitionId = Guid.Empty;
                    if (Guid.TryParse(this["DefinitionId"], out definitionId))
                    {
                        return definitionId;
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

        #region internal compilation only

        [XmlIgnore]
        internal List<GPL> Children { get; set; }

        [XmlIgnore]
        internal GPL Parent { get; set; }

        [XmlIgnore]
        internal GPL CustomBlockDefinition { get; set; }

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

        [ZN("Visible"), XmlIgnore]
        internal bool Visible
        {
            get => this._visible;
            set => this._visible = value;
        }

        #endregion

        #endregion

        #region indexer

        /// <summary>
        /// Reading a key that is missing gives null, which DefinitionID, IsNew and GetFirstValue
        /// treat as absent. Assigning a value replaces any earlier value for that key.
        /// </summary>
        [IndexerName("Item")]
        internal string this[string key]
        {
            get => CustomProperties[key];
            set => CustomProperties[key] = value;
        }

        #endregion

        #region internal properties

        [XmlIgnore]
        public Style Style
        {
            get
            {
                // The style is chosen once: from CustomBlockDefinition when that is set, otherwise
                // from this item. Setting CustomBlockDefinition after the first read has no effect
                // until SetStyle(null) clears the cache.
                if (_style == null)
                {
                    if (CustomBlockDefinition != null)
                    {
                        _style = new Style(CustomBlockDefinition);
                    }
                    else
                    {
                        _style = new Style(this);
                    }
                }
                return _style;
            }
        }

        public void SetStyle(Style style)
        {
            this._style = style;
        }

        [XmlIgnore]
        internal Pelvedor.Environment.AuthorizationLevel AuthorizationLevel
        {
            get
            {
                // The level stays Unauthorized unless the value derived from "AuthLevel" has a
                // value, which is then cast to the enum.
                Pelvedor.Environment.AuthorizationLevel authorizationLevel = Pelvedor.Environment.AuthorizationLevel.Unauthorized;

                int? authLevel = BN.aep(this["AuthLevel"]);
                if (authLevel != default(int?))
                {
                    try
                    {
                        authorizationLevel = (Pelvedor.Environment.AuthorizationLevel)authLevel.Value;
                    }
                    catch (Exception ex)
                    {
                        YK.H("Invalid AuthLevel value [{0}]: {1}", new object[] { authLevel.Value, ex.ToString() });
                    }
                }

                return authorizationLevel;
            }
        }

        /// <summary>
        /// Items that are not client-only sync under their own Id. Client-only items use the Guid
        /// derived from "DefinitionId" unless it is Guid.Empty, in which case they fall back to Id.
        /// </summary>
        internal Guid SynchRootID
        {
            get
            {
                if (!IsClientOnly)
                {
                    return this.Id;
                }

                Guid SynchRootID = BN.ael(this["DefinitionId"]);
                if (SynchRootID != Guid.Empty)
                {
                    return SynchRootID;
                }

                return this.Id;
            }
        }

        [XmlIgnore]
        internal Guid? SynchID
        {
            // Applies the same first two steps as SynchRootID. A client-only item with no
            // definition link then uses its own Id if its WidgetId is "config" in any case;
            // otherwise it takes its parent's SynchID, recursively. A root that reaches this point
            // gives null. For example, a client-only child of a non-client-only parent gets the
            // parent's Id.
            get
            {
                if (!IsClientOnly)
                {
                    return this.Id;
                }

                Guid SynchRootID = BN.ael(this["DefinitionId"]);
                if (SynchRootID != Guid.Empty)
                {
                    return SynchRootID;
                }

                if (!string.IsNullOrEmpty(this.WidgetId))
                {
                    if (this.WidgetId.Equals("config", StringComparison.OrdinalIgnoreCase))
                    {
                        YK.V("It's a fokking Configuration Parameter, but has no ClientID", Array.Empty<object>());
                        return this.Id;
                    }
                }

                if (this.Parent != null)
                {
                    return this.Parent.SynchID;
                }

                return default(Guid?);
            }
        }

        [XmlIgnore]
        internal string KeyValue { get; set; }

        [XmlIgnore]
        internal bool IsNew
        {
            get
            {
                // An item counts as new only when it is client-only and carries a non-empty
                // "DefinitionId".
                if (IsClientOnly)
                {
                    return !string.IsNullOrEmpty(this["DefinitionId"]);
                }
                return false;
            }
        }

        /// <summary>
        /// Starts true from the constructor; CopyFrom overwrites it unless keepClientOnly is set.
        /// </summary>
        internal bool IsClientOnly { get; set; }

        internal bool IsDataSource { get; set; }

        #region internal compilation only

        [XmlIgnore]
        internal List<GPL> DataSources { get; set; }

        [XmlIgnore]
        internal List<GPL> Entities { get; set; }

        [XmlIgnore]
        internal MTN ContentLock { get; set; }

        #endregion

        #endregion

        #region public properties

        /// <summary>
        /// Used as the reflection target by FindAccessor and GetMethod when Widget is empty.
        /// </summary>
        public Type ControllerType { get; set; }

        [XmlIgnore]
        public bool IsActive { get; set; }

        #region internal compilation only

        [XmlIgnore]
        public YYL ZoomOptions { get; set; }

        #endregion

        [XmlIgnore]
        public object DataObject { get; set; }

        #region internal compilation only

        [XmlIgnore]
        internal Dictionary<string, object> Arguments { get; set; }

        #endregion

        /// <summary>
        /// This setter is public, so assigning a new collection drops the case-insensitive comparer
        /// that the constructor set up.
        /// </summary>
        [DebuggerDisplay("{AllKeys.Count} items")]
        public NameValueCollection CustomProperties { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// Returns null when there is no controller type. The child gets a fresh Guid, this item's
        /// Id as ParentID, and this item as Parent. Its custom properties are applied in order, so
        /// a repeated key, matched without regard to case, ends with the last value.
        /// </summary>
        private GPL CreateChild(string caption, Type controllerType, params KeyValuePair<string, string>[] customProperties)
        {
            if (controllerType == null)
            {
                return null;
            }
            GPL child = new GPL(Guid.NewGuid(), caption, Id)
            {
                ControllerType = controllerType,
                IsClientOnly = true,
                IsActive = true,
                Parent = this
            };

            if (customProperties != null)
            {
                foreach (KeyValuePair<string, string> property in customProperties)
                {
                    child[property.Key] = property.Value;
                }
            }

            Children.Add(child);

            ApplicationInfo applicationInfo = UBL.MitaDex.QN;
            // When application info is available, the child is also added to its Items, besides
            // this item's Children.
            if (applicationInfo != null)
            {
                applicationInfo.Items.Add(child);
            }

            return child;
        }

        /// <summary>
        /// METHOD: Agregar un nuevo objeto hijo a la subdefinición.
        /// </summary>
        /// <param name="caption">Nombre (descripción) para recordar el objeto hijo en la subdefinición.</param>
        /// <param name="controllerType">Tipo sustantivo del objeto hijo en la subdefinición.</param>
        /// <param name="customProperties">Parámetros adicionales para la configuración del tipo.</param>
        /// <returns>Objeto hijo creado a nivel de la definición.</returns>
        public GPL AddChild(string caption, Type controllerType, params KeyValuePair<string, string>[] customProperties)
        {
            // The public entry point; it forwards with isClientOnly true and no data object.
            return AddChild(caption, controllerType, true, null, customProperties);
        }

        /// <summary>
        /// Repeats the null check on controllerType and returns null without creating anything. A
        /// non-null dataObject is attached to the new child.
        /// </summary>
        internal GPL AddChild(string caption, Type controllerType, bool isClientOnly = true, object dataObject = null, params KeyValuePair<string, string>[] customProperties)
        {
            if (controllerType == null)
            {
                return null;
            }

            GPL child = CreateChild(caption, controllerType, customProperties);

            if (dataObject != null)
            {
                child.DataObject = dataObject;
            }

            return child;
        }

        internal GPL InheritCustomProperties(GPL source = null)
        {
            // Uses the given source or, failing that, the parent. With neither, the item is
            // returned unchanged.
            GPL origin = ((source == null) ? Parent : source);

            if (origin == null)
                return this;

            // Keys present on the origin overwrite this item's values. Keys that only this item
            // has are kept. Excluded keys are skipped.
            foreach (string key in origin.CustomProperties.AllKeys)
            {
                if (!InheritanceExcludedKeys.Contains(key))
                    CustomProperties[key] = origin[key];
            }

            return this;
        }

        /// <summary>
        /// Copies display, compile and flag fields from source. CustomBlockDefinition then refers
        /// to the same instance as the source's. Id, ParentID, Parent, Children, DataSources,
        /// Entities, ControllerType, DataObject, Theme and KeyValue are not touched. A null source
        /// leaves the item as it is.
        /// </summary>
        public GPL CopyFrom(GPL source, bool keepClientOnly = false, bool copyArguments = false, bool copyCustomProperties = true)
        {
            if (source == null)
            {
                return this;
            }

            Caption = source.Caption;
            Description = source.Description;
            Hint = source.Hint;
            Image = source.Image;
            Order = source.Order;
            Widget = source.Widget;
            WidgetId = source.WidgetId;
            IsDataSource = source.IsDataSource;
            IsLikable = source.IsLikable;
            IsActive = source.IsActive;
            Script = source.Script;
            VariableName = source.VariableName;
            Visible = source.Visible;

            ContentLock = source.ContentLock;
            CustomBlockDefinition = source.CustomBlockDefinition;
            ZoomOptions = source.ZoomOptions;

            if (!keepClientOnly)
            {
                IsClientOnly = source.IsClientOnly;
            }

            // Source keys overwrite this item's keys, and then every excluded key is removed,
            // including one this item had before. For example, a target holding DefinitionId=X
            // loses it, so its DefinitionID becomes its Id and IsNew turns false.
            if (copyCustomProperties)
            {
                foreach (string key in source.CustomProperties.AllKeys)
                {
                    this[key] = source[key];
                }

                foreach (string key in InheritanceExcludedKeys)
                {
                    if (CustomProperties.AllKeys.Contains(key))
                        CustomProperties.Remove(key);
                }
            }

            // Arguments are merged by key; keys absent from the source are kept.
            if (copyArguments)
            {
                foreach (KeyValuePair<string, object> argument in source.Arguments)
                {
                    Arguments[argument.Key] = argument.Value;
                }
            }

            return this;
        }

        public GPL Clone()
        {
            PEL.Q("Clone", Parent);
            // Passes this item's own Parent and true, whereas CloneWithParent passes a
            // caller-chosen parent and false.
            return QWL.Y(null, null, this, Parent, true);
        }

        /// <summary>
        /// A root item, which has no Parent, is returned as it is rather than copied, and it is not
        /// marked.
        /// </summary>
        public GPL CloneAsClientOnly()
        {
            if (Parent != null)
                return MarkClientOnly(Clone());
            return this;
        }

        private GPL MarkClientOnly(GPL item)
        {
            // Marks the item through the "IsClientOnly" custom property as the string "True", not
            // through the IsClientOnly flag. Recursion then runs to the full depth of the subtree.
            item["IsClientOnly"] = true.ToString();

            item.Children.ForEach(MarkChildClientOnly);

            return item;
        }

        internal GPL CloneWithParent(GPL parent)
        {
            return QWL.Y(null, null, this, parent, false);
        }

        /// <summary>
        /// Scans the items in argument order, skipping null items and items without the key, and
        /// returns the first value found or null. For example, ("Theme", a, null, b), where only b
        /// has "dark", gives "dark". A null array makes Where throw.
        /// </summary>
        internal static string GetFirstValue(string key, params GPL[] items)
        {
            return items.Where(item => item != null && item[key] != null).Select(item => item[key]).FirstOrDefault();
        }

        /// <summary>
        /// The target type is resolved from Widget and the "Libraries" property when Widget is set,
        /// otherwise it is ControllerType. A method lookup for the name and direction comes first.
        /// Failing that, the getter or setter of a matching readable or writable property is
        /// returned, non-public ones included. Null means nothing matched or there was no type.
        /// </summary>
        private MethodInfo FindAccessor(string name, bool forWrite)
        {
            Type type = (!string.IsNullOrEmpty(Widget) ? ASL.Y(Widget, BN.aen(GSL.Q(this["Libraries"], OJK.N(13822)))) : ControllerType);

            if (type != null)
            {
                MethodInfo method = ReflectionHelper.Q(type, name, forWrite);
                if (method != null)
                {
                    return method;
                }

                PropertyInfo property = ReflectionHelper.Q(type, name);
                if (property != null && ((forWrite && property.CanWrite) || (!forWrite && property.CanRead)))
                {
                    return !forWrite ? property.GetGetMethod(true) : property.GetSetMethod(true);
                }
            }

            return null;
        }

        public object GetProperty(string name)
        {
            MethodInfo method = FindAccessor(name, false);
            // Only a static accessor is used; it receives this item as its single argument. An
            // instance accessor that was found is ignored, and the lookup moves on to GPL's own
            // properties.
            if (method != null && method.IsStatic)
            {
                return method.Invoke(null, new object[] { this });
            }

            PropertyInfo property = ReflectionHelper.Q(typeof(GPL), name);
            if (property != null)
            {
                if (property.CanRead)
                {
                    return property.GetValue(this, null);
                }
            }

            // Last resort: the custom property string, which is null when the key is missing. For
            // example, "Hint" with no accessor reads the Hint property, while "Color" reads
            // this["Color"].
            return this[name];
        }

        public Type GetPropertyType(string name)
        {
            return null;
        }

        public void SetProperty(string name, object value)
        {
            MethodInfo method = FindAccessor(name, true);
            // A static setter gets this item and the value, and its return value is discarded.
            if (method != null && method.IsStatic)
            {
                object result = method.Invoke(null, new object[] { this, value });
                return;
            }

            PropertyInfo property = ReflectionHelper.Q(typeof(GPL), name);
            if (property != null)
            {
                if (property.CanWrite)
                {
                    // The value must be assignable to the property's type, otherwise SetValue
                    // throws.
                    property.SetValue(this, value, null);
                    return;
                }
            }

            // Names with neither an accessor nor a writable GPL property are stored as custom
            // properties, under BN.aeo(value).
            this[name] = BN.aeo(value);
        }

        public MethodInfo GetMethod(string name, List<Type> types)
        {
            // Uses the same type resolution as FindAccessor. The overload lookup runs with the
            // flag true, then with false if that finds nothing.
            Type type = (!string.IsNullOrEmpty(Widget) ? ASL.Y(Widget, BN.aen(GSL.Q(this["Libraries"], OJK.N(13822)))) : ControllerType);

            if (type != null)
            {
                MethodInfo method = ReflectionHelper.Q(type, name, types, true);

                if (method == null)
                    method = ReflectionHelper.Q(type, name, types, false);

                return method;
            }

            YK.V("[GetMethod] ControllerType is null: {0}", new object[] { ToString() });

            return null;
        }

        /// <summary>
        /// Wraps MarkClientOnly in a void method so that it can be passed to List.ForEach as an
        /// Action&lt;GPL&gt;.
        /// </summary>
        private void MarkChildClientOnly(GPL child)
        {
            GPL marked = this.MarkClientOnly(child);
        }

        #endregion
    }
}
