/*
 * Declares contracts the app shares: XML-parsed items, a media player view, a sort direction, a
 * hook for detaching event handlers, a decoder for cached response bytes and a data service whose
 * queries each return a DataSet. The player view reports user actions through parameterless
 * events, plus a float for seeks. It takes playback state through properties. Only interfaces,
 * delegates and an enum appear here, so all behaviour lives in their implementers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Newtonsoft.Json;
using Object = Java.Lang.Object;
namespace Pelvedor
{
    internal interface IXmlItem
    {
        string Identifier { get; set; }

        int Kind { get; set; }

        string Title { get; set; }

        DateTime Timestamp { get; set; }

        string Text { get; set; }

        string Link { get; set; }

        /// <summary>
        /// Builds an item from one XML element and returns it as an IXmlItem rather than void.
        /// </summary>
        IXmlItem Parse(XElement element);
    }

    /// <summary>
    /// Picks the item list out of a source object, so generic code can reach the collection without
    /// knowing the source type.
    /// </summary>
    internal delegate IList<TItem> ListSelector<TSource, TItem>(TSource dataObject);

    internal interface IMediaPlayerView : IDisposable
    {
        event Action PlayClicked;

        event Action PauseClicked;

        event Action StopClicked;

        event Action NextClicked;

        event Action PreviousClicked;

        event Action FullscreenClicked;

        event Action<float> SeekRequested;

        event Action SeekStarted;

        event Action SeekFinished;

        event Action CloseClicked;

        View View { get; }

        ImageButton PlayPauseButton { get; }

        bool IsPlaying { get; set; }

        bool IsPaused { get; set; }

        bool CanSeek { get; set; }

        bool ShowNext { get; set; }

        bool ShowPrevious { get; set; }

        bool ShowFullscreen { get; set; }

        bool IsFullscreen { get; set; }

        bool IsLoading { get; set; }

        /// <summary>
        /// Title, Subtitle, Position, Duration, StatusText, PositionText, DurationText and ImageUrl
        /// are write-only: callers push values for display but cannot read them back.
        /// </summary>
        string Title { set; }

        string Subtitle { set; }

        float Progress { get; set; }

        TimeSpan Position { set; }

        TimeSpan Duration { set; }

        string StatusText { set; }

        float Buffering { get; set; }

        string PositionText { set; }

        string DurationText { set; }

        string ImageUrl { set; }
    }


    internal enum SortOrder
    {
        Ascending = 0,

        Descending = 1
    }

    internal interface IEventUnwirable
    {
        void DoUnwireEvents();
    }

    /// <summary>
    /// Turns raw response bytes into a typed response and, being an out parameter, must assign
    /// compressed before returning.
    /// </summary>
    internal delegate TResponse ResponseDecoder<TRequest, TResponse>(
        byte[] input, ICacheRequest<TRequest> request, out byte[] compressed);


    internal interface IDataService
    {
        void Initialize(string url);

        /// <summary>
        /// Overloaded: either three strings or an application id with a key select the data.
        /// </summary>
        DataSet Fetch(string first, string second, string third);

        DataSet Fetch(Guid applicationId, string key);

        DataSet GetContent(Guid applicationId, ulong version, bool full);

        DataSet GetItem(ulong itemId);

        DataSet GetByKey(string key);

        DataSet GetUpdates(string key, ulong version);

        DataSet GetChanges(string key, ulong version);

        event TransferProgressDelegate TransferProgress;

        event ProgressCallback Progress;
    }
}
