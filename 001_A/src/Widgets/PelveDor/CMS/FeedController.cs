/*
 * Drives the CMS feed widget registered as "Muziek". Each time controller properties are applied,
 * it swaps the shared data-source sorters for one comparer chosen by SortField. When a load has a
 * detail level of 1, it numbers the items into "orderfield" before the base class handles them.
 * Before use, PreInitializeWidget reads the item's detail level as a FeedMethod. From it, it picks
 * templates, a converter and a click script, sets up the feed webservice, or swaps in an analytics
 * controller type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.Controllers;
using Pelvedor.Resources;
using Utility;

using Runtime;
using Properties;
using Data;
using Construction;
using Integration.ApplicationDatabase;

namespace Widgets.PelveDor.CMS
{
    [Controls ( "Muziek" )]
    [GuidAttribute ( "972C102E-FBD6-E111-BE16-00155D130A1E" )]
    sealed class FeedController : DatabaseController
    {
        internal const string PROPERTY_DATASOURCE = "datasource";
        /// <summary>
        /// Read by InitializeSorting as an integer and cast to MSSortField.
        /// </summary>
        internal const string PROPERTY_SORTFIELD = "SortField";

        #region Constructors

        public FeedController ( IntPtr handle, Android.Runtime.JniHandleOwnership transfer )
            : base ( handle, transfer )
        {
        }

        public FeedController ()
        {
        }

        #endregion

        /// <summary>
        /// The sorters are rebuilt after the base class has applied the properties, each time
        /// properties are applied.
        /// </summary>
        public override void ApplyControllerProperties ()
        {
            base.ApplyControllerProperties ();

            InitializeSorting ();
        }

        /// <summary>
        /// The sorter list belongs to App.Current.ViewControllerManager and is shared, so clearing
        /// it also drops sorters other code added. A SortField other than PublicationDate or Title
        /// leaves the list empty.
        /// </summary>
        protected void InitializeSorting ()
        {
            // Clear all sorters.
            //
            App.Current.ViewControllerManager.CurrentDataSourceSorters.Clear ();

            // Add a default sorter.
            //
            MSSortField field = (MSSortField)this [PROPERTY_SORTFIELD].ToInt ();
            switch ( field ) {
                // Both cases use a DescendingComparer, differing only in the key selected: publish
                // time or name.
                case MSSortField.PublicationDate:
                    App.Current.ViewControllerManager.CurrentDataSourceSorters.Add ( new DescendingComparer<CMSListContent> ( IDataModel.SortPredicate, i => i.PublishDateTime ) );
                    break;
                case MSSortField.Title:
                    App.Current.ViewControllerManager.CurrentDataSourceSorters.Add ( new DescendingComparer<CMSListContent> ( IDataModel.SortPredicate, i => i.Name ) );
                    break;
            }
        }

        /// <summary>
        /// This runs only at detail level 1. If at most one item has Order 0, each orderfield is
        /// Order + 1, so orders 0, 1, 2 become 1, 2, 3. If two or more items have Order 0, those
        /// orders can't tell the items apart, so list position is used and three items all at 0
        /// become 1, 2, 3. The base class then receives the changed items.
        /// </summary>
        protected override void HandleLoad ( IList<CMSListContent> items )
        {
            if ( this [Constants.DETAILLEVELS].ToInt () == 1 )
            {
                if ( items.Count ( i => i.Order == 0 ) <= 1 ) {
                    foreach ( CMSListContent item in items ) {
                        item ["orderfield"] = item.Order + 1;
                    }
                }
                else {
                    for ( int i = 0; i < items.Count (); i++ ) {
                        items [i] ["orderfield"] = i + 1;
                    }
                }
            }

            base.HandleLoad ( items );
        }

        /// <summary>
        /// Builds the feed source from the item's DATASOURCE_METHOD value, using an empty name when
        /// that value is null. A name known to RodedPinnArchive keeps its returned source, with
        /// ".ashx" appended unless it ends in ".rss" or already contains ".ashx"; for example,
        /// "feeds/music" becomes "feeds/music.ashx". An unknown name becomes a fixed host URL
        /// ending in the name plus ".rss".
        /// </summary>
        private static void AddWebserviceData ( ApplicationItem applicationItem )
        {
            Diagnostics.Trace.Assert ( Diagnostics.TraceCategory.Trace6, applicationItem );

            string source = string.Empty;

            string name = applicationItem [Constants.DATASOURCE_METHOD] ?? string.Empty;
            if ( RodedPinnArchive.TryGetName ( name, out source, false, false ) ) {
                if ( !source.EndsWith ( ".rss" ) ) {
                    if ( !source.Contains ( ".ashx" ) ) {
                        source += ".ashx";
                    }
                }
            }
            else {
                source = string.Format ( "http://app.pelvedor.net/{0}.rss", name );
            }

            string url = string.Format(Constants.URL_CMSDATASOURCE, applicationItem.Id);
            Webservice ws = App.Current.Resources.Webservices.FirstOrDefault(i => i.Url.StartWithIgnoreCase(url));

            // The ".ashx" test picks the service guid. Only the other branch stores the source
            // as the URL parameter, and it does so even when the service already existed.
            if ( source.Contains ( ".ashx" ) )
            {
                if ( ws == null )
                {
                    // A new service gets the URL Id + "/cmsfeed", and its title includes the
                    // resolved source.
                    ws = Webservice.Create ( applicationItem, applicationItem.Id + "/cmsfeed", string.Format ( "CMS Feed for {0}", source ), ClientResources.PelveDorCMSFeedDescription, ClientResources.PelveDorCMSFeedRequestMessage, new Guid ( "a9e0e492-78ee-41e5-b25c-52cf17d4d1bb" ), DataProviderMethod.GET );
                }
            }
            else
            {
                if ( ws == null )
                {
                    ws = Webservice.Create ( applicationItem, applicationItem.Id + "/cmsfeed", string.Format ( "CMS Feed for {0}", source ), ClientResources.PelveDorCMSFeedDescription, ClientResources.PelveDorCMSFeedRequestMessage, new Guid ( "d2b00ca0-d430-11e0-bf90-0026183b93b8" ), DataProviderMethod.GET );
                }
                ws.SetParameterValue ( "URL", source );
            }
        }

        #region WidgetController members

        /// <summary>
        /// GetFeeds and ExtraFeeds share the converter and click script but differ in item
        /// template, and only ExtraFeeds sets up a webservice. Android only replaces the controller
        /// type, and any other value leaves the item unchanged.
        /// </summary>
        public static void PreInitializeWidget ( ApplicationItem applicationItem )
        {
            FeedMethod method = (FeedMethod)applicationItem [Constants.DETAILLEVELS].ToInt ();

            if ( method == FeedMethod.GetFeeds ) {
                applicationItem ["ItemTemplate"] = TemplateResources.PelveDorCMSMusicListItem;
                applicationItem ["DatasourceConverter"] = ObjectTypes.Instance [ObjectType.CMSFeed.ToString ()];
                applicationItem.Script = "Universal.Display.trackClick();";
            }
            else
            {
                if ( method == FeedMethod.ExtraFeeds )
                {
                    applicationItem ["ItemTemplate"] = TemplateResources.SoundCloudListItem;
                    applicationItem ["DatasourceConverter"] = ObjectTypes.Instance [ObjectType.CMSFeed.ToString ()];
                    applicationItem.Script = "Universal.Display.trackClick();";
                    AddWebserviceData ( applicationItem );
                }
                else
                {
                    if ( method == FeedMethod.Android )
                    {
                        // The method's integer value is passed along with the analytics
                        // controller's type name.
                        applicationItem.ControllerType = TypeController.Create ( "Widgets.ADC.AnalyticsController", (int)method );
                    }
                }
            }
        }

        #endregion
    }
}
