/*
 * Abstract base fragment for data-list widgets: it holds a DLDataContainer, takes grouped
 * CMSListContent from it and hands it to subclasses through HandleDataChanged. Constructors that
 * take a container store it and then call Initialize, which runs the subclass's SetupControl, so
 * setup happens before any data is loaded. When the fragment is shown with no data yet, OnShow
 * either reads the container's current result or asks it to update. A static dictionary keyed by
 * Identifier carries the container object across a save and restore of instance state.
 */
using System;
using System.Linq;
using Android.Views;
using Android.OS;
using Android.Runtime;
using System.Collections.Generic;
using MitaDex;
using static Pelvedor.Environment;
using CMSList = Pelvedor.CMSList;
using System.Threading.Tasks;
using Pelvedor.DataModel;
using Android.Widget;

namespace Pelvedor.Widgets.DataList
{
    [global::Android.Runtime.Preserve(AllMembers = true)]
    abstract class DLControl : BaseFragment, IApplyTheme {
        /// <summary>
        /// Shared by every instance. OnSaveInstanceState adds the container under the fragment's
        /// Identifier, and OnCreate takes it out again when restoring, so each entry lives only
        /// from a save until the next create with that Identifier.
        /// </summary>
        static Dictionary<string, DLDataContainer> _cache;
        /// <summary>
        /// Backing field for Style. A constructor or the setter fills it, or the getter fills it
        /// lazily from the application item on first read.
        /// </summary>
        Style style;

        #region Properties

        /// <summary>
        /// Gets the flat data.
        /// </summary>
        /// <value>The flat data.</value>
        protected IEnumerable<IGrouping<string, CMSListContent>> ActiveData
        { get; set; }

        internal abstract Environment.DataListView ViewType{ get; }

        internal virtual DLDataContainer DataContainer { get; set; }

        internal virtual Action<CMSListContent> ItemSelected { get; set; }

        internal virtual Action PullToRefreshHandler { get; set; }

        internal virtual System.Func<Task> CreatePullToRefreshTask { get; set; }

        /// <summary>
        /// Reads and writes go straight to the container's application item. Without one, the
        /// getter logs a warning and returns an empty string, and the setter logs and drops the
        /// value. A stored null also reads back as an empty string.
        /// </summary>
        internal string this[string key]
        {
            get { 
                if (!IsApplicationItemAvailable()) {
                    Log.Warning("No application item available in this DLListControl instance");
                    return string.Empty;
                }
                    
                return DataContainer.ApplicationItem[key] ?? string.Empty;
            }

            set { 
                
                if (!IsApplicationItemAvailable()) {
                    Log.Warning("No application item available in this DLListControl instance");
                    return;
                }
                DataContainer.ApplicationItem[key] = value;
            }
        }

        internal Style Style
        {
            // Caches the application item's style on the first read that finds one. When none is
            // available, a fresh Style built from null is returned each time and nothing is
            // cached, so a later read can still pick up the item's style.
            get { 
                if (style == null && DataContainer != null && DataContainer.ApplicationItem != null)
                {
                    style = DataContainer.ApplicationItem.Style;
                }
                return style ?? (new Style(null));
            }
            set { 
                style = value ;
            }
        }
        #endregion

            #region Protected Functions
        /// <summary>
        /// Picks a title field in two passes. The first pass takes the first field whose name or
        /// display name, ignoring case, is one of the four words; when flatData is given, that
        /// field also needs a non-blank value in at least one item. If that finds nothing, the
        /// first String field is taken, again with the non-blank rule when flatData is given.
        /// Example: fields Id (number), Naam (string, all blank) and Omschrijving (string, filled).
        /// With data the result is Omschrijving; without data it is Naam. The result is null when
        /// nothing matches.
        /// </summary>
        protected virtual DataModel.AMDataField GetBestDefaultTitleField(CMSList cmsList, List<CMSListContent> flatData = null)
        {
            // Included the names 'naam' and 'titel' because widgets already have the Dutch and English word covered.
            string[] suitableFieldNames = { "naam", "name", "titel", "title" };
            // Try to find a title with the above names
            DataModel.AMDataField dataField = cmsList.DataFields.FirstOrDefault(field =>
                                     {
                                         string fieldName = field.Name.ToLower();
                                         string fieldDisplayname = (field.DisplayName ?? fieldName).ToLower();
                                         return (suitableFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase) || suitableFieldNames.Contains(fieldDisplayname, StringComparer.OrdinalIgnoreCase))
                                                    && (flatData == null || flatData.Any(item => !string.IsNullOrWhiteSpace(DataManager.GetValue(item, field).DBString())));
                                     });

