/*
 * Serves the JavaScript and CSS modules that the hosted page requests under bridge/, filling them
 * with live app data. Each module is read from a bundled resource and passed through
 * InjectContent. InjectContent swaps fixed marker comments for generated script that assigns
 * App.User, App.Device, App.Properties, App.WebServices and App.BaseUrl. The user, properties and
 * web-service snippets are cached in fields that LoadStartPage clears, so each is built once per
 * app load. Serving the core module records "core" as loaded, and the callback code elsewhere
 * checks that before calling into the page. Small helpers build JSON error bodies and CSS names
 * from theme keys.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime;
using System.Linq;

using Android.Graphics;

using Pelvedor;
using MitaDex;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;
using Pelvedor.Services;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
    internal partial class CustomJSHost
    {
        #region API Bridge

        /// <summary>
        /// Gets the web services module.
        /// </summary>
        /// <returns>The web services module.</returns>
        /// <param name="url">URL.</param>
        /// <param name="arguments">Arguments.</param>
        private byte[] GetWebservicesModule(string url, string arguments)
        {
            // The url and arguments are ignored, so every request gets the same resource with its
            // inject markers filled in; the data, audio and camera modules below follow the same
            // pattern.
            return Encoding.UTF8.GetBytes(InjectContent(FileManager.ReadResourceAsString("Widgets/CustomJS/Resources/webServices.js")));
        }

        /// <summary>
        /// Gets the data module.
        /// </summary>
        /// <returns>The data module.</returns>
        /// <param name="url">URL.</param>
        /// <param name="arguments">Arguments.</param>
        private byte[] GetDataModule(string url, string arguments)
        {
            return Encoding.UTF8.GetBytes(InjectContent(FileManager.ReadResourceAsString("Widgets/CustomJS/Resources/data.js")));
        }

        /// <summary>
        /// Gets the audio module.
        /// </summary>
        /// <returns>The audio module.</returns>
        /// <param name="url">URL.</param>
        /// <param name="arguments">Arguments.</param>
        private byte[] GetAudioModule(string url, string arguments)
        {
            return Encoding.UTF8.GetBytes(InjectContent(FileManager.ReadResourceAsString("Widgets/CustomJS/Resources/audio.js")));
        }

        /// <summary>
        /// Gets the camera module.
        /// </summary>
        /// <returns>The camera module.</returns>
        /// <param name="url">URL.</param>
        /// <param name="arguments">Arguments.</param>
        private byte[] GetCameraModule(string url, string arguments)
        {
            return Encoding.UTF8.GetBytes(InjectContent(FileManager.ReadResourceAsString("Widgets/CustomJS/Resources/camera.js")));
        }

        /// <summary>
        /// Gets the core module.
        /// </summary>
        /// <returns>The core module.</returns>
        /// <param name="url">URL.</param>
        /// <param name="arguments">Arguments.</param>
        private byte[] GetCoreModule(string url, string arguments)
        {
            // Fetching the core.js
            try
            {
                // The core module is core.js followed by core_Native.js on a new line, and each is
                // injected separately, so markers in either file are filled.
                string contents = InjectContent(FileManager.ReadResourceAsString("Widgets/CustomJS/Resources/core.js"));

                string nativeAddition = InjectContent(FileManager.ReadResourceAsString("Widgets/CustomJS/Resources/core_Native.js"));

                // Hook up the native calls to the js calls
                var combinedCore = string.Format("{0}{1}{2}", contents, System.Environment.NewLine, nativeAddition);

                // "core" is marked loaded only after both resources were read and injected, so a
                // failed read leaves every callback path disabled, since they all check
                // IsLoaded("core").
                ModuleLoaded("core");
                return Encoding.UTF8.GetBytes(combinedCore);
            }
            catch (Exception)
            {
                // Any failure returns the shared zero-length array rather than an error body, and
                // "core" is not recorded.
                return EmptyResponse;
            }
        }

        /// <summary>
        /// Gets the application styling.
        /// </summary>
        /// <returns>The application styling.</returns>
        /// <param name="url">URL.</param>
        /// <param name="arguments">Arguments.</param>
        private byte[] GetAppStyling(string url, string arguments)
        {
            // Despite its name, address holds the stylesheet text, not a location.
            var address = FileManager.ReadResourceAsString("Widgets/CustomJS/Resources/styling.css");
            if (address != null)
            {
                foreach (var key in colorInjection.Keys)
                {
                    // The raw theme value is trimmed before ColorUtil.FromHex parses it, so
                    // surrounding whitespace in the theme does not reach the parser.
                    var color = ColorUtil.FromHex(CurrentWindow.Theme.GetRawColorValue(colorInjection[key]).Trim());
                    // Alpha is scaled from 0–255 to 0–1, and any comma becomes a dot so that
                    // cultures with a decimal comma still produce valid CSS. For example, A = 128
                    // gives 0.5019608. The key is lowercased to form the class name.
                    address = address.Replace(string.Format("/* Inject[{0}] */", key), string.Format(ColorClassTemplate, key.ToLower(), string.Format("rgba({0},{1},{2},{3})", color.R, color.G, color.B, (color.A / 255f).ToString().Replace(',', '.'))));
                }

                // After the color markers are replaced, the whole text runs through a TextTemplate
                // against the current theme, so any remaining theme placeholders resolve too.
                var template = new TextTemplate(address);
                if (template != null)
                {
                    return Encoding.UTF8.GetBytes(template.BuildText(CurrentWindow.Theme));
                }
            }

            // A missing stylesheet yields an empty body rather than an error.
            return EmptyResponse;
        }

        #endregion

        private void EvaluateScript(string scriptToBeEvaluated, Action callback = null)
        {
            // A null or empty script is rejected before any engine is built.
            Arg.NotNullOrEmpty("script", scriptToBeEvaluated);

            // Each call builds a new ScriptEngine over the running application's shared script
            // scope, so the script sees and changes that application's variables.
            var scriptEngine = new ScriptEngine(AppData.Services.IApplicationService.CurrentApplication.ScriptScope);
            if (scriptEngine != null)
            {
                scriptEngine.ParseScript(scriptToBeEvaluated);
                // The parsed script's "js"/"e" event is then executed. Callers write their scripts
                // as "js.e => ..." so that the parsed handler matches this event, and callback is
                // passed through to ExecuteEvent.
                scriptEngine.ExecuteEvent("js", "e", callback);
            }
        }

        /// <summary>
        /// JavaScript injected method
        /// </summary>
        /// <returns>The file contents with the injected values.</returns>
        private string InjectContent(string fileContents)
        {
            try
            {
                // Each marker is a whole JavaScript line comment, so an unreplaced marker is just
                // a comment. Here each marker is replaced by an assignment statement. GetDevice is
                // rebuilt on every call, while the user, properties and web-service snippets come
                // from their caches.
                return fileContents.Replace("//<!-- inject[User] -->", GetUser())
                                    .Replace("//<!-- inject[Device] -->", GetDevice())
                                    .Replace("//<!-- inject[Properties] -->", GetJavaScriptBlockProperties())
                                    .Replace("//<!-- inject[WebServices] -->", GetWebServicesForApplication())
                                    .Replace("//<!-- inject[BaseUrl] -->", string.Format("App.BaseUrl = '{0}';", BaseUrl));
            }
            catch (Exception ex)
            {
                // If any generator throws, the message is logged at info level and the unmodified
                // file is returned, so the page loads without the injected objects.
                Log.Info("Caught error: {0}", ex.Message);
            }
            return fileContents;
        }

        /// <summary>
        /// JavaScript injected method
        /// </summary>
        /// <returns>The web services for application.</returns>
        private string GetWebServicesForApplication()
        {
            // Cached after the first build; LoadStartPage resets this field to null for each app
            // load.
            if (webservices != null)
                return webservices;

            var sb = new StringBuilder();

            var services = AppData.Services.IApplicationService.CurrentApplication.Webservices;
            // When there is no web service list, the result is an empty string that is not cached,
            // so the next call checks again.
            if (services == null)
                return string.Empty;

            // Only services flagged IsLive are exposed to the page.
            var liveServices = services.Where(svc => svc.IsLive).ToList();
            foreach (var webService in liveServices)
            {
                // A service whose data throws is logged as a warning and left out, while the
                // others still appear.
                try
                {
                    var jWebService = new JObject(
                        new JProperty("__id", new JValue(webService.Id)),
                        new JProperty("name", new JValue(webService.ApplicationItem.VariableName)),
                        new JProperty("displayName", new JValue(webService.ApplicationItem.Caption)),
                        new JProperty("httpMethod", new JValue(webService.HttpMethod.ToString())));
                    jWebService.Add(new JProperty("bodyContentType", webService.BodyContentType.ToString()));
                    if (webService.InputParameters != null && webService.InputParameters.Count > 0)
                    {
                        var inputParameters = new JObject();
                        foreach (var parameter in webService.InputParameters)
                        {
                            // When two input parameters share a name, the first one is kept and
                            // later ones are skipped.
                            if (inputParameters.Property(parameter.Name) == null)
                            {
                                inputParameters.Add(new JProperty(parameter.Name,
                                new JObject(
                                    new JProperty("__id", new JValue(parameter.Id)),
                                    new JProperty("type", new JValue(parameter.DataType)),
                                    new JProperty("style", new JValue(parameter.ParameterType.ToString())),
                                    new JProperty("isRequired", new JValue(parameter.IsRequired)),
                                    new JProperty("value", new JValue(parameter.GetValue()))
                                )));
                            }
                        }
                        jWebService.Add(new JProperty("inputParameters", inputParameters));
                    }
                    // The execute value is stored as a string wrapped in [FUNCTION] markers,
                    // because a JObject can only hold it as a quoted string.
                    jWebService.Add(new JProperty("execute", new JValue(string.Format("[FUNCTION]function (callback) {{ _executeWebService(App.WebServices.{0}, callback); }}[/FUNCTION]", webService.ApplicationItem.VariableName))));

                    // After serialization, removing each quote-plus-marker pair turns that string
                    // into a real function literal. Example: for VariableName news the output is
                    // var news = App.WebServices.news = { ..., "execute": function (callback) {
                    // _executeWebService(App.WebServices.news, callback); } }; which defines both
                    // a global and an App.WebServices entry.
                    sb.AppendLine("var {0} = App.WebServices.{0} = {1};", webService.ApplicationItem.VariableName, jWebService.ToString().Replace("\"[FUNCTION]", string.Empty).Replace("[/FUNCTION]\"", string.Empty));
                }
                catch (Exception ex)
                {
                    Log.Warning(ex);
                }
            }

            // Assigns and returns in one step, so even an empty result from a list with no live
            // services is cached.
            return webservices = sb.ToString();
        }

        /// <summary>
        /// JavaScript injected method
        /// </summary>
        /// <returns>The user.</returns>
        private string GetUser()
        {
            if (jsuser != null)
                return jsuser;

            var user = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
            // With no application user the result is an empty string that is not cached, so a user
            // who signs in later is picked up.
            if (user == null)
                return string.Empty;

            // The page never sees the raw account id. Instead, id is the combined hash of the
            // account id's hash and the application id's hash, as text, so it depends on both.
            string userId = HashHelper.CombineHash(user.AccountId.GetHashCodeSafe(), AppData.Services.IApplicationService.CurrentApplication.Id.GetHashCodeSafe()).ToString();
            var jUser = new JObject(
                new JProperty("id", new JValue(userId)),
                new JProperty("name", new JValue(user.FullName)),
                new JProperty("email", new JValue(user.EmailAddress)),
                new JProperty("role", new JValue(user.Level.ToString())),
                new JProperty("phonenumber", new JValue(user.PhoneNumber)));

            // Cached until LoadStartPage clears it.
            return jsuser = string.Format("var User = App.User = {0};", jUser.ToString());
        }

        /// <summary>
        /// JavaScript injected method
        /// </summary>
        /// <returns>The device.</returns>
        private string GetDevice()
        {
            string platform = SystemInfo.PlatformName;
            string device = SystemInfo.Model;

            string userId = string.Empty;
            var user = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
            if (user != null)
            {
                // Unlike GetUser, this id is derived from user.Id rather than AccountId, and it
                // stays empty when nobody is signed in.
                userId = HashHelper.CombineHash(user.Id.GetHashCodeSafe(), AppData.Services.IApplicationService.CurrentApplication.Id.GetHashCodeSafe()).ToString();
            }
            var jdevice = new JObject(
                new JProperty("version", new JValue(SystemInfo.PlatformOS)),
                new JProperty("platform", new JValue(platform)),
                new JProperty("model", new JValue(device)),
                new JProperty("id", new JValue(userId)),
                new JProperty("devicetoken", new JValue(SystemInfo.LoadSetting("devicetoken", string.Empty))));

            // Not cached, so the device token read from settings is current each time a module is
            // served.
            return string.Format("var Device = App.Device = {0};", jdevice.ToString());
        }

        /// <summary>
        /// JavaScript injected method
        /// </summary>
        /// <returns>The javascript block properties.</returns>
        private string GetJavaScriptBlockProperties()
        {
            if (jsproperties != null)
                return jsproperties;

            // The fixed system keys carry a double-underscore prefix, and published properties are
            // added beside them.
            var properties = new JObject(
                new JProperty("__id", new JValue(CurrentWindow.ApplicationItem.Id)),
                new JProperty("__parentid", new JValue(CurrentWindow.ApplicationItem.Parent.Id)),
                new JProperty("__applicationid", new JValue(AppData.Services.IApplicationService.CurrentApplication.Id)),
                new JProperty("__icon", new JValue(AppData.GetImageUrl(CurrentWindow.ApplicationItem.Image))),
                new JProperty("__caption", new JValue(CurrentWindow.ApplicationItem.Caption)),
                new JProperty("__apiurl", new JValue(AppData.MitaDex.ApiUrl)),
                new JProperty("__language", new JValue(L.Language)));
            
            // If any item on the parent chain has a custom block definition, the nearest one
            // contributes its id as __blueblockid.
            var definition = GetCustomBlockDefinitionIfAvailable(CurrentWindow.ApplicationItem);
            if (definition != null)
            {
                properties.Add(new JProperty("__blueblockid", new JValue(definition.Id)));
            }

            string propertiesXml = CurrentWindow.ApplicationItem["PublishedProperties"];
            // Only a non-empty PublishedProperties value is deserialized; otherwise just the fixed
            // keys are emitted.
            if (Global.DBString(propertiesXml).Length > 0)
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(CustomJSPropertiesInfo));

                // Deserialize
                using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(propertiesXml)))
                {
                    using (var xmlTextReader = new System.Xml.XmlTextReader(memoryStream))
                    {
                        // DTD processing is prohibited and no resolver is set, so the reader
                        // processes no DTD and fetches no external resources while reading the
                        // published XML.
                        xmlTextReader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                        xmlTextReader.XmlResolver = null;

                        CustomJSPropertiesInfo propertyInfo = null;
                        // A malformed document is logged and leaves propertyInfo null, so only the
                        // fixed keys are emitted.
                        try
                        {
                            propertyInfo = serializer.Deserialize(xmlTextReader) as CustomJSPropertiesInfo;
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Error converting published properties to json: {0}", ex.ToString());
                        }

                        if (propertyInfo != null)
                        {
                            foreach (var item in propertyInfo.Values)
                            {
                                // Each default value is a template and is expanded against the
                                // window's current item before use.
                                var template = new TextTemplate(item.DefaultValue);
                                item.DefaultValue = template.BuildText(CurrentWindow.CurrentItem);

                                // Data type Guids without an entry in dataTypeConvertors fall back
                                // to plain string conversion.
                                Func<object, object> convertor = (input) => Global.DBString(input);
                                if (dataTypeConvertors.ContainsKey(item.Type))
                                {
                                    convertor = dataTypeConvertors[item.Type];
                                }
                                // Spaces in a key become underscores so the key works as a
                                // JavaScript property name, and a non-empty Value wins over the
                                // expanded default. Example: key "Max Items" of Int type, with an
                                // empty Value and default "5", gives "Max_Items": 5.
                                properties.Add(new JProperty(item.Key.Replace(' ', '_'), new JValue(string.IsNullOrEmpty(item.Value) ? convertor(item.DefaultValue) : convertor(item.Value))));
                            }
                        }
                    }
                }
            }

            // Cached until LoadStartPage clears it.
            return jsproperties = string.Format("var Properties = App.Properties = {0};", properties.ToString());
        }

        // Build a JSON object with valid error code.
        private string BuildJsonError(int code, string message = null)
        {
            var errorObj = new JsonError() { errorCode = code, error = message };
            // Example: code 500 with message "No valid key has been specified" serializes to
            // {"errorCode":500,"error":"No valid key has been specified"}, and a null message is
            // written as "error":null.
            return JsonConvert.SerializeObject(errorObj);
        }

        private byte[] SendError(int code, string message = null)
        {
            return Encoding.UTF8.GetBytes(BuildJsonError(code, message));
        }

        private byte[] SendString(string value)
        {
            return Encoding.UTF8.GetBytes(value);
        }

        private string CSSName(string name)
        {
            // Lowercases the first character and turns every dot into an underscore, so
            // "Header.Text" becomes "header_Text".
            return (char.ToLowerInvariant(name[0]) + (name.Length > 1 ? name.Substring(1) : string.Empty)).Replace('.', '_');
        }

        private string GenerateStyling(string name)
        {
            // Builds a brace block with one ".name: value;" line per active theme color, then a
            // blank line, then one line per theme image pointing at /app/img/ plus the image
            // value. Example: color TextColor with value #000 gives ".textColor: #000;".
            return string.Format("{{\n\t{0}\n\n\t{1}\n}}", string.Join("\n\t", ThemeBase.ActiveTheme.Colors.Select((kvp) => string.Format(".{0}: {1};", CSSName(kvp.Key), kvp.Value))),
             string.Join("\n\t", ThemeBase.ActiveTheme.Images.Select((kvp) => string.Format(".{0}: url(/app/img/{1});", CSSName(kvp.Key), kvp.Value))));
        }
    }
}
