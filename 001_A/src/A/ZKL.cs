/*
 * Shows settings as sections of PQN items. UpdateList asks SettingsBuilder for the sections and
 * binds them to the list through the YIN adapter, using cached title and item selectors. It runs
 * after the list is set up and on every resume. Before each rebuild, and when the view is
 * destroyed, every item's CleanUp runs. An authorization change is sent on a thread-pool thread;
 * its result is then shown through BX.IL and the list is rebuilt.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.OS;
	using Android.Runtime;
	using Android.Text;
	using Android.Views;
	using Android.Widget;
	using Pelvedor;
	using Pelvedor.DataModel;

	[CN("Settings")]
	internal sealed class ZKL : NW<PQN, LinearLayout, DR<PQN>>
	{
		private List<DQN> settingsItems;

		public ZKL():base(2130903118, 2131493001, 2130903170, 2130903069, 2131492999)
		{ }

		public ZKL(IntPtr Q, JniHandleOwnership N):base(Q, N)
		{ }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// AdjustPan moves the window when the soft keyboard opens instead of resizing it.
			Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);
		}

		public override void OnResume()
		{
			base.OnResume();
			UpdateList();
		}

		public override void OnDestroyView()
		{
			CleanUpFragment();
			base.OnDestroyView();
		}

		#region overrides
		protected override void ELN()
		{
			base.ELN();
			UpdateList();

			// Children can take focus, because the list itself is not focusable and lets
			// descendants come after it.
			base.YIN.DescendantFocusability = DescendantFocusability.AfterDescendants;
			base.YIN.Focusable = false;
		}

		/// <summary>
		/// Each holder keeps the visual root it shows in N.YIN. A different root replaces the old
		/// one in the container, and a root already in the container is not added twice. Any
		/// exception is swallowed, so a failing cell can be left half updated.
		/// </summary>
		protected override void QQN(int Q, DR<PQN> N, PQN T)
		{
			base.QQN(Q, N, T);
			try
			{
				var visualRoot = T.V(null, ApplicationItem.OT);

				// если прицепили созданный VisualRoot к нашему холдеру, то не делаем ничего
				if (N.YIN == visualRoot)
				{
					return;
				}

				if (N.YIN != null)
					N.View.Y<LinearLayout>(2131493001).RemoveView(N.YIN.VisualRoot);
				N.YIN = visualRoot;

				// если мы уже создали VisualRoot разметку, то считаем, что для данной ячейки замена не требуется
				var header = N.View.Y<LinearLayout>(2131493001);
				if (AndroidExtensions.ContainsChild(header, N.YIN.VisualRoot, false))
				{
					return;
				}

				AndroidExtensions.T(header, 20);
				// A white tint at 0.15 is given to the container before the root view is added.
				header.SetBackgroundColor(UG.Q(Color.White, 0.15f));

				// добавляется в самый конец
				var addedView = AndroidExtensions.AddTo<View>(N.YIN.VisualRoot, header, int.MaxValue);
			}
			catch
			{
			}
		}

		protected override void VVL(DR<PQN> Q)
		{
			base.VVL(Q);
			// H is called for its effect on the tapped item; its return value is not used.
			var handled = Q.DataObject.H();
		}
		#endregion

		#region internals      
		private void UpdateList()
		{
			if (!AndroidExtensions.aje(base.YIN))
			{
				if (ApplicationItem != null)
				{
					// Cleanup comes before the rebuild, so each built item's CleanUp runs once
					// before it is replaced.
					CleanUpFragment();
					settingsItems = SettingsBuilder.arj(ApplicationItem, this).ToList();
					// The selectors are created once and kept in static fields; the adapter gets
					// section titles from DQN.Q and items from DQN.N.
					base.YIN.Adapter = this.YIN(settingsItems, SectionSelectors.TitleSelector ?? (SectionSelectors.TitleSelector = new Func<DQN, string>(SectionSelectors.Instance.GetTitle)), SectionSelectors.ItemsSelector ?? (SectionSelectors.ItemsSelector = new Func<DQN, IList<PQN>>(SectionSelectors.Instance.GetItems)));
				}
			}
		}

		private void CleanUpFragment()
		{
			if (settingsItems != null)
			{
				foreach (DQN current in settingsItems)
				{
					foreach (PQN current2 in current.N)
					{
						if (current2.CleanUp != null)
						{
							current2.CleanUp();
						}
					}
				}
			}
			// Clearing the list stops a second call, such as OnDestroyView after a rebuild, from
			// running CleanUp again.
			settingsItems = null;
		}
		#endregion region

		#region actions
		public void PKN(string Q, string N)
		{
			NS.Q(Q, N);
		}

		protected void YIN(Pelvedor.Environment.AuthorizationLevel Q)
		{
			var service = global::Pelvedor.IoC.ServiceLocator.Default.Resolve<OIL>();
			var user = UBL.MitaDex.QN.ApplicationUserInstance;
			// The service call runs off the calling thread; an exception is turned into a null
			// result, which the BX.IL callback reports as an error.
			ThreadPool.QueueUserWorkItem(delegate
			{
				System.Data.DataSet result;
				try { result = service.UpdateAuthorizationLevel(user.Id, (int)Q); }
				catch (Exception) { result = null; }
				BX.IL(delegate
				{
					if (result == null || !result.Tables.Contains(OJK.N(199173)))
					{
						PKN(AK.J[OJK.N(248666)], AK.J[OJK.N(337648)]);
						return;
					}

					using (var dataTable = result.Tables[OJK.N(199173)])
					{
						// A status of 0 means success; any other value shows the message read from
						// the other column of the same table.
						int status = BN.aen(BN.R(dataTable, new string[] { OJK.N(199416) }));
						if (status == 0)
						{
							PKN(AK.J[""], string.Format(AK.J[OJK.N(343240)], AK.J[Q.ToString()]));
							// The returned task is not awaited, so the list is rebuilt without
							// waiting for it.
							user.OT().ConfigureAwait(false);
							UpdateList();
							return;
						}

						PKN(AK.J[OJK.N(248666)], BN.aeo(BN.R(dataTable, new string[] { OJK.N(219131) })));
					}
				});
			});
		}

		public void DIN()
		{
			UpdateList();
		}

		public void YIN(bool Q)
		{
			// true requests the Boss authorization level; false runs RL on a new scripting
			// Application with a localized string instead.
			if (Q)
			{
				YIN(Pelvedor.Environment.AuthorizationLevel.Boss);
				return;
			}
			new Pelvedor.Scripting.Application().RL(AK.J[OJK.N(74537)]);
		}
		#endregion
		[Serializable]
		private sealed class SectionSelectors
		{
			public static Func<DQN, string> TitleSelector;

			public static Func<DQN, IList<PQN>> ItemsSelector;

			public static readonly SectionSelectors Instance = new SectionSelectors();

			internal string GetTitle(DQN section)
			{
				return section.Q;
			}

			internal IList<PQN> GetItems(DQN section)
			{
				return section.N;
			}
		}
	}
}
