/*
 * Serves the pelvedor/ routes that the local web server hands to this host, plus a few host
 * operations. Each handler takes the request path and query and returns the response body as
 * bytes, with the shared EmptyResponse when there is nothing to send. BuildCore merges CMS lists,
 * the active record and the published properties into the DATA_JS template, then appends the
 * CORE_JS bridge. Work that touches the browser goes through UIManager.Execute. Reloads go through
 * the shared downloader keyed by SrcGuid.
 */
using System;
using System.Text;
using System.Runtime;
using System.Linq;
using System.Collections.Generic;

using Android.Graphics;


using MitaDex;
using Pelvedor;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.DataModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Pelvedor
{
    internal partial class CustomJSHost
    {
        #region Json Structs + Defs

        /// <summary>
        /// Answers pelvedor/geo. The CORE_JS getCurrentPosition override evaluates "var geo=" plus
        /// this text, so the reply must be a valid JavaScript object literal. InvariantCulture
        /// keeps the dot as the decimal separator, so 4.9 is never written as 4,9. The timestamp is
        /// ToFileTimeUtc, which counts 100 ns intervals since 1601. Accuracy is fixed at 1200 and
        /// the other fields are null.
        /// </summary>
        internal byte[] HandleGeo(string path, string query)
        {
            var locationService = ServiceLocator.Default.Resolve<IUserLocationService>();
            if (locationService != null)
            {
                return SendString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{{\"timestamp\":{0},\"coords\":{{\"speed\":null, \"heading\":null, \"altitudeAccuracy\":null, \"accuracy\":1200, \"altitude\":null, \"longitude\":{1}, \"latitude\":{2} }}}}", DateTime.UtcNow.ToFileTimeUtc(), locationService.MyLocation.Longitude, locationService.MyLocation.Latitude));
            }

            return EmptyResponse;
        }

        private byte[] ShowAlert(string path, string query)
        {
            UIManager.Execute(() =>
            {
                // The query is URL-decoded first, so "Hello%20world" shows as "Hello world". The
                // reply is empty either way.
                CurrentWindow.Browser.ShowAlert(System.Web.HttpUtility.UrlDecode(query));
            });
            return EmptyResponse;
        }

        private byte[] Execute(string path, string query)
        {
            // This is a substring test, so any query containing "refresh", such as
            // "action=refresh", forces a fresh download of the source.
            if (query.Contains("refresh"))
            {
                downloader.GetFile(SrcGuid, true);
            }
            return EmptyResponse;
        }

        internal byte[] BuildTheme(string path, string query)
        {
            // The output is empty when the application's ThemeDisabled flag is set. Otherwise
            // THEME_CSS is filled with a null argument.
            return Encoding.UTF8.GetBytes(Global.DBBool(CurrentWindow.ApplicationItem["ThemeDisabled"]) ? string.Empty : ThemeCss.BuildText(null));
        }

        internal byte[] BuildCore(string path, string query)
        {
            List<string> parts = new List<string>();
            // Each list is serialized on its own, so a list that throws is logged and left out
            // without failing the whole script.
            AppData.MitaDex.DreamApp.GetCmsLists(CurrentWindow.ApplicationItem.Id).ForEach(
                list =>
                {
                    try
                    {
                        parts.Add(JsonConvert.SerializeObject(list));
                    }
                    catch (Exception ex)
                    {
                        Log.Info("Cms {0} errored: {1}", list.Name, ex.Message);
                    }
                }
             );
            // The parts are joined with commas and no brackets, so two lists give "{…},{…}". With
            // no parts the value falls back to "[]".
            string data = string.Join(",", parts.Where(part => !string.IsNullOrEmpty(part)));
            if (string.IsNullOrEmpty(data))
                data = "[]";

            // _dataitem (lower-case i) collects the output fields. _dataItem is the window's
            // active content item.
            var _dataitem = new PropertyBag();
            var skipFields = new[] { "applicationid", "timestamp", "modifiedon", "modifiedby",
                                     "createdon", "createdby", "aminternalparentid" };

            var _dataItem = CurrentWindow.ActiveCMSListContentItem;
            if (_dataItem != null)
            {
                CMSList cmslist;
                lock (AppData.MitaDex.DreamApp.CmsData)
                {
                    cmslist = AppData.MitaDex.DreamApp.CmsData.Find(_dataItem.CMSListId);
                }
                if (cmslist != null)
                {
                    foreach (AMDataField field in cmslist.DataFields)
                    {
                        if (!field.IsVisible)
                            continue;
                        if (skipFields.Contains(field.Name, StringComparer.OrdinalIgnoreCase))
                            continue;

                        _dataitem[field.Name] = Global.DBString(DataManager.GetValue<CMSListContent>(_dataItem, field));
                    }
                }
                else
                {
                    // When the item's list is unknown, ExtraFields is walked instead. All with an
                    // always-true lambda simply visits every pair. Only non-empty strings are
                    // kept, under lower-cased keys.
                    CurrentWindow.ActiveCMSListContentItem.ExtraFields.All((kvp) =>
                    {
                        if (skipFields.Contains(kvp.Key, StringComparer.OrdinalIgnoreCase))
                            return true;
                        if (!(kvp.Value is string))
                            return true;
                        if (string.IsNullOrEmpty(kvp.Value as string))
                            return true;
                        _dataitem[kvp.Key.ToLowerInvariant()] = kvp.Value as string;
                        return true;
                    });
                }
            }

            string recordData = JsonConvert.SerializeObject(_dataitem);
            if (string.IsNullOrEmpty(recordData))
                recordData = "{ }";


            string styling = "{ }";


            string properties = CurrentWindow.ApplicationItem["PublishedProperties"];
            // When deserialization yields null, properties keeps the stored text. A null value
            // falls back to its default, and duplicate keys make ToDictionary throw.
            CustomJSPropertiesInfo custominfo = XmlHelper.Deserialze<CustomJSPropertiesInfo>(properties);
            if (custominfo != null)
            {
                properties = JsonConvert.SerializeObject(custominfo.Values.ToDictionary(prop => prop.Key, prop => prop.Value ?? prop.DefaultValue));
            }
            if (string.IsNullOrEmpty(properties))
                properties = "{ }";

            var compiled = new PropertyBag()
                .Add("cmsdata", data)
                .Add("dataitem", recordData)
                .Add("styling", styling)
                .Add("properties", properties)
                .Add("language", L.Language);
            // The data script comes first, so window.PelveDor already holds record, data and
            // language when the core script reads window.PelveDor || {}.
            return Encoding.UTF8.GetBytes(DataJS.BuildText(compiled) + CoreJS.BuildText(this));
        }

        /// <summary>
        /// Replaces every [[title]] and [[message]], treating null as empty. Only pages built from
        /// ErrorPageTemplate are logged.
        /// </summary>
        string BuildPage(string template, string title, string message)
        {
            if (template.Equals(ErrorPageTemplate, StringComparison.OrdinalIgnoreCase))
            {
                Log.Info("Parsing error: {0}", message);
            }
            return template.
                Replace("[[title]]", title ?? string.Empty).
                Replace("[[message]]", message ?? string.Empty);
        }

        #endregion

        #region operations

        internal string CallClient(string call)
        {
            string result = string.Empty;
            UIManager.Execute(() =>
            {
                try
                {
                    // The call runs inside a try/catch around debugExec. result starts empty and
                    // is assigned inside the UI callback. An exception becomes BuildJsonError(0,
                    // message).
                    result = CurrentWindow.Browser.ExecuteScript(string.Format("try {{ window.PelveDor.debugExec('{0}'); }} catch(e) {{}}", call), false, 1000);
                }
                catch (Exception ex)
                {
                    Log.Debug("JSClient: {0}", ex.Message);
                    result = BuildJsonError(0, ex.Message);
                }
            });
            return result;
        }

        /// <summary>
        /// Reload and UpdateFile only forward to the shared downloader for SrcGuid. Reloading the
        /// page is left to the DataAvailable handler subscribed in Initialize.
        /// </summary>
        internal void Reload(bool download = false)
        {
            downloader.GetFile(SrcGuid, download);
        }

        internal void UpdateFile(string path, string url)
        {
            downloader.Download(SrcGuid, path, url);
        }

        #endregion
    }
}
