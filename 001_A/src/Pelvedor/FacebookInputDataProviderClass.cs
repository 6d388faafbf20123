namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// The Facebook page data provider.
    /// </summary>
    [CmsInput("Facebook", 0, "facebook")]
    [MonoTargetWriter(AllMembers = true)]
    internal sealed class FacebookInputDataProviderClass : BaseDataProvider<BaseHttpQuery>
    {
        private readonly ApiConnector apiConnector;

        public RequestSettings<string, string> RequestSettings;

        public FacebookInputDataProviderClass()
        {
            this.apiConnector = new ApiConnector();
            // The settings are shared by the wall, events and public user queries. Cached
            // responses count as fresh for five minutes.
            this.RequestSettings = new RequestSettings<string, string>(25, StringResources.Get(493511), string.Empty,
                ReadResponse, new TimeSpan(0, 5, 0), 8, null);
        }

        /// <summary>
        /// This resolves the registered provider through the factory on every access. The result is
        /// null if the registered instance is of another type.
        /// </summary>
        public static FacebookInputDataProviderClass GetInstance
        {
            get { return DataProviderFactory.GetProvider<BaseHttpQuery>(StringResources.Get(171962), 0) as FacebookInputDataProviderClass; }
        }

        public static ApiConnector ApiConnector
        {
            get { return GetInstance.apiConnector; }
        }

        /// <summary>
        /// gets the page group id to use
        /// </summary>
        /// <param name="parameters"> The parameters.</param>
        /// <returns> the page id</returns>
        protected override string GetPageId(CmsParameters parameters)
        {
            return parameters[StringResources.Get(187231)] ?? string.Empty;
        }

        /// <summary>
        /// Creates the query for the wall messages of a page.
        /// </summary>
        /// <param name="parameters"> The parameters.</param>
        protected override BaseHttpQuery CreateCmsListOutputContent(CmsParameters parameters)
        {
            // This checks a different parameter key than the one used for pageId below, so a
            // present page id alone does not get past this guard.
            if (string.IsNullOrEmpty(parameters[StringResources.Get(187231)]))
            {
                return null;
            }

            // The count value is passed on but not used in building the URL.
            int count = 20;
            string pageId = parameters[StringResources.Get(108037)];
            string url = this.HomeTimelineUrl(pageId, count, null, false);
            string cacheKey = StringResources.Get(493095) + pageId;

            var query = new FacebookQuery<FacebookModel.RootObject<FacebookModel.WallMessage>>(
                new Request(url, cacheKey, StringResources.Get(493106), null, null), this.RequestSettings, this.apiConnector);
            query.ParseDataAsListHandler = Deserialize;
            query.HasNextPage = HasNextPage;
            query.GetNextPage = GetNextPage;

            return query;
        }

        /// <summary>
        /// The home timeline url.
        /// </summary>
        /// <param name="resource"> The resource. </param>
        /// <param name="count"> The count. </param>
        /// <param name="maxId"> The max id. </param>
        /// <param name="onlyTop"> The only top. </param>
        private string HomeTimelineUrl(string resource, int count, string maxId, bool onlyTop)
        {
            // The count, maxId and onlyTop arguments are ignored, and only the resource is
            // formatted into the path.
            return this.HomeTimelineUrl(string.Format(StringResources.Get(492755), resource), false);
        }

        /// <summary>
        /// Builds the graph url for a resource.
        /// </summary>
        /// <param name="resource"> The resource.</param>
        /// <param name="withAccessToken"> Whether the access token is inserted.</param>
        public string HomeTimelineUrl(string resource, bool withAccessToken = false)
        {
            // The third argument picks the query separator: the first string when the resource
            // does not already contain it, the second when it does. The token slot receives either
            // the real token or the placeholder that FacebookQuery replaces later.
            return string.Format(
                StringResources.Get(493135),
                FacebookHelper.GetCurrentApiVersion(),
                resource,
                !resource.Contains(StringResources.Get(231442)) ? StringResources.Get(231442) : StringResources.Get(136708),
                withAccessToken ? this.apiConnector.AccessToken : StringResources.Get(492667));
        }

        /// <summary>
        /// The home timeline url.
        /// </summary>
        /// <param name="resource"> The resource.</param>
        public string PlatformHomeTimelineUrl(string resource)
        {
            var searchTerm = UrlEncoder.Encode(resource);

            // With a token, the graph URL is built with the real token inlined. Without one, a
            // differently formatted URL is used that carries no token slot.
            if (this.apiConnector.HasAccessToken)
            {
                return this.HomeTimelineUrl(string.Format(StringResources.Get(493242), searchTerm), true) + StringResources.Get(493265);
            }

            return string.Format(
                StringResources.Get(493288),
                FacebookHelper.GetCurrentApiVersion(),
                searchTerm);
        }

        /// <summary>
        /// The public user.
        /// </summary>
        /// <param name="userNameOrId"> The user name or id.</param>
        /// <param name="userResponse"> The user response.</param>
        public BaseHttpQuery PublicUser(string userNameOrId,
            Action<FacebookModel.User, string> userResponse)
        {
            // The URL is built before the empty check; an empty name still builds a URL, but it is
            // thrown away.
            string url = this.HomeTimelineUrl(userNameOrId + StringResources.Get(493371), false);

            // On an empty name the callback fires synchronously with a localized error, and null
            // is returned instead of a query.
            if (string.IsNullOrEmpty(userNameOrId))
            {
                userResponse(null, Localization.Texts[StringResources.Get(275477)]);
                return null;
            }

            var query = new FacebookQuery<FacebookModel.User>(
                new Request(url, url.GetHashCode().ToString(), StringResources.Get(493484), null, null), this.RequestSettings, this.apiConnector);

            query.Failed += error => userResponse(null, ApiConnector.GetErrorMessage(error));
            // Exactly one of the user or the error message is non-null in each callback.
            query.Completed += () => userResponse((FacebookModel.User)query.DataObject, null);

            // The query starts immediately, so callers receive a query that is already running.
            query.Get(false);

            return query;
        }

        private static string ReadResponse(MemoryStream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The deserialize.
        /// </summary>
        /// <param name="type"> The type.</param>
        /// <param name="rootObject"> The root object.</param>
        private static object Deserialize(Type type, FacebookModel.RootObject<FacebookModel.WallMessage> rootObject)
        {
            // A response without data yields an empty list, so list consumers never receive null.
            return rootObject.data ?? new List<FacebookModel.WallMessage>();
        }

        /// <summary>
        /// The has next page.
        /// </summary>
        /// <param name="rootObject"> The root object.</param>
        /// <param name="query"> The query.</param>
        private static bool HasNextPage(FacebookModel.RootObject<FacebookModel.WallMessage> rootObject, Request query)
        {
            // Paging is available only when a non-empty next link exists.
            return rootObject != null && rootObject.paging != null && !string.IsNullOrEmpty(rootObject.paging.next);
        }

        /// <summary>
        /// The get next page.
        /// </summary>
        /// <param name="rootObject"> The root object.</param>
        /// <param name="query"> The query.</param>
        /// <returns> The Request.</returns>
        private static Request GetNextPage(FacebookModel.RootObject<FacebookModel.WallMessage> rootObject, Request query)
        {
            // A present paging object with an empty next link still produces a request, so callers
            // should check HasNextPage first.
            return rootObject != null && rootObject.paging != null ? query.CalculateNewUrl(rootObject.paging.next) : null;
        }
    }
}