            // If no dataField found, see if again, but with non-empty items :
            if (dataField == null)
            {
                // In this pass only String fields qualify, whatever their names.
                dataField = flatData != null
                    ? cmsList.DataFields.FirstOrDefault(field =>
                                                            {
                                                                return field.DataTypeId == DataTypes.String 
                                                                    && flatData.Any(item =>
                                                                                          !string.IsNullOrWhiteSpace(
                                                                                              DataManager.GetValue(item, field).DBString()));
                                                            })
                    : cmsList.DataFields.FirstOrDefault(field =>
                                                            {
                                                                return field.DataTypeId == DataTypes.String;
                                                            });
            }

            return dataField;
        }
        protected abstract void SetupControl();


        protected abstract void HandleDataChanged();

        protected virtual void Initialize()
        {
            SetupControl();
        }

        #endregion

        #region Public Functions
        /// <summary>
        /// Passing data replaces ActiveData directly. Passing null re-reads it from the container's
        /// GetResult, which needs DataContainer to be set. In both cases the subclass is then told
        /// through HandleDataChanged.
        /// </summary>
        internal void NotifyDataChanged(IEnumerable<IGrouping<string, CMSListContent>> data = null)
        {
            ActiveData = (data != null) ? data : DataContainer.GetResult();
            HandleDataChanged();
        }

        internal abstract void CleanUp();

        internal virtual void NotifyScreenRotated()
        {
        }

        #endregion

        #region AndroidImplementation

        /// <summary>
        /// This constructor and the container constructors all run Initialize. Subclass
        /// SetupControl therefore executes inside the base constructor, before the subclass's own
        /// constructor body.
        /// </summary>
        internal DLControl() 
        {
            Initialize();
        }

        /// <summary>
        /// The int parameter is not read. The container is null-checked and stored, and then
        /// Initialize runs.
        /// </summary>
        internal DLControl(int artificialId, DLDataContainer dataContainer)
        {
            Arg.NotNull("dataContainer", dataContainer);
            DataContainer = dataContainer;
            Initialize();
        }

        /// <summary>
        /// Constructor the Android runtime uses to wrap an existing Java object. It does not call
        /// Initialize.
        /// </summary>
        public DLControl(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
        {}

        internal DLControl(DLDataContainer dataContainer, Style style) : 
            this (0, dataContainer)
        {
           // This runs after Initialize. If SetupControl read Style, it got the application item's
           // style, and this assignment then overrides it.
           this.style = style;
        }

        /// <summary>
        /// Initialize runs first with no container. SetDataContainer then stores the container and
        /// loads its data at once.
        /// </summary>
        internal DLControl(DLDataContainer dataContainer) : this()
        {
            SetDataContainer(dataContainer);
        }

        /// <summary>
        /// On restore, the container saved under this Identifier is taken back, and its entry is
        /// removed so the shared dictionary no longer holds it.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Try to fetch a possibly cached dlcontainer based on the token in the extra's
            if (savedInstanceState != null && _cache != null && Identifier != null)
            {
                DataContainer = _cache.GetOrDefault(Identifier);
                _cache.Remove(Identifier);
            }
        }

        /// <summary>
        /// Stores the container before the base call. The entry stays until an OnCreate with saved
        /// state and the same Identifier removes it.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            if (_cache == null) {
                _cache = new Dictionary<string, DLDataContainer>();
            }
            _cache[this.Identifier] = this.DataContainer;
            base.OnSaveInstanceState(outState);
        }



        /// <summary>
        /// Loads data only on a show that has a container and no ActiveData. A DLDataSource that is
        /// already updating is left alone. Otherwise, existing DataObject content is read through
        /// NotifyDataChanged, and when there is none, Update(true) is requested.
        /// </summary>
        public override void OnShow() 
        {
            base.OnShow();
            if(ActiveData == null && DataContainer != null)
            {
                // Check if updates are already running
                if(DataContainer is DLDataSource && (DataContainer as DLDataSource).IsUpdating)
                {
                    return;
                }
                if (DataContainer.DataObject != null)
                    NotifyDataChanged();
                else
                {
                    // Check if updates are already running
                    if(DataContainer is DLDataSource && (DataContainer as DLDataSource).IsUpdating)
                    {
                        return;
                    }
                    DataContainer.Update(true);
                }
            }
        }

        protected virtual bool IsApplicationItemAvailable()
        {
            return DataContainer != null && DataContainer.ApplicationItem != null;
        }

        /// <summary>
        /// Passing the same container again does nothing, so data reloads only on a real change.
        /// </summary>
        public void SetDataContainer(DLDataContainer dataContainer)
        {
            Arg.NotNull("dataContainer", dataContainer);

            if (DataContainer != dataContainer)
            {
                DataContainer = dataContainer;
                NotifyDataChanged();
            }
        }

        #endregion


        public virtual void ApplyTheme()
        {
        }
    }
}
