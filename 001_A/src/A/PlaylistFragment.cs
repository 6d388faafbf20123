/*
 * Shows a grid of Websource items and opens an activity for the one tapped. The data, column count
 * and style are set only by the obsolete custom constructor; the other constructors leave them
 * unset. OnCreateView builds a GridView whose GridAdapter calls OnGridItemBind to fill each cell
 * and SetTheme to colour it. OnGridItemBind stores the item's Id in the cell's Tag, and
 * OnGridItemClick uses that tag to find the tapped item again. With exactly two columns, cells use
 * a different layout that also shows a hint line; any other column count uses the banner layout,
 * where the hint view is never touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Views.Animations;
using Pelvedor;
using A;

/// <summary>
/// Generic grid-based fragment
/// </summary>
namespace A
{
	/// <summary>
	/// Playlist fragment.
	/// </summary>
	internal sealed class PlaylistFragment : Android.Support.V4.App.Fragment
	{
		#region Properties, variables

		/// <summary>
		/// These are layout and view resource ids used to inflate and query grid cells; ItemTextId
		/// is only looked up in two-column mode.
		/// </summary>
		private const int GridViewItemColumnStyleLayout = 2130903127;
		private const int GridViewItemBannerLayout = 2130903112;
		private const int ItemCaptionId = 2131493114;
		private const int ItemTextId = 2131493115;
		private const int GridViewItemImageId = 2131493147;

		GridView _gvMain;
		private List<Websource> datasource;
		private int _iNumColumns;
		private int _iGridItemLayout;
		private int _iThumbnailLayout;
		private Style _thumbnailStyle;
		#endregion

		#region Methods

		/// <summary>
		/// Default constructor
		/// </summary>
		public PlaylistFragment()
		{
		}
		
		/// <summary>
		/// Custom constructor
		/// </summary>
		[Obsolete("If Android decides to recreate your Fragment later, it's going to call the no-argument constructor of your fragment. So overloading the constructor is not a solution.")]
		public PlaylistFragment ( List<Websource> dataSource,int iNumColumns, int iThumbnailLayout, Style style ) : base()
		{
			Throw.IfNull(style);
			this.datasource = dataSource;
			this._iNumColumns = iNumColumns;
			// Only a column count of exactly 2 picks the column layout; every other count gets the
			// banner layout.
			this._iGridItemLayout = (_iNumColumns==2) ? GridViewItemColumnStyleLayout : GridViewItemBannerLayout;
			this._iThumbnailLayout = iThumbnailLayout;
			this._thumbnailStyle = style;
		}

		/// <summary>
		/// Constructor used by the runtime when recreating the fragment
		/// </summary>
		public PlaylistFragment(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}
		
		#endregion
		
		#region Overriden methods
		
		/// <summary>
		/// Raises the create view event.
		/// </summary>
		public override View OnCreateView( Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState )
		{
			var layout = new RelativeLayout(Activity) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)};
			// With bottom gravity and a grid whose height wraps its content, a short grid sits at
			// the bottom of the screen.
			layout.SetGravity(GravityFlags.Bottom);
			
			_gvMain = new GridView(Activity) { LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)};
			_gvMain.SetNumColumns(this._iNumColumns);
			// The adapter gets both callbacks, so each bound cell is filled and then coloured from
			// the stored style.
			_gvMain.Adapter = new GridAdapter<Websource>(Activity, this._iGridItemLayout, this.datasource, OnGridItemBind, SetTheme);
			_gvMain.ItemClick += OnGridItemClick;
			layout.AddView(_gvMain);
			
			return layout;
		}
		
		/// <summary>
		/// Raises the destroy view event.
		/// </summary>
		public override void OnDestroyView()
		{
			// unregister events
			_gvMain.ItemClick -= OnGridItemClick;
			
			// destroy all remaining views
			AndroidExtensions.Dispose( _gvMain );

			// call base event
			base.OnDestroyView();
		}

		#endregion
		
		#region Events
		
		/// <summary>
		/// Raised when the user taps a thumbnail.
		/// </summary>
		void OnGridItemClick( object sender, AdapterView.ItemClickEventArgs e )
		{
			// The item's Id string is compared with the tag set in OnGridItemBind; if nothing
			// matches, the tap is ignored.
			var website = this.datasource.FirstOrDefault(o=>o.Id.ToString() == e.View.Tag.ToString());
			if (website!=null)
			{
				StartActivity(PlatformHelper.CreateIntent(this.Activity,website));
			}
		}
        #endregion    
        
        #region Helpers
        
		/// <summary>
		/// Sets the color of contents
		/// </summary>
        private void SetTheme(ref View view)
        {
			view.FindViewById<TextView>(ItemCaptionId).SetTextColor(this._thumbnailStyle.TitleColor);

			if(this._iNumColumns == 2)
			{
				// The subtitle colour applies only in two-column mode, where the item layout has a
				// hint text view.
				view.FindViewById<TextView>(ItemTextId).SetTextColor(this._thumbnailStyle.SubTitleColor);
			}
			
			view.FindViewById<DWImageView>(GridViewItemImageId).ImageColor = this._thumbnailStyle.IconColor;
        }
		
		/// <summary>
		/// Raised when an item is bound to grid listview
		/// </summary>
		private void OnGridItemBind( int position, View convertView, Websource item )
		{
			//android view
			convertView.Tag = item.Id.ToString();
			DWImageView thumbnailImageView = convertView.FindViewById<DWImageView>(GridViewItemImageId);
			TextView thumbnailCaptionView = AndroidExtensions.ApplyText(convertView.FindViewById<TextView>(ItemCaptionId), item.Caption, false);

			if(this._iNumColumns == 2)
			{
				TextView hintView = convertView.FindViewById<TextView>(ItemTextId);
				AndroidExtensions.ApplyText(hintView, item.Hint ?? string.Empty, false);
				// A null or empty hint is hidden, so it takes up no space in the cell.
				hintView.Visibility = string.IsNullOrEmpty(item.Hint)?ViewStates.Gone:ViewStates.Visible;
                // Two-column thumbnails ask for a 200x200 size and are scaled to fit inside it.
                thumbnailImageView.RequestedDimensions = new System.Drawing.Size(200, 200);
                
				thumbnailImageView.ImageScaleType = DWImageView.ImageScaling.Inside;
			}
			
			// The image URL is assigned only when the item has one.
			if(item.Image != null)
			{
				thumbnailImageView.ImageUrl = item.Image;
			}
		}
		
		#endregion
	}
}
