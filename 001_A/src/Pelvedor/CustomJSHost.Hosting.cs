/*
 * Runs a downloaded JavaScript app inside the window's browser. Its folder is served from a local
 * web server on a port derived from the application id, and page requests are wired to native
 * handlers. Initialize binds the host to a CustomJSViewController, creates the server, subscribes
 * to the downloader, decides whether to fetch the source and shows a loading page. When data is
 * available, LoadStartPage resets the per-app caches, registers every route and loads the start
 * page; Start, Pause, Resume and Shutdown then drive the server. The string constants are
 * templates that the handlers fill, and modules records which bridge modules reported as loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;

using MitaDex;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;
using Newtonsoft.Json.Linq;

#pragma warning disable 0414
#pragma warning disable 0649

namespace Pelvedor
{
    /// <summary>
    /// Hosts a custom javascript app: its files are served by a local web server
    /// and requests from the page are bridged to native functionality.
    /// </summary>
    /// <remarks>
    /// This class is partial, due to its size.
    /// 
    /// This implementation calls javascript with the App.Core.callback method: all callbacks must have callbackIdentifier,
    /// but when not available, no callback will be invoked. Request will still be handled.
    /// </remarks>
    internal partial class CustomJSHost
    {

        #region private types

        /// <summary>
        /// Pairs a numeric code with a message for error replies.
        /// </summary>
        private struct JsonError
        {
            public int errorCode;
            public string error;
        }

        #endregion

        #region Statics

        /// <summary>
        /// File reads are held as delegates; LoadStartPage reads the start page text through
        /// ReadAllText.
        /// </summary>
        static readonly Func<string, byte[]> ReadAllBytes = File.ReadAllBytes;
        static readonly Func<string, string> ReadAllText = File.ReadAllText;

        static int Port = 30000;
        /// <summary>
        /// A single shared zero-length array is returned by every handler with no body, so no
        /// caller should write into it.
        /// </summary>
        static byte[] EmptyResponse = new byte[0];
        /// <summary>
        /// These base names are accepted as a start page, compared case-insensitively with the
        /// extension removed, so Index.html, HOME.htm or app.svg all qualify.
        /// </summary>
        static readonly string[] STARTFILES = new[] { "index", "default", "home", "app" };

        #endregion

        #region Templates

        /// <summary>
        /// Placeholders such as {css:BackgroundColor} are filled by the ThemeCss template when
        /// BuildTheme serves pelvedor/theme.css.
        /// </summary>
        private const string THEME_CSS = "\n            body { \n                background-color: {css:BackgroundColor}; \n                color: {css:TextColor}; \n            };\n        ";

        /// <summary>
        /// Bridge script served at pelvedor/core.js after the data script. It builds the PelveDor
        /// object, also exposed as Pelvedor, and turns execute(type, args) into an XMLHttpRequest
        /// GET of type?args. It sends window.alert and window.onerror to pelvedor/alert and
        /// getCurrentPosition to pelvedor/geo, both registered in LoadStartPage. debugExec
        /// evaluates a string and returns it as text; CallClient relies on this.
        /// </summary>
        private const string CORE_JS = "\n/*!\n* PelveDor Core.js\n* http://vendor.example/\n*\n* Version v{object:VERSION}\n*/\n(function (window, AM, undefined) {\n    try {\n        // Map PelveDor\n        var AM = window.PelveDor || {},\n            EventHooks = \"back segmentup segmentdown kill ready error newpage\".split(\" \"),\n            Events = {},\n            Version = '{object:VERSION}',\n            Protocol = {object:PROTOCOL},\n            isReady = false,\n            BaseUrl = '';\n \n        AM.init = function () {\n            AM.ready();\n        };\n \n        //Communicate Functions\n        AM.getVersion = function () {\n            return Version;\n        };\n        AM.getProtocol = function () {\n            return Protocol;\n        };\n        AM.pushPage = function (pageTitle, args) {\n            var analytics = false,\n                segments = false,\n                button = '';\n            if (typeof (pageTitle) !== 'string') {\n                return false;\n            }\n \n            //args is string then analyze\n            if (typeof (args) === 'boolean') {\n                analytics = true;\n            }\n \n            if (typeof (args) === 'object') {\n                if (args.segments) {\n                    segments = true;\n                }\n                if (args.analytics) {\n                    analytics = true;\n                }\n                if (args.button && typeof (args.button) === 'string') {\n                    button = args.button;\n                }\n            }\n \n            AM.execute('pelvedor/nav/push', pageTitle);\n            return true;\n        };\n        AM.popPage = function () {\n            AM.execute('pelvedor/nav/pop', 'dummy');\n            return true;\n        };\n\n        AM.setTitle = function (title) {\n            AM.execute('pelvedor/nav/title', title);\n        };\n \n        AM.execute = function (type, args, callback) {\n            var url = type;\n            if (typeof (args) === 'string' && args !== '') {\n                url = url + '?' + args;\n            } else if (typeof (args) === 'object' && args !== null) {\n                url = url + '?' + AM.helper.objToUrlString(args);\n            }\n \n            return AM.helper.httpRequest(url, callback);\n        };\n \n        //Setup handlers\n        AM.bind = function (event, fn) {\n            if (event === 'ready' && isReady === true) {\n                //Its Ready\n                fn();\n            }\n \n            if (EventHooks.indexOf(event) !== -1 && typeof (fn) === 'function') {\n                Events[event] = fn;\n                return true;\n            }\n            return false;\n        };\n        AM.unbind = function (event) {\n            if (EventHooks.indexOf(event) !== -1) {\n                Events[event] = undefined;\n                return true;\n            }\n            return false;\n        };\n        AM.trigger = function (event, arg) {\n            if (EventHooks.indexOf(event) !== -1) {\n                if (Events[event] && typeof (Events[event]) === 'function') {\n                    Events[event](arg);\n                    return true;\n                }\n            }\n            return false;\n        };\n        AM.ready = function () {\n            isReady = true;\n            AM.trigger('ready');\n        };\n \n        //log Errors + debug functions\n        AM.logError = function (msg, url, line, ex) {\n            AM.alert(msg);\n//            AM.trigger('error', { msg: msg, url: url, line: line });\n//            AM.execute('pelvedor/log', { level: 'ERROR', msg: msg, url: url, line: line });\n        };\n        AM.alert = function (str) {\n            AM.execute('pelvedor/alert', str);\n        };\n        AM.debugExec = function (str) {\n            try {\n                var result = eval(str);\n                if (typeof (result) === 'string' && result !== '') {\n                    return result;\n                }\n \n                if (typeof (result) === 'function') {\n                    var func = result.toString();\n                    func = func.replace(/\"/g, '\\\\\"');\n                    func = func.replace(/[\\r\\n]/g, \"<br />\");\n                    func = func.replace(/[\\t]/g, \"  \");\n                    return func;\n                }\n \n                if (typeof (result) === 'object') {\n                    var result = AM.helper.serializeObject(result);\n                    if (result.length > 1) {\n                        result = result.slice(0, -1);\n                    }\n                    return '{' + result + '}';\n                }\n \n                if (typeof (result) === 'undefined') {\n                    return 'ReferenceError: ' + str + ' is not defined';\n                }\n \n                return result;\n            } catch (e) {\n                return e.toString();\n            }\n        };\n \n        //Helpers\n        AM.helper = {\n            serializeObject: function (object, deep) {\n                //{\"location\":{}}\n                var str = '';\n                if (deep === undefined) {\n                    deep = 0;\n                }\n \n                for (var p in object) {\n                    if (object.hasOwnProperty(p)) {\n                        if (typeof (object[p]) === 'string' && object[p] !== '') {\n                            str += '\"' + p + '\":\"' + object[p] + '\",';\n                        } else if (typeof (object[p]) === 'number' || typeof (object[p]) === \"boolean\") {\n                            str += '\"' + p + '\":\"' + object[p] + '\",';\n                        } else {\n                            str += '\"' + p + '\": \"AMtype_' + typeof (object[p]) + '\",';\n                        }\n                    }\n                }\n \n                return str;\n            },\n            objToUrlString: function (obj) {\n                var str = '';\n                for (var p in obj) {\n                    if (obj.hasOwnProperty(p)) {\n                        str += p + '=' + encodeURIComponent(obj[p]) + '&';\n                    }\n                }\n                return str.slice(0, -1);\n            },\n            httpRequest: function (url, callback) {\n                var xhr;\n                if (window.XMLHttpRequest) { // code for IE7+, Firefox, Chrome, Opera, Safari\n                    xhr = new XMLHttpRequest();\n                } else { // code for IE6, IE5\n                    xhr = new ActiveXObject(\"Microsoft.XMLHTTP\");\n                }\n \n                xhr.onreadystatechange = function () {\n                    if (xhr.readyState == 4) {\n                        if (typeof (callback) === 'undefined') {\n                            return;\n                        }\n                        callback(xhr.responseText !== '' ? xhr.responseText : xhr.status);\n                    }\n                };\n \n                try {\n                    xhr.open(\"GET\", BaseUrl + url, true);\n                    xhr.send();\n                } catch (e) {\n                    if (e.name && e.name === 'NETWORK_ERR' && url.indexOf('pelvedor/') !== -1) {\n                        return;\n                    }\n \n                    window.PelveDor.logError(e.message, 'PelveDor Core', '84', null);\n                    callback(500);\n                }\n            }\n        };\n \n \n        //Expose to Global\n        window.PelveDor = AM;\n        window.Pelvedor = AM;\n \n        //Prototype default error object\n        window.onerror = function (message, url, lineNumber) {\n            //save error and send to server for example.\n            AM.logError(message, url, lineNumber, null);\n        };\n \n        //Prototype default alert object\n        window.alert = function (str) {\n            //Send Alert to Native\n            AM.alert(str);\n        };\n \n \n        window.navigator = window.navigator || {};\n        window.window.navigator.geolocation = window.navigator.geolocation || {};\n       \n        window.navigator.geolocation.getCurrentPosition = function (callback) {\n            AM.execute('pelvedor/geo', null, function (data) {\n            \ttry {\n\t            \teval('var geo=' + data );\n    \t            if (callback)\n        \t            callback(geo);\n                } catch (e) {\n\t                callback(null);\n                }\n            });\n        };\n \n        //Call Init after every thing is loaded\n        AM.init();\n    } catch (e) {\n        window.PelveDor.logError(e.message, 'PelveDor Core', '1', null);\n    }\n \n})(window, PelveDor);\n";

        /// <summary>
        /// BuildCore fills this from its PropertyBag. dataitem, styling and properties are inserted
        /// unquoted, so each must already be JSON text; language is wrapped in single quotes.
        /// </summary>
        private const string DATA_JS = "\nwindow.PelveDor = window.PelveDor || {};\nwindow.PelveDor.record = {object:dataitem};\nwindow.PelveDor.styling = {object:styling};\nwindow.PelveDor.data = {object:properties};\nwindow.PelveDor.language = '{object:language}';\n        ";

        /// <summary>
        /// {0} is a class name and {1} a color, giving three rules. For example, ("title", "#333")
        /// yields .title { color: #333; } plus .title-background and .title-border rules in the
        /// same color.
        /// </summary>
        private const string ColorClassTemplate = ".{0} {{ color: {1}; }}\n.{0}-background {{ background-color: {1}; }}\n.{0}-border {{ border-color: {1}; }}";

        /// <summary>
        /// [[title]] appears twice and [[message]] once. BuildPage replaces them all and logs the
        /// message when this template is used.
        /// </summary>
        private const string ErrorPageTemplate = "\n<html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1, maximum-scale=1\" />\n<title>[[title]]</title>\n<style media=\"all\" type=\"text/css\">\n    .billboard { font-family: Verdana; border: 1px solid #c99; background: #eee; color: #000; padding: 5px 5px 20px 5px; }\n    .billboard h1, .billboard h2, .billboard h3 { margin-top: 2px; margin-bottom: 5px; padding-right: 20px; color: #888; text-align: right; border-bottom: 1px solid #c00; }\n    .billboard { border-radius: 10px; -border-radius: 10px; -moz-border-radius: 10px; -webkit-border-radius: 10px; }\n</style>\n</head>\n<body style=\"padding:10px;background:#333;\"><div class=\"billboard\"><h2>[[title]]</h2>[[message]]</div></body>\n</html>\n";

        /// <summary>
        /// Initialize shows this while the app is fetched. It is a centred 64 px element whose
        /// background image turns once every 2 s through the rotating keyframes.
        /// </summary>
        private const string LoadingPageTemplate = "<!DOCTYPE html>\n<html>\n<head>\n    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1, maximum-scale=1\" />\n        <title>[[title]]</title>\n        <style type=\"text/css\">\n                #am-loader{\n                        left: 50%;\n                        top: 50%;\n                        position: absolute;\n                }\n\n                #am-loader .loader {\n                        margin: -32px;\n                        padding: 0;\n                        left: 0;\n                        right: 0;\n                        width: 64px;\n                        height: 64px;\n                        background-image: url(data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAD8AAAA/CAYAAABXXxDfAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAA2hpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuMy1jMDExIDY2LjE0NTY2MSwgMjAxMi8wMi8wNi0xNDo1NjoyNyAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wTU09Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9tbS8iIHhtbG5zOnN0UmVmPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvc1R5cGUvUmVzb3VyY2VSZWYjIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtcE1NOk9yaWdpbmFsRG9jdW1lbnRJRD0ieG1wLmRpZDowMTgwMTE3NDA3MjA2ODExODA4M0E5NjE1MUQwRTQ1QyIgeG1wTU06RG9jdW1lbnRJRD0ieG1wLmRpZDo2NTM0RUZFQURDRTAxMUUzQjJCQ0MwNUExNjQ4QzhCMiIgeG1wTU06SW5zdGFuY2VJRD0ieG1wLmlpZDo2NTM0RUZFOURDRTAxMUUzQjJCQ0MwNUExNjQ4QzhCMiIgeG1wOkNyZWF0b3JUb29sPSJBZG9iZSBQaG90b3Nob3AgQ1M2IChNYWNpbnRvc2gpIj4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6MDQ4MDExNzQwNzIwNjgxMTgwODNBOTYxNTFEMEU0NUMiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6MDE4MDExNzQwNzIwNjgxMTgwODNBOTYxNTFEMEU0NUMiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz7GniLbAAAJQElEQVR42tRbW29UVRQ+t7m0tEOhpXKpsWA0NiVySxAS4oOJj/rGL9D4I/wHRoO++oQvPuiDJj4YXkwkMfpi5BaCigkIAk0pLWPLdGbOze87XXu6e9xnZjrt0DkrWexD53a+ddtrrb2ObfWfhoQLYA/sgG2+cPr06a/iOA5s216JomgZf5rD/+/j+j6ur1Uqld8vX74c9+Om8DtrN7HN5IJHwcMCOBSOhGPFZ8+e/U6uI7mh1hrznyiiUG7iTz/jv5evXLmyMqjgqd3d4BLYBwca8DgFPPn9c+fOXUq/RuJnuMRCEEAchqGPy19w/e3Vq1f/GBTwBL1XzLkpoIOUpo1kAB+lONasgGwJ3wB/CSHc2inwNO994CK4LtrWNd2RDOBDkxBwo6GsiRBANiyB1vATri9CCP/2At7pETjN+5Bc0w9XNa13G6DSgo8N6wY3QWCMXNclB57nBYVC4QyuPztx4sSbvYDwNvl+3vCkBLKapu2oA0AV4TcwNOcocABGjuU1AjUKQF4LAZpr7DhOAd/zwfHjx2d837948+bNZj/A870HRLsKeJZP2wLYkc+5cq3W5D1BEDwBgGGYIF3HtdeIWx+BOSKMSK0pi4gAPJIAST6D97147NixT65du/a0F9PLIt7cfnBDOMjQti0AXW1fd0VQDXEN9fkNdPLkyXEsL4OPAMRr4NcBrkwtg31cUyhhKh60YozsCA60v4jrTyGAue0IeAp4XbvxOEPTnoAuyftWhDedqJw6daoAEG8A9NsAfQxmTiEEIoRAA98SBHcCEcAzrB9dv3798VbAE8zBNsCV/3oipJJod0nWbSEEtCmAPg/QDHAhBUBOJVDJCrJFAE/hVh/fuHGj2gt4vjYlIOoZwB1N07xelMjfF4IQXoEA3oMApsBNCMA3uEKkLKDZbM5BCBdMQbDTVjcpgLM07groXSKgB/0ETkJ6e3txcfFDaPR7gHIA0CbQVAyIxDKaENAktsTzmw14FeGaAIsygJfFxFes50zY2k4C3PtgG8yA6Esi1MoOISRH+Gv4/6/daJ7+u0fL2toBX9gJ4CRkdb8B1AVwDRaQpL0a8CQW0DWgeVrAu0ePHq2kv8MEfqINcEcCG4E/6beZdyJsZ38B/OdgnwIQ8K0AyHhAFwB4C+s7ncAPCzjfkKPbEtyGxNRr1gAQzPlPAP8CMYBBzk7t//R9ugSD46vQ/kvtwLczd0/MvbZTpt7GAljl/SDmH6eTIGof5k8hvJUFfkj+7xuyN2XuajsbOKpWq5cAfg4usLbXaeYv0Z/gD83Ozk6ZwO+WyG4yd6X1xV6ytedBd+/ejQD+GwFv6ZqXVpky/9Np8K6WkoaGur0gglm1BpiQzd2TRgdz/aQPIL0AFfgI/sjMzExZBz+qtZ6ykpklKwcE7f+I4Jc0O9LBj9qXHWBWBz+cUamp9DXYzly9n4RUdgFKv620r1lzIIURcUzrTQbP0JTQK7UVK0cErV+n5sXsW9pXVSF4/+HDhx1HonyU0Xvz8gi+Vqtx72/KthdI0GsJgF2ioaGhg45kaybgqvPSHNQI3y7yg+5R+9LwbPm98n0Wbo52sBBlNCgaVg4JgB+otr8W9JTmCb6izLqZ0Z1x8xLoDH7/WAt4gdYoZclLbKPq7Cxu05rKpeYB8AnNnQKQro+yCBvM5mhZRfusDqxtajbmgW7dusVSlw6vt7tCzRJsL9UOTgPPNQH4qhx3qfa3Ohdw8LeC1wFklHPwTQl6GzJXmj245HXYxpycg7fT9Yr8jUr1vZSZxxlukFv8BCl9/pZCIQCXVuFpfmD6YCxbYe6CHtJXnvZEqqRVGMUNkozPExOwDVFfVUWlPIIHuIqADgjUViefa0MP3AFXlVZN0V2dl7OD8yyHJj8CvE0tt0/cWw402PBY8aSOVycuYYbmc0cAPibg/Vgh5363luSQVgi4LmmsbdjmlOZztedPT08T1yjBS7BT7SxmfLG0upYcaU05GQJQ2dBInsD7vj+BlJaHFr4CLX7OY2wL4Jn0LKq8PrA2Dg7oZp878AA2CfANqd5UQ4PgI/H36p07dyIFtmalBgQ10/el7C3mAfjk5CRbcrugdYIPJL0NBbjNA05o/pGewf2rdW1MEZ9xYU9OqrlDhUKhLr26UJvkiujrIoA5HXwkdbsaI9lQGov2i9LyGlgaHx8fAehdnuc1WMZS2crfCbzZbPLMfmF+fj5M5+5VAZgOfComsK4fH+DIz51sSsxdaT3ROEtbgofGmdY+NBUuq2IBBUNBoyyDEts7iMjHxsYOQOOWmHzL17nyEBMad7GuPHr0qJpVtS1JUlMwRH6l/eFBi/4jIyMVaLsC8KtK6zR5BjnROM3dw/U/7UrWmhbdTebvi4XsESEMAvARmPqBYrG4yiDHYkYREztqneYO8MsLCwvVTvU6py3KGdpX5l8X/9/RAFgqlYbhzy8A9DPx9ZbGmb8CcNxoNNx6ve6B76Y/b5rApHlzgnHU2jgNrW99qqk5Ye3QTA40PQp8EwBd4xyulK9J7s7iBdpmNucCfBHrw+XlZb8b8Cryl8X/VaITGwQQiwvwfU+eV1Sn1cF/hyGAZ3L8lNQuMpmRJGp4nRovQhC1paWlBdMXtZu9nbfW5vBKWsAzCUBVflNW/+d0yuJuzM05ZelLLs99zlHNCmocJk+N29Vq9e+sL/M6tICYBh7UQKcFoGJAJDnChNWHCUz57j2yJjO8AJYMGjGac4MH2AjbnEuN47UCVg9/vtOuHdev2duyuErPs7fynSPCBWt9VijQYhF934bP2wh+BM7fHwJ4/v79Wq3WaNPpGZypa2t99KWo5RrqkKHtUxzUOOfuwUNsSWN90A74ZsGrmzugJTtbmbe3tczRSbmRPkjc6Vmd5Hdg/i2BQesPuuk59vKMDW90X8oMN/ukhWNwuVgTRmzYXrPuRVlYWcrXeavLg5atPGC021qf3mo1CTfp2ybw3X7OtdbH3IuyNVc32d3dUoXmSXTv+emqHgKgHk/KIvgFq4fW+nY9V8ccf8xaP8vv+rm6LgHrsUNpO5QstOcR2O1+orIsQuj2iUrd3G1ttbUY4WomXpBA+1QsbUv0vJ+lDa2Nj4qZZoDsFGi1TVLDy9b/ByQHDnyaMp+i1tY41S1WpXPfUmWC/0+AAQD9J5FNv7GOgwAAAABJRU5ErkJggg==);\n                        background-position: center center;\n                        background-repeat: no-repeat;\n                        position: absolute;\n                }\n                @-webkit-keyframes rotating {\n                        from{\n                            -webkit-transform: rotate(360deg);\n                        }\n                        to{\n                            -webkit-transform: rotate(0deg);\n                        }\n                }\n                @keyframes rotating {\n                        from{\n                            transform: rotate(360deg);\n                        }\n                        to{\n                            transform: rotate(0deg);\n                        }\n                }\n                .rotating {\n                        animation: rotating 2s linear infinite;\n                        -webkit-animation: rotating 2s linear infinite;\n                }\n        </style>\n</head>\n<body>\n        <div id=\"am-loader\">\n                <div class=\"loader rotating\"></div>\n        </div>\n</body>\n</html>\n";

        #endregion

        /// <summary>
        /// Local (http)Server instance
        /// </summary>
        LocalWebServer server;

        /// <summary>
        /// cache user js string
        /// </summary>
        string jsuser;

        /// <summary>
        /// cache properties js string
        /// </summary>
        string jsproperties;

        /// <summary>
        /// cache webservices js
        /// </summary>
        string webservices;

        /// <summary>
        /// There is one downloader per host. Initialize subscribes to its DataAvailable and
        /// DataError events, and LoadStartPage waits for IsAvailable before serving anything.
        /// </summary>
        private FileDownloader downloader = new FileDownloader();

        // jslibs
        TextTemplate ThemeCss = new TextTemplate(THEME_CSS);

        /// <summary>
        /// BuildCore fills DataJS with the gathered data, then appends CoreJS filled from the host
        /// object itself.
        /// </summary>
        TextTemplate DataJS = new TextTemplate(DATA_JS);
        TextTemplate CoreJS = new TextTemplate(CORE_JS);

        /// <summary>
        /// When this is set and a start file exists, LoadStartPage passes the file's path here and
        /// loads nothing into the browser itself.
        /// </summary>
        internal Action<string> DirectNavigation;
        /// <summary>
        /// Called with the app's source folder just before the server is cleared and pointed at
        /// that folder.
        /// </summary>
        internal Action<string> PrepareApplication;

        /// <summary>
        /// A pipe-delimited, lower-case list of loaded module names, such as "|camera||audio|". It
        /// is emptied on each start page load and replaced wholesale by Prepare.
        /// </summary>
        string modules = string.Empty;
        /// <summary>
        /// Starts one day in the past. LoadStartPage moves it 1500 ms ahead when the window's data
        /// is not ready, or 500 ms back when it is. DataReady sets it to the current time.
        /// </summary>
        DateTime dataReady = DateTime.UtcNow.AddDays(-1d);

        /// <summary>
        /// Maps a data type id to a conversion through the Global DB helpers. Decimal goes through
        /// DBDouble and is then cast to decimal.
        /// </summary>
        Dictionary<Guid, Func<object, object>> dataTypeConvertors;

        /// <summary>
        /// Gets the base url
        /// </summary>
        /// <value>The base url.</value>
        internal string BaseUrl { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the position is fixed for WebApp.
        /// </summary>
        /// <value><c>true</c> if position fixed; otherwise, <c>false</c>.</value>
        internal bool PositionFixed { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the viewport is scalable
        /// </summary>
        /// <value><c>true</c> if scale viewport; otherwise, <c>false</c>.</value>
        internal bool ScaleViewport { get; private set; }

        /// <summary>
        /// A case-insensitive map from one color name to another, for example TitleColor to
        /// HeaderTextColor and BodyColor to TextColor. The two cell entries map to themselves.
        /// </summary>
        Dictionary<string, string> colorInjection = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "TitleColor", "HeaderTextColor" },
            { "BodyColor", "TextColor" },
            { "SupportColor", "ThirdTextColor" },
            { "CellBackgroundColor", "CellBackgroundColor" },
            { "CellAlternatingBackgroundColor", "CellAlternatingBackgroundColor" }
        };

        /// <summary>
        /// Gets the dynamic URLS.
        /// </summary>
        /// <value>The dynamic URLS.</value>

        internal string[] DynamicUrls { get; private set; }

        //
        // Core version
        //

        [Obfuscation(Exclude=true)]
        internal string VERSION { get { return "1.0"; } }
        /// <summary>
        /// VERSION and PROTOCOL share their names with the {object:VERSION} and {object:PROTOCOL}
        /// placeholders in CORE_JS. The script quotes the version but writes the protocol bare, so
        /// PROTOCOL has to stay numeric.
        /// </summary>
        [Obfuscation(Exclude = true)]
        internal int PROTOCOL { get { return 1; } }

        /// <summary>
        /// Gets or sets the current window.
        /// </summary>
        /// <value>The current window.</value>
        internal CustomJSViewController CurrentWindow { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pelvedor.CustomJSHost"/> class.
        /// </summary>
        public CustomJSHost()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pelvedor.CustomJSHost"/> class.
        /// </summary>
        /// <param name="root">Root.</param>
        public CustomJSHost(CustomJSViewController root)
        {
            // Built before Initialize runs, so the map exists even when initialization fails.
            dataTypeConvertors = new Dictionary<Guid, Func<object, object>>
            {
                { Environment.DataTypes.Text, (value) => Global.DBString(value) },
                { Environment.DataTypes.DateTime, (value) => Global.DBDateTime(value) },
                { Environment.DataTypes.Decimal, (value) => (decimal)Global.DBDouble(value) },
                { Environment.DataTypes.Int, (value) => Global.DBInt(value) },
                { Environment.DataTypes.Bool, (value) => Global.DBBool(value) },
            };

            // The parameterless constructor passes null here. Initialize then fails before the
            // server is created and logs the exception, so server stays null and Start, Pause,
            // Resume and Shutdown do nothing.
            Initialize(root);
        }

        #region public methods

        /// <summary>
        /// Start this webapp instance
        /// </summary>
        public void Start()
        {
            // Each lifecycle method checks for a null server. That is the state after Shutdown or
            // after a failed Initialize.
            if (server != null)
            {
                server.Initialize();
            }
        }

        /// <summary>
        /// Shutdown this webapp instance.
        /// Clears the localserver.
        /// </summary>
        public void Shutdown()
        {
            if (server != null)
            {
                // Shutdown also drops the server, so a later Start or Resume has no effect. Pause
                // only stops it, and Resume restarts that same instance.
                server.Stop();
                server = null;
            }
        }

        public void Pause()
        {
            if (server != null)
            {
                server.Stop();
            }
        }

        public void Resume()
        {
            if (server != null)
            {
                server.Restart();
            }
        }

        /// <summary>
        /// Marks the data as ready now, overwriting the offset that LoadStartPage set.
        /// </summary>
        public void DataReady()
        {
            this.dataReady = DateTime.UtcNow;
        }

        #endregion

        /// <summary>
        /// The source id is read from the window's indexer with the keys "src" and "phonegapzip".
        /// It names the download, the cache folder and the settings key.
        /// </summary>
        internal string SrcGuid
        {
            get { return CurrentWindow[new[] { "src", "phonegapzip" }]; }
        }

        /// <summary>
        /// Gets the source file's modified-on date.
        /// </summary>
        /// <value>The source modified-on.</value>
        internal DateTimeOffset? SourceModifiedOn
        {
            get { return Global.DBDateTimeOffsetNull(CurrentWindow["SrcModified"]); }
        }

        /// <summary>
        /// Gets the application's setting storage key for modified-on.
        /// </summary>
        /// <value>The modified storage key.</value>
        internal string ModifiedStorageKey
        {
            // Upper-casing maps the same id in any letter case to one key, so "ab12" gives
            // "AB12_modified".
            get { return string.Format("{0}_modified", SrcGuid.ToUpper()); }
        }

        /// <summary>
        /// Source files live in a CustomJS subfolder of the app cache, named after the id.
        /// </summary>
        private string GetSourceFolder(string guid)
        {
            return Path.Combine(AppData.MitaDex.DreamApp.CacheFolder, "CustomJS", guid);
        }

        /// <summary>
        /// Derives a port from the application id: the 16 GUID bytes are summed, taken modulo 5000,
        /// and 30001 is added. Templated applications use their own Id; others use GetServerId. A
        /// byte sum of 1234 gives port 31235, and since 16 bytes sum to at most 4080, ports fall in
        /// 30001 to 34081.
        /// </summary>
        private int CalculatePort()
        {
            uint offset = 0;
            if (CurrentWindow.ApplicationItem.IsTemplated)
            {
                // All with a lambda that always returns true serves as a loop over every byte.
                CurrentWindow.ApplicationItem.Id.ToByteArray().All((b) =>
                {
                    offset += b;
                    return true;
                });
            }
            else
            {
                CurrentWindow.ApplicationItem.GetServerId().ToByteArray().All((b) =>
                {
                    offset += b;
                    return true;
                });
            }
            offset = offset % 5000;

            // In hosted mode only a log line is written; the port is left unchanged.
            if (AppData.IsHosted)
            {
                Log.Info("Need to add a modifier for multiple running simulators!");
            }
            return 30000 + 1 + (int)offset;
        }

        /// <summary>
        /// Initialize the specified root.
        /// </summary>
        /// <param name="root">Root.</param>
        public void Initialize(CustomJSViewController root)
        {
            // Everything sits in one try block. A failure is logged and the later steps are
            // skipped, including creating the server and setting BaseUrl.
            try
            {
                Arg.NotNull(root);

                // The window and the host are linked to each other before any setting is read from
                // the window.
                CurrentWindow = root;
                root.Host = this;

                ScaleViewport = Global.DBBool(root["scaleviewport"]);
                PositionFixed = Global.DBBool(root["positionfixed"]);
                // The last argument is true when SystemInfo.PlatformOS contains "Android" in any
                // letter case.
                server = new LocalWebServer(CalculatePort(), false, 12, SystemInfo.PlatformOS.IndexOf("Android", StringComparison.OrdinalIgnoreCase) >= 0);
                // On new data, the source's modified-on date, when known, is stored under
                // ModifiedStorageKey so a later start can skip the download. The app then loads on
                // the UI thread. Each call to Initialize adds another pair of handlers to the same
                // downloader.
                downloader.DataAvailable += (sender, e) =>
                {
                    if (SourceModifiedOn.HasValue)
                    {
                        AppData.Services.IApplicationSettingsService.SaveValue(ModifiedStorageKey, SourceModifiedOn.Value);
                    }
                    UIManager.Execute(() =>
                    {
                        LoadCustomJSApp(SrcGuid);
                    });
                };
                // On a download error, the browser shows the error page in place of the loading
                // page, provided a browser exists.
                downloader.DataError += (sender, e) =>
                {
                    UIManager.Execute(() =>
                    {
                        if (CurrentWindow.Browser != null)
                        {
                            CurrentWindow.Browser.LoadPage(BuildPage(ErrorPageTemplate, L.S["Loaderror"], L.S["The app is invalid."]), null);
                        }
                    });
                };

                // Hosted and live-view sessions always download. Otherwise a download is forced
                // only when the source has a modified-on date and the stored date is missing or
                // older. A stored date from last week against a source changed yesterday
                // downloads; equal dates do not.
                bool download = AppData.IsHosted || AppData.InLiveviewSession;
                if (!download)
                {
                    if (SourceModifiedOn.HasValue)
                    {
                        var modifiedOn = Global.DBDateTimeOffsetNull(AppData.Services.IApplicationSettingsService.LoadValue(ModifiedStorageKey, null));
                        if (!modifiedOn.HasValue || (modifiedOn.HasValue && modifiedOn.Value < SourceModifiedOn.Value))
                            download = true;
                    }
                }

                // GetFile's result decides a follow-up: non-empty data while the downloader is not
                // yet available triggers UrlDataUpdated on the UI thread.
                var data = downloader.GetFile(SrcGuid, download);
                if (data != null && data.Length > 0 && !downloader.IsAvailable)
                {
                    UIManager.Execute(() =>
                    {
                        downloader.UrlDataUpdated(SrcGuid);
                    });
                }
                // Built from the port the server itself reports, and ends with a slash.
                BaseUrl = string.Format("http://localhost:{0:D}/", server.Port);
                // The loading page stays until DataAvailable leads to LoadStartPage, or until
                // DataError swaps in the error page.
                CurrentWindow.InitializeBrowser(BuildPage(LoadingPageTemplate, L.S["Download"], L.S["The app is being downloaded."]));
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Replaces the loaded-module list only when the name equals the current SrcGuid; any other
        /// name is ignored.
        /// </summary>
        internal void Prepare(string name, string loaded)
        {
            if (SrcGuid == name)
            {
                this.modules = loaded;
            }
        }

        /// <summary>
        /// Both StartApp and LoadCustomJSApp end in LoadStartPage. StartApp always uses the current
        /// SrcGuid.
        /// </summary>
        internal void StartApp()
        {
            LoadStartPage(SrcGuid);
        }

        private void LoadCustomJSApp(string name)
        {
            LoadStartPage(name);
        }

        /// <summary>
        /// Loads the app's start page. It returns early without a window or browser, when the
        /// folder cannot be created, or while the downloader is not yet available. In that last
        /// case the DataAvailable handler is the path that calls it again.
        /// </summary>
        private void LoadStartPage(string appname)
        {
            Log.InfoWithCategory("customjs", "Starting jsapp: {0}", appname);
            if (CurrentWindow == null || CurrentWindow.Browser == null)
            {
                return;
            }
            try
            {
                string srcfolder = GetSourceFolder(appname);
                
                if (!Directory.Exists(srcfolder))
                {
                    try
                    {
                        Directory.CreateDirectory(srcfolder);
                    }
                    catch
                    {
                        Log.Info("Could not create app folder. Aborting.");
                        return;
                    }
                }
                if (!downloader.IsAvailable)
                {
                    Log.Info("Customjs", "Downloader is not done yet.");
                    return;
                }
                // The order matters. The hook sees the folder first, then the server is cleared
                // and repointed. The cached module list and js strings are then reset so nothing
                // from a previous load carries over.
                PrepareApplication?.Invoke(srcfolder);
                server.Clear();
                server.RootFolder = srcfolder;
                modules = string.Empty;
                jsproperties = null;
                jsuser = null;
                webservices = null;

                if (!CurrentWindow.IsDataReady)
                {
                    dataReady = DateTime.UtcNow.AddMilliseconds(1500d);
                }
                else
                {
                    dataReady = DateTime.UtcNow.AddMilliseconds(-500d);
                }
                // These are the URLs the host generates itself, all under BaseUrl, each matching a
                // route registered below.
                DynamicUrls = new[] {
                    BaseUrl + "/pelvedor/theme.css",
                    BaseUrl + "/pelvedor/core.js",

                    BaseUrl + "/bridge/core.js",
                    BaseUrl + "/bridge/camera.js",
                    BaseUrl + "/bridge/audio.js",
                    BaseUrl + "/bridge/webservices.js",
                    BaseUrl + "/bridge/data.js",
                    BaseUrl + "/bridge/styles.css"
                };

                // register custom url handlers
                server.Add("pelvedor/theme.css", BuildTheme);
                // The pelvedor/ routes back the CORE_JS bridge: the core script itself, the
                // refresh command, alerts and geolocation.
                server.Add("pelvedor/core.js", BuildCore);
                server.Add("pelvedor/exec", Execute);
                server.Add("pelvedor/alert", ShowAlert);
                server.Add("pelvedor/geo", this.HandleGeo);

                // The bridge/ routes serve the module scripts and the stylesheet that the app
                // includes.
                server.Add("bridge/core.js", this.GetCoreModule);
                server.Add("bridge/camera.js", this.GetCameraModule);
                server.Add("bridge/audio.js", this.GetAudioModule);
                server.Add("bridge/data.js", this.GetDataModule);
                server.Add("bridge/webservices.js", this.GetWebservicesModule);
                server.Add("bridge/styles.css", this.GetAppStyling);

                server.Add("app/webservice/execute/", this.ExecuteWebService);

                // The array overloads register one handler under two paths, so app/navigateTo and
                // app/core/navigateTo both reach NavigateTo.
                server.Add(new[] { "app/navigateTo", "app/core/navigateTo" }, this.NavigateTo);
                server.Add(new[] { "app/navigateToDetail", "app/core/navigateToDetail" }, this.AppCoreNavigateToDetail);

                server.Add(new[] { "app/getCurrentRecord", "app/core/getCurrentRecord" }, this.GetCurrentRecord);
                server.Add(new[] { "app/getRecords", "app/core/getRecords" }, this.GetRecords);

                server.Add(new[] { "app/goBack", "app/core/goBack" }, this.AppCoreGoBack);
                server.Add(new[] { "app/getVariable", "app/core/getVariable" }, this.AppCoreGetVariable);
                server.Add(new[] { "app/setVariable", "app/core/setVariable" }, this.AppCoreSetVariable);
                server.Add(new[] { "app/getImageUrl", "app/core/getImageUrl" }, this.AppCoreGetImageUrl);

                server.Add(new[] { "app/showLoader", "app/core/showLoader" }, this.AppCoreShowLoader);
                server.Add(new[] { "app/hideLoader", "app/core/hideLoader" }, this.AppCoreHideLoader);

                server.Add("app/audio/play", this.AppAudioPlay);
                server.Add("app/audio/playTrack", this.AppAudioPlayTrack);
                server.Add("app/audio/pause", this.AppAudioPause);
                server.Add("app/audio/stop", this.AppAudioStop);

                server.Add("app/core/cache/setItem", this.AppCoreCacheSetItem);
                server.Add("app/core/cache/getItem", this.AppCoreCacheGetItem);
                server.Add("app/core/cache/removeItem", this.AppCoreCacheRemoveItem);
                server.Add("app/core/cache/downloadImage", this.AppCoreCacheDownloadImage);

                server.Add("app/core/notification/createLocalNotification", this.AppCoreNotificationCreateLocalNotification);
                server.Add("app/core/notification/cancelLocalNotification", this.AppCoreNotificationCancelLocalNotification);
                server.Add("app/core/notification/showAlert", this.ShowMessage);
                
                server.Add("app/camera/takePicture", this.AppCameraTakePicture);
                server.Add("app/camera/storePicture", this.AppCameraStorePicture);

                server.Add("app/core/share", this.ShareToAll);
                server.Add("app/core/shareToFacebook", this.ShareToFacebook);
                server.Add("app/core/shareToTwitter", this.ShareToTwitter);
                server.Add("app/core/shareToEmail", this.ShareToEmail);

                var useStartFirsStartPage = true;
                // The first choice is an HTML file whose base name is in STARTFILES; *.htm* also
                // matches .html. A folder holding index.js and App.html picks App.html. When
                // several files qualify, the first one the file system returns wins.
                var startPageName = Directory.GetFileSystemEntries(srcfolder, "*.htm*").FirstOrDefault(name => STARTFILES.Contains(Path.GetFileNameWithoutExtension(name), StringComparer.OrdinalIgnoreCase));
                if (startPageName == null)
                {
                    useStartFirsStartPage = false;
                    // Failing that, any file with a start name is taken, for example home.svg. The
                    // flag becomes false so the page is loaded with the MIME type the server
                    // derives from the file name.
                    startPageName = Directory.GetFileSystemEntries(srcfolder, "*.*").FirstOrDefault(name => STARTFILES.Contains(Path.GetFileNameWithoutExtension(name), StringComparer.OrdinalIgnoreCase));
                }

                // File.Exists returns false for a null name. With no start file found, execution
                // falls through to the error page.
                if (DirectNavigation != null && File.Exists(startPageName))
                {
                    DirectNavigation(startPageName);
                    return;
                }

                // The page text is passed to the browser directly rather than fetched through the
                // local server.
                var startPage = File.Exists(startPageName) ? ReadAllText(startPageName) : BuildPage(ErrorPageTemplate, L.S["Loaderror"], L.S["No startpage found in the app."]);
                CurrentWindow.Browser.LoadPage(startPage, useStartFirsStartPage ? null : server.DetermineMimeType(startPageName));
            }
            catch (Exception ex)
            {
                // Any failure during loading shows the error page, if a browser is still present,
                // and is then logged.
                if (CurrentWindow.Browser != null)
                {
                    CurrentWindow.Browser.LoadPage(BuildPage(ErrorPageTemplate, L.S["Loaderror"], L.S["The app could not be loaded."]), null);
                }
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Names are stored lower-cased between pipes, so "Camera" is added once as "|camera|". The
        /// pipes stop "cam" from matching inside "camera".
        /// </summary>
        internal void ModuleLoaded(string name)
        {
            var check = string.Format("|{0}|", name.ToLowerInvariant());
            if (modules.IndexOf(check) < 0)
            {
                modules += check;
            }
        }

        /// <summary>
        /// Uses the same pipe-wrapped, lower-case lookup. It returns false after each LoadStartPage
        /// until the modules report again.
        /// </summary>
        internal bool IsLoaded(string name)
        {
            return modules.IndexOf(string.Format("|{0}|", name.ToLowerInvariant())) >= 0;
        }
    }
}
