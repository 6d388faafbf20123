/*
 * Lets script in the current window's embedded browser call native features: settings-backed
 * storage, current records, local notifications, script variables, navigation, a loader overlay,
 * image download, web services, camera, audio, sharing and alert dialogs. Each handler takes a URL
 * and a query-string argument text, parses it with HttpUtility.ParseQueryString and calls an
 * application service or the current window. Results go back asynchronously by running
 * `window.App.Core.callback(id, value)` in the browser, where the id comes from the request's
 * `callbackIdentifier`. Most of these callbacks run only after IsLoaded("core") confirms the
 * page's core script is present. The handlers usually return EmptyResponse; a few return null, an
 * empty array or the requested JSON bytes.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Specialized;

using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MitaDex;
using Pelvedor;
using Pelvedor.IoC;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Pelvedor.Scripting.Internals;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;

namespace Pelvedor
{
    internal partial class CustomJSHost
    {
        #region Callbacks

        /// <summary>
        /// Runs the page's callback only when a callbackIdentifier was sent and the core script is
        /// loaded; otherwise the value is dropped. A JToken goes into the script as raw JSON, so
        /// objects and arrays arrive as JavaScript values. Any other value is turned into text with
        /// Convert.ToString and passed as a quoted string, which gives '' for a null value.
        /// </summary>
        private void InvokeCallback(NameValueCollection parameters, object callbackValue)
        {
            var callbackIdentifier = parameters["callbackIdentifier"];
            if (callbackIdentifier == null)
                return;
            if (!IsLoaded("core"))
                return;

            var jtoken = callbackValue as JToken;
            if (jtoken != null)
                CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(callbackIdentifier), jtoken.ToString(Formatting.Indented)), false, 1000);
            else
                CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(callbackIdentifier), JsString(Convert.ToString(callbackValue))), false, 1000);
        }

        /// <summary>
        /// Produces a JavaScript string literal in single quotes, with the quotes and control
        /// characters inside the value escaped by Json.NET, so it can be spliced into generated
        /// script.
        /// </summary>
        private static string JsString(string value)
        {
            return JsonConvert.ToString(value, '\'');
        }

        /// <summary>
        /// Escapes text for a double-quoted literal in the app's own scripting language (see the
        /// audio handlers). Backslashes are doubled first so the backslashes added for quotes are
        /// not doubled again; for example a"b becomes a\"b. Null stays null.
        /// </summary>
        internal static string ScriptText(string value)
        {
            if (value == null)
                return null;
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'");
        }

        #endregion

        #region Cache functions

        /// <summary>
        /// Clears both key forms that AppCoreCacheSetItem can write, the scoped one and the
        /// unscoped one, because the request does not say which was used. Saving null is used here
        /// as the removal. A missing or empty key gives a JSON error body with code 500.
        /// </summary>
        private byte[] AppCoreCacheRemoveItem(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                var key = query["key"];
                if (string.IsNullOrEmpty(key))
                {
                    return Encoding.UTF8.GetBytes(BuildJsonError(500, "No valid key has been specified"));
                }

                // The scope id is the server id of the nearest custom block definition, or else of
                // the window's own application item. "N" format gives 32 hex digits without
                // dashes, so key "score" becomes "JS__<32 hex digits>__score" in scoped form and
                // "JS__score" in unscoped form.
                var definition = GetCustomBlockDefinitionIfAvailable(CurrentWindow.ApplicationItem);
                var encryptedKey = string.Format("JS__{0}__{1}", definition != null ? definition.GetServerId().ToString("N") : CurrentWindow.ApplicationItem.GetServerId().ToString("N"), key);
                var plainKey = string.Format("JS__{0}", key);

                AppData.Services.IApplicationSettingsService.SaveValue(encryptedKey, null);
                AppData.Services.IApplicationSettingsService.SaveValue(plainKey, null);
            }
            return EmptyResponse;
        }

        /// <summary>
        /// Looks up the scoped key first and falls back to the unscoped key, so a value stored
        /// either way is found. The value is returned only through the script callback, never in
        /// the response bytes. A null result still triggers a callback.
        /// </summary>
        private byte[] AppCoreCacheGetItem(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                var key = query["key"];
                if (string.IsNullOrEmpty(key))
                {
                    return Encoding.UTF8.GetBytes(BuildJsonError(500, "No valid key has been specified"));
                }

                var definition = GetCustomBlockDefinitionIfAvailable(CurrentWindow.ApplicationItem);
                var encryptedKey = string.Format("JS__{0}__{1}", definition != null ? definition.GetServerId().ToString("N") : CurrentWindow.ApplicationItem.GetServerId().ToString("N"), key);
                var plainKey = string.Format("JS__{0}", key);

                var value = AppData.Services.IApplicationSettingsService.LoadValue(encryptedKey, null);
                if (value == null)
                {
                    value = AppData.Services.IApplicationSettingsService.LoadValue(plainKey, null);
                }

                InvokeCallback(query, value);
            }
            return EmptyResponse;
        }

        /// <summary>
        /// Stores under the scoped key unless the request sends a "secure" value that Global.DBBool
        /// reads as false. A missing or empty "secure" is replaced with "true", so storage is
        /// scoped by default. The value is saved as received, and may be null when no "value"
        /// parameter was sent.
        /// </summary>
        private byte[] AppCoreCacheSetItem(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                var key = query["key"];
                var value = query["value"];

                var encrypted = Global.DBBool((query["secure"]).OrWhenNullOrEmpty("true"));

                if (string.IsNullOrEmpty(key))
                {
                    return Encoding.UTF8.GetBytes(BuildJsonError(500, "No valid key has been specified"));
                }

                var definition = GetCustomBlockDefinitionIfAvailable(CurrentWindow.ApplicationItem);
                string currentId = definition != null ? definition.GetServerId().ToString("N") : CurrentWindow.ApplicationItem.GetServerId().ToString("N");
                var encryptedKey = encrypted ? string.Format("JS__{0}__{1}", currentId, key) : string.Format("JS__{0}", key);
                AppData.Services.IApplicationSettingsService.SaveValue(encryptedKey, value);
            }
            return EmptyResponse;
        }

        #endregion

        /// <summary>
        /// Walks from the item up through its Parent chain, including the item itself, and returns
        /// the first CustomBlockDefinition it meets. The nearest ancestor wins. Returns null when
        /// no item in the chain has one.
        /// </summary>
        private ApplicationItem GetCustomBlockDefinitionIfAvailable(ApplicationItem item)
        {
            for (var current = item; current != null; current = current.Parent)
            {
                if (current.CustomBlockDefinition != null)
                    return current.CustomBlockDefinition;
            }
            return null;
        }

        /// <summary>
        /// Waits briefly for pending data, then returns the window's active list item as indented
        /// UTF-8 JSON, using the same field-name list as GetRecords. Returns null when no item is
        /// active.
        /// </summary>
        private byte[] GetCurrentRecord(string url, string parameters)
        {
            DataReadyBarrier();

            var item = CurrentWindow.ActiveCMSListContentItem;
            if (item != null)
            {
                return Encoding.UTF8.GetBytes(item.ToJson("applicationid", "timestamp", "modifiedon", "modifiedby", "createdon", "createdby", "aminternalparentid").ToString(Formatting.Indented));
            }
            return null;
        }

        /// <summary>
        /// Blocks the calling thread only when the data-ready time is less than 1.5 seconds away.
        /// Later deadlines return at once without waiting, and so do deadlines already past. It
        /// polls every 150 ms: a deadline 600 ms away costs about four sleeps. The loop rechecks
        /// `dataReady` each time, so a change made by other code while waiting is seen.
        /// </summary>
        private void DataReadyBarrier()
        {
            if (dataReady <= DateTime.UtcNow) // data is ready
                return;

            if ((dataReady - DateTime.UtcNow).TotalMilliseconds > 1500d) // data is ready in over 1.5 seconds time?
                return;

            do
            {
                System.Threading.Thread.Sleep(150);
            }
            while (dataReady > DateTime.UtcNow);
        }

        /// <summary>
        /// Returns null unless the window's current collection is a ReadOnlyCollection of
        /// CMSListContent. An empty collection gives "[]".
        /// </summary>
        private byte[] GetRecords(string url, string parameters)
        {
            DataReadyBarrier();

            var collection = CurrentWindow.CurrentCollection as System.Collections.ObjectModel.ReadOnlyCollection<CMSListContent>;
            if (collection == null)
                return null;

            var array = new JArray();
            foreach (var item in collection)
                array.Add(item.ToJson("applicationid", "timestamp", "modifiedon", "modifiedby", "createdon", "createdby", "aminternalparentid"));

            return Encoding.UTF8.GetBytes(array.ToString(Formatting.Indented));
        }

        #region Notification functions

        /// <summary>
        /// Does nothing without a fire date that Global.DBDateTimeNull can read. The repeat
        /// interval is cast from an integer parameter; if that throws, the exception is logged and
        /// the interval stays None, so the notification is still scheduled.
        /// </summary>
        private byte[] AppCoreNotificationCreateLocalNotification(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                DateTime? fireDate = Global.DBDateTimeNull(query["fireDate"]);
                if (fireDate.HasValue)
                {
                    LocalNotificationRepeatInterval interval = LocalNotificationRepeatInterval.None;
                    try
                    {
                        var intervalInt = Global.DBIntNull(query["repeatInterval"]);
                        if (intervalInt.HasValue)
                            interval = (LocalNotificationRepeatInterval)intervalInt.Value;
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(ex);
                    }

                    var notificationId = AppData.Services.INotificationService.CreateLocalNotification(query["message"], fireDate.Value, string.Empty, null, interval);
                    // An empty Guid from the service counts as failure, and then no callback runs.
                    // On success the page receives the id in "N" format, the message and the fire
                    // date.
                    if (notificationId != Guid.Empty && IsLoaded("core"))
                    {
                        var notification = new JObject(new JProperty("id", new JValue(notificationId.ToString("N"))),
                            new JProperty("message", new JValue(query["message"])),
                            new JProperty("fireDate", new JValue(fireDate.Value)));
                        CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(query["callbackIdentifier"]), notification.ToString(Formatting.Indented)
                            ), false, 1000);
                    }
                }
            }
            return EmptyResponse;
        }

        /// <summary>
        /// Needs a readable, non-empty Guid. After cancelling, the page's callback receives null.
        /// When no valid id is sent, no callback runs at all.
        /// </summary>
        private byte[] AppCoreNotificationCancelLocalNotification(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                Guid? id = Global.DBGuidNull(query["notificationId"]);
                if (id.HasValue && id.Value != Guid.Empty)
                {
                    AppData.Services.INotificationService.CancelLocalNotification(id.Value);
                    if (IsLoaded("core"))
                    {
                        CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, null)", JsString(query["callbackIdentifier"])), false, 1000);
                    }
                }
            }
            return EmptyResponse;
        }

        #endregion

        #region AppCore functions

        /// <summary>
        /// Reuses an existing script variable or defines a new string-typed one under the key, and
        /// stores the value after passing it through Global.DBString. No callback follows.
        /// </summary>
        private byte[] AppCoreSetVariable(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string key = query["key"];
                string value = query["value"];

                var variable = AppData.Services.IApplicationService.CurrentApplication.ScriptScope.GetVariable(key) ?? AppData.Services.IApplicationService.CurrentApplication.ScriptScope.DefineVariable(key, typeof(string), true);
                if (variable != null)
                    variable.Value = Global.DBString(value);
            }
            return EmptyResponse;
        }

        /// <summary>
        /// Calls back only when the variable exists. The value is wrapped as {"value": ...}, so the
        /// page reads the `value` property. An unknown key gets no callback, so the caller waits
        /// without an answer.
        /// </summary>
        private byte[] AppCoreGetVariable(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string key = query["key"];

                var variable = AppData.Services.IApplicationService.CurrentApplication.ScriptScope.GetVariable(key);
                if (variable != null)
                {
                    JObject jsvariable = new JObject(new JProperty("value", new JValue(variable.Value)));
                    if (IsLoaded("core"))
                    {
                        CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(query["callbackIdentifier"]), jsvariable.ToString(Formatting.Indented)
                            ), false, 1000);
                    }
                }
            }
            return EmptyResponse;
        }

        /// <summary>
        /// The URL is passed as a quoted string. When AppData.GetImageUrl returns null, no callback
        /// runs.
        /// </summary>
        private byte[] AppCoreGetImageUrl(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string imageUrl = AppData.GetImageUrl(query["imageid"]);
                if (imageUrl != null)
                {
                    if (IsLoaded("core"))
                    {
                        CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(query["callbackIdentifier"]), JsString(imageUrl))
                            , false, 1000);
                    }
                }
            }
            return EmptyResponse;
        }

        /// <summary>
        /// A target that reads as a Guid is matched against item ids. Any other target is matched,
        /// without regard to case, against each item's caption or variable name, and the first
        /// match wins. In both cases items without a ControllerType are skipped. The child window
        /// is shown on the UI thread through UIManager.Execute.
        /// </summary>
        private byte[] NavigateTo(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                var target = Global.DBGuidNull(query["target"]);
                if (target.HasValue)
                {
                    var targetApplicationItem = AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(item => item.Id == target.Value);
                    if (targetApplicationItem != null && targetApplicationItem.ControllerType != null)
                    {
                        UIManager.Execute(() =>
                        {
                            CurrentWindow.ShowChild(targetApplicationItem, true);
                        });
                    }
                }
                else
                {
                    string blockName = Global.DBString(query["target"]);
                    var targetApplicationItem = AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(item => string.Equals(item.Caption, blockName, StringComparison.OrdinalIgnoreCase) ||
                                                                                                                            string.Equals(item.VariableName, blockName, StringComparison.OrdinalIgnoreCase));
                    if (targetApplicationItem != null && targetApplicationItem.ControllerType != null)
                    {
                        UIManager.Execute(() =>
                        {
                            CurrentWindow.ShowChild(targetApplicationItem, true);
                        });
                    }
                }
            }            
            return EmptyResponse;
        }

        /// <summary>
        /// Needs a "navigateToDetailHandler" argument on the window's application item, a readable
        /// activeItemId and a current collection of CMSListContent that holds an item with that
        /// AMInternalId. If any of these is missing, nothing happens. The handler then runs on the
        /// UI thread.
        /// </summary>
        private byte[] AppCoreNavigateToDetail(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                var handler = CurrentWindow.ApplicationItem.GetArgument<Action<CMSListContent>>("navigateToDetailHandler");
                if (handler != null)
                {
                    var id = Global.DBGuidNull(query["activeItemId"]);
                    if (id.HasValue)
                    {
                        var items = CurrentWindow.CurrentCollection as System.Collections.ObjectModel.ReadOnlyCollection<CMSListContent>;
                        if (items != null)
                        {
                            var activeItem = items.FirstOrDefault(item => item.AMInternalId == id.Value);
                            if (activeItem != null)
                            {
                                UIManager.Execute(() => handler(activeItem));
                            }
                        }
                    }
                }
            }
            return EmptyResponse;
        }

        /// <summary>
        /// Unlike the loader and navigation handlers, this calls GoBack directly on the calling
        /// thread rather than through UIManager.Execute.
        /// </summary>
        private byte[] AppCoreGoBack(string url, string parameters)
        {
            CurrentWindow.GoBack();
            return EmptyResponse;
        }

        /// <summary>
        /// Checks CurrentWindow before queueing the UI work. The lambda reads CurrentWindow again
        /// when it runs.
        /// </summary>
        private byte[] AppCoreHideLoader(string arg1, string arg2)
        {
            if (CurrentWindow != null)
                UIManager.Execute(() =>
                {
                    CurrentWindow.HideActivityIndicator();
                });
            return EmptyResponse;
        }

        private byte[] AppCoreShowLoader(string arg1, string arg2)
        {
            if (CurrentWindow != null)
                UIManager.Execute(() =>
                {
                    CurrentWindow.ShowActivityIndicator(null);
                });
            return EmptyResponse;
        }

        /// <summary>
        /// Loads the image through DrawableCache and returns it as a data URL of the form
        /// "data:image/&lt;type&gt;;base64, &lt;data&gt;", where the type is taken from the "type"
        /// parameter as given. On failure the callback receives an object literal { reason: '...'
        /// }, so the page can tell failure from success by the value's type.
        /// </summary>
        private byte[] AppCoreCacheDownloadImage(string url, string arguments)
        {
            var query = System.Web.HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                var callbackIdentifier = query["callbackIdentifier"];
                var imageType = query["type"];
                var imageUrl = query["url"];

                DrawableCache.LoadDrawable(CurrentWindow.View, imageUrl, (Drawable image) =>
                {
                    var bytes = ImageUtils.BitmapToByteArray((image as BitmapDrawable).Bitmap);
                    var base64string = string.Format("data:image/{0};base64, {1}", imageType, Convert.ToBase64String(bytes));

                    CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(callbackIdentifier), JsString(base64string)), false, 1000);
                }, (reason) =>
                {
                    CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(callbackIdentifier), "{ reason: " + JsString(Convert.ToString(reason)) + " }"), false, 1000);
                });
            }
            return EmptyResponse;
        }

        #endregion

        #region WebService functions

        /// <summary>
        /// Copies the page's input parameters into the web service, runs it, and calls the page
        /// back on success.
        /// </summary>
        private byte[] ExecuteWebService(string url, string arguments)
        {
            var parameters = System.Web.HttpUtility.ParseQueryString(arguments);
            if (parameters != null && parameters.AllKeys.Contains("webserviceId"))
            {
                var webserviceId = Global.DBGuidNull(parameters["webserviceId"]);
                if (webserviceId.HasValue)
                {
                    var webService = AppData.Services.IApplicationService.CurrentApplication.Webservices.FirstOrDefault(service => service.Id == webserviceId.Value);
                    if (webService != null)
                    {
                        if (IsLoaded("core"))
                        {
                            // Reads `window.App.WebServices.<VariableName>.inputParameters` as
                            // JSON. This ExecuteScript call passes true, and its returned text is
                            // used, unlike the callback calls. Each JSON property is matched to an
                            // input parameter by name without regard to case, and that parameter's
                            // value is set from the property's "value" entry. Unknown names and
                            // entries without a plain value are skipped.
                            var code = string.Format("JSON.stringify(window.App.WebServices.{0}.inputParameters)", webService.ApplicationItem.VariableName);
                            CurrentWindow.Browser.ExecuteScript(code, true, 1000).IfNotNullEmpty((parametersString) =>
                            {
                                var input = JObject.Parse(parametersString);

                                if (input != null)
                                {
                                    // process input parameters (if available)
                                    foreach (var token in input)
                                    {
                                        WSInputParameter internalParameter = webService.InputParameters.FirstOrDefault(parameter => string.Equals(parameter.Name, token.Key, StringComparison.OrdinalIgnoreCase));
                                        if (internalParameter != null)
                                        {
                                            var value = token.Value.SelectToken("value") as JValue;
                                            if (value != null)
                                                internalParameter.SetValue(value.Value, true);
                                        }
                                    }
                                }
                            });
                        }

                        // The handler unsubscribes itself on its first run, so repeated requests
                        // do not pile up callbacks on the shared service object. It is attached
                        // before Execute so a success raised during Execute is still caught. Only
                        // OnSuccess is handled, so a failed call never reaches the page, and a
                        // success sends an empty object.
                        EventHandler<AMWebserviceOnSuccessEventArgs> onSuccessHandler = null;
                        onSuccessHandler = (_, __) =>
                        {
                            // remove event-handler
                            webService.OnSuccess -= onSuccessHandler;
                            if (parameters.AllKeys.Contains("callbackIdentifier") && IsLoaded("core"))
                            {
                                CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(parameters["callbackIdentifier"]), "{ }"), false, 1000);
                            }
                        };
                        webService.OnSuccess += onSuccessHandler;
                        webService.Execute(true);
                    }
                }
            }
            return EmptyResponse;
        }

        #endregion

        #region Camera functions

        /// <summary>
        /// Returns null at once; the picture arrives later through the callback. Nothing further
        /// happens unless every camera permission is granted and the script scope holds a "camera"
        /// variable of type Camera.
        /// </summary>
        private byte[] AppCameraTakePicture(string url, string arguments)
        {
            var parameters = System.Web.HttpUtility.ParseQueryString(arguments);
            if (parameters != null)
            {
                // request camera permissions
                PermissionsManager.CheckPermission(Permissions.CameraJS, (PermissionsResult result) =>
                {
                    if (result?.AllGranted == true)
                    {
                        var cameraSymbol = AppData.Services.IApplicationService.CurrentApplication.ScriptScope.GetVariable("camera").Value as Pelvedor.Scripting.Camera;
                        if (cameraSymbol != null)
                        {
                            // handler
                            EventHandler<ResultEventArgs> completedHandler = null;
                            // One-shot handler that removes itself first, then sends the picture
                            // as a PNG data URL. A result that is not a Bitmap gives no callback.
                            completedHandler = (_, e) =>
                            {
                                // remove event-handler
                                cameraSymbol.TakePictureCompleted -= completedHandler;
                                var bitmap = e.Result as Bitmap;
                                if (bitmap != null)
                                {
                                    byte[] bArr = ImageUtils.BitmapToByteArray(bitmap);

                                    var imageString = string.Format("data:image/png;base64, {0}", Convert.ToBase64String(bArr));
                                    if (parameters.AllKeys.Contains("callbackIdentifier") && IsLoaded("core"))
                                    {
                                        CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(parameters["callbackIdentifier"]), JsString(imageString)), false, 1000);
                                    }
                                }
                            };

                            // platform version check
                            var allowCrop = false;
                            // Cropping is off unless requested, and it is allowed only on API
                            // level 19 or higher.
                            if (parameters.AllKeys.Contains("allowCrop"))
                            {
                                allowCrop = Global.DBBool(parameters["allowCrop"]);
                                allowCrop = allowCrop && (int)Build.VERSION.SdkInt >= 19; // https://code.google.com/p/android/issues/detail?id=37324
                            }

                            // The handler is subscribed before TakePicture is queued on the UI
                            // thread, so completion cannot be missed.
                            cameraSymbol.TakePictureCompleted += completedHandler;
                            UIManager.Execute(() =>
                            {
                                cameraSymbol.TakePicture(allowCrop);
                            });
                        }
                    }
                });
            }
            return null;
        }

        private byte[] AppCameraStorePicture(string url, string arguments)
        {
            var parameters = System.Web.HttpUtility.ParseQueryString(arguments);
            if (parameters != null)
            {
                var imageName = parameters["image"];
                // The image data is read back from the page's temporary image store by name. The
                // result object holds "success" and, on failure, a "message". Formatting it with
                // string.Format calls JObject.ToString, which gives indented JSON.
                var imageData = CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Camera._tempImages[{0}]", JsString(imageName)), true, 1000);
                var jsonResult = new JObject();

                if (ImageUtils.SaveBase64ImageToGallery(imageData))
                {
                    jsonResult.Add(new JProperty("success", new JValue(true)));
                }
                else
                {
                    jsonResult.Add(new JProperty("success", new JValue(false)));
                    jsonResult.Add(new JProperty("message", new JValue("Error while saving image to disk.")));
                }

                if (IsLoaded("core"))
                {
                    CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(parameters["callbackIdentifier"]), jsonResult), false, 1000);
                }
            }

            // remove temp image from javascript memory
            CurrentWindow.Browser.ExecuteScript(string.Format("delete window.App.Camera._tempImages[{0}];", JsString(parameters["image"])), false, 1000);

            // Returns an empty array rather than EmptyResponse.
            return new byte[0];
        }

        #endregion

        #region Audio functions

        /// <summary>
        /// Builds a call in the app's scripting language and runs it through EvaluateScript.
        /// ScriptText keeps quotes in the URL from ending the double-quoted literal early.
        /// </summary>
        private byte[] AppAudioPlay(string url, string arguments)
        {
            var parameters = System.Web.HttpUtility.ParseQueryString(arguments);
            if (parameters != null)
            {
                EvaluateScript(string.Format("js.e => app.PlayMusic(\"{0}\")", ScriptText(parameters["url"])));
            }
            return EmptyResponse;
        }

        /// <summary>
        /// The arguments are passed to PlayMusic in this order: name, URL, artist, artwork and
        /// purchase URL. Each one is escaped with ScriptText.
        /// </summary>
        private byte[] AppAudioPlayTrack(string url, string arguments)
        {
            var parameters = System.Web.HttpUtility.ParseQueryString(arguments);
            if (parameters != null)
            {
                EvaluateScript(string.Format("js.e => app.PlayMusic(\"{0}\", \"{1}\", \"{2}\", \"{3}\", \"{4}\")", ScriptText(parameters["name"]), ScriptText(parameters["url"]), ScriptText(parameters["artist"]), ScriptText(parameters["artwork"]), ScriptText(parameters["purchaseUrl"])));
            }
            return EmptyResponse;
        }

        private byte[] AppAudioPause(string url, string arguments)
        {
            EvaluateScript("js.e => app.PauseAudio()");
            return EmptyResponse;
        }

        private byte[] AppAudioStop(string url, string arugments)
        {
            EvaluateScript("js.e => app.StopAudio()");
            return EmptyResponse;
        }

        #endregion

        #region Share functions

        /// <summary>
        /// Missing parameters become empty strings, so the share service never receives null for
        /// content, image URL or link.
        /// </summary>
        private byte[] ShareToAll(string url, string arguments)
        {
            var parameters = System.Web.HttpUtility.ParseQueryString(arguments);
            if (parameters != null)
            {
                var content = parameters["content"] ?? string.Empty;
                var imageUrl = parameters["imageUrl"] ?? string.Empty;
                var link = parameters["link"] ?? string.Empty;
                AppData.Services.IShareService.Share(content, imageUrl, link);
            }
            return EmptyResponse;
        }

        private byte[] ShareToFacebook(string url, string arguments)
        {
            var parameters = System.Web.HttpUtility.ParseQueryString(arguments);
            if (parameters != null)
            {
                var content = parameters["content"] ?? string.Empty;
                var imageUrl = parameters["imageUrl"] ?? string.Empty;
                var link = parameters["link"] ?? string.Empty;

                AppData.Services.IShareService.ShareWithFacebook(content, imageUrl, link);
            }
            return EmptyResponse;
        }

        /// <summary>
        /// The Twitter share takes only content and image URL; a "link" parameter is ignored.
        /// </summary>
        private byte[] ShareToTwitter(string url, string arguments)
        {
            var parameters = System.Web.HttpUtility.ParseQueryString(arguments);
            if (parameters != null)
            {
                var content = parameters["content"] ?? string.Empty;
                var imageUrl = parameters["imageUrl"] ?? string.Empty;
                
                AppData.Services.IShareService.ShareWithTwitter(content, imageUrl);
            }
            return EmptyResponse;
        }

        /// <summary>
        /// The email share takes a subject, the content and an image URL; any link is ignored.
        /// </summary>
        private byte[] ShareToEmail(string url, string arguments)
        {
            var parameters = System.Web.HttpUtility.ParseQueryString(arguments);
            if (parameters != null)
            {
                var subject = parameters["subject"] ?? string.Empty;
                var content = parameters["content"] ?? string.Empty;
                var imageUrl = parameters["imageUrl"] ?? string.Empty;
                
                AppData.Services.IShareService.ShareWithEmail(subject, content, imageUrl);
            }
            return EmptyResponse;
        }

        #endregion

        #region Message functions

        /// <summary>
        /// Expects "buttons" to be a JSON array of plain values. Each element becomes a label
        /// through Global.DBString. The callback reports the chosen index and that button's label,
        /// for example {"index": 1, "button": "Cancel"} for ["OK", "Cancel"]. The method itself
        /// returns null, and the answer comes only through the callback.
        /// </summary>
        private byte[] ShowMessage(string url, string arguments)
        {
            var parameters = System.Web.HttpUtility.ParseQueryString(arguments);
            if (parameters != null)
            {
                var buttonsJsArray = JArray.Parse(parameters["buttons"]);
                if (buttonsJsArray == null)
                    return null;

                string[] buttons = buttonsJsArray.Select((item) => Global.DBString((item as JValue).Value)).ToArray();

                AppData.Services.IUIService.ShowAlertMessage(parameters["title"], parameters["message"], buttons, (buttonIndex) =>
                {
                    var result = new JObject(new JProperty("index", new JValue(buttonIndex)),
                        new JProperty("button", new JValue(buttons[buttonIndex])));

                    if (IsLoaded("core"))
                    {
                        CurrentWindow.Browser.ExecuteScript(string.Format("window.App.Core.callback({0}, {1})", JsString(parameters["callbackIdentifier"]), result)
                            , false, 1000);
                    }
                }, false);
            }
            return null;
        }

        #endregion
    }
}
