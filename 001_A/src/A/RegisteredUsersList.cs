/*
 * Lists registered users grouped under the upper-cased first letter of one text field, and opens a
 * reused details screen when a row is tapped. Loaded items are filtered and de-duplicated in
 * HandleResult before the base list draws them. Managers also get an action-bar button that asks
 * for confirmation, then sends a request in the background for the current user. The button is
 * added in OnStart and OnShow and removed in OnHide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.App;
using Android.Widget;
using Android.Views;
using Dr = Android.Resource.Drawable;
using Dbs = Android.Resource.Style;
using Android.Graphics.Drawables;
using Pelvedor;

namespace A
	{
	[CN("InternalCCRegisteredUsers")]
	internal sealed class RegisteredUsersList : BaseList<CMSListContent, LinearLayout, DWViewHolder<CMSListContent>>
		{
		/// <summary>
		/// The {0} label is a composite-format slot filled with String.Format.
		/// </summary>
		private const string RowTemplate =	"<container direction=\"horizontal\" padding=\"10\">" +
									"\t<container direction=\"vertical\" padding=\"0, 10, 0, 0\">" +
									"\t\t<label field=\"Name\" bold=\"true\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />" +
									"\t\t<label field=\"Email\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />" +
									"\t</container>" +
									"\t<container direction=\"vertical\" padding=\"0, 10, 0, 0\" width=\"wrap_content\" valign=\"center\">" +
	"\t\t<label field=\"AccountValue\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />" +
	"\t\t<label value=\"{0}\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />" +
									"\t</container>" +
									"</container>";

		/// <summary>
		/// Created on the first tap and then reused; each later tap only replaces its user-id
		/// argument.
		/// </summary>
		private GPL detailsFragment;

		public RegisteredUsersList()
			: base(	2130903118, 
					2131493001,
					2130903093,
					2130903069,
					2131492999)
		{
		}

		public RegisteredUsersList(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public override void OnStart()
		{
			base.OnStart();

			// The holder type, cell layout, grouping and ordering are set before the data source
			// is assigned, so the first result is drawn with them; the assignment is not awaited,
			// so OnStart returns before the data arrives.
			viewHolderType			= typeof(DWTemplateViewHolder);
			CellLayout  = 2130903170;
			OrderGroupsBy = group => group.Key;
			SetGroupByExpression();
			UpdateActionBar();
			this.AutoAssignDataSourceAsync<List<CMSListContent>>(new ResolveDataSource<List<CMSListContent>, CMSListContent>(users => users), true).ConfigureAwait(false);
		}

		public override void OnShow() {
			base.OnShow();
			UpdateActionBar();
		}

        public override void OnHide()
		{
			RemoveActionBarButton();
			base.OnHide();
		}

		/// <summary>
		/// Managers only; removing first keeps repeated calls from OnStart and OnShow from adding
		/// the button twice.
		/// </summary>
		private void UpdateActionBar() {
			if(UBL.MitaDex.QN.ApplicationUserInstance.HasAuthorizationLevel(Pelvedor.Environment.AuthorizationLevel.Manager)) {
				RemoveActionBarButton();
				AMActionBar.AddButton(AK.J[OJK.N(241799)], delegate { ConfirmEmailRequest(); });
			}
		}

		private void RemoveActionBarButton() {
			AMActionBar.RemoveButton(AK.J[OJK.N(241799)]);
		}

		private void SetGroupByExpression() {
			GroupByExpression = GetGroupKeySelector();
		}

        /// <summary>
        /// Template rows receive their markup before the base cell is created; other holder types
        /// go straight to the base class.
        /// </summary>
        protected override void CreateCell(DWViewHolder<CMSListContent> holder) {
			DWTemplateViewHolder row = holder as DWTemplateViewHolder;
			if(row != null) {
				row.SetItemTemplate(String.Format(OJK.N(241812), AK.J[OJK.N(243022)]));
			}
			base.CreateCell(holder);
		}

		protected override void DrawCell(Int32 position, DWViewHolder<CMSListContent> holder, CMSListContent item) {
			base.DrawCell(position, holder, item);
			holder.Update();
		}

		protected override void ItemClick(DWViewHolder<CMSListContent> holder) {
			base.ItemClick(holder);
			ShowUserDetails(holder.DataObject.Id);
		}

		/// <summary>
		/// Drops users whose text field is empty, then keeps the first user for each value of a
		/// second field, e.g. two records with the same value there give one row.
		/// </summary>
		protected override void HandleResult(IList<CMSListContent> items) {
			List<CMSListContent> users = items.Where<CMSListContent> (delegate(CMSListContent user) {
						return !string.IsNullOrEmpty(BN.aeo(user.GetValue(OJK.N(88753))));
					}
				).GroupBy(user => user[OJK.N(34127)], (key, group) => group.FirstOrDefault()).ToList();

            base.HandleResult(users);
		}

		/// <summary>
		/// The user id is passed through PEL.Q and also set as a fragment argument before the child
		/// is shown.
		/// </summary>
		private void ShowUserDetails(Guid userId) {
			PEL.Q(OJK.N(243035), userId);
			if (detailsFragment == null) {
				detailsFragment					 = ApplicationItem.BT(AK.J[OJK.N(243056)], typeof(BON), true);
				detailsFragment.Widget           = OJK.N(243083);
			}
			detailsFragment.Arguments[OJK.N(243134)] = userId;
			ShowChild(detailsFragment, true);		
		}

		/// <summary>
		/// Example: "alice" becomes group "A"; a value starting with a digit or symbol falls into
		/// the fixed fallback group; name[0] requires GSL.Q to return a non-empty string.
		/// </summary>
		private Func<CMSListContent, String> GetGroupKeySelector() {
			return delegate(CMSListContent user) {
				string name = GSL.Q(BN.aeo(user.GetValue(OJK.N(88753))).Trim(), OJK.N(14768));
				if (char.IsLetter(name[0])) {
					return name[0].ToString().ToUpperInvariant();
				}
				return OJK.N(14768);
			};
		}

		/// <summary>
		/// The message is formatted with the signed-in user's email address and offers two buttons.
		/// </summary>
		protected void ConfirmEmailRequest()
			{
			LXN dialog = Pelvedor.IoC.ServiceLocator.Default.Resolve<LXN>();

			dialog.J(AK.J[OJK.N(243155)], string.Format(AK.J[OJK.N(243204)], UBL.MitaDex.QN.ApplicationUserInstance.EmailAddress), new String[] { AK.J[OJK.N(72704)], AK.J[OJK.N(72709)] },
				delegate(Int32 button)
                    {
					// Index 1 is the second button label; any other choice does nothing.
					if(button == 1) {
                        System.Threading.ThreadPool.QueueUserWorkItem(delegate
                        {
                            try {
                                // Runs on a thread-pool thread; a null result shows an error
                                // dialog, and any exception is swallowed.
                                if (Pelvedor.IoC.ServiceLocator.Default.Resolve<OIL>().XL(UBL.MitaDex.QN.Id) == null) {
                                    dialog.J(AK.J[OJK.N(218745)], AK.J[OJK.N(341958)], new String[] { AK.J[OJK.N(283703)] }, null, false);
                                }
                            } catch {
                            }
						});

						// Shown right away, without waiting for the background request to finish.
						dialog.J(string.Empty, AK.J[OJK.N(342559)], new String[] { AK.J[OJK.N(25629)] }, null, false);
					}
				}, false);
			}	
		}
	}
