/*
 * Shows a grouped, alphabetised list of users and lets managers trigger an email action from the
 * action bar. OnStart configures the cell type, grouping and ordering, then starts the load. QWW
 * reduces the loaded items to one per user before they reach the base list. Tapping a cell routes
 * the row's Id into a single reused details item. GYE and YYE add and remove the manager button
 * around the fragment's active period, so the button never outlives it.
 */
namespace A
{
    using Pelvedor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    [PW("InternalCCRegisteredUsers")]
    internal sealed class RegisteredUsersFragment : IA<Pelvedor.CMSListContent, Android.Widget.LinearLayout, PN<Pelvedor.CMSListContent>>
    {
        /// <summary>
        /// Created lazily on the first tap and reused afterwards; only its argument changes between
        /// taps.
        /// </summary>
        private FQE detailsItem;

        public RegisteredUsersFragment() : base(2130903118, 2131493001, 2130903093, 2130903069, 2131492999)
        {

        }

        public RegisteredUsersFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public override void OnStart()
        {
            base.OnStart();
            HZ = typeof(MN);
            CellLayout = 2130903170;

            // Groups are sorted by their key, which GroupGestureByExpression produces as a single
            // uppercase letter or the fallback bucket.
            OrderGroupsBy = group => group.Key;

            SetupGrouping();

            ShowManagerButton();

            // The identity callback passes the loaded list through unchanged.
            KWW<List<Pelvedor.CMSListContent>>(items =>
            {
                return items;
            }, true).ConfigureAwait(false);
        }

        public override void GYE()
        {
            base.GYE();

            ShowManagerButton();
        }

        public override void YYE()
        {
            // The button is removed before base teardown, while the action bar is still reachable.
            RemoveManagerButton();
            base.YYE();
        }

        private void ShowManagerButton()
        {
            // The button appears only for users with Manager authorization.
            if (ILE.MitaDex.YE.ApplicationUserInstance.NK(Pelvedor.Environment.AuthorizationLevel.Manager))
            {
                // Removing first keeps repeated calls from OnStart and GYE from stacking a second
                // copy of the button.
                RemoveManagerButton();

                AMActionBar.AddButton(KV.J[HRV.W(243645)], OnEmailButtonClicked );
            }
        }

        private void RemoveManagerButton()
        {
            AMActionBar.RemoveButton(KV.J[HRV.W(243645)]);
        }

        private void SetupGrouping()
        {
            GroupByExpression = GroupGestureByExpression();
        }

        protected override void VIW(PN<CMSListContent> cell)
        {
            var userCell = cell as MN;

            if (userCell != null)
            {
                userCell.TDW(string.Format(HRV.W(243658), KV.J[HRV.W(244868)]));
            }

            base.VIW(cell);
        }

        protected override void WIW(int position, PN<CMSListContent> cell, CMSListContent item)
        {
            base.WIW(position, cell, item);

            // Runs after base binding so YS acts on a cell that already holds this item.
            cell.YS();
        }

        protected override void EIW(PN<CMSListContent> cell)
        {
            base.EIW(cell);

            OpenUserDetails(cell.DataObject.Id);
        }

        protected override void QWW(IList<CMSListContent> items)
        {
            // Drops items whose name value is null or empty, then keeps the first item for each
            // key. For example, three rows sharing one key become one row. FirstOrDefault never
            // yields null here because every group has at least one member.
            var distinctUsers = items.Where(item => !string.IsNullOrEmpty(HW.aeo(item.GetValue(HRV.W(89917))))).GroupBy(item => item[HRV.W(34139)]).Select(group => group.FirstOrDefault()).ToList();

            base.QWW(distinctUsers);
        }

        private void OpenUserDetails( Guid userId )
        {
            RCE.I(HRV.W(244881), userId );

            if ( detailsItem == null )
            {
                detailsItem = ApplicationItem.CreateChild( KV.J[HRV.W( 244902 )], typeof( OBW ), true, null );

                detailsItem.Widget = HRV.W(244929);
            }


            // Overwritten on every tap, so the shared details item always targets the most
            // recently tapped user.
            detailsItem.Arguments[ HRV.W(244980) ] = userId;


            SVW(detailsItem, true);
        }

        private Func<Pelvedor.CMSListContent, string> GroupGestureByExpression()
        {
            return item =>
            {
                // The trimmed name goes to GTE.I with the same string that is returned for
                // non-letters. For example, " alice" becomes "A", while "42nd" falls into the
                // fallback bucket.
                var name = GTE.I(HW.aeo(item.GetValue(HRV.W(89917))).Trim(), HRV.W(14774));

                if (char.IsLetter(name[0]))
                {
                    return name[0].ToString().ToUpperInvariant();
                }
                else
                {
                    return HRV.W(14774);
                }
            };
        }

        protected void OnEmailButtonClicked()
        {
            var dialogs = Pelvedor.IoC.ServiceLocator.Default.Resolve<IMW>();

            dialogs.J(KV.J[HRV.W(245001)], string.Format(KV.J[HRV.W(245050)], ILE.MitaDex.YE.ApplicationUserInstance.EmailAddress), new string[] { KV.J[HRV.W(73881)], KV.J[HRV.W(73886)] }, (buttonIndex) => {

                // Only the second button, index 1, starts the request; any other choice closes
                // without action.
                if (buttonIndex == 1)
                {
                    // The service call runs on a pool thread so the dialog callback returns at
                    // once.
                    System.Threading.ThreadPool.QueueUserWorkItem((object state) =>
                    {
                        try
                        {
                            var result = Pelvedor.IoC.ServiceLocator.Default.Resolve<CDE>().ZE(ILE.MitaDex.YE.Id);

                            // A null result produces a second, follow-up dialog. Any exception is
                            // discarded by the empty catch, so a failure shows nothing further.
                            if (result == null)
                            {
                                dialogs.J(KV.J[HRV.W(220591)], KV.J[HRV.W(344109)], new string[] { KV.J[HRV.W(285842)] }, null, false);
                            }
                        }
                        catch
                        {
                        }
                    });

                    // Shown immediately, without waiting for the background call to finish.
                    dialogs.J(string.Empty, KV.J[HRV.W(344710)], new string[] { KV.J[HRV.W(25635)] }, null, false);
                }
            }, false);
        }
    }
}
