/*
 * Lists places from a QXN service and lets the user pick one. Each place is converted to list
 * content, and a tick marks the cell whose id matches currentPlaceId. The select button hands the
 * chosen place to the service and schedules SIN to run 2.5 seconds later. SIN reloads the list and
 * closes the widget once the selected place carries the flag field set. The confirm button closes
 * the widget directly. AV holds the running instance between start and close.
 */
namespace A
{
	using System;
	using System.Linq;
	using System.Xml.Linq;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Pelvedor;
	using Pelvedor.Scripting;
	using global::Android.Text.Method;

	using PlacesContent = global::Pelvedor.CMSListContent;

	internal sealed class HKL : BaseList<PlacesContent, LinearLayout, DWViewHolder<PlacesContent>>
	{
		private QXN placesService;
		private string currentPlaceId;
		private string selectedPlaceId;
		private DWButton selectButton;
		private DWButton confirmButton;
		private Pelvedor.PulseTimer refreshTimer;
		
		/// <summary>
		/// Set in OnWidgetStart and cleared on every path that calls CNN, so it is non-null only
		/// while this list is open.
		/// </summary>
		public static HKL AV;

		public HKL() : base(2130903160, 2131493001, 2130903093, 2130903069, 2131492999)
		{ }

		public HKL(IntPtr Q, JniHandleOwnership N):base(Q, N)
		{ }

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			placesService = global::Pelvedor.IoC.ServiceLocator.Default.Resolve<QXN>();
			// Cells must be DWTemplateViewHolder, because DrawCell uses holder.Layout and
			// CreateCell sets the template through that type.
			viewHolderType = typeof(DWTemplateViewHolder);
			CellLayout = 2130903170;
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();

			// выделенный магазин
			selectedPlaceId = string.Empty;

			// The converter delegate is created on first use, kept in a static field and reused by
			// later starts.
			var places = placesService.ITN.ConvertAll<PlacesContent>(PlaceConverters.SetupConverter ?? (PlaceConverters.SetupConverter = new Converter<VMN, PlacesContent>(PlaceConverters.Instance.ToContent)));
			ANN(places);
			// A single place is ticked in advance; with zero or several places nothing is ticked.
			currentPlaceId = places.Count == 1 ? BN.aeo(places[0][OJK.N(74562)]) : string.Empty;
			
			selectButton = new DWButton(((OO)this).Context, ApplicationItem.OT)
			{
					LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
					Text = AK.J[OJK.N(74575)]
			};
			selectButton.KHL += OnSelectClicked;
			
			confirmButton = new DWButton(((OO)this).Context, ApplicationItem.OT)
			{
					Text = AK.J[OJK.N(25048)],
					LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			};
			confirmButton.KHL += OnConfirmClicked;

			AndroidExtensions.T(this.FindViewById<LinearLayout>(2131493009), new View[] { selectButton, confirmButton });
			AV = this;
		}

		private void OnSelectClicked(object sender, EventArgs e)
		{
			// When nothing is ticked, no place matches and the service is not called, but BQN
			// still runs and the refresh is still scheduled.
			var place = placesService.ITN.FirstOrDefault(IsCurrentPlace);
			if (place != null)
			{
				selectedPlaceId = place.O;
				placesService.BTN(place);
			}

			BQN();

			// At most one refresh is pending: clicks within 2500 ms of a scheduled refresh add no
			// second timer, and the callback clears the field before it queues SIN through BX.IL.
			if (refreshTimer == null)
			{
				refreshTimer = Pelvedor.PulseTimerManager.CreateDelayedAction(2500, delegate
				{
					refreshTimer = null;
					BX.IL(delegate
					{
						SIN();
					});
				});
			}
		}

		private void OnConfirmClicked(object sender, EventArgs e)
		{
			AV = null;
			CNN();
			(placesService as NPN).CIN();
		}

