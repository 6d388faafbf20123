/*
 * Lists the push-notification categories that have a non-empty id and a non-blank name, sorted by
 * name, with a tinted check image on each one the user is subscribed to. A header rendered from a
 * template, configurable per application, sits above the rows. Tapping a row subscribes or
 * unsubscribes through the notification service, depending on the current state. On success the
 * new state is saved on the category, and the row's image is redrawn afterwards in either case. A
 * failed call shows a message and leaves the saved state unchanged.
 */
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Views;
  using Android.Graphics;
using Pelvedor.Services;
using Environment = Pelvedor.Environment; 
 using System;
using System.ComponentModel;   
using System.Data;
using System.Threading.Tasks;
using System.Timers;
   
 using Microsoft.Xamarin.Utilities.Http;
using MitaDex;

namespace Pelvedor.Widgets
{
    [PelvedorID("86142FF4-B586-4E75-8980-CE086B18927C")]
    [Widget("MessagesCategories")]
    class MSGCategoryController : TemplateBaseList<CMSListContent>
    {
        /// <summary>
        /// The image named "checkbox" is looked up by that name in DrawCell and ItemClick, so
        /// renaming it here breaks both.
        /// </summary>
        internal const string ItemTemplate = "<container direction=\"horizontal\" margin=\"3,10,3,10\">" +
                                                    "  <label field=\"name\" fontSize=\"15\" bold=\"true\" textColor=\"title\" height=\"34\" />" +
                                                    "  <image width=\"13\" height=\"13\" name=\"checkbox\" padding=\"0,0,0,5\" gravity=\"right\" />" +
                                                    "</container>";

        /// <summary>
        /// Used when there is no current application, no push notification widget, or an empty
        /// "CategoriesHeaderTemplate" setting.
        /// </summary>
        internal const string DefaultHeaderTemplate = "<container direction=\"vertical\" margin=\"10\">" +
                                                            "  <label name=\"lblHeaderText\" value=\"AM:Translate([Select one or more categories that you find interesting and would like to receive notifications about.])\" textColor=\"body\" height=\"wrap_content\" />" +
                                                            "</container>";
        internal const string DefaultEmptyViewText = "There are no additional subscriptions available";

        public MSGCategoryController()
        {
            this.Template = ItemTemplate; 
        }

        public MSGCategoryController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();
            

            // Shown when the filter leaves no categories.
            this.EmptyText = L.S[DefaultEmptyViewText];
            
            FrameLayout headerContainer = new FrameLayout (Context) {
                LayoutParameters = new AbsListView.LayoutParams (AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent) };

			// The header has no category of its own, so it is bound to a plain new object.
			RenderTemplate(this.HeaderTemplate, headerContainer, (template) =>
			{
				if (template != null)
				{
					template.DataBind(new object());
				}
			});

            // Added as a ListView header view, so it scrolls together with the category rows.
            ListView.AddHeaderView(headerContainer);
            
            // The filter and sort are installed before the data source is assigned, so they are in
            // place when the loaded categories arrive.
            this.SetupDataExpressions();
            
            AutoAssignDataSourceAsync<CMSListContent>();
        }

        public override void OnShow()
        {
			base.OnShow();
        }

        protected override void DrawCell(int position, DWTemplateViewHolder<CMSListContent> view, CMSListContent item)
        {
            base.DrawCell(position, view, item);
            
            // Subscribed rows get a resource image tinted with the style's SubscriptColor. Other
            // rows get null, so an image never carries over from an earlier item drawn in the same
            // view.
            var image = DidSubscribe(item) ? ImageHandler.GetColoredResource(this.ApplicationItem.Style, 2131165285, (int)this.ApplicationItem.Style.SubscriptColor) : null;
            
            view.Layout.FindControl<DWImageView>("checkbox").SetImageDrawable(image);
        }
        
