/*
 * Abstract fragment base that keeps a TEI data container, the grouped CMSListContent data built
 * from it, and selection and pull-to-refresh callbacks. Containers outlive fragment recreation
 * through a static dictionary keyed by FLI. OnSaveInstanceState fills it, and OnCreate reads the
 * entry back and removes it. SII starts loading when no data is active. NNI sets or reloads the
 * container, fills ActiveData from KAI and calls the subclass's YZI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Pelvedor;
using static Pelvedor.Environment;

namespace A
{
    [Android.Runtime.Preserve(AllMembers = true)]
    internal abstract class YFJ : NC, QC
    {
        /// <summary>
        /// Shared by every instance, so containers are kept here instead of being written into the
        /// Bundle.
        /// </summary>
        private static Dictionary<string, TEI> savedDataContainers;

        private Pelvedor.Style style;

        private IEnumerable<System.Linq.IGrouping<string, CMSListContent>> activeData;

        private TEI dataContainer;

        private Action<CMSListContent> itemSelected;

        private Action pullToRefreshHandler;

        private Func<System.Threading.Tasks.Task> createPullToRefreshTask;

        internal abstract DataListView CZI { get; }

        protected abstract void UZI();

        protected abstract void YZI();

        internal abstract void EZI();

        /// <summary>
        /// QGI calls the abstract UZI here, so a subclass override runs before the subclass
        /// constructor body.
        /// </summary>
        internal YFJ()
        {
            QGI();
        }

        internal YFJ(int unused, TEI container)
        {
            OQI.J(UXG.I(158469), container);
            DataContainer = container;
            QGI();
        }

        /// <summary>
        /// Unlike the other constructors, this one never calls QGI, so UZI does not run.
        /// </summary>
        public YFJ(IntPtr handle, Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        /// <summary>
        /// QGI runs inside the chained constructor, before style is assigned.
        /// </summary>
        internal YFJ(TEI container, Pelvedor.Style pageStyle) : this(0, container)
        {
            style = pageStyle;
        }

        /// <summary>
        /// DataContainer starts null, so any non-null container differs and NNI reloads ActiveData
        /// and calls YZI.
        /// </summary>
        internal YFJ(TEI container) : this()
        {
            NNI(container);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (savedInstanceState != null && savedDataContainers != null)
            {
                if (FLI != null)
                {
                    DataContainer = QGJ.J(savedDataContainers, FLI);
                    // Removing the entry restores each saved container at most once.
                    bool removed = savedDataContainers.Remove(FLI);
                }
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            if (savedDataContainers == null)
            {
                savedDataContainers = new Dictionary<string, TEI>();
            }
            savedDataContainers[FLI] = DataContainer;
            base.OnSaveInstanceState(outState);
        }

        public override void SII()
        {
            base.SII();
            // Loading starts only while ActiveData is null. A container with a DataObject is
            // rendered through YZI; otherwise TF(true) is requested, unless an RGG is still
            // updating.
            if (ActiveData == null && DataContainer != null)
            {
                if (DataContainer is RGG && (DataContainer as RGG).IsUpdating)
                {
                    return;
                }

                if (DataContainer.DataObject != null)
                {
                    YZI();
                }
                else
                {
                    if (DataContainer is RGG && (DataContainer as RGG).IsUpdating)
                    {
                        return;
                    }
                    DataContainer.TF(true);
                }
            }
        }

        protected IEnumerable<System.Linq.IGrouping<string, CMSListContent>> ActiveData
        {
            get
            {
                return activeData;
            }
            set
            {
                activeData = value;
            }
        }

        internal virtual TEI DataContainer
        {
            get
            {
                return dataContainer;
            }
            set
            {
                dataContainer = value;
            }
        }

        internal virtual Action<CMSListContent> ItemSelected
        {
            get
            {
                return itemSelected;
            }

            set
            {
                itemSelected = value;
            }
        }

        internal virtual Action PullToRefreshHandler
        {
            get
            {
                return pullToRefreshHandler;
            }
            set
            {
                pullToRefreshHandler = value;
            }
        }

        internal virtual Func<System.Threading.Tasks.Task> CreatePullToRefreshTask
        {
            get
            {
                return createPullToRefreshTask;
            }
            set
            {
                createPullToRefreshTask = value;
            }
        }

        internal string this[string key]
        {
            get
            {
                if (!FZI())
                {
                    GMI.Q(UXG.I(185342), new object[0]);
                    // Never returns null: without an item it logs and returns string.Empty, and a
                    // null stored value also becomes string.Empty.
                    return string.Empty;
                }
                return DataContainer.ApplicationItem[key] ?? string.Empty;
            }
            set
            {
                if (!FZI())
                {
                    GMI.Q(UXG.I(185342), new object[0]);
                }
                else
                {
                    DataContainer.ApplicationItem[key] = value;
                }
            }
        }

        internal Pelvedor.Style VLI
        {
            get
            {
                // The item's IW is cached once found. If there is none, each read returns a new
                // uncached Style, so later reads retry the lookup.
                if (style == null && DataContainer != null && DataContainer.ApplicationItem != null)
                {
                    style = DataContainer.ApplicationItem.IW;
                }
                return style ?? new Pelvedor.Style((ApplicationItem)null);
            }
            set
            {
                style = value;
            }
        }

        public void NNI(TEI container)
        {
            OQI.J(UXG.I(158469), container);
            if (DataContainer != container)
            {
                DataContainer = container;
                NNI();
            }
        }

        protected virtual YPJ AZI(VJI view, List<Pelvedor.CMSListContent> items)
        {
            var list = new[]
            {
                UXG.I(173203),
                UXG.I(85645),
                UXG.I(173212),
                UXG.I(83940),
            };
            // The first pass takes the first field whose Name, or DisplayName if set, is in the
            // list. The field must also show a non-blank value in some item, though any match
            // passes when items is null. For example, an empty items list rejects every match
            // because Any is false.
            YPJ field = Enumerable.FirstOrDefault(view.WJ, delegate(YPJ candidate)
            {
                var name = candidate.Name.ToLower();
                var displayName = candidate.DisplayName?.ToLower() ?? name;
                if (list.Contains(name, StringComparer.OrdinalIgnoreCase) ||
                    list.Contains(displayName, StringComparer.OrdinalIgnoreCase))
                {
                    return items?.Any(delegate(CMSListContent content)
                    {
                        return !string.IsNullOrWhiteSpace(VVI.amu(TDI.U(content, candidate)));
                    }) ?? true;
                }
                return false;
            });
            if (field == null)
            {
                // The fallback takes the first field whose DataTypeId equals BR.II.J, again
                // requiring a non-blank value when items is given. It returns null if no field
                // qualifies.
                field = (items == null) ?
                      Enumerable.FirstOrDefault(view.WJ, new Func<YPJ, bool>(IsDefaultDataType)) :
                      Enumerable.FirstOrDefault(view.WJ, delegate(YPJ candidate)
                      {
                          return candidate.DataTypeId == BR.II.J && Enumerable.Any(items, delegate(CMSListContent content)
                          {
                              return !string.IsNullOrWhiteSpace(VVI.amu(TDI.U(content, candidate)));
                          });
                      });
            }
            return field;
        }

        protected virtual void QGI()
        {
            UZI();
        }

        internal void NNI(IEnumerable<System.Linq.IGrouping<string, CMSListContent>> data = null)
        {
            // A null argument takes the data from DataContainer.KAI(), so DataContainer must
            // already be set.
            ActiveData = data ?? DataContainer.KAI();
            YZI();
        }

        internal virtual void NZI()
        {
        }

        protected virtual bool FZI()
        {
            return DataContainer != null && DataContainer.ApplicationItem != null;
        }

        public virtual void ApplyTheme()
        {
        }

        private static bool IsDefaultDataType(YPJ field)
        {
            return field.DataTypeId == BR.II.J;
        }
    }
}
