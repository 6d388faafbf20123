/*
 * Shows a gallery widget's data sources as a list, where each row shows the source's caption, its
 * entry count and the first entry's thumbnail. After the activity is wired, Setup starts an update
 * on each data source that has a connector and rebinds once each update completes. It also sets
 * the list at once to the sources sorted by Order. Tapping a row creates a child item whose
 * controller is chosen from this widget's "weergave" value (PhotoGrid, Photo2Slider or Photo2List)
 * and starts it. The static PreInitializeWidget rewrites an item's settings and ControllerType in
 * place beforehand, so an item can open in one of those photo views directly.
 */
#pragma warning disable CS4014

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using Pelvedor.Helpers;
using MitaDex;
using Environment = Pelvedor.Environment;
using View = Android.Views.View;
using DWImageView = Pelvedor.DWImageView;

namespace Pelvedor
{
    /// <summary>
    /// Ties the class to "foto2" once without a number and once for each of the numbers 1 to 3,
    /// each with its label.
    /// </summary>
    [Widget("foto2")]
    [Widget("foto2", 1, "Lijst")]
    [Widget("foto2", 2, "Polaroid")]
    [Widget("foto2", 3, "Slideshow")]
    class Photo2 : BaseListActivity<ApplicationItem>
    {
        /// <summary>
        /// Holds the first CMS list found for this item's Id. Setup fills it, and when none exists
        /// Setup stops before binding anything.
        /// </summary>
        private CMSList activeList;

        public Photo2(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Gives the base a Caption selector and an empty-string selector. BindCell sets the title
        /// and subtitle texts itself.
        /// </summary>
        public Photo2() : base(
            item => item.Caption,
            item => string.Empty,
            null,
            null
        )
        {
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            // Setup reads ApplicationItem and its DataSources, so it runs only after the base
            // wiring has finished.
            Setup();
        }

        /// <summary>
        /// Runs for each newly created row view. It builds the holder that BindCell reads back from
        /// view.Tag, applies the title and body colours, and hooks the image so that every image
        /// change redraws its border.
        /// </summary>
        public override void FirstBindCell(ref View view)
        {
            DoubleListItemWithImage holder = new DoubleListItemWithImage
            {
                Title = view.FindViewById<TextView>(Resource.Id.txtViewTitle),
                SubTitle = view.FindViewById<TextView>(Resource.Id.txtViewBody),
                Image = view.FindViewById<DWImageView>(Resource.Id.imgViewLogo)
            };

            holder.Title.SetTextColor(ApplicationItem.Style.TitleColor);
            holder.SubTitle.SetTextColor(ApplicationItem.Style.BodyColor);

            holder.Image.OnImageChanged += new ImageChangedEventHandler(delegate(object? sender, bool isNotDefaultImage, Drawable? image)
            {
                // The border uses the body colour at 20% alpha, a 2 px stroke and 7 px of padding.
                // The handler captures this row's holder, so it always redraws that row's image.
                AddImageBorder(holder.Image, ApplicationItem.Style.BodyColor.FromAlpha(0.2f), 2, 7);
            });

            view.Tag = holder;
        }

        /// <summary>
        /// Puts a white background with a coloured stroke behind the image, sized to the view's
        /// current drawing rect. When padding is above zero, it insets the image so the stroke
        /// shows around it. A disposed view is left unchanged.
        /// </summary>
        private void AddImageBorder(ImageView? view, Color color, int width = 1, int padding = 0)
        {
            if (view.IsDisposed())
            {
                return;
            }

            Rect rect = new Rect();
            view.GetDrawingRect(rect);

            GradientDrawable border = new GradientDrawable();
            border.SetColor(Color.White);
            border.SetSize(rect.Width(), rect.Height());
            border.SetStroke(width, color);

            if (padding > 0)
            {
                view.SetPadding(padding, padding, padding, padding);
            }

            view.SetBackgroundDrawable(border);
            view.Invalidate();
        }

        /// <summary>
        /// Alternates row backgrounds by position. Even rows use CellBackgroundColor, and odd rows
        /// use the colour looked up with CellAlternatingBackgroundColor and CellBackgroundColor;
        /// for example, position 3 takes the alternating colour. The second array of each selector
        /// is the body colour at 35% alpha.
        /// </summary>
        public override void BindCell(int position, View view, ApplicationItem item)
        {
            if (position % 2 == 0)
            {
                view.SetBackgroundDrawable(new UIGradientSelector(new[] { (int)ColorUtil.Color(ApplicationItem, "CellBackgroundColor") }, new[] { (int)ApplicationItem.Style.BodyColor.FromAlpha(0.35f) }));
            }
            else
            {
                view.SetBackgroundDrawable(new UIGradientSelector(new[] { (int)ColorUtil.Color(ApplicationItem, "CellAlternatingBackgroundColor", "CellBackgroundColor") }, new[] { (int)ApplicationItem.Style.BodyColor.FromAlpha(0.35f) }));
            }

            DoubleListItemWithImage holder = view.Tag as DoubleListItemWithImage;

            // The source is resolved from the row item's Widget. When no connector exists or
            // parsing fails, the row's texts and image are not touched, so a recycled view keeps
            // whatever it showed before.
            IDataSource dataSource = DataConnectors.GetDataSource<IDataSource>(item.Widget, item);
            if (dataSource == null)
            {
                return;
            }

            if (dataSource.TryParseDataAsList(out IList<CMSListContent>? data))
            {
                CMSListContent? firstContent = data?.FirstOrDefault();

                // With at least one entry, the subtitle shows the count (for example, 12 entries
                // show "12"). The image shows the first entry's thumbnail, or is made invisible
                // but keeps its space when that URL is empty.
                if (data is not null && data.Count > 0)
                {
                    holder.SubTitle.SetNormalText(data.Count().ToString());

                    String thumbnail = firstContent.GetThumbnailUrl();
                    if (firstContent != null)
                    {
                        if (!string.IsNullOrEmpty(thumbnail))
                        {
                            holder.Image.ImageUrl = thumbnail;
                            holder.Image.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            holder.Image.Visibility = ViewStates.Invisible;
                        }
                    }
                }

                // The title is set whenever parsing succeeded, even when the list is empty.
                holder.Title.SetNormalText(item.Caption);
            }
        }

        public override void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ApplicationItem? selectedApplicationItem = DataSource[e.Position];
            ApplicationItem? child2 = null;
            if (selectedApplicationItem == null)
            {
                return;
            }

            System.Log.Trace("Klik! Weergave " + ApplicationItem["weergave"]);
            // "3" picks Photo2Slider and "4" picks Photo2List. "2" and any other value, including
            // null, pick PhotoGrid.
            switch (ApplicationItem["weergave"])
            {
                case "2":
                default:
                    child2 = selectedApplicationItem.CreateChild(selectedApplicationItem.Caption, typeof(PhotoGrid), true);
                    break;
                case "3":
                    child2 = selectedApplicationItem.CreateChild(selectedApplicationItem.Caption, typeof(Photo2Slider), true);
                    break;
                case "4":
                    child2 = selectedApplicationItem.CreateChild(selectedApplicationItem.Caption, typeof(Photo2List), true);
                    break;
            }

            if (child2 is not null)
            {
                // The parent's Share value and Widget are set before CopyProperties copies the
                // tapped source's properties onto the child.
                child2["Share"] = ApplicationItem["Share"];
                child2.Widget = ApplicationItem.Widget;

                child2.CopyProperties(selectedApplicationItem);

                // Instagram sources get datasource "4". Facebook album sources get "2" and are
                // switched to Photo2List, whatever "weergave" chose.
                if (selectedApplicationItem.Widget == "FotoInstagramDataSource")
                {
                    child2["datasource"] = "4";
                }

                if (selectedApplicationItem.Widget == "FotoFacebookAlbumDataSource")
                {
                    child2["datasource"] = "2";
                    child2.ControllerType = typeof(Photo2List);
                }
                StartActivity(UIManager.CreateIntent(Context, child2));
            }
        }

