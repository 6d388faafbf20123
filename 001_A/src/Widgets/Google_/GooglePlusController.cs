/*
 * Prepares a Google+ widget item before use. PreInitializeWidget sets its list and header
 * templates and finds or creates a feed webservice and a comments webservice, each looked up by a
 * URL built from the item id. It passes both services an ApplicationID decoded from the item's
 * "account" and "username" values. It then makes sure the item has exactly one comments list child
 * and that a comments-list service exists. Each lookup runs before any creation, so a repeated
 * call reuses what exists, while templates and parameters are rewritten every time.
 */
using System;
using System.Linq;

using Android.Graphics;

using Pelvedor;
using Pelvedor.Controllers;
using Pelvedor.Resources;

using Integration.ApplicationDatabase;

using Construction;
using Data;
using Properties;
using Runtime;
using Utility;
using Widgets.DataModel;

namespace Widgets.Google_
{
    [Controls ( "GooglePlus" )]
    internal sealed class GooglePlusController : DatabaseController
    {
        #region Fields

        /// <summary>
        /// These keys name the same values that PreInitializeWidget reads, though it reads them as
        /// the literal strings "account" and "username".
        /// </summary>
        internal const string PROPERTY_ACCOUNT = "account";
        internal const string PROPERTY_USERNAME = "username";

        #endregion

        #region Constructors

        public GooglePlusController ()
        {
        }

        /// <summary>
        /// This is the Xamarin.Android constructor the runtime uses to wrap an existing Java
        /// object; it passes the handle and its ownership to the base class.
        /// </summary>
        public GooglePlusController ( IntPtr handle, Android.Runtime.JniHandleOwnership transfer )
            : base ( handle, transfer )
        {
        }

        #endregion

        #region WidgetController members

        public static void PreInitializeWidget ( ApplicationItem applicationItem )
        {
            applicationItem.SetPropertyValue ( "ItemTemplate", Pelvedor.Resources.TemplateResources.GooglePlusListItem );
            applicationItem.SetPropertyValue ( "DatasourceHeaderTemplate", Pelvedor.Resources.TemplateResources.GooglePlusHeaderTemplate );

            string url = string.Format(Constants.URL_CMSDATASOURCE, applicationItem.Id);
            // The match is a prefix test on the service URL, so any service whose URL starts with
            // this string counts as the existing one.
            Webservice ws = App.Current.Resources.Webservices.FirstOrDefault(i => i.Url.StartWithIgnoreCase(url));
            if (ws == null)
            {
                ws = Pelvedor.Webservice.Create ( applicationItem, url, "Google+", ClientResources.GooglePlusDescription, ClientResources.GooglePlusRequestMessage, new Guid ( "3a9f95f3-4fbb-e111-be16-00155d130a1e" ), DataProviderMethod.GET );
            }
            // This runs whether the service was found or just created, so the parameter always
            // holds the currently decoded account and username.
            ws.SetParameterValue("ApplicationID", CryptoHelp.DecodeValue(applicationItem["account"], applicationItem["username"]));

            string urlComments = string.Format(Constants.URL_CMS + Constants.REQUEST_GOOGLE_PLUS_COMMENTS, applicationItem.Id);

            Webservice wsComments = App.Current.Resources.Webservices.FirstOrDefault(i => i.Url.StartWithIgnoreCase(urlComments));
            if (wsComments == null)
            {
                wsComments = Pelvedor.Webservice.Create ( urlComments, Constants.REQUEST_GOOGLE_PLUS_COMMENTS, Constants.FILE_GOOGLE_PLUS_COMMENTS, ClientResources.GooglePlusCommentsListItem, DataProviderMethod.GET );
                // The null-conditional skips the Add when Resources is null.
                App.Current.Resources?.Webservices.Add(wsComments);

                // These two properties are set only when the comments service is new, so an item
                // whose service already existed keeps its earlier values.
                applicationItem.SetPropertyValue ( "DatasourceWebservice", wsComments.Id );
                applicationItem.SetPropertyValue ( "CommentsTemplate", "GooglePlusComments" );
            }
            wsComments.SetParameterValue("ApplicationID", CryptoHelp.DecodeValue(applicationItem["account"], applicationItem["username"]));

            // The comments child is found by the comments widget id, compared case-insensitively.
            ApplicationItem childListContent = applicationItem.Children.FirstOrDefault(i => string.Equals(i.WidgetId, WidgetTypes.GOOGLE_PLUS_COMMENTS.ToString(), StringComparison.OrdinalIgnoreCase));
            if (childListContent == null)
            {
                // The WidgetId set below is what the lookup above matches, so a later call finds
                // this child instead of adding a second one.
                childListContent = applicationItem.CreateChild ( ObjectTypes.Instance [Constants.DATASOURCE_METHOD], TypeController.Create ( "List" ) );
                childListContent.SetPropertyValue ( "ItemTemplate", Pelvedor.Resources.TemplateResources.GooglePlusCommentsListItem );
                childListContent.SetPropertyValue ( "DatasourceConverter", ObjectTypes.Instance [ObjectType.GooglePlusComments.ToString ()] );
                childListContent.SetPropertyValue ( "DatasourceHeaderTemplate", Pelvedor.Resources.TemplateResources.GooglePlusCommentsHeaderTemplate );
                // The child takes the parent's widget, but it gets its own comments templates and
                // converter.
                childListContent.Widget = applicationItem.Widget;
                childListContent.WidgetId = WidgetTypes.GOOGLE_PLUS_COMMENTS.ToString();
                childListContent.IsClientOnly = false;
                childListContent.IsDataSource = true;
            }

            string urlCommentsList = string.Format(Constants.URL_CMSDATASOURCE, applicationItem.Id);
            // The URL has the same format and id as the feed lookup at the top; a service bound to
            // the comments child is created only when no URL starts with it.
            if (App.Current.Resources.Webservices.FirstOrDefault(i => i.Url.StartWithIgnoreCase(urlCommentsList)) == null)
            {
                Webservice wsCommentsList = Pelvedor.Webservice.Create ( childListContent, urlCommentsList, "Google+ comments", ClientResources.GooglePlusCommentsListItem, ClientResources.GooglePlusRequestMessage, new Guid ( "446cd728-e97b-49ef-ae0c-497196decd32" ), DataProviderMethod.GET );
            }
        }

        #endregion
    }
}
