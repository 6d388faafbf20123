/*
 * Models one node of a tree of blocks, each carrying a caption, display settings, a controller
 * type and a case-insensitive bag of string custom properties. Children are created through
 * AddChild, which wires Parent, ParentID and the Children list together and registers the child
 * with the current application, while InheritProperties and CopyFrom move property values between
 * blocks. Several identity properties (EffectiveId, ContextId, IsLinked) read one link key from
 * the custom properties and, for ContextId, fall back up the Parent chain. Scripting reaches a
 * block through GetProperty, SetProperty and GetMethod, which look first at the widget or
 * controller type, then at Block itself, then at the custom properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;

namespace A
{
  [DebuggerDisplay("{Caption} [{IdDbg}]({ControllerType.Name},{VariableName})")]
  internal sealed class Block :
    AMObject,
    IScriptableProperties
  {
    /// <summary>
    /// Cached style, built lazily by BlockStyle; SetBlockStyle replaces it directly.
    /// </summary>
    [NonSerialized]
    private Style style;
    private Guid? parentId;
    private string caption;
    private string description;
    private bool isLikable;
    private string hint;
    private int? order;
    private string image;
    private List<Block> children;
    private Block parent;
    private Block customBlockDefinition;
    private string widget;
    private string widgetId;
    private string theme;
    private string script;
    private string variableName;
    private string keyValue;
    private bool isClientOnly;
    private bool isDataSource;
    private List<Block> dataSources;
    private List<Block> entities;
    private LDL contentLock;
    private Type controllerType;
    private bool isActive;
    private KBL zoomOptions;
    private object dataObject;
    private Dictionary<string, object> arguments;
    private NameValueCollection customProperties;

    /// <summary>
    /// Produces an unattached block with an empty Guid, an empty caption and no parent id.
    /// </summary>
    public Block() : this( Guid.Empty, string.Empty, null )
    {
    }

    /// <summary>
    /// Every list, the argument map and the property bag are created here, so callers can add to
    /// them without null checks. New blocks start client-only and active, which makes the link-key
    /// logic in EffectiveId and ContextId apply by default.
    /// </summary>
    public Block( Guid id, string caption, Guid? parentId )
    {
      Id = id;
      Caption = caption;
      ParentID = parentId;
      CustomProperties = new NameValueCollection( StringComparer.OrdinalIgnoreCase );
      Children = new List<Block>();
      DataSources = new List<Block>();
      Entities = new List<Block>();
      Arguments = new Dictionary<string, object>();
      IsClientOnly = true;
      IsActive = true;
    }

    /// <summary>
    /// Keys skipped by InheritProperties and stripped after CopyFrom. The third entry is the same
    /// key that EffectiveId, ContextId and IsLinked read as the linked id, so a link never passes
    /// from one block to another through these two methods.
    /// </summary>
    private static readonly string[] NonInheritedKeys = new string[3]
    {
      IPC.D(137562),
      IPC.D(123473),
      IPC.D(226053)
    };


    internal Guid? ParentID
    {
      get
      {
        return parentId;
      }
      set
      {
        parentId = value;
      }
    }

    public string Caption
    {
      get
      {
        return caption;
      }
      set
      {
        caption = value;
      }
    }

    public string Description
    {
      get
      {
        return description;
      }
      set
      {
        description = value;
      }
    }

    internal bool IsLikable
    {
      get
      {
        return isLikable;
      }
      set
      {
        isLikable = value;
      }
    }

    public string Hint
    {
      get
      {
        return hint;
      }
      set
      {
        hint = value;
      }
    }

    internal int? Order
    {
      get
      {
        return order;
      }
      set
      {
        order = value;
      }
    }

    public string Image
    {
      get
      {
        return image;
      }
      set
      {
        image = value;
      }
    }

    [XmlIgnore]
    internal List<Block> Children
    {
      get
      {
        return children;
      }
      set
      {
        children = value;
      }
    }

    [XmlIgnore]
    internal Block Parent
    {
      get
      {
        return parent;
      }
      set
      {
        parent = value;
      }
    }

    [XmlIgnore]
    internal Block CustomBlockDefinition
    {
      get
      {
        return customBlockDefinition;
      }
      set
      {
        customBlockDefinition = value;
      }
    }

    [XmlIgnore]
    internal string Widget
    {
      get
      {
        return widget;
      }
      set
      {
        widget = value;
      }
    }

    [XmlIgnore]
    internal string WidgetId
    {
      get
      {
        return widgetId;
      }
      set
      {
        widgetId = value;
      }
    }

    [XmlIgnore]
    internal string Theme
    {
      get
      {
        return theme;
      }
      set
      {
        theme = value;
      }
    }

    [XmlIgnore]
    internal string Script
    {
      get
      {
        return script;
      }
      set
      {
        script = value;
      }
    }

    [XmlIgnore]
    internal string VariableName
    {
      get
      {
        return variableName;
      }
      set
      {
        variableName = value;
      }
    }

    [YQF( "Visible" )]
    [XmlIgnore]
    internal bool Visible
    {
      get
      {
        return visible;
      }
      set
      {
        visible = value;
      }
    }

    /// <summary>
    /// Blocks are visible unless set otherwise, because of this initializer.
    /// </summary>
    private bool visible = true;

    /// <summary>
    /// Reads and writes the case-insensitive custom properties; a missing key reads as null, and
    /// assigning replaces any existing value for that key.
    /// </summary>
    internal string this[ string key ]
    {
      get
      {
        return CustomProperties[ key ];
      }
      set
      {
        CustomProperties[ key ] = value;
      }
    }

    public void SetBlockStyle( Style value )
    {
      style = value;
    }

    /// <summary>
    /// Built on first read from CustomBlockDefinition when one is set, otherwise from this block,
    /// then cached. Calling SetBlockStyle with null makes the next read build it again.
    /// </summary>
    [XmlIgnore]
    public Style BlockStyle
    {
      get
      {
        if ( style == null )
          style = CustomBlockDefinition != null ? new Style( CustomBlockDefinition ) : new Style( this );
        return style;
      }
    }


    [XmlIgnore]
    internal CG.AuthorizationLevel AuthorizationLevel
    {
      // The level is stored as an integer in a custom property; when that property is missing or
      // ALL.jvr yields no value, the result stays Unauthorized.
      get
      {
        CG.AuthorizationLevel level = CG.AuthorizationLevel.Unauthorized;
        int? value = ALL.jvr( this[ IPC.D( 225868 ) ] );
        if ( value.HasValue )
        {
          try
          {
            level = ( CG.AuthorizationLevel )value.Value;
          }
          catch ( Exception ex )
          {
            IIL w = IIL.Z( IPC.D( 225921 ), new object[2]
            {
              value.Value,
              ex.ToString()
            } );
          }
        }
        return level;
      }
    }

    /// <summary>
    /// Non-client-only blocks always use their own Id. A client-only block uses the Guid parsed
    /// from the link property when it is not empty, and otherwise falls back to its own Id.
    /// </summary>
    internal Guid EffectiveId
    {
      get
      {
        if ( !IsClientOnly )
          return Id;
        Guid linkedId = ALL.jvn( this[ IPC.D( 226053 ) ] );
        if ( linkedId != Guid.Empty )
          return linkedId;
        return Id;
      }
    }

    [XmlIgnore]
    internal Guid? ContextId
    {
      // Resolution order: own Id for non-client-only blocks, then a non-empty linked Guid, then
      // own Id (after a log call) when WidgetId matches one specific value case-insensitively,
      // then the parent's ContextId. A client-only root with none of these returns null, so the
      // recursion climbs at most the depth of the tree.
      get
      {
        if ( !IsClientOnly )
          return Id;
        Guid linkedId = ALL.jvn( this[ IPC.D( 226053 ) ] );
        if ( linkedId != Guid.Empty )
          return new Guid?( linkedId );
        if ( !string.IsNullOrEmpty( WidgetId ) && WidgetId.Equals( IPC.D( 22974 ), StringComparison.OrdinalIgnoreCase ) )
        {
          IIL s = IIL.G( IPC.D( 226092 ), new object[0] );
          return new Guid?( Id );
        }
        if ( Parent != null )
          return Parent.ContextId;
        return new Guid?();
      }
    }


    [XmlIgnore]
    internal string KeyValue
    {
      get
      {
        return keyValue;
      }
      set
      {
        keyValue = value;
      }
    }


    [XmlIgnore]
    internal bool IsLinked
    {
      // True only for client-only blocks whose link property is non-empty; the text is not checked
      // for being a valid Guid here.
      get
      {
        if ( IsClientOnly )
          return !string.IsNullOrEmpty( this[ IPC.D( 226053 ) ] );
        return false;
      }
    }

    internal bool IsClientOnly
    {
      get
      {
        return isClientOnly;
      }
      set
      {
        isClientOnly = value;
      }
    }

    internal bool IsDataSource
    {
      get
      {
        return isDataSource;
      }
      set
      {
        isDataSource = value;
      }
    }

    [XmlIgnore]
    internal List<Block> DataSources
    {
      get
      {
        return dataSources;
      }
      set
      {
        dataSources = value;
      }
    }

    [XmlIgnore]
    internal List<Block> Entities
    {
      get
      {
        return entities;
      }
      set
      {
        entities = value;
      }
    }

    [XmlIgnore]
    internal LDL ContentLock
    {
      get
      {
        return contentLock;
      }
      set
      {
        contentLock = value;
      }
    }

    public Type ControllerType
    {
      get
      {
        return controllerType;
      }
      set
      {
        controllerType = value;
      }
    }

    [XmlIgnore]
    public bool IsActive
    {
      get
      {
        return isActive;
      }
      set
      {
        isActive = value;
      }
    }

    [XmlIgnore]
    public KBL ZoomOptions
    {
      get
      {
        return zoomOptions;
      }
      set
      {
        zoomOptions = value;
      }
    }

    [XmlIgnore]
    public object DataObject
    {
      get
      {
        return dataObject;
      }
      set
      {
        dataObject = value;
      }
    }


    [XmlIgnore]
    internal Dictionary<string, object> Arguments
    {
      get
      {
        return arguments;
      }
      set
      {
        arguments = value;
      }
    }

    [DebuggerDisplay( "{AllKeys.Count} items" )]
    public NameValueCollection CustomProperties
    {
      get
      {
        return customProperties;
      }
      set
      {
        customProperties = value;
      }
    }

    /// <summary>
    /// Returns null without side effects when controller is null. The child gets a fresh Guid, this
    /// block's Id as ParentID and this block as Parent, and its properties are set before it is
    /// added to Children. It is also added to the resolved application's Items when that
    /// application is not null.
    /// </summary>
    private Block CreateChild( string caption, Type controller, params KeyValuePair<string, string>[] properties )
    {
      if ( controller == null )
        return null;
      Block child = new Block( Guid.NewGuid(), caption, Id );
      child.ControllerType = controller;
      child.IsClientOnly = true;
      child.IsActive = true;
      child.Parent = this;
      if ( properties != null )
      {
        foreach ( KeyValuePair<string, string> keyValuePair in properties )
          child[keyValuePair.Key] = keyValuePair.Value;
      }
      Children.Add( child );
      MZL c = Pelvedor.IoC.ServiceLocator.Default.Resolve<MZL>();
      ApplicationInfo application = c.C;
      if ( application != null )
        application.Items.Add( child );
      return child;
    }

    /// <summary>
    /// Forwards to the internal overload with no data object.
    /// </summary>
    public Block AddChild( string caption, Type controller, params KeyValuePair<string, string>[] properties )
    {
      return AddChild( caption, controller, true, null, properties );
    }

    /// <summary>
    /// The data object is assigned only when non-null, so the child keeps its default DataObject
    /// otherwise.
    /// </summary>
    internal Block AddChild( string caption, Type controller, bool unused = true, object dataObject = null, params KeyValuePair<string, string>[] properties )
    {
      if ( controller == null )
        return null;
      Block child = CreateChild( caption, controller, properties );
      if ( dataObject != null )
        child.DataObject = dataObject;
      return child;
    }

    /// <summary>
    /// Copies from source or, when none is given, from Parent; with neither, nothing changes.
    /// Existing values for the same keys are overwritten, keys outside the source are kept, and the
    /// excluded keys are never copied. Returns this for chaining.
    /// </summary>
    internal Block InheritProperties( Block source = null )
    {
      Block from = source ?? Parent;
      if ( from == null )
        return this;
      foreach ( string key in from.CustomProperties.AllKeys )
      {
        if ( !NonInheritedKeys.Contains<string>( key ) )
          CustomProperties[ key ] = from[ key ];
      }
      return this;
    }

    /// <summary>
    /// Copies scalar settings and the style-related references, but not Id, Parent, Children,
    /// ControllerType, DataObject, KeyValue, DataSources or Entities. With keepClientOnly the
    /// target keeps its own IsClientOnly flag.
    /// </summary>
    public Block CopyFrom( Block source, bool keepClientOnly = false, bool copyArguments = false, bool copyProperties = true )
    {
      if ( source == null )
        return this;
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
      if ( !keepClientOnly )
        IsClientOnly = source.IsClientOnly;
      // Source properties are merged over the existing ones rather than replacing the whole bag,
      // and then every excluded key is removed, including any the target already had. Example:
      // target {a=1, link=x}, source {b=2} gives {a=1, b=2}.
      if ( copyProperties )
      {
        foreach ( string key in source.CustomProperties.AllKeys )
          this[key] = source[key];
        foreach ( string key in NonInheritedKeys )
        {
          if ( CustomProperties.AllKeys.Contains<string>( key ) )
            CustomProperties.Remove( key );
        }
      }
      // Arguments are merged key by key; target entries the source lacks remain.
      if ( copyArguments )
      {
        foreach ( KeyValuePair<string, object> argument in source.Arguments )
          Arguments[argument.Key] = argument.Value;
      }
      return this;
    }

    /// <summary>
    /// Logs the parent, then has the data manager make a templated copy of this block under Parent
    /// with the final flag true; CloneInto makes the same call with false and an explicit target.
    /// </summary>
    public Block CloneToParent()
    {
      KTL.D( IPC.D( 226153 ), Parent );
      return Pelvedor.DataManager.MakeTemplatedItems( null, null, this, Parent, true );
    }

    /// <summary>
    /// A block without a parent is returned as is, not copied, and is not marked. Otherwise the new
    /// clone and all its descendants are marked as copies.
    /// </summary>
    public Block Duplicate()
    {
      if ( Parent != null )
        return MarkAsCopy( CloneToParent() );
      return this;
    }

    /// <summary>
    /// Sets one flag property to "True" on the block, then recurses through MarkChildAsCopy over
    /// every descendant.
    /// </summary>
    private Block MarkAsCopy( Block block )
    {
      block[ IPC.D( 137437 ) ] = true.ToString();
      block.Children.ForEach( MarkChildAsCopy );
      return block;
    }

    internal Block CloneInto( Block target )
    {
      return Pelvedor.DataManager.MakeTemplatedItems( null, null, this, target, false );
    }

    /// <summary>
    /// Scans blocks in order, skipping null entries and blocks whose value for key is null, and
    /// returns the first value found, or null. Example: blocks (null, b1 without key, b2 with "x")
    /// gives "x".
    /// </summary>
    internal static string GetFirstValue( string key, params Block[] blocks )
    {
      return blocks.Where<Block>( block => block != null && null != block[ key ] ).Select<Block, string>( block => block[ key ] ).FirstOrDefault<string>();
    }

    /// <summary>
    /// The type searched is built from Widget and a converted custom property when Widget is set,
    /// otherwise ControllerType. A matching method is preferred; a property is accepted only if it
    /// can be read (getter) or written (setter). Both failure paths reach the log call and return
    /// null.
    /// </summary>
    private MethodInfo FindAccessor( string name, bool setter )
    {
      Type type = ( !string.IsNullOrEmpty( Widget ) ? DEL.D( Widget, ALL.jvp( TEL.D( this[ IPC.D( 156124 ) ], IPC.D( 85235 ) ) ) ) : ControllerType );
      if ( type != null )
      {
        MethodInfo method = Pelvedor.Scripting.ReflectionHelper.D( type, name, setter );
        if ( method != null )
          return method;
        PropertyInfo property = Pelvedor.Scripting.ReflectionHelper.D( type, name );
        if ( property != null && (setter && property.CanWrite || !setter && property.CanRead) )
          return !setter ? property.GetGetMethod( true ) : property.GetSetMethod( true );
      }
      IIL dy = IIL.G( IPC.D( 226198 ), new object[1]
      {
        ToString()
      } );
      return null;
    }

    public object GetProperty(string name)
    {
			// Only a static accessor is invoked, with this block as its single argument; a
			// non-static match falls through to the next steps.
			MethodInfo method = this.FindAccessor(name, false);
			if (method != null && method.IsStatic)
				return method.Invoke((object) null, new object[1]
				{
					(object) this
				});
			// Next come public members of Block itself, found by reflection, and last the raw
			// custom property text.
			PropertyInfo property = Pelvedor.Scripting.ReflectionHelper.D(typeof (Block), name);
			if ((object) property != null && property.CanRead)
				return property.GetValue((object) this, (object[]) null);
			return this[name];
		}

    public Type GetPropertyType(string name)
    {
      return null;
    }

    public void SetProperty(string name, object value)
    {
			// Same precedence as GetProperty: a static accessor receiving (block, value), then a
			// writable Block property, then the custom property bag with the value converted to a
			// string through ALL.jvq.
			MethodInfo method = this.FindAccessor(name, true);
			if (method != null && method.IsStatic)
			{
				method.Invoke((object) null, new object[2]
				{
					(object) this,
					value
				});
			}
			else
			{
				PropertyInfo property = Pelvedor.Scripting.ReflectionHelper.D(typeof (Block), name);
				if ((object) property != null && property.CanWrite)
					property.SetValue((object) this, value, (object[]) null);
				else
					this[name] = ALL.jvq(value);
			}
		}

    public MethodInfo GetMethod( string name, List<Type> types )
    {
			// Type selection matches FindAccessor. The lookup is tried with its final flag set
			// and, if that finds nothing, again with it cleared.
			Type type = !string.IsNullOrEmpty(Widget) ? DEL.D(Widget, ALL.jvp(TEL.D(this[IPC.D(156124)], IPC.D(85235)))) : ControllerType;
			if (type != (Type) null)
			{
				MethodInfo methodInfo = Pelvedor.Scripting.ReflectionHelper.D(type, name, types, true);
				if ((object) methodInfo == null)
					methodInfo = Pelvedor.Scripting.ReflectionHelper.D(type, name, types, false);
				return methodInfo;
			}
			IIL.G(IPC.D(226198), new object[1]
			{
				(object) this.ToString()
			});
			return (MethodInfo) null;
		}

    private void MarkChildAsCopy( Block child )
    {
      MarkAsCopy( child );
    }
  }
}
