/*
 * Shows a list of TObject items in an Android ListView hosted by a WidgetBase, either as one flat
 * list or split into titled sections. OnViewCreated searches the layout for the first ListView,
 * hooks item clicks and attaches the empty view. The data task callbacks show and hide an activity
 * indicator, and on completion run BindData. BindData filters DataSource, builds an ObjectAdapter
 * or a SeparatedListAdapter, and hands the assignment to UIManager.Execute. Rows are filled by
 * BindCell from the holder that FirstBindCell stores in each cell's Tag. OnDestroyView unhooks the
 * click handler and clears the list, data and adapter references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor.Helpers;

namespace Pelvedor
{
	[Obsolete("Refactor to BaseList / DataWidgetBase")]
	class BaseListActivity<TObject> : WidgetBase, ISupportsDataTask where TObject : class
	{
		/// <summary>
		/// Shared by the separator binder and the SeparatedListAdapter constructor, so both refer
		/// to the same title view.
		/// </summary>
		private const int SeparatorTitleId = Resource.Id.SeparatorTitleId;

		private List<TObject> datasource;
		/// <summary>
		/// Assigning through this property does not raise OnDataSourceChanged; SetDataSource does.
		/// </summary>
		public List<TObject> DataSource { get { return datasource; } set { datasource = value; } }

		private global::Android.Widget.ListView listview;
		public ObjectAdapter<TObject> Adapter { get; set; }
		public SeparatedListAdapter SeparatedAdapter { get; set; }
		public global::Android.Widget.ListView ListView { get { return listview; } }
		public Func<TObject, string> GetTitle { get; set; }
		public Func<TObject, string> GetSubtitle { get; set; }
		public Func<TObject, string> GetImage { get; set; }
		public Func<TObject, string> GetTag { get; set; }
		/// <summary>
		/// BindData applies this with Where before building adapters; when null, every item is
		/// kept.
		/// </summary>
		public Func<TObject, bool> Filter { get; set; }
		/// <summary>
		/// When set, BindData groups the filtered items by this key to build sections, in the order
		/// each key first appears.
		/// </summary>
		public Func<TObject, string> GroupBy { get; set; }

		/// <summary>
		/// BindCell and FirstBindCell handle only the two built-in cell layouts; any other value
		/// needs both of them overridden.
		/// </summary>
		public int CellLayout { get; set; }

		/// <summary>
		/// May stay null, in which case no empty view is attached, given text or themed.
		/// </summary>
		public View EmptyView { get; private set; }

		private ApplicationItem child;
		public ApplicationItem Child { get { return child; } set { child = value; } }

		internal delegate void OnDataBindingEventHandler();
		public event OnDataBindingEventHandler OnDataBinding;

		internal delegate void OnDataBoundEventHandler(List<TObject> data);
		public event OnDataBoundEventHandler OnDataBound;

		internal delegate void OnDataSourceChangedEventHandler(OnDataSourceChangedEventArgs<List<TObject>> args);
		public event OnDataSourceChangedEventHandler OnDataSourceChanged;

		public BaseListActivity(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
				: base(handle, transfer)
		{
		}

		/// <summary>
		/// Leaves every selector null, so BindCell shows ToString as the title, blanks the subtitle
		/// and hides the image.
		/// </summary>
		public BaseListActivity()
			: this(null, null, null, null)
		{
		}

		public BaseListActivity(
			Func<TObject, string> getTitle,
			Func<TObject, string> getSubTitle,
			Func<TObject, string> getTag,
			Func<TObject, string> getImage,
			int layout = Resource.Layout.TemplateList,
			int cellLayout = Resource.Layout.TableViewCellDouble)
		{
			GetTag = getTag;
			GetTitle = getTitle;
			GetSubtitle = getSubTitle;
			GetImage = getImage;
			this.bjm = layout;
			CellLayout = cellLayout;
		}

		public override void OnDestroyView()
		{
			// Unhooks ItemClick before the list is destroyed, so the list no longer refers back to
			// this widget.
			listview.NotDisposed(l => l.ItemClick -= ItemClick);
			listview.Destroy();

			datasource = null;
			listview = null;
			Adapter = null;
			SeparatedAdapter = null;

			base.OnDestroyView();
		}

		public override void OnViewCreated(View view, global::Android.OS.Bundle savedInstanceState)
		{
			// Looked up before SetListView, which attaches it as the list's empty view only if it
			// is already set.
			EmptyView = ContentView.FindViewById<TextView>(global::Android.Resource.Id.Empty);

			SetListView(FindListView(ContentView));

			// SetListView has already logged and opened the error screen for a null list; this
			// call also pops the item and skips base.OnViewCreated.
			if (ListView == null)
			{
				HandleError("BaseListActivity didn't manage to find an instance of the ListView in the provided Resource file", true);
				return;
			}
			// Sets empty text
			if (EmptyView != null)
			{
				// Reflection sets the text on any view type that has a Text property and leaves
				// other types unchanged.
				PropertyInfo property = EmptyView.GetType().GetProperty("Text");

				if (property != null)
				{
					property.SetValue(EmptyView, L.S["No data available"], null);
				}
			}

			base.OnViewCreated(view, savedInstanceState);
		}


		/// <summary>
		/// Attemps to find a listview
		/// </summary>
		/// <param name="view"></param>
		/// <returns></returns>
		protected global::Android.Widget.ListView FindListView(View view)
		{
			// Depth-first search in child order: each ViewGroup child is searched before the child
			// itself is tested, and the first hit ends the loop. For example, with children
			// [LinearLayout holding a ListView, ListView], the nested list is returned.
			global::Android.Widget.ListView listView = null;

			var group = view as ViewGroup;

			// A view that is not a ViewGroup cannot contain a list, so null is returned.
			if (group == null)
			{
				return listView;
			}

			for (int i = 0; i < group.ChildCount; i++)
			{
				var child = group.GetChildAt(i);

				if (child is ViewGroup)
				{
					listView = FindListView(child);
				}

				if (child is global::Android.Widget.ListView)
				{
					listView = child as global::Android.Widget.ListView;
					break;
				}

				if (listView != null)
				{
					break;
				}
			}

			return listView;
		}

		/// <summary>
		/// Rebuilds the adapter from DataSource on every call. An empty source clears the adapter;
		/// otherwise the filtered items are shown flat or in sections.
		/// </summary>
		protected virtual void BindData()
		{
			// Returns early once the widget or its list is gone, so a data task that finishes
			// after teardown leaves the view alone.
			if (disposed || listview.IsDestroyed())
			{
				return;
			}

			if (DataSource == null)
			{
				Log.Warning("There is no active instance of the DataSource. Please provide a valid instance of the datasource");
				return;
			}

			if (DataSource.Count > 0)
			{
				// Without a filter, the DataSource list itself is given to the adapter rather than
				// a copy.
				var data = Filter != null ?
					DataSource.Where(Filter).ToList() : DataSource;

				if (GroupBy != null)
				{
					SeparatedListAdapter adapter = FetchSeperaterObjectAdapter();

					IEnumerable<IGrouping<string, TObject>> grouped = data.GroupBy(GroupBy);

					// Sections are used only for two or more groups, or for a single group with a
					// non-empty key. Keys "A" and "B" give two sections; all items keyed "" give
					// one flat adapter with no blank header.
					if (grouped.Count() > 1 || (grouped.Count() == 1 && !string.IsNullOrEmpty(grouped.First().Key)))
					{
						// All is used only to iterate; the lambda always returns true, so every
						// group gets a section.
						grouped.All(kvp =>
						{
							adapter.AddSection(
								kvp.Key + "",
								new ObjectAdapter<TObject>(Context, CellLayout,
								kvp.ToList(), BindCell, FirstBindCell)
							);

							return true;
						});

						SeparatedAdapter = adapter;

						UIManager.Execute(() =>
						{
							ListView.Adapter = SeparatedAdapter;
						});
					}
					else
					{
						Adapter = new ObjectAdapter<TObject>(Context, CellLayout,
							data, BindCell, FirstBindCell);
						UIManager.Execute(() =>
						{
							ListView.Adapter = Adapter;
						}, this);
					}
				}
				else
				{
					Adapter = new ObjectAdapter<TObject>(Context, CellLayout,
						data, BindCell, FirstBindCell);
					UIManager.Execute(() =>
					{
						ListView.Adapter = Adapter;
					}, this);
				}
			}
			else
			{
				// With no items, clearing the adapter lets the ListView show the empty view
				// attached in SetListView.
				UIManager.Execute(() =>
				{
					ListView.Adapter = null;
				}, this);
			}
		}

		#region Separated List Adapter Implementation helpers

		/// <summary>
		/// A new adapter is built on every call; its header binder restyles the title view each
		/// time a separator is bound.
		/// </summary>
		protected SeparatedListAdapter FetchSeperaterObjectAdapter()
		{
			return new SeparatedListAdapter(Context, Resource.Layout.SeparatorListItem,
				(view) =>
				{
					var title = view.FindViewById<TextView>(SeparatorTitleId);
					// Result waits for the drawable task; the lambda builds the gradient from the
					// ControlBackgroundColor style entry.
					var background = DrawableCache.GetDrawableAsync(title, "ControlBackgroundColor",
						() => ApplicationItem.Style.Colors["ControlBackgroundColor"].ToGradientDrawable(), CacheMode.Persistent).Result;

					// The background is replaced only when the current one is disposed or differs,
					// so a header that already holds it keeps it.
					if (title.Background.IsDisposed() ||
						background != title.Background)
					{
						title.DestroyBackground();

						title.SetBackgroundDrawable(background);
					}
					title.SetTextColor(ApplicationItem.Style.Colors["ControlTextColor"]);

					return view;
				}, SeparatorTitleId);
		}

		#endregion Separated List Adapter Implementation helpers

		/// <summary>
		/// Handles an error where a failsafe needs to be initiated
		/// </summary>
		protected virtual void HandleError(string msg = "", bool finish = false)
		{
			// Logs the message and opens the ConfigError activity; with finish set, the current
			// ApplicationItem is also popped through UIManager.
			Log.Error(msg);

			StartActivity(new Intent(Context, typeof(ConfigError)));

			if (finish)
			{
				UIManager.Pop(ApplicationItem);
			}
		}

		public void SetDataSource(List<TObject> newData)
		{
			// The old list is captured before replacement so handlers can compare it with the new
			// one. No rebind happens here; the list changes on the next BindData.
			OnDataSourceChangedEventArgs<List<TObject>> eventargs = new OnDataSourceChangedEventArgs<List<TObject>>()
			{
				Old = datasource,
				New = newData
			};

			datasource = newData;
			if (OnDataSourceChanged != null)
			{
				OnDataSourceChanged(eventargs);
			}
		}

		public void SetListView(global::Android.Widget.ListView listview)
		{
			// A null list is rejected before any field changes, so the previous list and its
			// handler stay in place.
			if (listview == null)
			{
				HandleError("You are trying to set a NULL reference into the listview. Doing so may cause the app to become unstable, you're action has been blocked.");
				return;
			}

			this.listview = listview;
			// Removing before adding keeps exactly one subscription when the same list is set
			// again.
			this.listview.ItemClick -= ItemClick;
			this.listview.ItemClick += ItemClick;

			// Attach an empty view
			if (EmptyView != null)
			{
				ListView.EmptyView = EmptyView;
			}
		}

		/// <summary>
		/// SetListView subscribes this method, so subclasses override it to react to taps; the
		/// default only logs.
		/// </summary>
		public virtual void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			Log.Warning("There is no implementation for the ItemClick event");
		}

		/// <summary>
		/// Passed to each ObjectAdapter as the row binder; it reads the holder that FirstBindCell
		/// left in Tag.
		/// </summary>
		public virtual void BindCell(int position, View view, TObject item)
		{
			if (view.IsDestroyed())
			{
				return;
			}

			view.DestroyBackground();

			// Odd rows get a plain CellBackgroundColor, and even rows a two-colour set starting
			// with CellAlternatingBackgroundColor. For example, position 3 gives 3 % 2 = 1, so it
			// is plain; both sets use BodyColor at alpha 0.35 as the second colour.
			if (position % 2 != 0)
			{
				view.SetBackgroundDrawable(new Helpers.UIGradientSelector(
					new int[] { (int)ApplicationItem.Style.Colors["CellBackgroundColor"] },
					new int[] { (int)ColorUtil.FromAlpha(ApplicationItem.Style.BodyColor, 0.35f) },
					null
				));
			}
			else
			{
				view.SetBackgroundDrawable(new Helpers.UIGradientSelector(
					new int[] { (int)ApplicationItem.Style.Colors["CellAlternatingBackgroundColor"], (int)ApplicationItem.Style.Colors["CellBackgroundColor"] },
					new int[] { (int)ColorUtil.FromAlpha(ApplicationItem.Style.BodyColor, 0.35f) },
					null
				));
			}

			if (CellLayout == Resource.Layout.TableViewCellSingleWithImage ||
				CellLayout == Resource.Layout.TableViewCellDouble)
			{
				SingleListItemWithImage holder = view.Tag as SingleListItemWithImage;

				if (GetTag != null)
					holder.Tag = GetTag(item);

				// Without GetTitle the item's ToString is shown.
				holder.Title.SetText(GetTitle != null ? GetTitle(item) : item.ToString(), TextView.BufferType.Normal);

				DoubleListItemWithImage doubleListItem = view.Tag as DoubleListItemWithImage;
				if (doubleListItem != null)
				{
					// Without GetSubtitle the subtitle is set to empty, so text from a reused row
					// is not left behind.
					doubleListItem.SubTitle.SetText(GetSubtitle != null ? GetSubtitle(item) : string.Empty, TextView.BufferType.Normal);
				}

				if (GetImage != null)
				{
					holder.Image.Color = this.ApplicationItem.Style.IconColor;
					holder.Image.ImageUrl = GetImage(item);
					holder.Image.Visibility = ViewStates.Visible;
				}
				else
				{
					// Gone removes the image from layout, so the text takes its space.
					holder.Image.Visibility = ViewStates.Gone;
				}
			}
			else
			{
				// Any other CellLayout reaches this branch unless BindCell is overridden, and the
				// widget is then popped.
				HandleError("You are not using the default Pelvedor TableViewCell but also didn't implement a custom BindCell method", true);
			}
		}

		/// <summary>
		/// Builds the holder BindCell reads from Tag, looking up child views and setting title and
		/// subtitle colours once per cell view. For other layouts, Tag is left untouched.
		/// </summary>
		public virtual void FirstBindCell(ref View view)
		{
			if (CellLayout == Resource.Layout.TableViewCellSingleWithImage)
			{
				var holder = new SingleListItemWithImage
				{
					Title = view.FindViewById<TextView>(Resource.Id.title),
					Image = view.FindViewById<DWImageView>(Resource.Id.image)
				};
				holder.Title.SetTextColor(ApplicationItem.Style.TitleColor);

				view.Tag = holder;
				return;
			}

			if (CellLayout == Resource.Layout.TableViewCellDouble)
			{
				var holder = new DoubleListItemWithImage
				{
					Title = view.FindViewById<TextView>(Resource.Id.title),
					SubTitle = view.FindViewById<TextView>(Resource.Id.subtitle),
					Image = view.FindViewById<DWImageView>(Resource.Id.image)
				};
				holder.Title.SetTextColor(ApplicationItem.Style.TitleColor);
				holder.SubTitle.SetTextColor(ApplicationItem.Style.BodyColor);

				view.Tag = holder;
				return;
			}
		}

		public override void ApplyTheme()
		{
			if (ListView != null)
			{
				global::Android.Widget.ListView listView = ListView;

				if (listView != null)
				{
					// The divider is tinted with CellSeperatorColor, and the height of 2 is in
					// pixels.
					listView.Divider = ImageHandler.GetColoredResource(ApplicationItem.Style, Resource.Drawable.AA_List_divider, ApplicationItem.Style.Colors["CellSeperatorColor"]);
					listView.DividerHeight = 2;
				}
			}
			else
			{
				HandleError("There is no active instance of the ListView", false);
			}

			if (EmptyView != null)
			{
				// A TextColor property is preferred and a SetTextColor(int) method is the
				// fallback; a view with neither keeps its colour.
				PropertyInfo text = EmptyView.GetType().GetProperty("TextColor");
				var setTextColor = EmptyView.GetType().GetMethod("SetTextColor", new Type[] { typeof(int) });

				// Only one of these routes can be correct
				if (text != null)
				{
					text.SetValue(EmptyView, ApplicationItem.Style.BodyColor, null);  // Sets the textcolor of the widget
				}
				else if (setTextColor != null)
				{
					setTextColor.Invoke(EmptyView, new object[] { ApplicationItem.Style.BodyColor });  // Sets the textcolor of the widget
				}
			}
		}

		public void DataTaskInitialized()
		{
			Log.Trace("DataTask initialized at: {0}", Environment.TickCount);
		}

		public void DataTaskStarted()
		{
			Log.Trace("DataTask started at: {0}", Environment.TickCount);

			ShowActivityIndicator();
		}



		/// <summary>
		/// Hides the indicator before binding, so it is cleared even when BindData returns early.
		/// </summary>
		public void DataTaskCompleted()
		{
			Log.Trace("DataTask completed at: {0}", Environment.TickCount);

			HideActivityIndicator();

			BindData();
		}
	}
}