        /// <summary>
        /// Because this is async void, the click returns at the await. Once the toggle task
        /// finishes, the image is recomputed from DidSubscribe inside UIManager.Execute, whether
        /// the call succeeded or not.
        /// </summary>
        protected override async void ItemClick(DWTemplateViewHolder<CMSListContent> view)
        {
            base.ItemClick(view);
            
            await SubscribeOrUnsubscribe(view.DataObject);
			UIManager.Execute(() =>
			{
				var image = DidSubscribe(view.DataObject) ? ImageHandler.GetColoredResource(this.ApplicationItem.Style, 2131165285, (int)this.ApplicationItem.Style.SubscriptColor) : null;

				view.Layout.FindControl<DWImageView>("checkbox").SetImageDrawable(image);
			});
        }

        internal string HeaderText
        {
            get
            {
                var app = AppData.Services.IApplicationService.CurrentApplication;
                if(app == null || app.PushNotificationWidget == null)
                {
                    return L.S["Select one or more categories that you find interesting and would like to receive notifications about."];
                }

                // Prefers the widget's "CategoriesHeaderText" setting. A null or empty value falls
                // back to the same sentence the default header template shows.
                return app.PushNotificationWidget["CategoriesHeaderText"].OrWhenNullOrEmpty( L.S["Select one or more categories that you find interesting and would like to receive notifications about."]);
            }
        }
        
        internal string HeaderTemplate
        {
            get
            {
                var app = AppData.Services.IApplicationService.CurrentApplication;
                if (app == null || app.PushNotificationWidget == null)
                {
                    return DefaultHeaderTemplate;
                }

                return app.PushNotificationWidget["CategoriesHeaderTemplate"].OrWhenNullOrEmpty(DefaultHeaderTemplate);
            }
        }

        protected virtual void SetupDataExpressions()
        {
            this.FilterExpression = FilterCategories;

            this.AddSortExpression(new SortExpression<CMSListContent>(SortDirection.Ascending, category => category.Name));
        }

        /// <summary>
        /// A category with Guid.Empty as its id, or a null or whitespace name, is hidden from the
        /// list.
        /// </summary>
        private bool FilterCategories(CMSListContent category)
        {
            return category.Id != Guid.Empty && !string.IsNullOrWhiteSpace(category.Name);
        }

        /// <summary>
        /// An explicit "Subscribed" value wins, the one kept on the device before the row's; without
        /// one the category counts as subscribed when "IsAutoSubscribe" is set.
        /// </summary>
        protected bool DidSubscribe(CMSListContent category)
        {
            Arg.NotNull("category", category);
            // OrWhenNullOrEmpty(null) turns an empty saved value into null, so the lookup falls
            // through to the row's value. Example: a saved "false" over a row "true" gives false.
            // With neither value and "IsAutoSubscribe" true, the result is true.
            var sub = category.LoadValue("Subscribed").OrWhenNullOrEmpty(null) ?? category.GetValue("Subscribed");
            return sub != null ? sub.DBBool() : category.GetValue("IsAutoSubscribe").DBBool();
        }
        
        /// <summary>
        /// Runs on a thread-pool task, and the direction follows DidSubscribe. A category counted
        /// as subscribed only through "IsAutoSubscribe" is therefore unsubscribed on its first tap.
        /// Only a true reply saves "true" or "false". A false reply falls through to the error
        /// message and returns false.
        /// </summary>
        protected Task<bool> SubscribeOrUnsubscribe(CMSListContent category)
        {
            Arg.NotNull("category", category);
            return Task.Run(async ()=> {
                if(DidSubscribe(category))
                {
                    if (await AppData.Services.INotificationService.UnsubscribeFromCategoryAsync(category.Id))
                    {
                        category.SaveValue("Subscribed", "false");
                        return true;
                    }
                } else
                {
                    if(await AppData.Services.INotificationService.SubscribeToCategoryAsync(category.Id))
                    {
                        category.SaveValue("Subscribed", "true");
                        return true;
                    }
                }

                ShowMessage(L.S["Something went wrong"], L.S["Maybe you are offline or we are experiencing some technical difficulties."], new[]{ L.S ["Dismiss"]});
                return false;
            }); 
        }
    }
}
