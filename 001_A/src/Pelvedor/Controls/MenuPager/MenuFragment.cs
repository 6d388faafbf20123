/*
 * Shows one page of application items as a grid whose cells open the item's activity when tapped.
 * The items, column count and style come in through the constructor, which also picks the cell
 * layout from the column count. OnCreateView builds the grid with an ObjectAdapter that gets
 * FirstBind, which applies the style colours to a cell, and Bind, which fills a cell from an item.
 * Bind stores the item id in the cell's Tag, and itemClick looks the item up by that id.
 * OnDestroyView detaches the click handler and destroys the grid.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;

namespace Pelvedor.Controls.MenuPager;

internal class MenuFragment : Fragment
{
	GridView gridView;
	List<ApplicationItem> elements;
	int columns;
	int rows;
	int CellLayoutFile;
	Style style;

	public MenuFragment()
	{

	}

	[Obsolete("If Android decides to recreate your Fragment later, " + "it's going to call the no-argument constructor of your fragment. " + "So overloading the constructor is not a solution.")]
	public MenuFragment(List<ApplicationItem> elements, int columns, int rows, Style style)
	{
		// style must not be null, because FirstBind reads its colours for every cell.
		Arg.NotNull(style);
		this.elements = elements;
		this.columns = columns;
		this.rows = rows;
		this.style = style;
		// Only a two-column grid uses the first cell layout. FirstBind and Bind read the
		// additional-information view only in that case, and any other column count uses the
		// second layout.
		if (this.columns == 2)
		{
			this.CellLayoutFile = 2131361879;
		}
		else
		{
			this.CellLayoutFile = 2131361864;
		}
	}

	public MenuFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
	{

	}

	#region Fragment View createion
	public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
	{
		RelativeLayout relativeContainer = new RelativeLayout(Activity)
		{
			LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
		};

		// Bottom gravity pins the wrap-content grid to the bottom of the full-size container.
		relativeContainer.SetGravity(GravityFlags.Bottom);

		gridView = new GridView(Activity);
		gridView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
		gridView.SetNumColumns(columns);
		gridView.Adapter = new ObjectAdapter<ApplicationItem>(Activity, CellLayoutFile, elements, Bind, FirstBind);
		gridView.ItemClick += itemClick;


		relativeContainer.AddView(gridView);

		return relativeContainer;
	}

	public override void OnDestroyView()
	{
		gridView.ItemClick -= itemClick;
		gridView.Destroy();
		base.OnDestroyView();
	}

	void itemClick(object sender, AdapterView.ItemClickEventArgs e)
	{
		// Matches the string form of each item's id against the Tag that Bind stored. A tap with
		// no match does nothing.
		var app = elements.FirstOrDefault(child => child.Id.ToString() == e.View.Tag.ToString());
		if (app != null)
		{
			StartActivity(UIManager.CreateIntent(this.Activity, app));
		}
	}

	void FirstBind(ref View view)
	{
		view.FindViewById<TextView>(Resource.Id.lblTitle).SetTextColor(style.TitleColor);
		if (columns == 2)
		{
			view.FindViewById<TextView>(Resource.Id.textViewAdditionalInformation_7f080026).SetTextColor(style.SubTitleColor);
		}

		view.FindViewById<DWImageView>(Resource.Id.ImageView_7f0800cb).Color = style.IconColor;
	}

	void Bind(int position, View view, ApplicationItem item)
	{
		view.Tag = item.Id.ToString();
		var image = view.FindViewById<DWImageView>(Resource.Id.ImageView_7f0800cb);

		view.FindViewById<TextView>(Resource.Id.lblTitle).SetNormalText(item.Caption);
		if (columns == 2)
		{
			var hintView = view.FindViewById<TextView>(Resource.Id.textViewAdditionalInformation_7f080026);
			hintView.SetNormalText(item.Hint ?? string.Empty);
			// A null or empty hint sets the line to Gone, so it takes no space in the cell.
			hintView.Visibility = (string.IsNullOrEmpty(item.Hint)) ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;
			// Two-column cells request 200 x 200 images and let the height follow the image.
			image.RequestedDimensions = new System.Drawing.Size(200, 200);
			image.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
		}

		if (item.Image != null)
		{
			image.ImageUrl = item.Image;
		}

	}
	#endregion
}
