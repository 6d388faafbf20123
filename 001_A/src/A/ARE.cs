/*
 * Loads widget definitions, their fields, the fields' data types and the types' list items from a
 * DataSet, and links them into object graphs kept in a case-insensitive dictionary keyed by widget
 * name. When the DataSet also has the application table, it builds FQE items, copies matching
 * setting rows into each one, drops those whose integer key works out to 0, and indexes the rest
 * in SqlIntVals. After loading, the class gives a sorted pick list of usable widgets and creates
 * new FQE items from a widget's defaults. Both of these read the loaded dictionary, so LoadWdiget
 * must run first. The nested DRE, ZRE, ORE and TRE classes hold the rows, and their computed
 * properties supply fallbacks, filters and lazily derived defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Diagnostics;

namespace A
{
    /// <summary>
    /// Holds the widget catalogue built by LoadWdiget and the FQE lookup by integer key. Both are
    /// replaced as a whole on each load rather than merged.
    /// </summary>
    internal sealed class ARE
    {
        #region Поля и свойства
        /// <summary>
        /// Виджеты
        /// </summary>
        Dictionary<string, DRE> _Widgets;

        /// <summary>
        /// Maps the integer that HW.aen returns for each loaded FQE to that item. It is rebuilt as
        /// a new empty dictionary on every LoadWdiget call, even when the DataSet has no
        /// application table.
        /// </summary>
        internal Dictionary<Int32, FQE> SqlIntVals;

        /// <summary>
        /// Виджеты по имени
        /// </summary>
        internal Dictionary<string, DRE> Widgets
        {
            get
            {
                return _Widgets;
            }
        }

        /// <summary>
        /// Виджет по имени
        /// </summary>
        internal DRE this[string name]
        {
            get
            {
                // The lookup ignores case because _Widgets is built with
                // StringComparer.OrdinalIgnoreCase, so "Log" and "log" find the same widget. An
                // unknown name returns the shared DRE.Log placeholder instead of throwing. Before
                // LoadWdiget has run, _Widgets is null and this call fails.
                if (!_Widgets.ContainsKey(name))
                    return DRE.Log;
                return _Widgets[name];
            }
        }
        #endregion //Поля и свойства

        public ARE()
        {
        }

        /// <summary>
        /// Steps run in a fixed order: read every table into lists, load the optional application
        /// items, link types to items, link fields to types and widgets to fields, then publish the
        /// dictionary. Callers therefore see either the old dictionary or a fully linked new one.
        /// </summary>
        public void LoadWdiget(DataSet ds)
        {
            // Each table is looked up by a name from HRV.W and read into a typed list by KW.Z. The
            // four tables read here must all be present for linking to work.
            var widgets = KW.Z<DRE>(ds.Tables[HRV.W(89711)], null);
            var widgetValues = KW.Z<ZRE>(ds.Tables[HRV.W(89724)], null);
            var dataTypes = KW.Z<ORE>(ds.Tables[HRV.W(89761)], null);
            var dataItems = KW.Z<TRE>(ds.Tables[HRV.W(89778)], null);
            // The application and settings tables are read only when the application table exists.
            // Otherwise SqlIntVals is left empty and no FQE items are produced.
            if (ds.Tables.Contains(HRV.W(89803)))
            {
                var apps = KW.Z<FQE>(ds.Tables[HRV.W(89803)], null);
                var settings = KW.Z<JJW>(ds.Tables[HRV.W(10895)], null);
                // For each item, every setting row whose ApplicationItemId equals the item's Id is
                // written into the item under the setting's Key. The lambda returns true so that
                // All visits every matching setting instead of stopping early. When two rows share
                // a Key, the later one overwrites the earlier one.
                apps.ForEach((x) => settings.Where(s => s.ApplicationItemId == x.Id).All(s => { x[s.Key] = s.Value; return true; }));

                // Items whose HW.aen result for this column is 0 are dropped before indexing, so
                // SqlIntVals never holds the key 0. delCount records how many were removed.
                var delCount = apps.RemoveAll((x) => 0 == HW.aen(x[HRV.W(66381)]));

                // The dictionary is created before the ForEach below because IntValsInitLoad adds
                // entries to it directly.
                SqlIntVals = new Dictionary<Int32, FQE>();
                apps.ForEach(a => IntValsInitLoad(a));

            }
            else
            {
                SqlIntVals = new Dictionary<Int32, FQE>();
            }

            // Each data type receives only the items with its Id, sorted by Order. A type with no
            // items gets an empty list, not null, which ZRE.DefaultValue relies on.
            foreach (var dataType in dataTypes)
            {
                dataType.Items = dataItems.Where(x => x.DataTypeId == dataType.Id).OrderBy(x => x.Order).ToList();
            }
            // A field whose DataTypeId matches no loaded type is left with DataType null. Reading
            // DefaultValue on such a field then fails.
            foreach (var widgetValue in widgetValues)
            {
                widgetValue.DataType = dataTypes.FirstOrDefault(x => x.Id == widgetValue.DataTypeId);
            }
            // Fields are attached in Order sequence. NewAppItem and ВсеПоляЗаполнены walk them in
            // that order.
            foreach (var widget in widgets)
            {
                widget.Fields = widgetValues.Where(x => x.WidgetId == widget.Id).OrderBy(x => x.Order).ToList();
            }
            // ToDictionary throws if two widgets have names that differ only in letter case, or if
            // a name is null. In that case _Widgets keeps its previous value, while SqlIntVals has
            // already been replaced.
            _Widgets = widgets.ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null before the first load. Otherwise it lists only widgets that are usable (not
        /// system and visible), not obsolete and have no ParentId.
        /// </summary>
        public List<WidgetInfo> WidgetsSelectList
        {
            get
            {
                if (Widgets == null)
                    return null;

                // The second OrderBy becomes the primary sort and the stable sort keeps the first
                // ordering only among equal names. For example, widgets named "B" (Order 1), "A"
                // (Order 5) and "A" (Order 2) come out as A(2), A(5), B(1). Display uses Caption
                // unless it is blank or whitespace, in which case it uses Name.
                return Widgets.Values
                    .Where(x => x.CanUse && !x.IsObsolete && !x.HasParent)
                    .OrderBy(x => x.Order)
                    .OrderBy(x => x.Name)
                    .Select(x => new WidgetInfo()
                    {
                        Display = string.IsNullOrWhiteSpace(x.Caption) ? x.Name : x.Caption,
                        Name = x.Name
                    })
                .ToList();
            }
        }

        /// <summary>
        /// Builds an unsaved FQE with a new Guid, filled from the named widget's caption, image, id
        /// and field defaults. When a repository is available, it also registers the widget's
        /// image.
        /// </summary>
        public FQE NewAppItem(string name, string widgetName, Guid? parentId)
        {
            // This reads the dictionary directly, not through the ARE indexer, so an unknown
            // widgetName throws KeyNotFoundException instead of falling back to DRE.Log.
            var widget = Widgets[widgetName];

            var appItem = new FQE(){ Id = Guid.NewGuid()};
            // A null name falls back to the widget's Caption, which itself falls back to the
            // widget's Name or an empty string. An empty string passed in is kept as the caption.
            appItem.Caption = name ?? widget.Caption;
            appItem.Widget = widget.Name;
            appItem.ParentID = parentId;
            appItem.IsClientOnly = false; //Вообще-то такие нам не нужны


            // The parent lookup runs only when parentId has a value and YE is not null;
            // otherwise Parent stays null.
            appItem.Parent = parentId.HasValue && ILE.MitaDex.YE != null ? ILE.MitaDex.YE.NK(parentId.Value) : null;
            
            // Image holds the widget's image code as text. WidgetId stores the Guid in its string
            // form.
            appItem.Image = widget.ImageId;
            appItem.WidgetId = widget.Id.ToString();

            //Если при создании изображение было
            if (ILE.MitaDex.YE != null)
            {
                Guid imageGuid = Guid.Empty;
                // Only an image code that parses as a Guid and is not Guid.Empty is registered.
                // Null is turned into an empty string first, which fails to parse, so nothing is
                // added.
                if (Guid.TryParse(appItem.Image ?? string.Empty, out imageGuid))
                {
                    if (Guid.Empty != imageGuid)
                    {
                        // The list is created on first use. The same image Guid is added again for
                        // every item created from that widget.
                        if (ILE.MitaDex.YE.PelveDorImages == null) ILE.MitaDex.YE.PelveDorImages = new List<LKW>();
                        ILE.MitaDex.YE.PelveDorImages.Add(new LKW()
                        {
                            Id = imageGuid
                            ,CanChangeColor = true
                        });
                    }
                }
            }

            // Copies defaults for fields that are required or already have a stored default,
            // skipping names with the system prefix. For a required enumeration field, reading
            // DefaultValue may compute and cache the first item's value. A required field with no
            // default is written as null.
            foreach (var field in widget.Fields.Where(w => (w.IsRequired || w.HasDefaultValue) && !w.IsSystemByName))
            {
                appItem[field.Name] = field.DefaultValue;
            }

            return appItem;
        }

        /// <summary>
        /// Adds one item to SqlIntVals under its HW.aen key, using the same column as the earlier
        /// zero filter.
        /// </summary>
        private void IntValsInitLoad(FQE app)
        {
            var intId = HW.aen(app[HRV.W(66381)]);
            // On a duplicate key the first item loaded stays in place. The second is not indexed,
            // and both captions are passed to MV.C together with the key.
            if (!SqlIntVals.ContainsKey(intId))
                SqlIntVals.Add(intId, app);
            else
                MV.C("Двойное приложение с IntVal({0}) \r\nA: {1} \r\nB: {2}", new object[] { intId, app.Caption, SqlIntVals[intId].Caption });
        }

        #region Вложенные классы
        /// <summary>
        /// Элемент выбора виджета
        /// </summary>
        internal sealed class WidgetInfo
        {
            #region Свойства
            /// <summary>
            /// Отображаемый псевдоним виджета
            /// </summary>
            public String Display
            {
                get
                {
                    return _Display;
                }
                set
                {
                    _Display = value;
                }
            }
            /// <summary>
            /// Оригинальное имя виджета
            /// </summary>
            public String Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                }
            }
            #endregion //Свойства

            String _Display;
            String _Name;

            /// <summary>
            /// Строковое представление объекта
            /// </summary>
            /// <returns>Строковое представление объекта</returns>
            public override String ToString()
            {
                // Returns Display, so any code that formats a WidgetInfo through ToString gets the
                // caption-or-name text rather than the type name.
                return Display;
            }
        }

        /// <summary>
        /// One widget definition row. Fields is filled by LoadWdiget, and the computed properties
        /// derive usability and parent status from the stored flags.
        /// </summary>
        [TV(AllMembers = true)]
        [DebuggerDisplay("[{Id}]{Name}")]
        internal sealed class DRE
        {
            #region Свойства
            /// <summary>
            /// Идентификатор виджет
            /// </summary>
            public Guid Id
            {
                get
                {
                    return _Id;
                }
                set
                {
                    _Id = value;
                }
            }
            /// <summary>
            /// Код картинки
            /// </summary>
            public string ImageId
            {
                get
                {
                    return _ImageId;
                }
                set
                {
                    _ImageId = value;
                }
            }
            /// <summary>
            /// Имя
            /// </summary>
            public String Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                }
            }
            /// <summary>
            /// Отображаемое имя
            /// </summary>
            public String Caption
            {
                get
                {
                    // Falls back from caption to name to an empty string, so this getter never
                    // returns null. For example, with _Caption null and _Name "Task", it returns
                    // "Task".
                    return _Caption ?? _Name ?? String.Empty;
                }
                set
                {
                    _Caption = value;
                }
            }
            /// <summary>
            /// Описание
            /// </summary>
            public String Description
            {
                get
                {
                    return _Description;
                }
                set
                {
                    _Description = value;
                }
            }
            /// <summary>
            /// Системный
            /// </summary>
            public Boolean IsSystem
            {
                get
                {
                    return _IsSystem;
                }
                set
                {
                    _IsSystem = value;
                }
            }
            /// <summary>
            /// Видимый на доске
            /// </summary>
            public Boolean IsVisible
            {
                get
                {
                    return _IsVisible;
                }
                set
                {
                    _IsVisible = value;
                }
            }
            /// <summary>
            /// Видимый в pull-меню
            /// </summary>
            public Boolean IsMenu
            {
                get
                {
                    return _IsMenu;
                }
                set
                {
                    _IsMenu = value;
                }
            }
            /// <summary>
            /// Устаревший
            /// </summary>
            public Boolean IsObsolete
            {
                get
                {
                    return _IsObsolete;
                }
                set
                {
                    _IsObsolete = value;
                }
            }

            /// <summary>
            /// True whenever a ParentId is set, whatever its value. WidgetsSelectList uses this to
            /// leave nested widgets out of the pick list.
            /// </summary>
            public bool HasParent { get { return ParentId.HasValue; } }
            /// <summary>
            /// Порядок
            /// </summary>
            public Int32 Order
            {
                get
                {
                    return _Order;
                }
                set
                {
                    _Order = value;
                }
            }
            /// <summary>
            /// Родительский виджет для вложенных значений
            /// </summary>
            public Guid? ParentId
            {
                get
                {
                    return _ParentId;
                }
                set
                {
                    _ParentId = value;
                }
            }
            /// <summary>
            /// Можно использовать при создании
            /// </summary>
            public bool HasVisibleParent { get { return IsVisible && !ParentId.HasValue; } }
            /// <summary>
            /// Можно использовать
            /// </summary>
            public Boolean CanUse
            {
                // Usable means not system and visible. The obsolete and parent flags are not
                // considered here, unlike in HasVisibleParent and WidgetsSelectList.
                get
                {
                    if (!IsSystem && IsVisible)
                        return true;
                    else return false;
                }
            }
            #endregion //Свойства

            Guid _Id;
            String _ImageId;
            String _Name;
            String _Caption;
            String _Description;
            Boolean _IsSystem;
            Boolean _IsVisible;
            Boolean _IsMenu;
            Boolean _IsObsolete;
            Int32 _Order;
            Guid? _ParentId;

            /// <summary>
            /// Поля
            /// </summary>
            public List<ZRE> Fields = new List<ZRE>();

            /// <summary>
            /// Shared placeholder returned by the ARE indexer for unknown names. It is a system
            /// widget, so CanUse is false. It has Guid.Empty as Id and an empty Fields list, and
            /// because the same instance is handed out each time, changes to it affect every later
            /// caller.
            /// </summary>
            internal static ARE.DRE Log = new ARE.DRE
            {
                Id = Guid.Empty
                , Name = "Log"
                , IsSystem = true
                , IsMenu = false
            };
            /// <summary>
            /// Индексатор
            /// </summary>
            /// <param name="index">Позиция</param>
            /// <returns>Поле</returns>
            public ZRE this[Int32 index]
            {
                get
                {
                    // A direct positional read: an index outside 0..Fields.Count-1 throws
                    // ArgumentOutOfRangeException.
                    return Fields[index];
                }
            }
            /// <summary>
            /// Индексатор
            /// </summary>
            /// <param name="name">Имя поля</param>
            /// <returns>Поле</returns>
            public ZRE this[String name]
            {
                get
                {
                    // Matches the name ignoring case, but hides fields whose name starts with the
                    // system prefix, so such fields return null here even if they exist.
                    return Fields.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && !x.IsSystemByName);
                }
            }
            public Boolean Содержит(String name, Boolean includeSystem = true)
            {
                // With includeSystem true, every field is searched by name ignoring case. With
                // false, the indexer is used, so a system-prefixed field counts as absent.
                var f = !includeSystem ? this[name] : Fields.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                return f != null;
            }

            /// <summary>
            /// Список вложенных виджетов
            /// </summary>
            public List<DRE> ChildWidgets
            {
                get
                {
                   // Scans every entry of PME.Z.Z.V as name/widget pairs and keeps the widgets
                   // whose ParentId equals this widget's Id. The list is rebuilt on every read.
                   return PME.Z.Z.V
                        .Where(w => HasParentThis(w))
                        .Select(w => w.Value).ToList();
                }
            }
            /// <summary>
            /// Все ли обязательные поля заполнены
            /// </summary>
            public bool ВсеПоляЗаполнены(FQE appItem)
            {
                //Фильтруем только не системные и заполняемые
                foreach (var zre in Fields)
                {
                    // Only fields that are required and do not have the system-prefixed name are
                    // checked. The first one whose value in appItem is null or empty ends the scan
                    // with false. A value of only spaces counts as filled.
                    if(zre.IsRequired)
                    {
                        if (!zre.IsSystemByName)
                        {
                            if (String.IsNullOrEmpty(appItem[zre.Name]))
                                return false;
                        }
                    }
                }

                // Also reached when the widget has no required fields, so an empty Fields list
                // yields true.
                return true;
            }

            bool HasParentThis(System.Collections.Generic.KeyValuePair<string, DRE> keyValuePair)
            {
                // A candidate with no ParentId is never a child. Otherwise it is a child only when
                // its ParentId equals this widget's Id.
                Guid? pId = keyValuePair.Value.ParentId;
                Guid tId = Id;

                if (!pId.HasValue) return false;

                return pId.HasValue ? pId.Value == tId : true;
            }
        }

        /// <summary>
        /// One field prototype of a widget. DataType is attached by LoadWdiget, and DefaultValue
        /// can be derived from that type's items.
        /// </summary>
        [TV(AllMembers = true)]
        [DebuggerDisplay("[{Id}]{Name} {DataType.Name}")]
        internal sealed class ZRE
        {
            #region Свойства
            /// <summary>
            /// Код прототипа поля
            /// </summary>
            public Guid Id
            {
                get
                {
                    return _Id;
                }
                set
                {
                    _Id = value;
                }
            }
            /// <summary>
            /// Позиция в форме
            /// </summary>
            public Int32 Order
            {
                get
                {
                    return _Order;
                }
                set
                {
                    _Order = value;
                }
            }
            /// <summary>
            /// Имя поля
            /// </summary>
            public String Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                }
            }
            /// <summary>
            /// Отображаемое имя
            /// </summary>
            public String DisplayName
            {
                get
                {
                    return _Caption;
                }
                set
                {
                    _Caption = value;
                }
            }
            /// <summary>
            /// Значение по умолчанию
            /// </summary>
            public String DefaultValue
            {
                get
                {
                    // When no default is stored and the field's type is an enumeration, the first
                    // item of DataType.Items (already sorted by Order) supplies its Value as text.
                    // The result is cached, so later reads and HasDefaultValue see it. For
                    // example, items with Value 5 and Order 1 and with Value 2 and Order 0 give
                    // "2". With no items the result stays null and is worked out again on the next
                    // read.
                    if (_DefaultValue == null)
                    {
                        if(DataType.EditorType == MRE.Перечисление)
                        {
                            var d = DataType.Items.FirstOrDefault();
                            if (d != null)
                                _DefaultValue = d.Value.ToString();
                        }
                    }
                    return _DefaultValue;
                }
                set
                {
                    _DefaultValue = value;
                }
            }
            /// <summary>
            /// Системное
            /// </summary>
            public Boolean IsSystem
            {
                get
                {
                    return _IsSystem;
                }
                set
                {
                    _IsSystem = value;
                }
            }
            /// <summary>
            /// Видимость
            /// </summary>
            public Boolean IsVisible
            {
                get
                {
                    return _IsVisible;
                }
                set
                {
                    _IsVisible = value;
                }
            }
            /// <summary>
            /// Обязательность
            /// </summary>
            public Boolean IsRequired
            {
                get
                {
                    return _IsRequired;
                }
                set
                {
                    _IsRequired = value;
                }
            }
            /// <summary>
            /// Задано ли значение по умолчанию
            /// </summary>
            public Boolean HasDefaultValue
            {
                get
                {
                    // Checks only the stored field, so an enumeration default counts only after
                    // DefaultValue has been read once.
                    return null != _DefaultValue;
                }
            }
            /// <summary>
            /// Имя поля начинается с системного префикса
            /// </summary>
            public Boolean IsSystemByName
            {
                get
                {
                    // A null Name is treated as empty, so it never matches the prefix. The prefix
                    // text comes from HRV.W.
                    return (Name??string.Empty).StartsWith(HRV.W(565502));
                }
            }
            /// <summary>
            /// Идентификатор виджета
            /// </summary>
            public Guid WidgetId
            {
                get
                {
                    return _WidgetId;
                }
                set
                {
                    _WidgetId = value;
                }
            }
            /// <summary>
            /// Идентификатор типа данных поля
            /// </summary>
            public Guid DataTypeId
            {
                get
                {
                    return _DataTypeId;
                }
                set
                {
                    _DataTypeId = value;
                }
            }
            /// <summary>
            /// Тип данных поля
            /// </summary>
            public ORE DataType
            {
                get
                {
                    return _DataType;
                }
                set
                {
                    _DataType = value;
                }
            }
            /// <summary>
            /// Можно использовать
            /// </summary>
            public Boolean CanUse
            {
                get
                {
                    // Same rule as CanEdit below: the field must not be system and must be
                    // visible.
                    if (!IsSystem && IsVisible)
                        return true;
                    return false;
                }
            }
            /// <summary>
            /// Можно редактировать
            /// </summary>
            public Boolean CanEdit
            {
                get
                {
                    if (!IsSystem && IsVisible)
                        return true;
                    return false;
                }
            }
            #endregion //Свойства

            Guid _Id;
            Int32 _Order;
            String _Name;
            String _Caption;
            String _DefaultValue;
            Boolean _IsSystem;
            Boolean _IsVisible;
            Boolean _IsRequired;
            Guid _WidgetId;
            Guid _DataTypeId;
            ORE _DataType;
        }

        /// <summary>
        /// A field data type. Its Items list and EditorType drive the enumeration default in
        /// ZRE.DefaultValue.
        /// </summary>
        [DebuggerDisplay("[{Id}]{Name} {SqlType}")]
        [TV(AllMembers = true)]
        internal sealed class ORE
        {
            #region Свойства
            /// <summary>
            /// Код
            /// </summary>
            public Guid Id
            {
                get
                {
                    return _Id;
                }
                set
                {
                    _Id = value;
                }
            }
            /// <summary>
            /// Имя типа данных
            /// </summary>
            public String Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                }
            }
            /// <summary>
            /// Порядок
            /// </summary>
            public Int32? Index
            {
                get
                {
                    return _Index;
                }
                set
                {
                    _Index = value;
                }
            }
            /// <summary>
            /// Требуемая максимальная длина строки
            /// </summary>
            public Int32 MaxLength
            {
                get
                {
                    return _MaxLength;
                }
                set
                {
                    _MaxLength = value;
                }
            }
            /// <summary>
            /// Тип данных в SQL
            /// </summary>
            public String SqlType
            {
                get
                {
                    return _SqlType;
                }
                set
                {
                    _SqlType = value;
                }
            }
            /// <summary>
            /// Список элементов
            /// </summary>
            public List<TRE> Items
            {
                get
                {
                    // Assigned by LoadWdiget, always as a list (possibly empty) sorted by Order.
                    // Before loading it may be null.
                    return _Items;
                }
                set
                {
                    _Items = value;
                }
            }
            /// <summary>
            /// Тип редактора
            /// </summary>
            public MRE EditorType
            {
                get
                {
                    return _EditorType;
                }
                set
                {
                    _EditorType = value;
                }
            }
            #endregion //Свойства

            Guid _Id;
            String _Name;
            Int32? _Index;
            Int32 _MaxLength;
            String _SqlType;
            List<TRE> _Items;
            MRE _EditorType;
        }

        /// <summary>
        /// One selectable value of a data type. Value is the integer that becomes a field's default
        /// text. Order sets the position after loading.
        /// </summary>
        [TV(AllMembers = true)]
        [DebuggerDisplay("[{Id}]{Name}")]
        internal sealed class TRE
        {
            #region Свойства
            /// <summary>
            /// Идентификатор элемента
            /// </summary>
            public Guid Id
            {
                get
                {
                    return _Id;
                }
                set
                {
                    _Id = value;
                }
            }
            /// <summary>
            /// Идентификатор типа данных
            /// </summary>
            public Guid DataTypeId
            {
                get
                {
                    return _DataTypeId;
                }
                set
                {
                    _DataTypeId = value;
                }
            }
            /// <summary>
            /// Имя
            /// </summary>
            public String Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                }
            }
            /// <summary>
            /// Отображаемое имя
            /// </summary>
            public String DisplayName
            {
                get
                {
                    // Falls back to Name and then to an empty string, so it is never null.
                    return _DisplayName ?? Name ?? String.Empty;
                }
                set
                {
                    _DisplayName = value;
                }
            }
            /// <summary>
            /// Значение в КБД
            /// </summary>
            public Int32 Value
            {
                get
                {
                    return _Value;
                }
                set
                {
                    _Value = value;
                }
            }
            /// <summary>
            /// Порядок отображения
            /// </summary>
            public Int32 Order
            {
                get
                {
                    return _Order;
                }
                set
                {
                    _Order = value;
                }
            }
            /// <summary>
            /// Видимость
            /// </summary>
            public Boolean IsVisible
            {
                get
                {
                    return _IsVisible;
                }
                set
                {
                    _IsVisible = value;
                }
            }
            /// <summary>
            /// Код большой картинки
            /// </summary>
            public String ImageId
            {
                get
                {
                    return _ImageId;
                }
                set
                {
                    _ImageId = value;
                }
            }
            /// <summary>
            /// Код маленькой картинки
            /// </summary>
            public String ImageSmallId
            {
                get
                {
                    return _ImageSmallId;
                }
                set
                {
                    _ImageSmallId = value;
                }
            }
            #endregion //Свойства

            Guid _Id;
            Guid _DataTypeId;
            String _Name;
            String _DisplayName;
            Int32 _Value;
            Int32 _Order;
            Boolean _IsVisible;
            String _ImageId;
            String _ImageSmallId;
        }
        #endregion //Вложенные классы

        #region Вложенные типы
        /// <summary>
        /// Тип редактора
        /// </summary>
        public enum MRE : int
        {
            /// <summary>
            /// Explicit numbers keep each editor kind tied to a fixed integer. In this file only
            /// Перечисление is tested, in ZRE.DefaultValue.
            /// </summary>
            Нет = 0,
            Строка = 1,
            Число = 2,
            Перечисление = 3,
            Логическое = 4,
            Дата = 5,
            Время = 6,
            Изображение = 7,
            Цвет = 8,
            Ссылка = 9,
            Текст = 10,
            Файл = 11,
            Список = 12,
            Прочее = 13,
        }
        #endregion //Вложенные типы
    }
}