        private void Setup()
        {
            // Without a CMS list for this item, nothing is bound and the data task is never
            // started.
            activeList = AppData.MitaDex.DreamApp.GetCmsLists(this.ApplicationItem.Id).FirstOrDefault();
            if (activeList is null)
            {
                return;
            }
            DataTaskStarted();

            // A null or empty DataSources binds an empty list.
            if (ApplicationItem.DataSources == null || ApplicationItem.DataSources.Count == 0)
            {
                SetDataSource(new List<ApplicationItem>());
            }
            else
            {
                foreach (ApplicationItem item in ApplicationItem.DataSources)
                {
                    // Instagram sources are marked with datasource "4" before the connector is
                    // resolved from the item.
                    if (item.Widget == "FotoInstagramDataSource")
                    {
                        item["datasource"] = "4";
                    }
                    IDataSource dataSource = DataConnectors.GetDataSource<IDataSource>(item.Widget, item);
                    if (dataSource == null)
                    {
                        continue;
                    }
                    // The handler is declared before it is assigned so the delegate can
                    // unsubscribe itself. Each completion rebinds once through UIManager.Execute
                    // and then detaches.
                    DataSourceUpdateCompletedEventHandler? updateDateComplete = null;
                    updateDateComplete = new DataSourceUpdateCompletedEventHandler(delegate {
                        UIManager.Execute(BindData);
                        dataSource.UpdateCompleted -= updateDateComplete;
                        
                    });

                    dataSource.UpdateCompleted += updateDateComplete; 
                    dataSource.Update();
                }
                // The list is set right away, sorted by Order, without waiting for the updates.
                // Updates that complete later trigger rebinds.
                SetDataSource(ApplicationItem.DataSources.OrderBy(x => x.Order).ToList());
            }
            DataTaskCompleted();
        }

