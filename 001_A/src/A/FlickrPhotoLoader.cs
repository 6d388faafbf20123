/*
 * Fetches a list of photo items by one of three routes and raises Loaded or LoadFailed. Load picks
 * the route from SearchOption: a user lookup whose answer, through ParseUser, sets UserID and then
 * requests photos; a phrase search; or the prepared Request for a plain URL. Each route passes the
 * string that GST.JS.Q returns straight to a parser, and also wraps a matching receive method in a
 * CallbackHandler, whose GKT later feeds another response to the same parser. ParsePhotos swaps in
 * the new list under syncRoot, and the Photos getter calls Load under that lock while no list
 * exists yet.
 */
namespace A
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Xml.Linq;

    #endregion

    [YGJ(
        AllMembers = true
    )]
    internal sealed class FlickrPhotoLoader :
        CST<HST>,
        GBT
    {
        #region Fields (13)

        /// <summary>
        /// Stays null until ParsePhotos stores a parsed list, and Photos treats null as not yet
        /// loaded. ParsePhotos replaces the list whole; this class never adds to it in place.
        /// </summary>
        private
            List<
                HST
            >
                photos;

        /// <summary>
        /// Guards photos in both Photos and ParsePhotos. Monitor locks are re-entrant for one
        /// thread, so a Load started inside Photos whose parser runs at once can take this lock
        /// again in ParsePhotos without blocking.
        /// </summary>
        private
            object
                syncRoot =
                    new
                        object();

        /// <summary>
        /// Defaults to true. ParseUser passes it to RequestPhotos, where true builds the
        /// user-photos URL and false builds the general photos URL.
        /// </summary>
        private
            bool
                loadUserPhotos =
                    true;

        /// <summary>
        /// Has no arguments and is raised only after a non-empty response has been parsed.
        /// </summary>
        public
            event
                YIT
                    Loaded;

        /// <summary>
        /// Receives null as sender when Folder is empty, and the failing request's sender when
        /// OnRequestFailed raises it.
        /// </summary>
        public
            event
                VIT
                    LoadFailed;

        private
            string
                apiKey;

        private
            string
                folder;

        private
            int
                perPage;

        private
            int
                page;

        private
            Pelvedor.FlickrSearchOption
                searchOption;

        private
            string
                userId;

        private
            Pelvedor.NetworkRequest
                request;

        /// <summary>
        /// Shared by every format property below, each of which appends its own fixed part to it.
        /// </summary>
        private
            static
                readonly
                string
                    BaseUrl =
                        BWU.J(
                            501187
                        );

        #endregion Fields

        #region Constructors (2)

        public FlickrPhotoLoader()
        {
        }

        /// <summary>
        /// The request for the Url route is built only here, from UrlLookupFormat with key and
        /// path, and is stored in Request; the other routes build theirs inside Load. PerPage
        /// starts at 100 and Page at 1, and neither has a public setter, so every photo request
        /// asks for page 1.
        /// </summary>
        public FlickrPhotoLoader(
            string
                key,
            string
                path,
            Pelvedor.FlickrSearchOption
                option =
                    Pelvedor.FlickrSearchOption.Url
        )
            : this()
        {
            Folder = path;
            APIKey = key;
            PerPage = 100;
            Page = 1;
            SearchOption = option;

            Request =
                new Pelvedor.NetworkRequest(
                    String
                        .Format(
                            UrlLookupFormat,
                            key,
                            path
                        ),
                    path +
                        BWU.J(
                            102289
                        ),
                    "",
                    null,
                    null
                );
        }

        #endregion Constructors

        #region Properties (14)

        public string APIKey
        {
            get
            {
                return apiKey;
            }
            private set
            {
                apiKey = value;
            }
        } //

        public string Folder
        {
            get
            {
                return folder;
            }
            private set
            {
                folder = value;
            }
        } //

        public int PerPage
        {
            get
            {
                return perPage;
            }
            private set
            {
                perPage = value;
            }
        } //

        public int Page
        {
            get
            {
                return page;
            }
            private set
            {
                page = value;
            }
        } //

        public Pelvedor
            .FlickrSearchOption
                SearchOption
        {
            get
            {
                return searchOption;
            }
            private set
            {
                searchOption = value;
            }
        } //

        public string UserID
        {
            get
            {
                return userId;
            }
            private set
            {
                userId = value;
            }
        } //

        public Pelvedor.NetworkRequest Request
        {
            get
            {
                return request;
            }
            set
            {
                request = value;
            }
        } //

        /// <summary>
        /// It is read when ParseUser runs, not when Load starts, so a change made before the user
        /// response arrives still takes effect.
        /// </summary>
        public bool LoadUserPhotos
        {
            get
            {
                return loadUserPhotos;
            }
            set
            {
                loadUserPhotos = value;
            }
        } //

        /// <summary>
        /// Each format property is rebuilt on every read. UrlLookupFormat and UserLookupFormat are
        /// filled with APIKey and Folder, SearchFormat with APIKey and the escaped phrase,
        /// PhotosFormat with APIKey, Page and PerPage, and UserPhotosFormat with APIKey, Page,
        /// PerPage and UserID, in those argument orders.
        /// </summary>
        public
            string
                UrlLookupFormat
        {
            get
            {
                return BaseUrl +
                    BWU.J(
                        500092
                    );
            }
        } //

        public
            string
                UserPhotosFormat
        {
            get
            {
                return BaseUrl +
                    BWU.J(
                        500478
                    );
            }
        } //

        public
            string
                UserLookupFormat
        {
            get
            {
                return BaseUrl +
                    BWU.J(
                        500652
                    );
            }
        } //

        public
            string
                PhotosFormat
        {
            get
            {
                return BaseUrl +
                    BWU.J(
                        500775
                    );
            }
        } //

        public
            string
                SearchFormat
        {
            get
            {
                return BaseUrl +
                    BWU.J(
                        500933
                    );
            }
        } //

        /// <summary>
        /// Loads lazily. On a read with no list it calls Load inside the lock, then takes the lock
        /// again to return the field. If Folder is empty, or the parsers get an empty string,
        /// photos stays null: this read returns null, and the next read calls Load again.
        /// </summary>
        public
            List<
                HST
            >
                Photos
        {
            get
            {
                /* lock */
                bool
                    entered =
                        false;

                /* try */
                try
                {
                    // Enter with a ref flag and Exit only when the flag is set is the pattern a
                    // lock statement uses, so the lock is released even if Load throws.
                    Monitor
                        .Enter(
                            syncRoot,
                            ref
                                entered
                        );
                    if (photos ==
                        null)
                    {
                        Load();
                    }
                } /* try */
                finally
                {
                    if (entered)
                    {
                        Monitor
                            .Exit(
                                syncRoot
                            );
                    } /* if */
                } /* finally */

                /* lock */
                bool
                    reentered =
                        false;

                /* try */
                try
                {
                    Monitor
                        .Enter(
                            syncRoot,
                            ref
                                reentered
                        );
                    return photos;
                } /* try */
                finally
                {
                    if (reentered)
                    {
                        Monitor
                            .Exit(
                                syncRoot
                            );
                    } /* if */
                } /* finally */
            }
        }

        #endregion Properties

        #region Methods (9)

        // Public Methods (1) 

        public void Load()
        {
            Pelvedor.NetworkRequest
                userRequest,
                searchRequest;

            // An empty Folder stops the load at once: LoadFailed gets null as sender and no
            // request is made.
            if (String
                .IsNullOrEmpty(
                    Folder
                ) ==
                    true)
            {
                if (LoadFailed !=
                    null)
                {
                    LoadFailed(
                        null
                    );
                } /* if */
                return;
            } /* if */

            // Any SearchOption value other than User or SearchPhrase falls to the Url branch and
            // is handled exactly like Url.
            switch (SearchOption)
            {
                // The user route builds a lookup request. The string GST.JS.Q returns for it goes
                // to ParseUser now, and the handler sends a later response through OnUserReceived
                // to ParseUser too, so both paths lead on to RequestPhotos.
                case Pelvedor
                    .FlickrSearchOption
                        .User:
                    userRequest =
                        new Pelvedor.NetworkRequest(
                            String
                                .Format(
                                    UserLookupFormat,
                                    APIKey,
                                    Folder
                                ),
                            Folder +
                                BWU.J(
                                    501032
                                ),
                            "",
                            null,
                            null
                        );
                    ParseUser(
                        GST
                            .JS
                            .Q(
                                BWU.J(
                                    501045
                                ),
                                userRequest,
                                new CallbackHandler(
                                    new CallbackHandler.ResultCallback(
                                        OnUserReceived
                                    )
                                ),
                                false,
                                OnRequestFailed
                            )
                    );
                    break;
                // Here Folder is the search phrase. It is percent-escaped and each %20 is turned
                // into +, so "red car" becomes "red+car" before it goes into SearchFormat.
                case Pelvedor
                    .FlickrSearchOption
                        .SearchPhrase:
                    searchRequest =
                        new Pelvedor.NetworkRequest(
                            String
                                .Format(
                                    SearchFormat,
                                    APIKey,
                                    Uri
                                        .EscapeDataString(
                                            Folder
                                        )
                                        .Replace(
                                            "%20",
                                            "+"
                                        )
                                ),
                            Folder +
                                BWU.J(
                                    501060
                                ),
                            "",
                            null,
                            null
                        );
                    // The first argument to Q is formatted from one fixed value with APIKey and
                    // Folder. The same expression appears in the Url branch and in RequestPhotos.
                    ParsePhotos(
                        GST
                            .JS
                            .Q(
                                String
                                    .Format(
                                        BWU.J(
                                            138265
                                        ),
                                        APIKey,
                                        Folder
                                    ),
                                searchRequest,
                                new CallbackHandler(
                                    new CallbackHandler.ResultCallback(
                                        OnSearchReceived
                                    )
                                ),
                                false,
                                OnRequestFailed
                            )
                    );

                    break;
                case Pelvedor
                    .FlickrSearchOption
                        .Url:
                default:
                    // Reuses the Request built by the constructor. After the parameterless
                    // constructor, Request holds only what was assigned through its public setter.
                    ParsePhotos(
                        GST
                            .JS
                            .Q(
                                String
                                    .Format(
                                        BWU.J(
                                            138265
                                        ),
                                        APIKey,
                                        Folder
                                    ),
                                Request,
                                new CallbackHandler(
                                    new CallbackHandler.ResultCallback(
                                        OnUrlReceived
                                    )
                                ),
                                false,
                                OnRequestFailed
                            )
                    );
                    break;
            } /* switch */
        }

        // Private Methods (8) 

        private void RequestPhotos(
            bool
                userPhotos
        )
        {
            Pelvedor.NetworkRequest
                photoRequest;

            // Nothing happens when UserID is null or empty. A user lookup that found no user
            // therefore ends here, raising neither Loaded nor LoadFailed.
            if (String
                .IsNullOrEmpty(
                    UserID
                ) ==
                    false)
            {
                PET
                    log =
                        PET.GJ(
                            BWU.J(
                                501079
                            ),
                            new object[]{
                                UserID}
                        );

                photoRequest = null;
                if (userPhotos)
                {
                    string url =
                        String
                            .Format(
                                UserPhotosFormat,
                                new object[]{
                                    APIKey,
                                    Page,
                                    PerPage,
                                    UserID}
                            );
                    photoRequest =
                        new Pelvedor.NetworkRequest(
                            url,
                            Folder
                                +
                                BWU.J(
                                    501144
                                ),
                            "",
                            null,
                            null
                        );
                } /* if */
                else
                {
                    photoRequest =
                        new Pelvedor.NetworkRequest(
                            String
                                .Format(
                                    PhotosFormat,
                                    APIKey,
                                    Page,
                                    PerPage
                                ),
                            Folder +
                                BWU.J(
                                    501161
                                ),
                            "",
                            null,
                            null
                        );
                } /* else */
                // Photo responses, whether returned at once or delivered through OnPhotosReceived,
                // both end in ParsePhotos.
                ParsePhotos(
                    GST
                        .JS
                        .Q(
                            String
                                .Format(
                                    BWU.J(
                                        138265
                                    ),
                                    APIKey,
                                    Folder
                                ),
                            photoRequest,
                            new CallbackHandler(
                                new CallbackHandler.ResultCallback(
                                    OnPhotosReceived
                                )
                            ),
                            false,
                            OnRequestFailed
                        )
                );
            } /* if */
        } //

        private void ParseUser(
            string
                response
        )
        {
            // A null or empty response returns before RequestPhotos, so no photo request follows
            // it.
            if (String
                    .IsNullOrEmpty(
                        response
                    ) ==
                true)
            {
                return;
            } /* if */
            XElement
                root =
                    HVT.G(
                        response
                    );

            // Only direct children of the root with the given name are read, and UserID is taken
            // from an attribute of the first one through Pelvedor.XmlHelper.GetAttributeValue.
            IEnumerable<
                XElement
            >
                users =
                    root.Elements(
                        BWU.J(
                            135929
                        )
                    );

            if (users !=
                null)
            {
                // Elements returns an empty sequence rather than null when nothing matches, so
                // this count decides. With no match, UserID keeps whatever value it held before.
                if (users.Count() >
                    0)
                {
                    UserID = Pelvedor.XmlHelper.GetAttributeValue(
                        users
                            .FirstOrDefault(),
                        BWU.J(
                            501178
                        ),
                        "",
                        true
                    );
                } /* if */
            } /* if */

            // Runs even when no user matched, using whatever UserID currently holds.
            RequestPhotos(
                LoadUserPhotos
            );
        } //

        private void ParsePhotos(
            string
                response
        )
        {
            // Descendants matches elements at any depth, and each becomes an NST through
            // CreatePhoto. The list is built in full before the lock is taken, so the lock is held
            // only for the swap.
            if (!String
                .IsNullOrEmpty(
                    response
                ))
            {
                XElement
                    root =
                        HVT.G(
                            response
                        );
                IEnumerable<
                    XElement
                >
                    items =
                        root.Descendants(
                            BWU.J(
                                152258
                            )
                        );

                List<
                    HST
                >
                    loaded =
                        new List<
                            HST>(
                            items
                                .Select(
                                    CreatePhoto
                                )
                        );

                lock (
                    syncRoot
                )
                {
                    photos = loaded;
                }
                // Raised outside the lock and after the swap, so handlers that read Photos see the
                // new list. A response with no matching elements stores an empty list, not null,
                // and still raises Loaded.
                if (Loaded !=
                    null)
                {
                    Loaded();
                } /* if */
            } /* if */
        } //

        /// <summary>
        /// The error argument is dropped; LoadFailed gets only the sender.
        /// </summary>
        private void OnRequestFailed(
            object
                sender,
            SSJ
                error
        )
        {
            if (LoadFailed !=
                null)
            {
                LoadFailed(
                    sender
                );
            } /* if */
        } //

        /* Callback-Member */
        private void OnUserReceived(
            string
                response
        )
        {
            // ParseUser also requests the photos.
            ParseUser(
                response
            );
        } //

        /// <summary>
        /// OnSearchReceived, OnUrlReceived and OnPhotosReceived differ only in name. Each passes a
        /// photo response to ParsePhotos.
        /// </summary>
        private void OnSearchReceived(
            string
                response
        )
        {
            ParsePhotos(
                response
            );
        } //

        private void OnUrlReceived(
            string
                response
        )
        {
            ParsePhotos(
                response
            );
        } //

        private void OnPhotosReceived(
            string
                response
        )
        {
            ParsePhotos(
                response
            );
        } //
        #endregion Methods

        /// <summary>
        /// Serves as the Select selector in ParsePhotos. Each element yields a new NST, typed as
        /// HST.
        /// </summary>
        private static
            HST
                CreatePhoto(
            XElement
                element
        )
        {
            return new
                NST(
                    element
                );
        } //

        /// <summary>
        /// Adapts a ResultCallback to QYJ&lt;string&gt;. GKT passes its key with a null CLJ to
        /// GST.JS.Q and hands the returned string to the stored callback.
        /// </summary>
        internal sealed class CallbackHandler :
            QYJ<
                string
            >
        {
            private CallbackHandler.ResultCallback callback;

            public CallbackHandler(
                CallbackHandler.ResultCallback handler
            )
            {
                // A null handler throws at construction, so callback is never null when GKT runs.
                if (handler ==
                    null)
                {
                    throw new ArgumentNullException();
                }
                /* if */
                callback = handler;
            }

            public void GKT(
                string key
            )
            {
                PET
                    log =
                        PET.GJ(
                            key
                        );

                /* Call */
                callback.Invoke(
                    GST
                        .JS
                        .Q(
                            key,
                            (CLJ)null
                        )
                );
            }

            internal delegate void ResultCallback(
                string input
            );
        } /* class */

        internal delegate void NotifyHandler();
    } /* class */
} /* namespace */
