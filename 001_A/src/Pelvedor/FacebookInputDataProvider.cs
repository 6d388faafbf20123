using System;

namespace Pelvedor
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web;

    [CmsInput("Events", 4, "Facebook")]
    [MonoTargetWriter(AllMembers = true)]
    internal sealed class FacebookEventsProvider : BaseDataProvider<BaseHttpQuery>
    {
        /// <summary>
        /// gets the page group id to use
        /// </summary>
        /// <param name="parameters"> The parameters.</param>
        /// <returns> the page id</returns>
        protected override string GetPageId(CmsParameters parameters)
        {
            return parameters[StringResources.Get(187116)] ?? string.Empty;
        }

        /// <summary>
        /// The create cms list output content.
        /// </summary>
        /// <param name="parameters"> The parameters.</param>
        protected override BaseHttpQuery CreateCmsListOutputContent(CmsParameters parameters)
        {
            string pageId = parameters[StringResources.Get(187116)];

            if (string.IsNullOrEmpty(pageId))
            {
                return null;
            }

            // The two bounds are Unix seconds six months ahead and six months back, cast to int.
            // The names count and past do not match their contents: count is the upper bound.
            int count = (int)Utility.ToUnixTime(DateTime.Now.AddMonths(6));
            int past = (int)Utility.ToUnixTime(DateTime.Now.AddMonths(-6));

            string url = FacebookInputDataProviderClass.GetInstance.HomeTimelineUrl(StringResources.Get(493538) + pageId + string.Format(StringResources.Get(493549), count, past), false);
            
            return new FacebookQuery<FacebookModel.RootObject<FacebookModel.Event>>(
                new Request(url, url.GetHashCode().ToString(), StringResources.Get(493753), null, null),
                FacebookInputDataProviderClass.GetInstance.RequestSettings,
                FacebookInputDataProviderClass.ApiConnector);
        }
    }

    [CmsInput("Foto", 1, "Flickr")]
    [MonoTargetWriter(AllMembers = true)]
    internal sealed class FlickrClass : BaseDataProvider<FlickrQuery>
    {
        private FlickrSearchOption _flickrSearchOption;
        /// <summary>
        /// Flickr responses are cached for one hour, and the first settings argument here is 5
        /// rather than 25.
        /// </summary>
        internal static RequestSettings<string, string> RequestSettings = new RequestSettings<string, string>(5, StringResources.Get(494800), string.Empty,
                                                                       ReadResponse, new TimeSpan(1, 0, 0), 8, null);

        /// <summary>
        /// The flickr search option.
        /// </summary>
        private FlickrSearchOption FlickrSearchOption { get { return _flickrSearchOption; } set { _flickrSearchOption = value; } }

        /// <summary>
        /// gets the page group id to use
        /// </summary>
        /// <param name="parameters"> The parameters.</param>
        /// <returns> the page id</returns>
        protected override string GetPageId(CmsParameters parameters)
        {
            // This throws if the binding parameter is missing, because Split is called on the raw
            // value.
            string bindingValue = parameters[StringResources.Get(494630)];
            var split = parameters[StringResources.Get(494630)].Split(',');

            var match = new Regex(StringResources.Get(494643), RegexOptions.IgnoreCase | RegexOptions.Compiled).Match(bindingValue).Groups;

            // A single value that looks like a URL, or that matches the pattern's groups, is
            // treated as a URL. When groups matched, the id comes from group 2; otherwise it comes
            // from group 0.
            if (split.Count() < 2 && (IsFlickrUrl(parameters[StringResources.Get(494630)]) || match.Count > 1))
            {
                FlickrSearchOption = FlickrSearchOption.Url;
                return match.Count > 1 ? match[2].Value : match[0].Value;
            }
            // Exactly one comma-separated value selects a user search, and several select a tag
            // search, which is URL-encoded.
            FlickrSearchOption = split.Length == 1 ? FlickrSearchOption.User : FlickrSearchOption.Tags;

            return FlickrSearchOption == FlickrSearchOption.User ? parameters[StringResources.Get(494630)] : HttpUtility.UrlEncode(parameters[StringResources.Get(494630)]);
        }

        /// <summary>
        /// The is flickr url.
        /// </summary>
        /// <param name="value"> The value.</param>
        private bool IsFlickrUrl(string value)
        {
            bool hasFlickrUrl = new Regex(StringResources.Get(494696), RegexOptions.IgnoreCase | RegexOptions.Compiled).Matches(value).Count > 0;
            string[] split = value.Split('/');

            // Any slash is enough to count the value as a URL, even if the Flickr pattern does not
            // match.
            return hasFlickrUrl || split.Count() > 1;
        }

        protected override FlickrQuery CreateCmsListOutputContent(CmsParameters parameters)
        {
            // The option set here is overwritten by GetPageId, which runs next because it is
            // evaluated before the FlickrQuery constructor.
            FlickrSearchOption = FlickrSearchOption.Url;

            return new FlickrQuery(StringResources.Get(494735), GetPageId(parameters), FlickrSearchOption);
        }

        private static string ReadResponse(MemoryStream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }

    [MonoTargetWriter(AllMembers = true)]
    internal sealed class PlatFormListClass : PlatformConfigurationListBase<PlatFormItem>
    {
        private readonly List<PlatFormItem> _platFormItems;
        private object _syncRoot = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="PlatFormListClass"/> class.
        /// </summary>
        public PlatFormListClass()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlatFormListClass"/> class.
        /// </summary>
        /// <param name="overrideItems"> The override items.</param>
        public PlatFormListClass(CmsListContentCollection overrideItems)
        {
            // The parameterless constructor leaves the list null, so Items returns null for that
            // instance.
            this._platFormItems = new List<PlatFormItem>();

            if (overrideItems != null)
            {
                lock (this._syncRoot)
                {
                    // All is used only for its side effect. AddPlatFormsItem always returns true,
                    // so every item is added.
                    overrideItems.All<Pelvedor.CMSListContent>(this.AddPlatFormsItem);
                }
            }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public List<PlatFormItem> Items
        {
            get
            {
                lock (this._syncRoot)
                {
                    // The lock covers only reading the reference, and callers then use the same
                    // list without a lock.
                    return this._platFormItems;
                }
            }
        }

        /// <summary>
        /// Occurs when Platform loading is done.
        /// </summary>
        public event EmptyEventHandler RaisePlatformloaded;

        /// <summary>
        /// Raises the <see cref="RaisePlatformloaded"/> event.
        /// </summary>
        public void OnPlatformConfigurationListLoaded()
        {
            if (this.RaisePlatformloaded != null)
            {
                this.RaisePlatformloaded();
            }
        }

        /// <summary>
        /// Occurs when [platform item loaded].
        /// </summary>
        public event ObjectEventHandler PlatformItemloaded;

        /// <summary>
        /// Raises the <see cref="PlatformItemloaded"/> event.
        /// </summary>
        private void OnPlatformItemLoaded(object service)
        {
            if (this.PlatformItemloaded != null)
            {
                this.PlatformItemloaded(service);
            }
        }

        /// <summary>
        /// Adds a platform item for the given content.
        /// </summary>
        /// <param name="platFormsItem"> The content item.</param>
        private bool AddPlatFormsItem(Pelvedor.CMSListContent platFormsItem)
        {
            // The same image URL is passed twice, and the name is cleaned before it is shown.
            this._platFormItems.Add(new PlatFormImageItem(
                ImageUrlBuilder.Build(platFormsItem.ImageId, -1, null, false),
                ImageUrlBuilder.Build(platFormsItem.ImageId, -1, null, false),
                Utility.Clean(platFormsItem.Name)));
            return true;
        }
    }
}
