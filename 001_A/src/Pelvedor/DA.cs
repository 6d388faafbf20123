/*
 * Resolves photo items into displayable content. FotoUploadDataSource climbs past client-only
 * items to the nearest ancestor that is not client-only, then hands Gallery widgets to FotoToImage
 * and builds a CMSListContentContainer from QWL.Y for all other widgets. InstagramRequest holds
 * the Instagram token and user details, reading and writing them through MOL.ML under keys derived
 * from the app id. CommentsDataSource uses the token held by WVL.YIN to request one page of
 * comments per media id. CMSListContentContainer serves the CMS list, filtered and ordered by
 * Order, and raises its update event when QP is called.
 */
using A;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pelvedor
{
    #region Upload

    [ON("FotoUploadDataSource", 0)]
    [DK(AllMembers = true)]
    [ON("foto2")]
    [ON("FotoFacebookAlbumDataSource", 0, "Facebook")]
    [ON("FotoPicasaDataSource", 0)]
    [ON("FotoInstagramDataSource", 0)]
    [ON("FotoFlickrDataSource", 0)]
    internal sealed class FotoUploadDataSource : YPL<TCL>
    {
        public FotoUploadDataSource()
        {
        }

        /// <summary>
        /// The label uses the id of the nearest ancestor that is not client-only, so client-only
        /// children get the same label as that ancestor.
        /// </summary>
        protected override string CKN(GPL Item)
        {
            return string.Format("Forhåndsvisning ({0})", FindRootParent(Item).Id);
        }

        protected override TCL RKN(GPL Item)
        {
            // An item that is not itself a data source but owns exactly one is swapped for that
            // source, so the rest of the method works on the source; with zero or several sources
            // the item is used as it is.
            if (Item.IsDataSource == false)
            {
                if (Item.DataSources != null)
                {
                    if (Item.DataSources.Count == 1)
                    {
                        Item = Item.DataSources.First();
                    }
                }
            }

            // Either lookup returns null when the upward walk reaches an item that has no parent.
            var ActualDataSourceItem = FindRootParent(Item);
            var SubItem = FindRootParent(IU.X(Item));

            // The comparison ignores case under the current culture, so "gallery" also takes this
            // branch and is converted by FotoToImage instead of being listed.
            if (Item.Widget.Equals("Gallery", StringComparison.CurrentCultureIgnoreCase))
            {
                var converter = new FotoToImage();
                return converter.YIN(Item);
            }
            else
            {
                // The ancestor is passed as the application item only when it is a data source;
                // with null, RelevantContents returns every displayable entry instead of filtering
                // by application item.
                return new CMSListContentContainer(QWL.Y(SubItem, true, null), ActualDataSourceItem.IsDataSource ? ActualDataSourceItem : null);
            }
        }

        /// <summary>
        /// Walks up while the item is client-only and has a parent. For C (client-only) under D
        /// (not client-only) under root A, C resolves to D; if D were client-only the walk would
        /// reach A, which has no parent, and the result would be null.
        /// </summary>
        private GPL FindRootParent(GPL Item)
        {
            if (Item.IsClientOnly && Item.Parent != null)
            {
                return FindRootParent(Item.Parent);
            }
            else
            {
                if (Item.Parent == null)
                {
                    return null;
                }

                return Item;
            }
        }
    }

    #endregion

    #region Instagram

    internal sealed class InstagramRequest
    {
        private const string _ClientId = "YOUR_INSTAGRAM_CLIENT_ID";
        private const string _ClientSecret = "YOUR_INSTAGRAM_CLIENT_SECRET";
        private const string _RedirectUri = "http://localhost";

        /// <summary>
        /// Read only by IsAuthorized, where it takes precedence over the token stored through
        /// MOL.ML.
        /// </summary>
        private string _Authorization;
        private string _InstagramToken;
        private string _AppId;

        public InstagramUserSelfRootObject User;

        public InstagramRequest()
        {
            // The first visual-root child whose Widget equals ASL.J supplies both the token and
            // the app id; a non-empty "InstagramToken" value on it wins over any stored token.
            var child = UBL.MitaDex.QN.VisualRoot.Children.FirstOrDefault(a => a.Widget == ASL.J);
            if (child == null || string.IsNullOrEmpty(child["InstagramToken"]))
            {
                // AppId is assigned before AccessToken is read because ProperTokenName builds the
                // storage key from it; with no matching child AppId is null and the key becomes
                // "InstagramToken_".
                AppId = child?.Id.ToString();
                Token = AccessToken ?? string.Empty;
                return;
            }

            Token = child["InstagramToken"];
            AppId = child.Id.ToString();
        }

        public string Token
        {
            get
            {
                return _InstagramToken;
            }
            private set
            {
                _InstagramToken = value;
            }
        }

        public string AppId
        {
            get
            {
                return _AppId;
            }
            private set
            {
                _AppId = value;
            }
        }

        private string ProperTokenName
        {
            get
            {
                return "InstagramToken_" + AppId;
            }
        }

        private string FotoDataName_1
        {
            get
            {
                return "InstagramUser_FullName";
            }
        }

        private string FotoDataName_2
        {
            get
            {
                return "InstagramUser_Id";
            }
        }


        public bool IsAuthorized
        {
            get
            {
                // The ?? operator only skips null, so an empty but non-null _Authorization gives
                // false without consulting the stored token.
                var Value = _Authorization ?? AccessToken ?? string.Empty;
                return string.IsNullOrEmpty(Value) == false;
            }
        }

        private string AccessToken
        {
            get
            {
                // An empty stored value is turned into null so callers can fall through to the
                // next choice with ??.
                var Token = MOL.ML(ProperTokenName);
                if (string.IsNullOrEmpty(Token) == false)
                {
                    return Token;
                }
                else
                {
                    return null;
                }
            }
        }

        public InstagramUserSelfRootObject Data
        {
            get
            {
                // Built once from the values saved by UserData and then kept in User; later
                // UserData calls are not reflected until User is reset to null.
                if (User == null)
                {
                    User = new InstagramUserSelfRootObject();
                    User.data.full_name = MOL.ML(FotoDataName_1);
                    User.data.id = MOL.ML(FotoDataName_2);
                }

                return User;
            }
        }

        /// <summary>
        /// Any WebException thrown by the callback is caught here, and when it carries a response,
        /// its body is read and passed to YK.V.
        /// </summary>
        public void Auth(Action<bool> Callback)
        {
            try
            {
                Callback(true);
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Response != null)
                {
                    var Reader = new StreamReader(ex.Response.GetResponseStream());
                    var Exception = YK.V("InstagramRequest", new object[] { Reader.ReadToEnd() });
                }
            }
        }

        /// <summary>
        /// Only reports whether a token is currently held; no state is changed.
        /// </summary>
        public bool Logout()
        {
            return string.IsNullOrEmpty(Token) == false;
        }

        /// <summary>
        /// Clears both the in-memory token and the stored one, writing null under the app-specific
        /// key.
        /// </summary>
        public void Remove()
        {
            Token = null;
            WriteToken(Token);
        }

        public void WriteToken(string Token)
        {
            MOL.ML(ProperTokenName, Token);
        }

        /// <summary>
        /// Stores the values that Data reads when it first builds User.
        /// </summary>
        public void UserData(string FullName, string Id)
        {
            MOL.ML(FotoDataName_1, FullName);
            MOL.ML(FotoDataName_2, Id);
        }

        /// <summary>
        /// Unlike Remove, this writes an empty string to storage and leaves the in-memory Token as
        /// it was.
        /// </summary>
        public void Clear()
        {
            MOL.ML(ProperTokenName, string.Empty);
        }
    }

    [ON("InstagramComments", 0, "Instagram comments")]
    [DK(AllMembers = true)]
    internal sealed class CommentsDataSource : YPL<TCL>
    {
        public CommentsDataSource()
        {
        }

        /// <summary>
        /// Items without an "InstagramId" get an empty label instead of null.
        /// </summary>
        protected override string CKN(GPL Item)
        {
            return Item["InstagramId"] ?? string.Empty;
        }

        protected override TCL RKN(GPL Item)
        {
            if (string.IsNullOrEmpty(Item["InstagramId"]))
            {
                return null;
            }

            // The token comes from the shared WVL.YIN instance, not from the item.
            var Uri = string.Format("https://api.instagram.com/v1/media/{0}/comments?access_token={1}", Item["InstagramId"], WVL.YIN.Token);
            // The cache key is the hash code of the full URL, so a changed token yields a
            // different entry for the same media id.
            return new YVL<InstagramCommentRootObject<Caption>>(new NetworkRequest(Uri, Uri.GetHashCode().ToString(), "InstagramComments", null, null),
                WVL.YIN.IC, WVL.YIN)
            {
                // Comments are requested as a single page; a reply without data becomes an empty
                // list.
                HasNextPage = (o, e) => false,
                ParseDataAsListHandler = (type, result) =>
                {
                    return result.data ?? new List<Caption>();
                }
            };
        }
    }

    #endregion

    internal sealed class CMSListContentContainer : TCL
    {
        private LJL _Items;
        private GPL _ApplicationItem;
        private object _DataObject;

        public CMSListContentContainer(LJL Items, GPL ApplicationItem)
        {
            this._ApplicationItem = ApplicationItem;
            if (Items == null)
            {
                // Null is rejected at construction so the lock and queries on _Items elsewhere can
                // rely on it being set.
                throw new ArgumentNullException(nameof(Items));
            }

            lock (this)
            {
                this._Items = Items;
            }
        }

        public List<CMSListContent> Contents
        {
            get
            {
                lock (_Items)
                {
                    // Entries with neither an image id nor a URL are dropped, the rest sorted by
                    // Order and each wrapped in a new CMSListContent.
                    return _Items.Where(a => !string.IsNullOrEmpty(a.ImageId) || !string.IsNullOrEmpty(a.Url)).OrderBy(a => a.Order).Select(Item => new CMSListContent(Item)).ToList();
                }
            }
        }

        public CMSListContent ActivePhoto { get; set; }

        /// <summary>
        /// With an application item, the stored entries whose ApplicationItemId equals its Id are
        /// returned as they are, sorted by Order, without the image or URL filter that Contents
        /// applies.
        /// </summary>
        public List<CMSListContent> RelevantContents()
        {
            if (_ApplicationItem == null)
            {
                return Contents;
            }

            lock (_Items)
            {
                return _Items.Where(a => a.ApplicationItemId.Equals(_ApplicationItem.Id)).OrderBy(a => a.Order).ToList();
            }
        }

        /// <summary>
        /// Gets or Sets the Request related to this CollectionContainer.
        /// </summary>
        public NetworkRequest Request
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// Get or Sets the DataObject to be saved in this CollectionContainer.
        /// </summary>
        public object DataObject
        {
            get
            {
                return _DataObject;
            }
            set
            {
                _DataObject = value;
            }
        }

        /// <summary>
        /// Occurs when this CollectionContainer is updated.
        /// </summary>
        public event LCL VNL;

        /// <summary>
        /// Occurs when an item progresses in this CollectionContainer.
        /// </summary>
        public event NWL QKL;

        /// <summary>
        /// Occurs when an item starts in this CollectionContainer.
        /// </summary>
        public event Action LKL;

        /// <summary>
        /// Occurs when an item ends in this CollectionContainer.
        /// </summary>
        public event Action NKL;

        /// <summary>
        /// Force has no effect; every call raises VNL.
        /// </summary>
        public void QP(bool Force = false)
        {
            VNL?.Invoke();
        }

        public bool CanRefresh
        {
            get
            {
                return false;
            }
        }

        public DateTime GFN
        {
            get
            {
                // Reports the current time on each read.
                return DateTime.Now;
            }
        }

        /// <summary>
        /// The cast only succeeds when T is CMSListContent; for example ZFN&lt;object&gt; yields
        /// null and returns false.
        /// </summary>
        public bool ZFN<T>(out IList<T> Items)
        {
            Items = RelevantContents() as IList<T>;
            return Items != null;
        }

        /// <summary>
        /// Requires _ApplicationItem to be set, since its Id is read without a null check.
        /// </summary>
        private bool CanParse(CMSListContent Item)
        {
            var ParentId = Item.ApplicationItemId;
            return ParentId.Equals(_ApplicationItem.Id);
        }
    }
}
