/*
 * Shows a grouped list of registered users and, for manager-level sessions, adds an action bar
 * button that opens a credit dialog. OnStart configures the holder, cell layout and letter
 * grouping, then starts a load it does not await. OnDataRetrieved filters and deduplicates the
 * rows before the base class shows them. The button is added by Synchronize and removed on every
 * hide, so show and hide must stay paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Runtime;
using Android.Widget;
using SELVENO.MitaDex;

namespace Pelvedor
{
	[KnownAsAttribute("InternalCCRegisteredUsers")]
    internal sealed class InternalCCRegisteredUsersFragment : SimpleListFragment<CMSListContent, LinearLayout, CMSViewHolder<CMSListContent>>
    {
        #region FragmentLayout
        /// <summary>
        /// Row markup: the bold name over the email on the left, and on the right the account value
        /// over a label holding a {0} format placeholder.
        /// </summary>
        private const string FragmentLayout =
			"<container direction=\"horizontal\" padding=\"10\">" +
			"\t<container direction=\"vertical\" padding=\"0, 10, 0, 0\">" +
			"\t\t<label field=\"Name\" bold=\"true\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />" +
			"\t\t<label field=\"Email\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />" +
			"\t</container>" +
			"\t<container direction=\"vertical\" padding=\"0, 10, 0, 0\" width=\"wrap_content\" valign=\"center\">" +
			"\t\t<label field=\"AccountValue\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />" +
			"\t\t<label value=\"{0}\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />" +
			"\t</container></container>";
        #endregion
		#region Private Fields
		/// <summary>
		/// Created on the first row tap and reused afterwards; later taps only overwrite its id
		/// argument.
		/// </summary>
		private FragmentSynchronization syncFragment;
		#endregion

		#region Own Constructor
		public InternalCCRegisteredUsersFragment() : base(2130903118,
                2131493001,
                2130903093,
                2130903069,
                2131492999)
        {
        }

        public InternalCCRegisteredUsersFragment(IntPtr javaReference, JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
        }
		#endregion
		#region Controller Methods
		public override void OnStart()
		{
			base.OnStart();
            ViewHolderType = typeof(CreditHolder);
			CellLayout = 2130903170;
			OrderGroupsBy = group => group.Key;
			GroupByExpression = GroupByExpressionConfigure();

			Synchronize();

			// The returned task is neither awaited nor observed, so OnStart returns before the
			// load finishes.
			var loading = LoadDataAsync<List<CMSListContent>>(items => items, true).ConfigureAwait(false);
		}

		public override void OnScreenShown()
		{
			base.OnScreenShown();
			Synchronize();
		}

		public override void OnScreenHidden()
		{
			RemoveButton();
			base.OnScreenHidden();
		}

		private void Synchronize()
		{
            // The button is removed before it is added, so calls from both OnStart and
            // OnScreenShown do not stack two buttons. The same localized label is used for adding
            // and removing.
            if (Session.ApplicationUserInstance.HasAuthorization(UserAccess.AuthorizationLevel.Manager))
            {
                RemoveButton();
                var result = AMActionBar.AddButton(Localization.Strings[EncodedStrings.Get(242799)], new Action(AdjustCredit));
            }
		}

		private void RemoveButton()
		{
			var index = this.AMActionBar.RemoveButton(Localization.Strings[EncodedStrings.Get(242799)]);
		}
		#endregion

		private Func<CMSListContent, string> GroupByExpressionConfigure()
		{
			// The key comes from the trimmed value of the field the data filter checks. An empty
			// result is first replaced by the fallback key. A value starting with a letter gives
			// that letter in upper case, and anything else gets the fallback key. Example: "
			// maria" gives "M", "42nd" gives the fallback.
			return contentResource =>
			{
				// We take the first letter of the item
				var letter = StringHelper.DefaultIfEmpty(ValueConverter.AsString(contentResource.GetValue(EncodedStrings.Get(89401))).Trim(), EncodedStrings.Get(14766));

				return char.IsLetter(letter[0]) ? letter[0].ToString().ToUpperInvariant() : EncodedStrings.Get(14766);
			};
		}

        protected override void BindCMSElementViewHolder(CMSViewHolder<CMSListContent> viewHolder)
        {
            CreditHolder holder = viewHolder as CreditHolder;

            if (null != holder)
            {
                // Only a CreditHolder gets its extended layout text, and it gets it before the
                // base binding runs.
                holder.ExtendedLayout(string.Format(EncodedStrings.Get(242812), Localization.Strings[EncodedStrings.Get(244022)]));
            }

            base.BindCMSElementViewHolder(viewHolder);
        }

		protected override void BindViewToContent(int position, CMSViewHolder<CMSListContent> oView, CMSListContent element)
		{
			base.BindViewToContent(position, oView, element);
			oView.RefreshLayout();
		}

		protected override void OnItemSelected(CMSViewHolder<CMSListContent> viewHolder)
		{
			base.OnItemSelected(viewHolder);
			NavigateToUserMovement(viewHolder.DataObject.Id);
		}

		protected override void OnDataRetrieved(IList<CMSListContent> oData)
		{
			// Drops users whose field value is null or empty, then keeps the first user for each
			// value of a second key, in first-seen order. Example: A(key 1), B(empty), C(key 1),
			// D(key 2) leaves A and D.
			var list = oData
				.Where(user => !string.IsNullOrEmpty(ValueConverter.AsString(user.GetValue(EncodedStrings.Get(89401)))))
				.GroupBy(user => user[EncodedStrings.Get(33998)])
				.Select(user => user.FirstOrDefault())
				.ToList();
                    base.OnDataRetrieved(list);
		}

		private void NavigateToUserMovement(Guid id)
		{
			UsageTracker.Track(EncodedStrings.Get(244035), id);
			if (null == syncFragment)
			{
				syncFragment = ApplicationItem.CreateChild(Localization.Strings[EncodedStrings.Get(244056)], typeof(SectionFragment), true, null, Array.Empty<KeyValuePair<string, string>>());
				syncFragment.Widget = EncodedStrings.Get(244083);
			}

			syncFragment.Arguments[EncodedStrings.Get(244134)] = id;
			NavigateTo(syncFragment, true);
		}

		protected void AdjustCredit()
		{
			var creditFragment = ServiceContainer.Instance.Resolve<CreditFragment>();
			// The message is formatted with the session user's email, and the callback receives
			// the chosen option's index.
			creditFragment.Show(Localization.Strings[EncodedStrings.Get(244155)], string.Format(Localization.Strings[EncodedStrings.Get(244204)], Session.ApplicationUserInstance.EmailAddress), new string[] {
				Localization.Strings[EncodedStrings.Get(73352)],
				Localization.Strings[EncodedStrings.Get(73357)],
			}, x => {
				// Only index 1, the second option, starts the recharge; any other index does
				// nothing.
				if (x == 1)
				{
					OnRecharge(creditFragment);
				}
			}, false);
		}

		private void OnRecharge(CreditFragment creditFragment)
		{
			// The user lookup by session id runs on a thread-pool thread. It shows an error dialog
			// from that thread only when no user is found, and any exception is swallowed.
			ThreadPool.QueueUserWorkItem(new WaitCallback(x => {
				try
				{
					var user = ServiceContainer.Instance.Resolve<UserRepository>().GetUser(Session.Id);

					if (user == null)
					{
						creditFragment.Show(Localization.Strings[EncodedStrings.Get(219817)], Localization.Strings[EncodedStrings.Get(343326)], new string[] { Localization.Strings[EncodedStrings.Get(285177)] }, null, false);
					}
				}
				catch
				{
				}
			}));
			// Runs right after queuing, without waiting for the lookup, so this message may appear
			// before or after the error dialog.
			creditFragment.Show(string.Empty, Localization.Strings[EncodedStrings.Get(343927)], new string[] { Localization.Strings[EncodedStrings.Get(25627)] }, null, false);
		}
    }
}
