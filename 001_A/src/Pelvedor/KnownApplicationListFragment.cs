/*
 * A list fragment that shows the session user's applications, filtered by an AppSelectionType and
 * sorted by name. While it is resumed, it listens for the user's ApplicationsChanged event, and it
 * refreshes on resume and on each change. Rows show name, modification time, icon and upper-cased
 * drawing number, with the launcher icon when the item has none. A tap starts the application and
 * opens LoadAppActivity, guarded by a static loading flag; a long press asks for confirmation,
 * deletes the application and refreshes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.IoC;
using Pelvedor.Services;
using Android.Content;
using Android.Widget;
using System.Drawing;

namespace Pelvedor
{
    internal class KnownApplicationListFragment : DesignerListFragment<AppViewHolder<ApplicationInfo>, ApplicationInfo>
    {
        AppSelectionType selectionType;

        /// <summary>
        /// With this constructor, GetTitle, GetSubtitle and GetImage stay null, so base DrawCell
        /// skips those parts.
        /// </summary>
        public KnownApplicationListFragment()
        {
        }

        public KnownApplicationListFragment(AppSelectionType appSelectionType)
        {
            selectionType = appSelectionType;
            GetTitle = (item) => {
                return item.Name;
            };
            GetSubtitle = (item) => {
                return item.ModifiedOn.ToString();
            };
            GetImage = (item) => {
                return item.Icon;
            };
        }

        public KnownApplicationListFragment(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner)
        {
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscribing here and unsubscribing in OnPause limits refreshes to while the fragment
            // is resumed.
            if (Session.Current.User != null)
            {
                Session.Current.User.ApplicationsChanged += KnownApplicationsDidUpdate;
            }
            // Also refreshing on resume covers changes made while the fragment was paused and not
            // listening.
            UpdateApplications();
        }

        public override void OnPause()
        {
            base.OnPause();
            if (Session.Current.User != null)
            {
                Session.Current.User.ApplicationsChanged -= KnownApplicationsDidUpdate;
            }
        }

        void KnownApplicationsDidUpdate(object sender, System.EventArgs e)
        {
            UpdateApplications();
        }

        void UpdateApplications()
        {
            if (Session.Current.User != null && Session.Current.User.Applications != null)
            {
                List<ApplicationInfo> applications = new List<ApplicationInfo>();

                switch (selectionType)
                {
                    case AppSelectionType.Own:
                        applications = Session.Current.User.GetOwnApplications();
                        break;
                    case AppSelectionType.Invited:
                        // Invited means neither demo nor owned. Example: IsDemo=false and
                        // IsOwner=false is listed, while IsDemo=true is not.
                        applications = Session.Current.User.Applications.Where(app => !app.IsDemo && !app.IsOwner).ToList();
                        break;
                    case AppSelectionType.Demo:
                        applications = Session.Current.User.Applications.Where(app => app.IsDemo).ToList();
                        break;
                    case AppSelectionType.Published:
                        // Published filters only on IsLive, so an application can also appear
                        // under Own or Demo.
                        applications = Session.Current.User.Applications.Where(app => app.IsLive).ToList();
                        break;
                    default:
                        applications = Session.Current.User.Applications.ToList();
                        break;
                }

                // Sorting after the switch gives every selection type the same name order.
                applications = applications.OrderBy(x => x.Name).ToList();

                Log.Info("{0} applications for ApplicationType {1}", applications.Count, selectionType);
                UpdateList(applications);
            }
            else
            {
                Log.Info("No applications for this user {0}", selectionType);
            }
        }

        protected override void CreateCell(AppViewHolder<ApplicationInfo> view)
        {
            base.CreateCell(view);
            // Set once per created cell, so every row's image is requested at 65 by 65 in
            // thumbnail size.
            view.Image.RequestedDimensions = new Size(65, 65);
            view.Image.RequestSize = ImageRequestSize.Thumb;
        }

        protected override void DrawCell(int position, AppViewHolder<ApplicationInfo> view, ApplicationInfo item)
        {
            base.DrawCell(position, view, item);

            view.SetDrawingNumber(item.DrawingNo.ToUpper());

            // Items with a null or empty Icon show the launcher icon instead.
            if (string.IsNullOrEmpty(item.Icon))
            {
                view.Image.SetImageResource(Resource.Mipmap.ic_launcher);
            }
        }

        protected override void ItemClick(AppViewHolder<ApplicationInfo> view)
        {
            base.ItemClick(view);

            // Further taps are ignored while IsLoadingApp is true; this method sets the flag but
            // never clears it.
            if (KnownApplicationsListActivity.IsLoadingApp)
            {
                return;
            }

            KnownApplicationsListActivity.IsLoadingApp = true;

            // The application is started before LoadAppActivity is launched with its icon and name
            // as extras.
            Runtime.StartApplication(view.DataObject.DrawingNo, this.Activity);

            Intent intent = new Intent(this.Activity, typeof(LoadAppActivity));
            intent.PutExtra("app_icon", view.DataObject.Icon);
            intent.PutExtra("app_name", view.DataObject.Name);
            StartActivity(intent);
            InstalledAppsActivity.ResumeToKnownApplications = true;
        }

        protected override void ItemLongClick(AppViewHolder<ApplicationInfo> view)
        {
            base.ItemLongClick(view);

            // The deletion runs only from the "Yes" button; "No" only closes the alert.
            DWAlertView.Show(Activity, L.S["Delete application?"], string.Format(L.S["Are you sure you want to delete {0}?"], view.DataObject.Name), L.S["Yes"], (s, e) =>
                {
                    DeleteApplication(view.DataObject);
                }, L.S["No"]);
        }

        private void DeleteApplication(ApplicationInfo app)
        {
            ServiceLocator.Default.Resolve<IApplicationService>().DeleteApplication(app.DrawingNo);
            // The list is rebuilt right after the delete call, without waiting for
            // ApplicationsChanged.
            UpdateApplications();
        }
    }
}