        /// <summary>
        /// Maps a "weergave" value to a controller: "3" gives Photo2Slider, "4" gives Photo2List,
        /// and every other value gives PhotoGrid.
        /// </summary>
        private static Type VerifyControllerType(string weergave)
        {
            switch (weergave)
            {
                case "2":
                    return typeof(PhotoGrid);
                case "3":
                    return typeof(Photo2Slider);
                case "4":
                    return typeof(Photo2List);
                case "5":
                    return typeof(PhotoGrid);
                default:
                    return typeof(PhotoGrid);
            }
        }

        /// <summary>
        /// Returns true when DataSources is empty, or when it holds exactly one entry whose
        /// WidgetId equals the fixed id, ignoring case. Returns false when DataSources is null, has
        /// two or more entries, or its single entry has another id.
        /// </summary>
        static bool EenIsGeen(ApplicationItem item)
        {
            if(item.DataSources == null)
            {
                return false;
            }
            if(item.DataSources.Count == 0)
            {
                return true;
            }
            if (item.DataSources.Count == 1)
            {
                if (item.DataSources.FirstOrDefault(x=> string.Equals(x.WidgetId, "872C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase)) != null)
                {
                    return true;
                }
            }
            return false;
        }
         
        [Obfuscation(Exclude = true)] 
        public static void PreInitializeWidget(ApplicationItem item)
        {
            item["mustShowCaption"] = "0";
            // A "Foto" 3 (CMS) source is this gallery's CMS album, which the gallery reads as an upload source.
            foreach (ApplicationItem source in item.DataSources?.Where(ds => ds.Widget == "Foto" && ds["datasource"] == "3") ?? Enumerable.Empty<ApplicationItem>())
            {
                source.Widget = "FotoUploadDataSource";
                source["datasource"] = "0";
            }
            // A lone upload source is checked against the first CMS list of its non-client-side
            // item. If that list has exactly one entry, the item switches to "weergave" "3", shows
            // captions and takes that entry as DataObject. Any list found turns "showalbums" off.
            if (item.DataSources != null && item.DataSources.Count == 1 && item.DataSources.First().Widget == "FotoUploadDataSource")
            {
                CMSList activeList = AppData.MitaDex.DreamApp.GetCmsLists(CmsListDataConnector.FindNoneCliendSideAppItem(item).Id).FirstOrDefault();
                if (activeList != null)
                {
                    if (activeList.Count == 1)
                    {
                        item["weergave"] = "3";
                        item["mustShowCaption"] = "1";
                        item.DataObject = activeList.FirstOrDefault();
                    }
                    item["showalbums"] = "false";
                }
            }

            // When "showalbums" is false, the item opens a photo view directly: "3" gives
            // Photo2Slider, "4" gives Photo2List, and anything else gives PhotoGrid. Otherwise
            // ControllerType is left as it was.
            if (!MitaDex.Global.StringToBool(item["showalbums"]))
            {
                switch (item["weergave"])
                {
                    case "3":
                        item.ControllerType = typeof(Photo2Slider);
                        break;
                    case "4":
                        item.ControllerType = typeof(Photo2List);
                        break;
                    default:
                        item.ControllerType = typeof(PhotoGrid);
                        break;
                }
            }

            // Without sources, the source-specific overrides below are skipped.
            if (item.DataSources == null || item.DataSources.Count == 0)
            {
                return;
            }

            // When the first source is Instagram, its SearchPhrase is copied up and datasource is
            // set to "4". ControllerType is chosen again from "weergave" only when that is the
            // sole source.
            if (item.DataSources != null && item.DataSources.Count > 0 && item.DataSources.First().Widget == "FotoInstagramDataSource")
            {
                item["datasource"] = "4";
                item["SearchPhrase"] = item.DataSources.First()["SearchPhrase"];

                item.ControllerType = item.DataSources.Count == 1 ? item.ControllerType = VerifyControllerType(item["weergave"]) : item.ControllerType;
            }

            // A lone Facebook album source copies its SearchPhrase, sets IsLikable and Comments to
            // "true", and always ends on Photo2List.
            if (item.DataSources != null && item.DataSources.Count == 1 && item.DataSources.First().Widget == "FotoFacebookAlbumDataSource")
            {
                item["datasource"] = "2";
                item["SearchPhrase"] = item.DataSources.First()["SearchPhrase"];
                item["IsLikable"] = "true";
                item["Comments"] = "true";
                item.ControllerType = typeof(Photo2List);
            }          
        }

    }
}


#pragma warning restore CS4014
