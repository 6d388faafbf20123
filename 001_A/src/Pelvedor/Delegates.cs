/*
 * Shared delegate types for image changes, requests with a data-or-exception callback, photo
 * updates, progress, request errors and list resolution.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
    internal delegate void ImageChangedEventHandler(object sender, bool isNotDefaultImage, global::Android.Graphics.Drawables.Drawable image);


    internal delegate void PerformRequestDelegate<TData>(Action<TData, Exception> onCompleted);

    internal delegate void PhotoSourceUpdatedEventHandler();

    /// <summary>
    /// Both parameters are optional, so the callback can be invoked with no arguments, which gives
    /// perc -1 and msg null.
    /// </summary>
    public delegate void ProgressCallback(int perc = -1, string msg = null);

    internal delegate void RequestDataErrorHandler(object exceptionObject, IDataRequest request);

    internal delegate IList<T> ResolveDataSource<TObject, T>(TObject dataObject);
}
