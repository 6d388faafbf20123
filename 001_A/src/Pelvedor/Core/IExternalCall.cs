/*
 * Contract for an external call with a category and flags for cancelling on error, running in the
 * background and using fresh data. Values are added by key, optionally with a string or Uri value
 * and a category. RefreshData and ResetData each have a bool form plus callback forms that target
 * a list item, content or application settings, and the reset forms also take a key.
 */
using System;

namespace Pelvedor.Core
{
    internal interface IExternalCall
    {
        string Category { get; }
        bool CancelOnError { get; }
        bool CallInBackground { get; }
        bool UseFreshData { get; }

        void AddValue(string key);
        void AddValue(string key, string value);
        void AddValue(string key, Uri value);
        void AddValue(string key, string value, string category);
        void AddValue(string key, Uri value, string category);

        bool RefreshData();
        void RefreshData(Pelvedor.CMSList item, EventHandler<Pelvedor.CompletedEventArgs> callback);
        void RefreshData(CMSListContent content, EventHandler<Pelvedor.CompletedEventArgs> callback);
        void RefreshData(Pelvedor.ApplicationItem settings, EventHandler<Pelvedor.CompletedEventArgs> callback);
        bool ResetData();
        void ResetData(Pelvedor.CMSList item, string key, EventHandler<Pelvedor.CompletedEventArgs> callback);
        void ResetData(CMSListContent content, string key, EventHandler<Pelvedor.CompletedEventArgs> callback);
        void ResetData(Pelvedor.ApplicationItem settings, string key, EventHandler<Pelvedor.CompletedEventArgs> callback);
        bool HasData();
    }
}
