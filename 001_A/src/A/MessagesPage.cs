/*
 * Lists messages in a template-driven list page; users who pass the OT check at
 * AuthorizationLevel.Boss also get an action-bar button for composing a new message and a
 * long-press delete. OnWidgetStart sets up grouping, sorting and the data source, then awaits the
 * user and creates the action item, which OnShow and OnHide add and remove as the page appears and
 * disappears. CurrentUser caches the user in the field that every role check reads. A delete runs
 * on a worker task and refreshes bjl, and the long-press handler then calls INN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content;
using Android.Net;
using Android.Text;
using SNN = A.SNN;
using nn = A.NS;
using NDL = Pelvedor.NullDataLogic;
using SMpring = Pelvedor.ApplicationStrings;
using static Pelvedor.ApplicationStrings;
using static A.NS;
using Android.Runtime;
using Android.Support.V7.Widget.Helper;
using Android.Support.V7.Widget;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using Newtonsoft.Json;
using C = Pelvedor.Constants;
using MJ = Pelvedor.Environment;

namespace A
{
	[CN("Messages")]
	sealed class MessagesPage : Pelvedor.TemplateBaseList<Pelvedor.CMSListContent>
	{
		JTK addMenuItem;
		Android.Views.View addMenuView;

		/// <summary>
		/// Row markup: the message field in bold, above SendDate formatted as a local date-time.
		/// </summary>
		const string ItemLayout = "<container direction=\"vertical\" margin=\"8\">" +
                    "   <label field=\"message\" height=\"wrap_content\" width=\"fill_parent\" bold=\"true\" margin=\"2\" />" +
                    "   <label value=\"AM:FormatDateTimeLocal([{data:SendDate}])\" height=\"wrap_content\" width=\"fill_parent\" margin=\"2\" />" +
                    "</container>";

		Pelvedor.DataModel.ApplicationUser user;
		GPL newMessagePage;

		public MessagesPage()
		{
			base.Template = _sni.BI.CASH_BAG;
		}

		// Required for Binding class initialization
		public MessagesPage(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		protected override void Initialize()
		{
			base.Initialize();

			// The empty-list text depends on role, so Boss-level and other users see different
			// messages.
			if (!CurrentUser.OT(MJ.AuthorizationLevel.Boss))
			{
				EmptyText = _sni.L.CLOUDFRONTDISTRIBUTION[8];
			}
			else
			{
				EmptyText = _sni.L.JOBQUEUEEVENTDEFINITIONS_PARSE[9];
			}
		}

		protected override void Init()
		{
			// Long presses are what open the delete prompt in ItemLongClick.
			LongClickEnabled = true;
			base.Init();
		}

		protected override async void OnWidgetStart()
		{
			base.OnWidgetStart();
			// A constant key gives every group the same ordering value, which leaves group order
			// to ApplyGroupBy below.
			OrderGroupsBy = group => string.Empty;
			SetupGrouping();
			// The loaded object is cast with as, so anything other than a List<CMSListContent>
			// becomes null.
			AutoAssignDataSource<object>(list => list as List<Pelvedor.CMSListContent>, true);

			// The list is wired before this await; a null result leaves the cached user unchanged
			// and creates no add button.
			var loadedUser = await CurrentUser.OT();
			if (loadedUser != null)
			{
				user = loadedUser;
				if (user.OT(MJ.AuthorizationLevel.Boss))
				{
					addMenuItem = new JTK(AddMessage, 17301584);
					// OnShow may have run before addMenuItem was set, so an already visible page
					// adds the action here; otherwise OnShow adds it when the page is shown.
					if (IsShown)
					{
						addMenuView = Pelvedor.AndroidExtensions.J(AMActionBar.AddAction(addMenuItem, true, Android.Views.GravityFlags.CenterVertical), Pelvedor.AndroidExtensions.Ios(28), Pelvedor.AndroidExtensions.Ios(28));
					}
				}
			}
		}

		public override void OnShow()
		{
			base.OnShow();
			if (addMenuItem != null)
			{
				addMenuView = Pelvedor.AndroidExtensions.J(AMActionBar.AddAction(addMenuItem, true, Android.Views.GravityFlags.CenterVertical), Pelvedor.AndroidExtensions.Ios(28), Pelvedor.AndroidExtensions.Ios(28));
			}
		}

		public override void OnHide()
		{
			base.OnHide();
			if (addMenuItem != null)
			{
				// This pairs with the add in OnShow, so the action is in the bar only while the
				// page is shown.
				AMActionBar.RemoveAction(addMenuItem);
			}
		}

		public override void OnResume()
		{
			base.OnResume();
			// This is the same refresh that DeleteMessage runs after a successful delete.
			if (bjl != null)
			{
				bjl.Update(true);
			}
		}

		protected override void ItemLongClick(Pelvedor.DWTemplateViewHolder<Pelvedor.CMSListContent> row)
		{
			base.ItemLongClick(row);
			if (CurrentUser.OT(MJ.AuthorizationLevel.Boss))
			{
				// Button index 0 is the first label, CMSListContent[1], and only that choice
				// deletes; INN runs after the delete whatever its result.
				Pelvedor.AppData.Services.IUIService.ShowAlertMessage(_sni.CMC.On.CMSListContent[6], _sni.CMC.On.CMSListContent[8],
															new[] { _sni.CMC.On.CMSListContent[1], _sni.CMC.On.CMSListContent[0] }, async seri =>
															{
																if (seri == 0)
																{
																	ShowActivityIndicator(null);
																	await DeleteMessage(row.DataObject);
																	HideActivityIndicator();
																	INN();
																}
															}
									, false);
			}
		}

		protected Pelvedor.DataModel.ApplicationUser CurrentUser
		{
			get
			{
				// On first read this falls back to ApplicationUserInstance from the resolved QIN
				// service; OnWidgetStart may later overwrite the field with the awaited user.
				if (user == null)
				{
					var info = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
					user = info.G.ApplicationUserInstance;
				}
				return user;
			}
		}

		protected override IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> ApplyGroupBy(IList<Pelvedor.CMSListContent> items)
		{
			var groups = base.ApplyGroupBy(items);
			// OrderByDescending on a bool puts true before false, so groups whose first item has
			// field 10 later than now come first. Only the first item is checked, which works
			// because GetGroupName puts future and past items in separate groups.
			return groups.OrderByDescending(group => BN.aes(group.First().GetValue(_sni.CMC.On.CMSListContent[10])) > DateTimeOffset.Now);
		}

		protected void SetupGrouping()
		{
			if (CurrentUser.OT(MJ.AuthorizationLevel.Boss))
			{
				// Only Boss-level users get the future/past grouping.
				GroupByExpression = GetGroupName;
			}

			// Newest first by field 10, read through BN.aet, while grouping reads the same field
			// through BN.aes.
			AddSortExpression(new Pelvedor.SortExpression<Pelvedor.CMSListContent>(Pelvedor.SortDirection.Descending, item => BN.aet(item.GetValue(_sni.CMC.On.CMSListContent[10]))));
		}

		string GetGroupName(Pelvedor.CMSListContent message)
		{
			if (message == null)
			{
				return string.Empty;
			}
			// Example: field 10 an hour ahead gives HP[412], an hour ago gives HP[413]; a value
			// exactly equal to now is not greater, so it also gives HP[413].
			if (BN.aes(message.GetValue(_sni.CMC.On.CMSListContent[10])) > DateTimeOffset.Now)
			{
				return _sni.SMpring.HP[412];
			}
			return _sni.SMpring.HP[413];
		}

		protected void OnAddClicked(object sender, EventArgs e)
		{
			ShowNewMessage();
		}

		protected bool IsScheduled(Pelvedor.CMSListContent message)
		{
			// Other users always get false, whatever the date.
			if (CurrentUser.OT(MJ.AuthorizationLevel.Boss))
			{
				return BN.aes(message.GetValue(_sni.CMC.On.CMSListContent[10])) > DateTimeOffset.Now;
			}
			return false;
		}

		protected Task<bool> DeleteMessage(Pelvedor.CMSListContent message)
		{
			// The role check is repeated inside the task. The result is true only when the service
			// call returns non-null; any exception is swallowed and gives false.
			return Task.Run(() =>
			{
				if (!CurrentUser.OT(MJ.AuthorizationLevel.Boss))
				{
					YK.H(_sni.SMpring.HP[414]);
					return false;
				}
				try
				{
					// A null reply shows a retry prompt; choosing index 1 (HP[18]) calls
					// DeleteMessage again, which starts a new task.
					if (Pelvedor.AppData.Services.IPelvedorUsageService.DeletePushMessage(UBL.MitaDex.QN.Id, message.Id) == null)
					{
						Pelvedor.AppData.Services.IUIService.ShowAlertMessage(_sni.SMpring.HP[13], _sni.SMpring.HP[415],
							new[] { _sni.SMpring.HP[17], _sni.SMpring.HP[18] }, seri =>
							{
								if (seri == 1)
								{
									DeleteMessage(message);
								}
							}, false);
						return false;
					}
					// On success the list data refreshes here, and ItemLongClick then calls INN.
					if (bjl != null)
					{
						bjl.Update(true);
					}
					return true;
				}
				catch { }
				return false;
			});
		}


		protected void ShowMessage(Pelvedor.CMSListContent message)
		{
			if (!CurrentUser.OT(MJ.AuthorizationLevel.Boss))
			{
				YK.H(_sni.SMpring.HP[416]);
				return;
			}
		}

		protected void ShowNewMessage()
		{
			if (!CurrentUser.OT(MJ.AuthorizationLevel.Boss))
			{
				YK.H(_sni.SMpring.HP[417]);
				return;
			}
			// The child page is built once and reused on later taps; argument HP[419] is set only
			// when it is created.
			if (newMessagePage == null)
			{
				newMessagePage = ApplicationItem.BT(_sni.SMpring.HP[418], typeof(DZN));
				newMessagePage.Arguments[_sni.SMpring.HP[419]] = true;
			}
			ShowChild(newMessagePage, true);
		}

		/// <summary>
		/// Action-bar callback created in OnWidgetStart; it goes through OnAddClicked with a null
		/// sender and null args.
		/// </summary>
		void AddMessage()
		{
			OnAddClicked(null, null);
		}
	}
}
