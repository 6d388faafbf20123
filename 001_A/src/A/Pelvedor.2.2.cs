namespace A {
    /// <summary>Represents a function to be called to execute a web API request.</summary>
    /// <typeparam name="TValue">The type of the request.</typeparam>
    /// <typeparam name="TOut">The type of the value returned.</typeparam>
    /// <param name="fallback">The object to fallback to if the request fails for some reason.</param>
    /// <param name="request">The request to execute.</param>
    /// <returns>The value of the response object returned by the request. May be null or equal to fallback.</returns>
    internal delegate TOut WebApiRequestHandler<TValue, TOut>(TOut fallback, IWebApiRequest<TValue> request);

    /// <summary>
    /// Share, Login and Post each accept an item, a list or a server as the target context.
    /// </summary>
    internal interface ISocialConnector
    {
        string AccountName
        {
            get;
        }
        bool IsAvailable
        {
            get;
        }
        bool IsAuthorized
        {
            get;
        }
        bool IsBusy
        {
            get;
        }
        void Share(string text);
        void Share(string text, string url);
        void Share(string text, System.Uri url);
        void Share(string text, string url, string imagePath);
        void Share(string text, System.Uri url, string imagePath);
        bool CanLogin();
        /// <summary>
        /// Completion is reported through the handler, not by a return value.
        /// </summary>
        void Login(CFZ item, System.EventHandler<AKH> completed);
        void Login(Pelvedor.CMSListContent list, System.EventHandler<AKH> completed);
        void Login(SXH server, System.EventHandler<AKH> completed);
        bool CanPost();
        void Post(CFZ item, string message, System.EventHandler<AKH> completed);
        void Post(Pelvedor.CMSListContent list, string message, System.EventHandler<AKH> completed);
        void Post(SXH server, string message, System.EventHandler<AKH> completed);
        bool IsSessionValid();
    }

    /// <summary>Represents a stack of objects.</summary>
    /// <typeparam name="T0">Type of items stored in the undo stack.</typeparam>
    internal interface IUndoStack<T0>
    {
        /// <summary>Adds the specified item to the undo stack.</summary>
        /// <param name="item">The item to add.</param>
        T0 Push(T0 item);

        /// <summary>Adds the specified item to the undo stack, regardless of the top item.</summary>
        /// <param name="item">The item to add.</param>
        T0 ForcePush(T0 item);

        /// <summary>Gets or sets the item at the top of the stack.</summary>
        T0 Top
        {
            // Setting Top replaces the top item rather than pushing a new one.
            get;
            set;
        }

        /// <summary>
        /// Count should never exceed Capacity.
        /// </summary>
        int Count
        {
            get;
        }

        int Capacity
        {
            get;
        }

        /// <summary>
        /// Removes all items, so Count becomes zero.
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// Several names share values: Default equals None (0) and Forward equals Share (22); switching
    /// on both in one statement does not compile.
    /// </summary>
    internal enum ActionType
    {
        None = 0,
        Photo = 1,
        Open = 2,
        Scan = 3,
        PDF = 4,
        Video = 5,
        DataListItem = 6,
        Map = 7,
        Mailto = 8,
        /// <summary>
        /// 9, 13 and 15 are not defined; values cast from numbers may still hold them.
        /// </summary>
        Call = 10,
        RSVP = 11,
        PersonalActions = 12,
        Shake = 14,
        LinkedIn = 16,
        VCardAdd = 17,
        VCardItem = 18,
        EenIsGeen = 19,
        EenIsGeenInitiator = 20,
        Browser = 21,
        Share = 22,
        Calendar = 23,
        Default = 0,
        Forward = 22,
        External = 33,
        /// <summary>
        /// Flag (8192) lies above TypeMask (4095), so value &amp; TypeMask gives the base type,
        /// e.g. (Call | Flag) &amp; TypeMask is 10.
        /// </summary>
        Flag = 8192,
        TypeMask = 4095,
        /// <summary>
        /// Unknown is -1, whose bits all fall inside TypeMask; masking it gives 4095, not a defined
        /// type.
        /// </summary>
        Unknown = -1
    }

    /// <summary>
    /// Members name the places a request value can go: header, query string, URL template, body, or
    /// local only.
    /// </summary>
    internal enum LFZ
    {
        Header = 0,
        Query = 1,
        Template = 2,
        Body = 3,
        Local = 4
    }

    /// <summary>Enumerates the various active tasks.</summary>
    [VFH(AllMembers = true)]
    internal interface ITaskQueue<TTask> where TTask : VVZ
    {
        System.Collections.Generic.List<TTask> Tasks
        {
            get;
        }

        #region Public Methods

        /// <summary>
        ///     Remove tasks that have been completed or aborted.
        /// </summary>
        void RemoveCompleted();
        
        /// <summary>
        /// Raised when the task list itself changes; TaskUpdated covers changes to a single task.
        /// </summary>
        event TasksChangedHandler TasksChanged;

        event QMZ TaskUpdated;
        #endregion
    }

    
    

    internal interface IRecordWriter
    {
        /// <summary>
        /// Writers receive the header and each record with its index.
        /// </summary>
        void WriteHeader(int index, UHZ header);
        void WriteRecord(int index, object[] values);

        /// <summary>
        /// Begin and End bracket a write; the name, count and version calls fall between them.
        /// </summary>
        void Begin();
        void End();
        void WriteName(string name);
        void WriteCount(int count);
        void WriteVersion(int version);
    }

    

    internal enum ListOrder
    {
        /// <summary>
        /// Ascending is 0, so a default-initialized order is ascending.
        /// </summary>
        Ascending = 0,
        Descending = 1
    }


    /// <summary>Exposes properties and methods that can be used by code initializing and handling web API requests.</summary>
    internal interface IWebApiRequest<T0>
    {
        /// <summary>Gets or sets an identifier that can be returned in the results of this request.</summary>
        T0 ID
        {
            get;
            set;
        }

        /// <summary>Gets or sets the object containing the API result, or null if the request failed.</summary>
        object Result
        {
            get;
            set;
        }

        /// <summary>Gets or sets the absolute or relative URL of the request.</summary>
        string URL
        {
            get;
            set;
        }

        /// <summary>
        /// FallBackOutputPath is a second output location next to OutputPath.
        /// </summary>
        string OutputPath
        {
            get;
            set;
        }

        string FallBackOutputPath
        {
            get;
            set;
        }
        /// <summary>
        /// SaveEncrypted is used together with EncryptionToken when the result is written.
        /// </summary>
        bool SaveEncrypted
        {
            get;
            set;
        }
        string EncryptionToken
        {
            get;
            set;
        }

        /// <summary>Gets or set a list of name/value pairs that are passed with this request.</summary>
        System.Collections.Generic.Dictionary<string, object> Arguments
        {
            get;
            set;
        }

        /// <summary>Gets the collection of header name/value pairs associated with the request.</summary>
        System.Net.WebHeaderCollection WebHeaderCollection
        {
            get;
            set;
        }

        /// <summary>Gets or sets the next request in a chain of requests.</summary>
        IWebApiRequest<T0> ContinueWith
        {
            get;
            set;
        }

        #region Methods
        /// <summary>Executes this request.</summary>
        void Execute();
        /// <summary>
        /// Records a failure instead of a result; completion handlers receive the exception as ex.
        /// </summary>
        void Fail(System.Exception exception);
        /// <summary>
        /// Returns whether the result was written to path, encrypted when encrypt is true.
        /// </summary>
        bool SaveResult(string path, bool encrypt);

        /// <summary>
        /// The fallback is returned when no argument of that name is usable.
        /// </summary>
        T GetArgument<T>(string name, T fallback);

        #endregion
    }

    internal enum DisplayMode
    {
        Default = 0,
        Fit = 1,
        Fill = 2,
        Center = 3,
        Stretch = 4,
        Tile = 5
    }

    /// <summary>
    ///     Used as the sender of a suggestions request event of a text box.
    /// </summary>
    internal interface ISuggestionTarget
    {
        /// <summary>
        ///     Sets a new, possibly filtered list with suggestions on the parent control.
        /// </summary>
        /// <param name="list">
        ///     The list to set. If null, or if the list does not
        ///     contain any records, the list of suggestions is cleared.
        /// </param>
        void SetSuggestions(Pelvedor.CMSListContent list);
    }

    /// <summary>
    ///     Interface to wire and unwire events, because some events from system library
    ///     can only be wired/accessed correctly on UI thread.
    /// </summary>
    internal interface IEventWiring
    {
        /// <summary>
        ///     Unwire all events.
        /// </summary>
        void DoUnwireEvents();
    }
    
    /// <summary>
    /// Reads in the same order IRecordWriter writes: Begin, then name, count, version, headers and
    /// records, then End.
    /// </summary>
    internal interface IRecordReader
    {
        void Begin();
        void End();
        void ReadHeader(int index, out UHZ header);
        /// <summary>
        /// The values array is passed by ref, so the reader may replace it as well as fill it.
        /// </summary>
        void ReadRecord(int index, ref object[] values);
        string ReadName();
        bool IsAtEnd();
        int ReadCount();
        int ReadVersion();
    }

    /// <summary>Represents an initializer.</summary>
    internal interface IInitializer
    {
        /// <summary>Invoke the action held by this initializer.</summary>
        void Initialize();
    }

    /// <summary>
    /// Barcode is 0, so a default-initialized value means Barcode.
    /// </summary>
    internal enum ScanCodeType
    {
        Barcode = 0,
        QRCode = 1
    }

    /// <summary>Represents a function to be called when a web API request has completed.</summary>
    /// <typeparam name="T">The type of the request.</typeparam>
    /// <param name="result">The result of the request.</param>
    /// <param name="output">The received data.</param>
    /// <param name="ex">Exception thrown during the call, or null if no exception was thrown.</param>
    internal delegate void WebApiRequestCompleted<T>(T result, byte[] output, System.Exception ex);

    /// <summary>Represents operations for easy manipulation of controls from different threads.</summary>
    internal interface IControlDispatcher
    {
        /// <summary>
        /// Register and Unregister should be paired so dispatched controls are not kept after
        /// disposal.
        /// </summary>
        void Register(PKZ control);
        void Unregister(PKZ control);
        bool Contains(PKZ control);
        bool Contains(object control);
        /// <summary>
        /// Suspend and Resume should be called in matching pairs.
        /// </summary>
        void Suspend();
        void Resume();
    }

    /// <summary>
    /// PathRenderer is 0 and is the value used when none is set.
    /// </summary>
    internal enum RendererType
    {
        PathRenderer = 0,
        MaskedPathRenderer = 1,
        Renderer = 2
    }

    internal interface IOptionsHolder
    {
        OJZ Options
        {
            get;
            set;
        }
    }
    
    /// <summary>Contains constants used in media handling.</summary>
    internal static class MediaConstants
    {
        /// <summary>Denotes the key of the property specifying the source URL of the media in property bags.</summary>
        internal const string UrlKey = "__url";
    }



    /// <summary>Represents a function to be called to process the data returned by a web API request.</summary>
    /// <typeparam name="T">The type of the request.</typeparam>
    /// <typeparam name="Z">The type of the result.</typeparam>
    /// <param name="input">The received data.</param>
    /// <param name="request">The request that returned the data.</param>
    /// <param name="compressed">The data to store.</param>
    internal delegate Z WebApiResponseProcessor<T, Z>(byte[] input, IWebApiRequest<T> request, out byte[] compressed);

    /// <summary>Represents a function to be called to process a file stored by a web API request.</summary>
    /// <typeparam name="T">The type of the request.</typeparam>
    /// <typeparam name="Z">The type of the result.</typeparam>
    /// <param name="filepath">The path of the file.</param>
    /// <param name="request">The request that stored the file.</param>
    /// <returns>An object of type <typeparamref name="Z"/> containing the result of the request.</returns>
    internal delegate Z WebApiFileProcessor<T, Z>(string filepath, IWebApiRequest<T> request);

    /// <summary>Represents a function to be called to cast an input object into another type.</summary>
    /// <typeparam name="H">The type of the object that is returned.</typeparam>
    /// <param name="input">The object to convert.</param>
    internal delegate H DataConverter<H>(object input);
}
