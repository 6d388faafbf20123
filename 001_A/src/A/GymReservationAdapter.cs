/*
 * Lists the gyms from the OPJ service's ZWT list, lets a row tap mark one gym, and passes the
 * marked gym to AWT. OnWidgetStart builds the rows and adds two buttons. ItemClick toggles
 * _selectedPageId, and DrawCell draws the check from it. ConfirmSelection stores the marked gym's
 * X in _reservedPageId and calls EET.N with OnRefreshTimer, which leads to RefreshList rebuilding
 * the rows. Once a rebuilt row with the reserved id reports true under the key filled from gym.Q,
 * the pending state is cleared and IUT and UMT run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using MitaDex;

namespace A
{
    internal sealed class GymReservationAdapter : BaseList<CMSListContent, LinearLayout, ML<CMSListContent>>
    {
        /// <summary>
        /// Resolved in ActivityDidWire and null before that; OnWidgetStart, ConfirmSelection and
        /// RefreshList all read ZWT from it.
        /// </summary>
        private OPJ _gymsManager;
        /// <summary>
        /// X of the marked gym, or empty when none is marked; it is compared against the row value
        /// under BWU.J(213006), which CreateListContent fills from gym.X.
        /// </summary>
        private string _selectedPageId;
        /// <summary>
        /// Holds the X passed to AWT until RefreshList sees that row report true, or until
        /// OnWidgetStart or OnAllAgendaClick clear it; empty means nothing is pending.
        /// </summary>
        private string _reservedPageId;

        private DWButton _agendaButton;
        private DWButton _allAgendaButton;

        /// <summary>
        /// Non-null while a result of EET.N is stored; OnRefreshTimer sets it back to null.
        /// </summary>
        private BET _refreshTimer;

        /// <summary>
        /// Returns the instance of the Adapter.
        /// </summary>
        public static GymReservationAdapter _instance;

        public GymReservationAdapter() : base(2130903153,
            2131427447,
            2130903093,
            2130903069,
            2131427445) { }
        /// <summary>
        /// Constructor the Xamarin.Android runtime uses when it wraps an existing Java object; it
        /// only forwards the handle.
        /// </summary>
        public GymReservationAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }


        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            _gymsManager = Pelvedor.IoC.ServiceLocator.Default.Resolve<OPJ>();
            SR = typeof(BL);
            CellLayout = 2130903163;
        }

        protected override void OnWidgetStart()
        {
            List<CMSListContent> items;
            base.OnWidgetStart();

            // Starting the widget drops any pending reservation, so a later RefreshList only
            // rebuilds rows until ConfirmSelection runs again.
            _reservedPageId = string.Empty;

            items = _gymsManager.ZWT.ConvertAll<CMSListContent>(CreateListContent);

            HandleResult(items);

            // A single row is marked automatically: one gym with X "g1" gives "g1", while zero or
            // two gyms give an empty string. The count check also keeps items[0] from being read
            // on an empty list.
            _selectedPageId = items.Count == 1 ? Global.DBString(items[0][BWU.J(213006)]) : string.Empty;

            _agendaButton = null;
            // While this field is non-null, a row tap only changes the mark and confirming waits
            // for OnAgendaClick; ItemClick confirms immediately only when the field is null.
            _agendaButton = new DWButton(Context, ApplicationItem.DP)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent),
                Text = IZT.U[BWU.J(182133)]
            };

            _agendaButton.QI += OnAgendaClick;

            _allAgendaButton = new DWButton(Context, ApplicationItem.DP)
            {
                Text = IZT.U[BWU.J(110717)],
                LayoutParameters = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent),
            };
            _allAgendaButton.QI += OnAllAgendaClick;
            // Both buttons are handed, in this order, to AndroidExtensions.H together with the
            // LinearLayout that YKT returns.
            AndroidExtensions.H(YKT<LinearLayout>(2131427455),
                                        new View[] { _agendaButton, _allAgendaButton });

            // Set last, after the rows and buttons exist; RefreshList and OnAllAgendaClick set it
            // back to null.
            _instance = this;
        }

        /// <summary>
        /// When no gym matches _selectedPageId, for example when nothing is marked, AWT is skipped
        /// and _reservedPageId keeps its previous value, but LDT still runs and EET.N can still be
        /// called.
        /// </summary>
        private void ConfirmSelection()
        {
            PGU gym = _gymsManager.ZWT.FirstOrDefault(IsSelectedGym);
            if (gym != null)
            {
                _reservedPageId = gym.X;
                _gymsManager.AWT(gym);
            }
            LDT();
            // The null check keeps a second confirmation from calling EET.N again while an earlier
            // result is stored.
            if (_refreshTimer == null)
            {
                _refreshTimer = EET.N(2500, OnRefreshTimer);
            }
        }

        public void RefreshList()
        {
            List<CMSListContent> items = _gymsManager.ZWT.ConvertAll<CMSListContent>(CreateRefreshedListContent);
            // Unlike OnWidgetStart, more than one row leaves the current mark as it is instead of
            // clearing it.
            if (items.Count == 1)
            {
                _selectedPageId = Global.DBString(items[0][BWU.J(213006)]);
            }
            YDT();
            HandleResult(items);
            if (!string.IsNullOrEmpty(_reservedPageId))
            {
                // The reservation completes only when a row has the reserved id and DBBool of its
                // BWU.J(213070) value is true. Otherwise the state is kept, and nothing here calls
                // EET.N again.
                if (items.FirstOrDefault(IsReservableSelection) != null)
                {
                    _reservedPageId = string.Empty;
                    _instance = null;
                    IUT();
                    (_gymsManager as WWJ).UMT();
                }
            }
        }

        protected override void ItemClick(ML<CMSListContent> cell)
        {
            base.ItemClick(cell);
            CMSListContent item = cell.DataObject;
            string pageId = Global.DBString(item[BWU.J(213006)]);
            // Tapping the marked row clears the mark; tapping any other row moves it there. With
            // "g1" marked, tapping g1 gives empty and tapping g2 gives "g2".
            bool isSelected = _selectedPageId.Equals(pageId);
            if (isSelected)
            {
                _selectedPageId = string.Empty;
            }
            else
            {
                _selectedPageId = pageId;
            }
            ZAT(0, cell, cell.DataObject);
            if (_agendaButton == null)
            {
                ConfirmSelection();
            }
        }

        protected override void DrawCell(int position, ML<CMSListContent> cell, CMSListContent dataObject)
        {
            base.DrawCell(position, cell, dataObject);
            BL listCell = cell as BL;
            string pageId = Global.DBString(cell.DataObject[BWU.J(213006)]);
            DWImageView checkView = listCell.Layout.FindControl<DWImageView>(BWU.J(123569));
            if (checkView != null)
            {
                bool isSelected = _selectedPageId == pageId;
                // An unmarked row gets a null drawable, which removes a check set on this view for
                // an earlier mark.
                Drawable checkDrawable = isSelected ? HCJ.C(ApplicationItem.DP, 2130837605, (int)ApplicationItem.DP.SubscriptColor) : null;
                checkView.SetImageDrawable(checkDrawable);
            }
        }

        protected override void CreateCell(ML<CMSListContent> cell)
        {
            BL listCell = cell as BL;
            if (listCell != null)
            {
                // The template is set before base.CreateCell runs; cells that are not BL go to the
                // base method unchanged.
                listCell.SetItemTemplate(this[BWU.J(85477)]);
            }
            base.CreateCell(cell);
        }

        /// <summary>
        /// The value under BWU.J(213006) is gym.X, the id that ItemClick, DrawCell, RefreshList and
        /// IsReservableSelection compare against; CreateRefreshedListContent fills the same keys.
        /// </summary>
        private static CMSListContent CreateListContent(PGU gym)
        {
            CMSListContent content = new CMSListContent
            {
                Name = PHT.G(gym.W, IZT.U[BWU.J(213019)]),
                ImageId = gym.Z,
                Lat = gym.C,
                Long = gym.U
            };
            content[BWU.J(213034)] = gym.D;
            content[BWU.J(213053)] = gym.H;
            content[BWU.J(213070)] = gym.Q;
            content[BWU.J(213006)] = gym.X;
            return content;
        }

        private void OnAgendaClick(object sender, EventArgs e)
        {
            ConfirmSelection();
        }

        private void OnAllAgendaClick(object sender, EventArgs e)
        {
            // Clears the reservation and the instance before leaving, just as RefreshList does when it navigates.
            _reservedPageId = string.Empty;
            _instance = null;
            IUT();
            (_gymsManager as WWJ).UMT();
        }

        private bool IsSelectedGym(PGU gym)
        {
            return gym.X == _selectedPageId;
        }

        private void OnRefreshTimer()
        {
            // Cleared before RefreshList is passed to YW.LJ, so the next ConfirmSelection calls
            // EET.N again.
            _refreshTimer = null;
            YW.LJ(RefreshList);
        }

        private static CMSListContent CreateRefreshedListContent(PGU gym)
        {
            CMSListContent content = new CMSListContent
            {
                Name = PHT.G(gym.W, IZT.U[BWU.J(213019)]),
                ImageId = gym.Z,
                Lat = gym.C,
                Long = gym.U
            };
            content[BWU.J(213034)] = gym.D;
            content[BWU.J(213053)] = gym.H;
            content[BWU.J(213070)] = gym.Q;
            content[BWU.J(213006)] = gym.X;
            return content;
        }

        /// <summary>
        /// Returns false for every row but the reserved one; for that row it returns DBBool of its
        /// BWU.J(213070) value.
        /// </summary>
        private bool IsReservableSelection(CMSListContent item)
        {
            if (Global.DBString(item[BWU.J(213006)]) == _reservedPageId)
            {
                return Global.DBBool(item[BWU.J(213070)]);
            }
            return false;
        }
    }
}
