/*
 * Models a tree of content nodes, each with display fields, links to its parent and children, and
 * a case-insensitive bag of string custom properties that many members read and write by key. New
 * children are made through AddChild, which sets the parent link both ways and also registers the
 * child with the current application info. CopyFrom and InheritProperties move custom properties
 * between nodes but never carry over a fixed set of excluded keys. The id getters resolve a node's
 * identity from a reference key, its own Id or its ancestors. Scripted property and method access
 * goes through reflection on the widget type or controller type first, then on this class, then
 * falls back to the property bag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Android.OS;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Managers;
using Pelvedor.Managers.Style.Widgets.Lists;
using Pelvedor.Managers.Style.Widgets.Partials;
using Pelvedor.Scripting;
using Newtonsoft.Json;

namespace A
{
	/// <summary>
	/// Id is inherited from the base type and is never changed here after construction; Parent and
	/// ParentID are set separately, and only CreateChild sets both together.
	/// </summary>
	[DebuggerDisplay("{Caption} [{IdDbg}]({ControllerType.Name},{VariableName})")]
	internal sealed class ContentItem : Pelvedor.DataModel.AMObject, Pelvedor.Scripting.IScriptableProperties
	{
		/// <summary>
		/// Holds the Style that the Style getter builds lazily, or one given through SetStyle; it
		/// is kept out of serialization.
		/// </summary>
		[NonSerialized]
		private Pelvedor.Style style;
        
		/// <summary>
		/// Starts with Guid.Empty as Id, an empty caption and no parent id, and with the same
		/// defaults as the full constructor.
		/// </summary>
		public ContentItem()
			: this(Guid.Empty, string.Empty, null)
		{
		}

		/// <summary>
		/// These keys are skipped by InheritProperties and stripped after the property copy in
		/// CopyFrom; the third is the reference key that ReferencedId, EffectiveId, ResolvedId and
		/// IsReference read, so a copy never points at the source's referenced item.
		/// </summary>
		private static readonly string[] ExcludedKeys = new string[]
		{
			WEB.U(136158),
			WEB.U(121922),
			WEB.U(230509)
		};
        
		/// <summary>
		/// Every collection starts non-null, so callers can add to them without checks; custom
		/// property keys ignore case, so "Key" and "key" are one entry; new items are client-only
		/// and active, and Visible starts true from its field initializer.
		/// </summary>
		public ContentItem(Guid id, string caption, Guid? parentId)
		{
			this.Id = id;
			this.Caption = caption;
			this.ParentID = parentId;
			this.CustomProperties = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
			this.Children = new List<ContentItem>();
			this.DataSources = new List<ContentItem>();
			this.Entities = new List<ContentItem>();
			this.Arguments = new Dictionary<string, Object>();
			this.IsClientOnly = true;
			this.IsActive = true;
		}
        internal Guid? ParentID
        {
	        get
	        {
		        return this.parentId;
	        }
	        set
	        {
		        this.parentId = value;
	        }
        }
        
        /// <summary>
        /// Unlike EffectiveId, this ignores IsClientOnly; a missing or unparsable reference value
        /// (for example "abc", where TryParse fails) falls back to the item's own Id.
        /// </summary>
        internal Guid ReferencedId
        {
	        get
	        {
		        if ((this[WEB.U(230509)]) != null)
		        {
			        Guid parsed = Guid.Empty;
			        if (Guid.TryParse(this[WEB.U(230509)], out parsed))
			        {
				        return parsed;
			        }
		        }
		        return this.Id;
	        }
        }
        
        public string Caption
        {
	        get
	        {
		        return this.caption;
	        }
	        set
	        {
		        this.caption = value;
	        }
        }
        
        public string Description
        {
	        get
	        {
		        return this.description;
	        }
	        set
	        {
		        this.description = value;
	        }
        }
        
        internal bool IsLikable
        {
	        get
	        {
		        return this.isLikable;
	        }
	        set
	        {
		        this.isLikable = value;
	        }
        }
        
        public string Hint
        {
	        get
	        {
		        return this.hint;
	        }
	        set
	        {
		        this.hint = value;
	        }
        }
        
        internal int? Order
        {
	        get
	        {
		        return this.order;
	        }
	        set
	        {
		        this.order = value;
	        }
        }
        
        public string Image
        {
	        get
	        {
		        return this.image;
	        }
	        set
	        {
		        this.image = value;
	        }
        }
		
		/// <summary>
		/// The tree links below are excluded from XML; leaving Parent out also keeps the
		/// child-to-parent cycle out of the XML output.
		/// </summary>
		[XmlIgnore]
		internal List<ContentItem> Children
		{
			get
			{
				return this.children;
			}
			set
			{
				this.children = value;
			}
		}
		
		[XmlIgnore]
		internal ContentItem Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				this.parent = value;
			}
		}
		
		[XmlIgnore]
		internal ContentItem CustomBlockDefinition
		{
			get
			{
				return this.customBlockDefinition;
			}
			set
			{
				this.customBlockDefinition = value;
			}
		}
		
		[XmlIgnore]
		internal string Widget
		{
			get
			{
				return this.widget;
			}
			set
			{
				this.widget = value;
			}
		}
		
		[XmlIgnore]
		internal string WidgetId
		{
			get
			{
				return this.widgetId;
			}
			set
			{
				this.widgetId = value;
			}
		}
		
		[XmlIgnore]
		internal string Theme
		{
			get
			{
				return this.theme;
			}
			set
			{
				this.theme = value;
			}
		}
		
		[XmlIgnore]
		internal string Script
		{
			get
			{
				return this.script;
			}
			set
			{
				this.script = value;
			}
		}
		
		[XmlIgnore]
		internal string VariableName
		{
			get
			{
				return this.variableName;
			}
			set
			{
				this.variableName = value;
			}
		}
		
		[XmlIgnore]
		[LCU("Visible")]
		internal bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
			}
		}
		
		/// <summary>
		/// A missing key reads as null; a set replaces every value stored under that key, so the
		/// last write wins.
		/// </summary>
		internal string this[string key]
		{
			get
			{
				return this.CustomProperties[key];
			}
			set
			{
				this.CustomProperties[key] = value;
			}
		}
		
		/// <summary>
		/// Replaces the cached style; passing null makes the next Style read rebuild it.
		/// </summary>
		public void SetStyle(Pelvedor.Style value)
		{
			this.style = value;
		}
		
		/// <summary>
		/// Built once on first read, from CustomBlockDefinition when that is set and otherwise from
		/// this item; a later change to CustomBlockDefinition has no effect until SetStyle clears
		/// or replaces the cache.
		/// </summary>
		[XmlIgnore]
		public Pelvedor.Style Style
		{
			get
			{
				if (this.style == null)
				{
					if (this.CustomBlockDefinition != null)
						this.style = new Pelvedor.Style(this.CustomBlockDefinition);
					else
						this.style = new Pelvedor.Style(this);
				}
				return this.style;
			}
		}
        
        /// <summary>
        /// With no integer read from the property, the result is Unauthorized; otherwise the
        /// integer is cast to the enum, so a number with no named member still comes back as that
        /// number.
        /// </summary>
        [XmlIgnore]
        internal IL.AuthorizationLevel AuthorizationLevel
        {
	        get
	        {
		        IL.AuthorizationLevel result = IL.AuthorizationLevel.Unauthorized;
		        int? level = ZRI.amw(this[WEB.U(230548)]);
		        if (level.HasValue)
		        {
			        try
			        {
				        result = (IL.AuthorizationLevel)level.Value;
			        }
			        catch (Exception exception)
			        {
				        ZWI logEntry = ZWI.NU(WEB.U(230601), new object[]
				        {
					        level.Value,
					        exception.ToString()
				        });
			        }
		        }
		        return result;
	        }
        }
        
        /// <summary>
        /// Items that are not client-only always use their own Id; client-only items use the
        /// referenced id when ZRI.ams turns the reference value into a non-empty Guid, and their
        /// own Id otherwise.
        /// </summary>
        internal Guid EffectiveId
        {
	        get
	        {
		        if (!this.IsClientOnly)
		        {
			        return this.Id;
		        }
		        Guid referenced = ZRI.ams(this[WEB.U(230509)]);
		        if (referenced != Guid.Empty)
		        {
			        return referenced;
		        }
		        return this.Id;
	        }
        }
        
        /// <summary>
        /// Follows the same first two steps as EffectiveId, then returns the own Id (after logging)
        /// when WidgetId matches a fixed value ignoring case, and otherwise asks the parent; a
        /// client-only root with no reference yields null. Example: a client-only child with no
        /// reference under a parent that is not client-only gets the parent's Id. Parent links must
        /// not form a cycle, or this recursion never ends.
        /// </summary>
        [XmlIgnore]
        internal Guid? ResolvedId
        {
	        get
	        {
		        if (!this.IsClientOnly)
		        {
			        return new Guid?(this.Id);
		        }
		        Guid referenced = ZRI.ams(this[WEB.U(230509)]);
		        if (referenced != Guid.Empty)
		        {
			        return new Guid?(referenced);
		        }
		        if (!string.IsNullOrEmpty(this.WidgetId))
		        {
			        if (this.WidgetId.Equals(WEB.U(24240), StringComparison.OrdinalIgnoreCase))
			        {
				        ZWI logEntry = ZWI.UU(WEB.U(230733), new object[0]);
				        return new Guid?(this.Id);
			        }
		        }
		        if (this.Parent != null)
		        {
			        return this.Parent.ResolvedId;
		        }
		        return null;
	        }
        }
		
		[XmlIgnore]
		internal string KeyValue
		{
			get
			{
				return this.keyValue;
			}
			set
			{
				this.keyValue = value;
			}
		}
		
		/// <summary>
		/// True only for client-only items whose reference value is non-empty; it does not check
		/// that the value parses as a Guid.
		/// </summary>
		[XmlIgnore]
		internal bool IsReference
		{
			get
			{
				return this.IsClientOnly && !string.IsNullOrEmpty(this[WEB.U(230509)]);
			}
		}
		
		internal bool IsClientOnly
		{
			get
			{
				return this.isClientOnly;
			}
			set
			{
				this.isClientOnly = value;
			}
		}
		
		internal bool IsDataSource
		{
			get
			{
				return this.isDataSource;
			}
			set
			{
				this.isDataSource = value;
			}
		}
		
		[XmlIgnore]
		internal List<ContentItem> DataSources
		{
			get
			{
				return this.dataSources;
			}
			set
			{
				this.dataSources = value;
			}
		}
		
		[XmlIgnore]
		internal List<ContentItem> Entities
		{
			get
			{
				return this.entities;
			}
			set
			{
				this.entities = value;
			}
		}
		
		[XmlIgnore]
		internal YUI ContentLock
		{
			get
			{
				return this.contentLock;
			}
			set
			{
				this.contentLock = value;
			}
		}
		
		public Type ControllerType
		{
			get
			{
				return this.controllerType;
			}
			set
			{
				this.controllerType = value;
			}
		}
		
		[XmlIgnore]
		public bool IsActive
		{
			get
			{
				return this.isActive;
			}
			set
			{
				this.isActive = value;
			}
		}
		
		[XmlIgnore]
		public NGI ZoomOptions
		{
			get
			{
				return this.zoomOptions;
			}
			set
			{
				this.zoomOptions = value;
			}
		}
		
		[XmlIgnore]
		public object DataObject
		{
			get
			{
				return this.dataObject;
			}
			set
			{
				this.dataObject = value;
			}
		}
		
		[XmlIgnore]
		internal Dictionary<string, Object> Arguments
		{
			get
			{
				return this.arguments;
			}
			set
			{
				this.arguments = value;
			}
		}

		[DebuggerDisplay("{AllKeys.Count} items")]
		public NameValueCollection CustomProperties
		{
			get
			{
				return this.customProperties;
			}
			set
			{
				this.customProperties = value;
			}
		}
        
		private Guid? parentId;
		private string caption;
		private string description;
		private bool isLikable;
		private string hint;
		private int? order;
		private string image;
		private List<ContentItem> children;
		private ContentItem parent;
		private ContentItem customBlockDefinition;
		private string widget;
		private string widgetId;
		private string theme;
		private string script;
		private string variableName;
		/// <summary>
		/// The only field with an initializer; the constructors do not touch it, so every item
		/// starts visible.
		/// </summary>
		private bool visible = true;
		private string keyValue;
		private bool isClientOnly;
		private bool isDataSource;
		private List<ContentItem> dataSources;
		private List<ContentItem> entities;
		private YUI contentLock;
		private Type controllerType;
		private bool isActive;
		private NGI zoomOptions;
		private object dataObject;
		private Dictionary<string, object> arguments;
		private NameValueCollection customProperties;
        
		/// <summary>
		/// Returns null without side effects when no controller type is given. The child gets a new
		/// Guid, this item's Id as ParentID and this item as Parent. Properties are applied in
		/// order, so a repeated key keeps its last value. The child is appended to Children and,
		/// when AJI.MitaDex.BI is not null, also added to its Items.
		/// </summary>
		private ContentItem CreateChild(string caption, Type controllerType, params KeyValuePair<string, string>[] properties)
		{
			if (controllerType == null)
				return null;
			ContentItem created = new ContentItem(Guid.NewGuid(), caption, this.Id)
			{
				ControllerType = controllerType,
				IsClientOnly = true,
				IsActive = true,
				Parent = this
			};
			ContentItem child = created;
			if (properties != null)
				foreach (KeyValuePair<string, string> property in properties)
					child[property.Key] = property.Value;
			this.Children.Add(child);
			Pelvedor.ApplicationInfo applicationInfo = AJI.MitaDex.BI;
			if (applicationInfo != null)
				applicationInfo.Items.Add(child);
			return child;
		}
        /// <summary>
        /// Forwards with no data object, so the child's DataObject stays null.
        /// </summary>
        public ContentItem AddChild(string caption, Type controllerType, params KeyValuePair<string, string>[] properties)
        {
	        return this.AddChild(caption, controllerType, true, null, properties);
        }
		
		/// <summary>
		/// DataObject is assigned only when one is passed, leaving the child's default otherwise.
		/// </summary>
		internal ContentItem AddChild(string caption, Type controllerType, bool unused = true, object dataObject = null, params KeyValuePair<string, string>[] properties)
		{
			if (controllerType == null)
				return null;
			ContentItem child = this.CreateChild(caption, controllerType, properties);
			if (dataObject != null)
				child.DataObject = dataObject;
			return child;
		}
		
		/// <summary>
		/// Defaults the source to Parent and returns this unchanged when there is none. Source
		/// values overwrite existing keys, keys the source lacks are kept, and excluded keys are
		/// never copied; returning this allows chaining.
		/// </summary>
		internal ContentItem InheritProperties(ContentItem source = null)
		{
			source = source ?? this.Parent;
			if (source == null)
			{
				return this;
			}

			foreach (string key in source.CustomProperties.AllKeys)
			{
				if (ExcludedKeys.Contains(key))
					continue;
				this.CustomProperties[key] = source[key];
			}
			return this;
		}
        /// <summary>
        /// Copies the scalar fields and shares, rather than clones, ContentLock,
        /// CustomBlockDefinition and ZoomOptions. Id, Parent, Children, ControllerType, DataObject
        /// and the cached style are not touched. After the property copy, excluded keys are removed
        /// even if this item already had them, so an item that was a reference stops being one.
        /// Arguments are merged by key, and keys missing from the source stay.
        /// </summary>
        public ContentItem CopyFrom(ContentItem source, bool keepClientOnly = false, bool copyArguments = false, bool copyProperties = true)
        {
	        if (source == null)
	        {
		        return this;
	        }
	        this.Caption = source.Caption;
	        this.Description = source.Description;
	        this.Hint = source.Hint;
	        this.Image = source.Image;
	        this.Order = source.Order;
	        this.Widget = source.Widget;
	        this.WidgetId = source.WidgetId;
	        this.IsDataSource = source.IsDataSource;
	        this.IsLikable = source.IsLikable;
	        this.IsActive = source.IsActive;
	        this.Script = source.Script;
	        this.VariableName = source.VariableName;
	        this.Visible = source.Visible;
	        this.ContentLock = source.ContentLock;
	        this.CustomBlockDefinition = source.CustomBlockDefinition;
	        this.ZoomOptions = source.ZoomOptions;
	        if (!keepClientOnly)
	        {
		        this.IsClientOnly = source.IsClientOnly;
	        }
	        if (copyProperties)
	        {
		        foreach (string key in source.CustomProperties.AllKeys)
		        {
			        this[key] = source[key];
		        }
		        string[] excluded = ContentItem.ExcludedKeys;
		        for (int i = 0; i < excluded.Length; i++)
		        {
			        string excludedKey = excluded[i];
			        if (this.CustomProperties.AllKeys.Contains(excludedKey))
			        {
				        this.CustomProperties.Remove(excludedKey);
			        }
		        }
	        }
	        if (copyArguments)
	        {
		        foreach (KeyValuePair<string, object> argument in source.Arguments)
		        {
			        this.Arguments[argument.Key] = argument.Value;
		        }
	        }
	        return this;
        }
        /// <summary>
        /// The result comes from NAI.T given this item and its Parent with the flag true;
        /// DuplicateInto passes an explicit target and false instead.
        /// </summary>
        public ContentItem Duplicate()
        {
	        BHI.N(WEB.U(230794), this.Parent);
	        return NAI.T(null, null, this, this.Parent, true);
        }
        /// <summary>
        /// Only items with a parent are duplicated and marked; a root item comes back as itself,
        /// unmarked.
        /// </summary>
        public ContentItem CreateCopy()
        {
	        if (this.Parent != null)
	        {
		        return this.MarkAsCopy(this.Duplicate());
	        }
	        return this;
        }
        /// <summary>
        /// Writes "True" (from true.ToString()) under a fixed key on the item, then repeats through
        /// MarkChildAsCopy on each child, so every descendant is marked.
        /// </summary>
        private ContentItem MarkAsCopy(ContentItem item)
        {
	        item[WEB.U(136033)] = true.ToString();
	        item.Children.ForEach(new Action<ContentItem>(this.MarkChildAsCopy));
	        return item;
        }
        internal ContentItem DuplicateInto(ContentItem target)
        {
	        return NAI.T(null, null, this, target, false);
        }
        /// <summary>
        /// Skips null items and items lacking the key, and returns null when none match. Example:
        /// (null, a without the key, b with "x") gives "x".
        /// </summary>
        internal static string GetFirstValue(string key, params ContentItem[] items)
        {
	        return (from item in items.Where((ContentItem candidate) => candidate != null && null != candidate[key])
		        select item[key]).FirstOrDefault<string>();
        }
        /// <summary>
        /// When Widget is set, the type comes from FGI.D using the widget name and a value built
        /// from a custom property, with YDI.N supplying a fallback; otherwise ControllerType is
        /// used. A method accessor is tried first, then a property that can be read or written as
        /// requested, returning its getter or setter, non-public ones included. A missing type or a
        /// failed search is logged and gives null.
        /// </summary>
        private MethodInfo FindAccessor(string name, bool forWrite)
        {
	        Type type = (!string.IsNullOrEmpty(this.Widget)) ? FGI.D(this.Widget, ZRI.amu(YDI.N(this[WEB.U(159198)], WEB.U(331)))) : this.ControllerType;
	        if (type != null)
	        {
		        MethodInfo methodInfo = ReflectionHelper.U(type, name, forWrite);
		        if (methodInfo != null)
		        {
			        return methodInfo;
		        }
		        PropertyInfo propertyInfo = ReflectionHelper.U(type, name);
		        if (propertyInfo != null && ((forWrite && propertyInfo.CanWrite) || (!forWrite && propertyInfo.CanRead)))
		        {
			        if (!forWrite)
			        {
				        return propertyInfo.GetGetMethod(true);
			        }
			        return propertyInfo.GetSetMethod(true);
		        }
	        }
	        ZWI logEntry = ZWI.UU(WEB.U(230839), new object[]
	        {
		        this.ToString()
	        });
	        return null;
        }
        /// <summary>
        /// Only a static accessor is used, called with this item as its single argument; otherwise
        /// a readable property of ContentItem is tried, and last the custom property string under
        /// that name.
        /// </summary>
        public object GetProperty(string name)
        {
	        MethodInfo methodInfo = this.FindAccessor(name, false);
	        if (methodInfo != null && methodInfo.IsStatic)
	        {
		        return methodInfo.Invoke(null, new object[]
		        {
			        this
		        });
	        }
	        PropertyInfo propertyInfo = ReflectionHelper.U(typeof(ContentItem), name);
	        if (propertyInfo != null && propertyInfo.CanRead)
	        {
		        return propertyInfo.GetValue(this, null);
	        }
	        return this[name];
        }
        public Type GetPropertyType(string name)
        {
	        return null;
        }
        /// <summary>
        /// Follows the same order as GetProperty: a static accessor gets (this, value); then a
        /// writable ContentItem property is set; otherwise the value is stored as a string from
        /// ZRI.amv. Example: "Caption" with no accessor sets the Caption property, and an unknown
        /// name lands in the property bag.
        /// </summary>
        public void SetProperty(string name, object value)
        {
	        MethodInfo methodInfo = this.FindAccessor(name, true);
	        if (methodInfo != null && methodInfo.IsStatic)
	        {
		        methodInfo.Invoke(null, new object[]
		        {
			        this,
			        value
		        });
		        return;
	        }
	        PropertyInfo propertyInfo = ReflectionHelper.U(typeof(ContentItem), name);
	        if (propertyInfo != null && propertyInfo.CanWrite)
	        {
		        propertyInfo.SetValue(this, value, null);
		        return;
	        }
	        this[name] = ZRI.amv(value);
        }
        /// <summary>
        /// Picks the type the same way as FindAccessor and tries ReflectionHelper.U with true
        /// before false, returning the first non-null match.
        /// </summary>
        public MethodInfo GetMethod(string name, List<Type> types)
        {
	        Type type = (!string.IsNullOrEmpty(this.Widget)) ? FGI.D(this.Widget, ZRI.amu(YDI.N(this[WEB.U(159198)], WEB.U(331)))) : this.ControllerType;
	        if (type != null)
	        {
		        return ReflectionHelper.U(type, name, types, true) ?? ReflectionHelper.U(type, name, types, false);
	        }
	        ZWI logEntry = ZWI.UU(WEB.U(230839), new object[]
	        {
		        this.ToString()
	        });
	        return null;
        }

        /// <summary>
        /// Wraps MarkAsCopy so it fits the Action that List.ForEach takes; the recursion over
        /// descendants runs through here.
        /// </summary>
        private void MarkChildAsCopy(ContentItem child)
        {
	        this.MarkAsCopy(child);
        }
	}
}
