/*
 * Lists the locations from LocationService as rows, shows a checkmark on the chosen row and lets
 * the user confirm it. SelectLocation hands the chosen entry to the service, remembers its id as
 * pending, shows loading and schedules Refresh after 2500 ms. Refresh rebuilds the rows. Once the
 * pending row's active flag is true, it closes the cell and finishes the service session;
 * otherwise it schedules another check. The static Current points at the open instance and is
 * cleared on close.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.IoC;

namespace A
{
	internal sealed class LocationSelectionCell : ListCell<CMSListContent, LinearLayout, ItemHolder<CMSListContent>>
	{
		private LocationService _locationService;
		/// <summary>
		/// Id of the row that carries the checkmark, or empty for none. BindItem compares it with
		/// each row's id, and IsSelected compares it with LocationEntry.Id.
		/// </summary>
		private string _selectedId;
		/// <summary>
		/// Id sent to the service that is not yet reported active; while it is non-empty, Refresh
		/// keeps polling.
		/// </summary>
		private string _pendingId;
		/// <summary>
		/// Holder last bound with the checkmark, kept so a tap on another row can rebind it and
		/// clear its mark.
		/// </summary>
		private ItemHolder<CMSListContent> _selectedHolder;
		private DWButton _selectButton;
		private DWButton _closeButton;
		/// <summary>
		/// Non-null while a refresh is scheduled, so timers never stack.
		/// </summary>
		private DelayHandle _refreshDelay;
		/// <summary>
		/// Refresh schedules another poll only while this still points at the same instance.
		/// </summary>
		public static LocationSelectionCell Current;

		public LocationSelectionCell() : base( 2130903160, 2131493001, 2130903093, 2130903069, 2131492999 )
		{
		}

		public LocationSelectionCell( IntPtr intPtr, JniHandleOwnership jniHandleOwnership ) : base( intPtr, jniHandleOwnership )
		{
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			_locationService = ServiceLocator.Instance.Resolve<LocationService>();
			HolderType = typeof( LocationHolder );
			CellLayout = 2130903170;
		}

		protected override void OnCreateContent()
		{
			base.OnCreateContent();
			_pendingId = string.Empty;
			List<CMSListContent> items = _locationService.Locations.ConvertAll( location => new CMSListContent
			{
				Name = TextHelper.Coalesce( location.Title, Localization.Texts[EncodedStrings.Get( 188267 )] ),
				ImageId = location.ImageId,
				Lat = location.Latitude,
				Long = location.Longitude,
				[EncodedStrings.Get( 565019 )] = location.Number,
				[EncodedStrings.Get( 565038 )] = location.Description,
				[EncodedStrings.Get( 75767 )] = location.IsActive,
				[EncodedStrings.Get( 75739 )] = location.Id
			} );
			SetItems( items );
			// With exactly one location that row is preselected; with zero, two or more rows
			// nothing is selected.
			_selectedId = items.Count == 1 ? ValueConvert.AsString( items[0][EncodedStrings.Get( 75739 )] ) : string.Empty;
			_selectButton = null;
			_selectButton = new DWButton( HostContext, ApplicationItem.Style );
			_selectButton.LayoutParameters = new LinearLayout.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent );
			_selectButton.Text = Localization.Texts[EncodedStrings.Get( 75752 )];
			_selectButton.Tapped += OnSelectTapped;
			_closeButton = new DWButton( HostContext, ApplicationItem.Style );
			_closeButton.Text = Localization.Texts[EncodedStrings.Get( 25054 )];
			_closeButton.LayoutParameters = new LinearLayout.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent );
			_closeButton.Tapped += OnCloseTapped;
			AndroidExtensions.AddViews( GetChildById<LinearLayout>( 2131493009 ), new View[] { _selectButton, _closeButton } );
			Current = this;
		}

		private void SelectLocation()
		{
			// With nothing selected no entry matches, so the service is not called, but loading
			// and the poll still start.
			LocationEntry selected = _locationService.Locations.FirstOrDefault( IsSelected );
			if( selected != null )
			{
				_pendingId = selected.Id;
				_locationService.Select( selected );
			}
			ShowLoading();
			if( _refreshDelay == null )
			{
				_refreshDelay = Delay.Start( 2500, OnRefreshDelayElapsed );
			}
		}

		public void Refresh()
		{
			List<CMSListContent> items = _locationService.Locations.ConvertAll( location => new CMSListContent
			{
				Name = TextHelper.Coalesce( location.Title, Localization.Texts[EncodedStrings.Get( 188267 )] ),
				ImageId = location.ImageId,
				Lat = location.Latitude,
				Long = location.Longitude,
				[EncodedStrings.Get( 565019 )] = location.Number,
				[EncodedStrings.Get( 565038 )] = location.Description,
				[EncodedStrings.Get( 75767 )] = location.IsActive,
				[EncodedStrings.Get( 75739 )] = location.Id
			} );
			// Unlike OnCreateContent, a refresh with several rows keeps the current selection.
			if( items.Count == 1 )
			{
				_selectedId = ValueConvert.AsString( items[0][EncodedStrings.Get( 75739 )] );
			}
			HideLoading();
			SetItems( items );
			if( !string.IsNullOrEmpty( _pendingId ) )
			{
				// Confirmed means the row with the pending id now has its active flag, filled from
				// location.IsActive, set to true.
				if( items.FirstOrDefault( IsPendingConfirmed ) != null )
				{
					_pendingId = string.Empty;
					Current = null;
					Close();
					( _locationService as ILocationSession ).Finish();
				}
				else if( _refreshDelay == null && Current == this )
				{
					// Polls again only if no timer is pending and this cell is still Current, so
					// polling stops after the cell closes.
					_refreshDelay = Delay.Start( 2500, OnRefreshDelayElapsed );
				}
			}
		}

		protected override void OnItemClicked( ItemHolder<CMSListContent> holder )
		{
			base.OnItemClicked( holder );
			string id = ValueConvert.AsString( holder.DataObject[EncodedStrings.Get( 75739 )] );
			// Tapping the selected row again clears the selection; tapping another row moves the
			// selection there.
			if( _selectedId.Equals( id ) )
			{
				_selectedId = string.Empty;
			}
			else
			{
				_selectedId = id;
			}
			// The previously selected row and the tapped row are bound again, so their checkmarks
			// follow the selection. Position 0 is passed whatever the real row is. BindItem here
			// uses only the holder's data.
			if( _selectedHolder != null && _selectedHolder != holder )
			{
				BindItem( 0, _selectedHolder, _selectedHolder.DataObject );
			}
			BindItem( 0, holder, holder.DataObject );
			if( _selectButton == null )
			{
				SelectLocation();
			}
		}

		protected override void BindItem( int position, ItemHolder<CMSListContent> holder, CMSListContent item )
		{
			base.BindItem( position, holder, item );
			LocationHolder locationHolder = holder as LocationHolder;
			string id = ValueConvert.AsString( holder.DataObject[EncodedStrings.Get( 75739 )] );
			DWImageView checkmark = locationHolder.ContentView.FindByTag<DWImageView>( EncodedStrings.Get( 33179 ) );
			if( checkmark != null )
			{
				if( _selectedId == id )
				{
					// Remembers which holder now shows the checkmark so the next tap can unmark
					// it.
					_selectedHolder = holder;
				}
				// The selected row gets the checkmark tinted with the style's SubscriptColor.
				// Every other row gets null, which clears a mark left on a reused holder.
				Drawable drawable = _selectedId == id ? DrawableHelper.GetTinted( ApplicationItem.Style, 2130837605, (int)ApplicationItem.Style.SubscriptColor ) : null;
				checkmark.SetImageDrawable( drawable );
			}
		}

		protected override void PrepareHolder( ItemHolder<CMSListContent> holder )
		{
			LocationHolder locationHolder = holder as LocationHolder;
			if( locationHolder != null )
			{
				locationHolder.ApplyStyle( this[EncodedStrings.Get( 17423 )] );
			}
			base.PrepareHolder( holder );
		}

		private void OnSelectTapped( object sender, EventArgs e )
		{
			SelectLocation();
		}

		private void OnCloseTapped( object sender, EventArgs e )
		{
			Current = null;
			Close();
			( _locationService as ILocationSession ).Finish();
		}

		private bool IsSelected( LocationEntry location )
		{
			return location.Id == _selectedId;
		}

		private void OnRefreshDelayElapsed()
		{
			_refreshDelay = null;
			// Refresh updates the list and may close the cell, so it is run through UiThread.
			UiThread.Run( Refresh );
		}

		private bool IsPendingConfirmed( CMSListContent item )
		{
			// A row with another id, or a pending row whose flag is false, gives false.
			if( ValueConvert.AsString( item[EncodedStrings.Get( 75739 )] ) == _pendingId )
			{
				return ValueConvert.AsBool( item[EncodedStrings.Get( 75767 )] );
			}
			return false;
		}
	}
}
