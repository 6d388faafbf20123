/*
 * Loads event results for one artist through a shared static cache and merges the pages into one
 * result. The static constructor builds the cache from a folder path, a byte parser and a file
 * loader. Each instance builds two chained requests in InitializeRequests, a data request that
 * continues with a second one, and attaches the same completion and failure handlers to both. Load
 * hands the data request to the cache unless an update is running, and OnDataReceived keeps the
 * first result whole and appends only new events from later ones. IsUpdating gates Load and is
 * cleared on every completion or failure.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using ICSharpCode.SharpZipLib.Zip;
    using Pelvedor.DataModels;

    internal sealed class LastFmEventLoader :
        EFT<
            LastFMResult,
            string,
            LastFMResult>
    {
        #region Fields (11)

        private const
            string
                ApiKey =
                    "YOUR_LASTFM_API_KEY",
                ApiSecret =
                    "YOUR_LASTFM_API_SECRET";

        private static
            string
                cachePath;

        private static
            HSJ<
                string,
                LastFMResult>
                cache;

        private LastFMResult
            result;

        internal

            event
                EventHandler
                    DataReceived;

        public

            event
                EventHandler
                    Updated;

        private
            BSJ
                dataRequest;

        private
            BSJ
                continueWithRequest;

        private
            bool
                isUpdating;

        private
            string
                artistToSearch;

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// The base constructor receives the static cache, which is already built because a static
        /// constructor runs before the first instance is created. InitializeRequests must run
        /// before QKT is assigned, because it is what creates DataRequest.
        /// </summary>
        public LastFmEventLoader(
            string
                artist
        ) :
            base(
                cache
            )
        {
            /* Call */
            InitializeRequests(
                artist
            );
            QKT = DataRequest;
            ParseHandler =
                PassThrough;
        }

        static LastFmEventLoader()
        {
            // Joins VET.CacheFolder, the lower-cased DrawingNo value and a fixed sub-folder, so
            // every loader in the process shares one cache folder.
            cachePath = Path
                .Combine(
                    VET.CacheFolder,
                    MRT
                        .MitaDex
                        .UT
                        .DrawingNo
                        .ToLowerInvariant(),
                    BWU.J(
                        499789
                    )
                );

            // ParseBytes and LoadFromFile are both handed to the cache. Both end in UTF-8 decoding
            // of the bytes followed by PVT.G.
            cache = new HSJ<
                string,
                LastFMResult>(
                (LastFMResult
                )
                null,
                ParseBytes<LastFMResult
                >,
                LoadFromFile,
                cachePath
            );
        }

        #endregion Constructors

        #region Properties (8)

        private
            BSJ
                DataRequest
        {
            get
            {
                return dataRequest;
            }
            set
            {
                dataRequest = value;
            }
        } //

        private
            BSJ
                ContinueWithRequest
        {
            get
            {
                return continueWithRequest;
            }
            set
            {
                continueWithRequest = value;
            }
        } //

        private
            bool
                IsUpdating
        {
            get
            {
                return isUpdating;
            }
            set
            {
                isUpdating = value;
            }
        } //

        public
            string
                ArtistToSearch
        {
            get
            {
                return artistToSearch;
            }
            set
            {
                artistToSearch = value;
            }
        } //

        public
            LastFMResult
                Result
        {
            get
            {
                return result;
            }
            private set
            {
                // Assigning the reference it already holds changes nothing. OnDataReceived writes
                // the field directly, so this setter is not on that path.
                if (result != value)
                {
                    result = value;
                }
            }
        } //

        private
            string
                EventsUrlFormat
        {
            get
            {
                return
                    BWU.J(
                        499238
                    );
            }
        } //

        private
            string
                ContinueWithUrlFormat
        {
            get
            {
                return
                    BWU.J(
                        499428
                    );
            }
        } //

        internal static
            HSJ<
                string,
                LastFMResult>
                Cache
        {
            get
            {
                return cache;
            }
        }

        #endregion Properties

        #region Methods (10)

        // Public Methods (2)

        public void Load()
        {
            /* Call */
            Load(
                false
            );
        }

        public void Load(
            bool force
        )
        {
            if (cache !=
                null)
            {
                if (DataRequest !=
                    null)
                {
                    // Load does nothing until both the cache and DataRequest exist. While an
                    // update runs, a further call is ignored unless force is true. Example: the
                    // constructor leaves IsUpdating true, so a plain Load() right after
                    // construction does nothing until a completion or failure clears the flag,
                    // while Load(true) requests at once.
                    if (IsUpdating ==
                        false ||
                        force ==
                            true)
                    {
                        IsUpdating = true;
                        /* unused */
                        LastFMResult
                            loaded =
                                cache.RequestData(
                                    DataRequest
                                );
                    } /* if */
                } /* if */
            } /* if */
        }

        // Private Methods (8)

        private void InitializeRequests(
            string
                artist
        )
        {
            ArtistToSearch = artist;
            // Timeout belongs to the shared static cache, so each new loader sets it to one second
            // again for all loaders.
            cache.Timeout = new TimeSpan(
                0,
                0,
                1
            );

            IsUpdating = true;
            // Both requests format their URL with the HTML-decoded artist and the same second
            // value, and build their next argument from the decoded artist plus a fixed suffix.
            // Two loaders for one artist therefore produce equal request strings.
            DataRequest =
                new BSJ(
                    BWU.J(
                        499628
                    ),
                    String
                        .Format(
                            EventsUrlFormat,
                            Pelvedor.DataExtensions.HtmlDecode(
                                ArtistToSearch
                            ),
                            BWU.J(
                                499657
                            )
                        ),
                    Pelvedor.DataExtensions.HtmlDecode(
                        ArtistToSearch
                    ) +
                        BWU.J(
                            499722
                        ),
                    ""
                );
            ContinueWithRequest =
                new BSJ(
                    BWU.J(
                        499749
                    ),
                    String
                        .Format(
                            ContinueWithUrlFormat,
                            Pelvedor.DataExtensions.HtmlDecode(
                                ArtistToSearch
                            ),
                            BWU.J(
                                499657
                            )
                        ),
                    Pelvedor.DataExtensions.HtmlDecode(
                        ArtistToSearch
                    ) +
                        BWU.J(
                            499770
                        ),
                    ""
                );
            // Both the continued request and DataRequest report to OnDataReceived and
            // OnDataFailed, so each page of results goes through the same merge.
            ContinueWithRequest.RequestCompleted +=
                OnDataReceived;
            ContinueWithRequest.RequestFailed +=
                OnDataFailed;

            DataRequest.ContinueWith =
                ContinueWithRequest;
            DataRequest.RequestCompleted += OnDataReceived;
            DataRequest.RequestFailed += OnDataFailed;
        } //

        /// <summary>
        /// übergibt das Ergebnis an Result
        /// </summary>
        private void OnDataReceived(
            object
                sender,
            Pelvedor.CacheRequestCompletedEventArgs<
                string
            >
                args
        )
        {
            // The result is looked up in the cache with args.Request as the index rather than read
            // from the event args.
            LastFMResult
                received =
                    cache[
                        args
                            .Request
                    ];

            // The first completion stores its result whole; later ones, such as the continued
            // request, append only events that IsNewEvent finds absent, as decided by Contains and
            // thus by the events' equality. Example: result holds events A and B and a later page
            // brings B and C; only C is appended.
            if (result ==
                null)
            {
                result = received;
                IsUpdating = false;
            } /* if */
            else
            {
                result
                    .ResultWrapper
                    .Events
                    .AddRange(
                        received
                            .ResultWrapper
                            .Events
                            .Where(
                                IsNewEvent
                            )
                    );
                IsUpdating = false;
            } /* else */

            // Fires after every completion, first or merged, and passes on the request's args.
            if (DataReceived !=
                null)
            {
                DataReceived(
                    this,
                    args
                );
            } /* if */
        } //

        private void OnDataFailed(
            object
                sender,
            Pelvedor.CacheRequestCompletedEventArgs<
                string
            >
                args
        )
        {
            /* unused */
            PET
                log =
                    PET.V(
                        args
                            .Exception
                    );

            IsUpdating = false;
        } //

        private static
            T ParseBytes<T>(
                byte[]
                    data,
                global::Pelvedor.ICacheRequest<
                    string
                >
                    request,
                out byte[] raw
            )
        {
            // raw hands the input array back unchanged, and request is never read, which lets
            // ParseFile pass null for it.
            raw = data;
            return PVT.G<T>(
                Encoding
                    .UTF8
                    .GetString(
                        data
                    )
            );
        } //

        private static
            T ParseFile<T>(
                string
                    path
            )
        {
            byte[]
                raw;

            return ParseBytes<T>(
                File.ReadAllBytes(
                    path
                ),
                (
                global::Pelvedor.ICacheRequest<string>
                )
                null,
                out
                    raw
            );
        } //

        /// <summary>
        /// Returns its argument unchanged, so ParseHandler leaves each value as it comes.
        /// </summary>
        private static
            LastFMResult
                PassThrough(
                    LastFMResult
                        value
        )
        {
            return value;
        } //

        /// <summary>
        /// Reads result, so it is only valid once a first result is set; OnDataReceived calls it
        /// only in that branch.
        /// </summary>
        private bool IsNewEvent(
            LastFMEventData
                item
        )
        {
            return !result
                .ResultWrapper
                .Events
                .Contains(
                    item
                );
        }

        private static
            LastFMResult
                LoadFromFile(
                    string
                        path,
            global::Pelvedor.ICacheRequest<
                string
            >
                request
        )
        {
            return ParseFile<LastFMResult
            >(
                path
            );
        } //

        #endregion Methods
    } /* class */
} /* namespace */