		/// <summary>
		/// currentPlaceId changes only when exactly one place comes back; otherwise the earlier
		/// tick is kept across the reload.
		/// </summary>
		public void SIN()
		{
			var converted = placesService.ITN.ConvertAll<PlacesContent>(PlaceConverters.RefreshConverter ?? (PlaceConverters.RefreshConverter = new Converter<VMN, PlacesContent>(PlaceConverters.Instance.ToRefreshedContent)));
			var places = converted;
			if (places.Count == 1)
			{
				currentPlaceId = BN.aeo(places[0][OJK.N(74562)]);
			}

			MQN();
			ANN(places);
			// Once the service reports the selected place with its flag set, the selection is
			// cleared and the widget closes the same way as a confirm click.
			if (!string.IsNullOrEmpty(selectedPlaceId))
			{
				var selected = places.FirstOrDefault(IsSelectedAndFlagged);
				if (selected != null)
				{
					selectedPlaceId = string.Empty;
					AV = null;
					CNN();
					(placesService as NPN).CIN();
				}
			}
		}

		protected override void ItemClick(DWViewHolder<PlacesContent> Q)
		{
			base.ItemClick(Q);
			var placeId = BN.aeo(Q.DataObject[OJK.N(74562)]);
			// Tapping the ticked place removes the tick, and tapping another place moves it: with
			// current "7", tapping "7" gives "" and tapping "9" gives "9".
			currentPlaceId = currentPlaceId.Equals(placeId) ? string.Empty : placeId;
			QQN(0, Q, Q.DataObject);
			// Without a select button (OnWidgetStart has not run), a tap selects the place at
			// once.
			if (selectButton == null)
			{
				OnSelectClicked(this, System.EventArgs.Empty);
			}
		}

		protected override void DrawCell(int Q, DWViewHolder<PlacesContent> N, PlacesContent T)
		{
			base.DrawCell(Q, N, T);
			var holder = N as DWTemplateViewHolder;
			var placeId = BN.aeo(N.DataObject[OJK.N(74562)]);
			var tick = holder.Layout.FindControl<DWImageView>(OJK.N(33167));
			if (tick != null)
			{
				// Cells that do not match get a null drawable, so a reused cell drops the tick it
				// showed before.
				Drawable drawable = currentPlaceId == placeId ? QE.I(ApplicationItem.OT, 2130837605, (int)ApplicationItem.OT.SubscriptColor) : null;
				tick.SetImageDrawable(drawable);
			}
		}

		protected override void CreateCell(DWViewHolder<PlacesContent> Q)
		{
			var holder = Q as DWTemplateViewHolder;
			if (holder != null)
			{
				// The template has to be set before base.CreateCell, which builds the cell from
				// it.
				holder.SetItemTemplate(this[OJK.N(17417)]);
			}

			base.CreateCell(Q);
		}

		#region subroutnes
		private bool IsCurrentPlace(VMN place)
		{
			return place.O == currentPlaceId;
		}

		private bool IsSelectedAndFlagged(PlacesContent content)
		{
			// Only the selected place is checked; its flag field, read by BN.W, decides the
			// result.
			if (BN.aeo(content[OJK.N(74562)]) == selectedPlaceId)
			{
				return BN.W(content[OJK.N(74590)]);
			}

			return false;
		}
		#endregion

		[Serializable]
		private sealed class PlaceConverters
		{
			public static Converter<VMN, PlacesContent> SetupConverter;

			public static Converter<VMN, PlacesContent> RefreshConverter;

			public static readonly PlaceConverters Instance = new PlaceConverters();

			internal PlacesContent ToContent(VMN place)
			{
				// Both converters map the same fields the same way: Name comes from GSL.Q over
				// place.Y and a localized string, coordinates are wrapped as nullable, and the id
				// and flag are stored under the keys read elsewhere in this class.
				return new PlacesContent()
				{
						Name = GSL.Q(place.Y, AK.J[OJK.N(187106)]),
						ImageId = place.D,
						Lat = new double?(place.I),
						Long = new double?(place.J),
						[OJK.N(562788)] = place.X,
						[OJK.N(562807)] = place.C,
						[OJK.N(74590)] = place.W,
						[OJK.N(74562)] = place.O
				};
			}

			internal PlacesContent ToRefreshedContent(VMN place)
			{
				return new PlacesContent()
				{
						Name = GSL.Q(place.Y, AK.J[OJK.N(187106)]),
						ImageId = place.D,
						Lat = new double?(place.I),
						Long = new double?(place.J),
						[OJK.N(562788)] = place.X,
						[OJK.N(562807)] = place.C,
						[OJK.N(74590)] = place.W,
						[OJK.N(74562)] = place.O
				};
			}
		}
	}
}
