/*
 * Hosts a package's web page in a native window and serves native data and actions to it through a
 * ZZL server whose port is derived from the application item's Guid. DL(window) attaches the
 * window, creates the server, subscribes to the WHL package events and requests the package;
 * OnPackageDownloaded saves the package stamp and queues Load. Load points the server at the
 * package folder, passes each (path, query) → byte[] handler method to server.Z, resets the
 * per-load caches and puts the index HTML into the browser. Most handlers reply with an empty
 * array and answer later by running a callback script in the browser. Those callbacks are sent
 * only after GetBridgeScript has registered the bridge feature for the current load.
 * dataAvailableAt lets record requests made shortly after a load wait briefly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Serialization;
using Android.OS;
using Environment = System.Environment;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MJ = Pelvedor.Environment;

namespace A
{
    /// <summary>
    /// Holds all hosting state for one window: its server, package store, renderers, feature
    /// markers and cached scripts.
    /// </summary>
    internal sealed class HybridBrowserHost
    {
        private const string BodyStyleTemplate = "\n            body { \n                background-color: {css:BackgroundColor}; \n                color: {css:TextColor}; \n            };\n        ";
        private const string CoreScriptTemplate = "\n/*!\n* PelveDor Core.js\n* http://PelveDor.com/\n*\n* Version v{object:VERSION}\n*/\n(function (window, AM, undefined) {\n    try {\n        // Map PelveDor\n        var AM = window.PelveDor || {},\n            EventHooks = \"back segmentup segmentdown kill ready error newpage\".split(\" \"),\n            Events = {},\n            Version = '{object:VERSION}',\n            Protocol = {object:PROTOCOL},\n            isReady = false,\n            BaseUrl = '';\n \n        AM.init = function () {\n            AM.ready();\n        };\n \n        //Communicate Functions\n        AM.getVersion = function () {\n            return Version;\n        };\n        AM.getProtocol = function () {\n            return Protocol;\n        };\n        AM.pushPage = function (pageTitle, args) {\n            var analytics = false,\n                segments = false,\n                button = '';\n            if (typeof (pageTitle) !== 'string') {\n                return false;\n            }\n \n            //args is string then analyze\n            if (typeof (args) === 'boolean') {\n                analytics = true;\n            }\n \n            if (typeof (args) === 'object') {\n                if (args.segments) {\n                    segments = true;\n                }\n                if (args.analytics) {\n                    analytics = true;\n                }\n                if (args.button && typeof (args.button) === 'string') {\n                    button = args.button;\n                }\n            }\n \n            AM.execute('pelvedor/nav/push', pageTitle);\n            return true;\n        };\n        AM.popPage = function () {\n            AM.execute('pelvedor/nav/pop', 'dummy');\n            return true;\n        };\n\n        AM.setTitle = function (title) {\n            AM.execute('pelvedor/nav/title', title);\n        };\n \n        AM.execute = function (type, args, callback) {\n            var url = type;\n            if (typeof (args) === 'string' && args !== '') {\n                url = url + '?' + args;\n            } else if (typeof (args) === 'object' && args !== null) {\n                url = url + '?' + AM.helper.objToUrlString(args);\n            }\n \n            return AM.helper.httpRequest(url, callback);\n        };\n \n        //Setup handlers\n        AM.bind = function (event, fn) {\n            if (event === 'ready' && isReady === true) {\n                //Its Ready\n                fn();\n            }\n \n            if (EventHooks.indexOf(event) !== -1 && typeof (fn) === 'function') {\n                Events[event] = fn;\n                return true;\n            }\n            return false;\n        };\n        AM.unbind = function (event) {\n            if (EventHooks.indexOf(event) !== -1) {\n                Events[event] = undefined;\n                return true;\n            }\n            return false;\n        };\n        AM.trigger = function (event, arg) {\n            if (EventHooks.indexOf(event) !== -1) {\n                if (Events[event] && typeof (Events[event]) === 'function') {\n                    Events[event](arg);\n                    return true;\n                }\n            }\n            return false;\n        };\n        AM.ready = function () {\n            isReady = true;\n            AM.trigger('ready');\n        };\n \n        //log Errors + debug functions\n        AM.logError = function (msg, url, line, ex) {\n            AM.alert(msg);\n//            AM.trigger('error', { msg: msg, url: url, line: line });\n//            AM.execute('pelvedor/log', { level: 'ERROR', msg: msg, url: url, line: line });\n        };\n        AM.alert = function (str) {\n            AM.execute('pelvedor/alert', str);\n        };\n        AM.debugExec = function (str) {\n            try {\n                var result = eval(str);\n                if (typeof (result) === 'string' && result !== '') {\n                    return result;\n                }\n \n                if (typeof (result) === 'function') {\n                    var func = result.toString();\n                    func = func.replace(/\"/g, '\\\\\"');\n                    func = func.replace(/[\\r\\n]/g, \"<br />\");\n                    func = func.replace(/[\\t]/g, \"  \");\n                    return func;\n                }\n \n                if (typeof (result) === 'object') {\n                    var result = AM.helper.serializeObject(result);\n                    if (result.length > 1) {\n                        result = result.slice(0, -1);\n                    }\n                    return '{' + result + '}';\n                }\n \n                if (typeof (result) === 'undefined') {\n                    return 'ReferenceError: ' + str + ' is not defined';\n                }\n \n                return result;\n            } catch (e) {\n                return e.toString();\n            }\n        };\n \n        //Helpers\n        AM.helper = {\n            serializeObject: function (object, deep) {\n                //{\"location\":{}}\n                var str = '';\n                if (deep === undefined) {\n                    deep = 0;\n                }\n \n                for (var p in object) {\n                    if (object.hasOwnProperty(p)) {\n                        if (typeof (object[p]) === 'string' && object[p] !== '') {\n                            str += '\"' + p + '\":\"' + object[p] + '\",';\n                        } else if (typeof (object[p]) === 'number' || typeof (object[p]) === \"boolean\") {\n                            str += '\"' + p + '\":\"' + object[p] + '\",';\n                        } else {\n                            str += '\"' + p + '\": \"AMtype_' + typeof (object[p]) + '\",';\n                        }\n                    }\n                }\n \n                return str;\n            },\n            objToUrlString: function (obj) {\n                var str = '';\n                for (var p in obj) {\n                    if (obj.hasOwnProperty(p)) {\n                        str += p + '=' + encodeURIComponent(obj[p]) + '&';\n                    }\n                }\n                return str.slice(0, -1);\n            },\n            httpRequest: function (url, callback) {\n                var xhr;\n                if (window.XMLHttpRequest) { // code for IE7+, Firefox, Chrome, Opera, Safari\n                    xhr = new XMLHttpRequest();\n                } else { // code for IE6, IE5\n                    xhr = new ActiveXObject(\"Microsoft.XMLHTTP\");\n                }\n \n                xhr.onreadystatechange = function () {\n                    if (xhr.readyState == 4) {\n                        if (typeof (callback) === 'undefined') {\n                            return;\n                        }\n                        callback(xhr.responseText !== '' ? xhr.responseText : xhr.status);\n                    }\n                };\n \n                try {\n                    xhr.open(\"GET\", BaseUrl + url, true);\n                    xhr.send();\n                } catch (e) {\n                    if (e.name && e.name === 'NETWORK_ERR' && url.indexOf('pelvedor/') !== -1) {\n                        return;\n                    }\n \n                    window.PelveDor.logError(e.message, 'PelveDor Core', '84', null);\n                    callback(500);\n                }\n            }\n        };\n \n \n        //Expose to Global\n        window.PelveDor = AM;\n        window.Pelvedor = AM;\n \n        //Prototype default error object\n        window.onerror = function (message, url, lineNumber) {\n            //save error and send to server for example.\n            AM.logError(message, url, lineNumber, null);\n        };\n \n        //Prototype default alert object\n        window.alert = function (str) {\n            //Send Alert to Native\n            AM.alert(str);\n        };\n \n \n        window.navigator = window.navigator || {};\n        window.window.navigator.geolocation = window.navigator.geolocation || {};\n       \n        window.navigator.geolocation.getCurrentPosition = function (callback) {\n            AM.execute('pelvedor/geo', null, function (data) {\n            \ttry {\n\t            \teval('var geo=' + data );\n    \t            if (callback)\n        \t            callback(geo);\n                } catch (e) {\n\t                callback(null);\n                }\n            });\n        };\n \n        //Call Init after every thing is loaded\n        AM.init();\n    } catch (e) {\n        window.PelveDor.logError(e.message, 'PelveDor Core', '1', null);\n    }\n \n})(window, PelveDor);\n";
        private const string DataScriptTemplate = "\nwindow.PelveDor = window.PelveDor || {};\nwindow.PelveDor.record = {object:dataitem};\nwindow.PelveDor.styling = {object:styling};\nwindow.PelveDor.data = {object:properties};\nwindow.PelveDor.language = '{object:language}';\n        ";
        private const string ColorClassTemplate = ".{0} {{ color: {1}; }}\n.{0}-background {{ background-color: {1}; }}\n.{0}-border {{ border-color: {1}; }}";
        private const string MessagePageTemplate = "\n<html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1, maximum-scale=1\" />\n<title>[[title]]</title>\n<style media=\"all\" type=\"text/css\">\n    .billboard { font-family: Verdana; border: 1px solid #c99; background: #eee; color: #000; padding: 5px 5px 20px 5px; }\n    .billboard h1, .billboard h2, .billboard h3 { margin-top: 2px; margin-bottom: 5px; padding-right: 20px; color: #888; text-align: right; border-bottom: 1px solid #c00; }\n    .billboard { border-radius: 10px; -border-radius: 10px; -moz-border-radius: 10px; -webkit-border-radius: 10px; }\n</style>\n</head>\n<body style=\"padding:10px;background:#333;\"><div class=\"billboard\"><h2>[[title]]</h2>[[message]]</div></body>\n</html>\n";
        private const string LoaderPageTemplate = "<!DOCTYPE html>\n<html>\n<head>\n    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1, maximum-scale=1\" />\n        <title>[[title]]</title>\n        <style type=\"text/css\">\n                #am-loader{\n                        left: 50%;\n                        top: 50%;\n                        position: absolute;\n                }\n\n                #am-loader .loader {\n                        margin: -32px;\n                        padding: 0;\n                        left: 0;\n                        right: 0;\n                        width: 64px;\n                        height: 64px;\n                        background-image: url(data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAD8AAAA/CAYAAABXXxDfAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAA2hpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuMy1jMDExIDY2LjE0NTY2MSwgMjAxMi8wMi8wNi0xNDo1NjoyNyAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wTU09Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9tbS8iIHhtbG5zOnN0UmVmPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvc1R5cGUvUmVzb3VyY2VSZWYjIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtcE1NOk9yaWdpbmFsRG9jdW1lbnRJRD0ieG1wLmRpZDowMTgwMTE3NDA3MjA2ODExODA4M0E5NjE1MUQwRTQ1QyIgeG1wTU06RG9jdW1lbnRJRD0ieG1wLmRpZDo2NTM0RUZFQURDRTAxMUUzQjJCQ0MwNUExNjQ4QzhCMiIgeG1wTU06SW5zdGFuY2VJRD0ieG1wLmlpZDo2NTM0RUZFOURDRTAxMUUzQjJCQ0MwNUExNjQ4QzhCMiIgeG1wOkNyZWF0b3JUb29sPSJBZG9iZSBQaG90b3Nob3AgQ1M2IChNYWNpbnRvc2gpIj4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6MDQ4MDExNzQwNzIwNjgxMTgwODNBOTYxNTFEMEU0NUMiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6MDE4MDExNzQwNzIwNjgxMTgwODNBOTYxNTFEMEU0NUMiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz7GniLbAAAJQElEQVR42tRbW29UVRQ+t7m0tEOhpXKpsWA0NiVySxAS4oOJj/rGL9D4I/wHRoO++oQvPuiDJj4YXkwkMfpi5BaCigkIAk0pLWPLdGbOze87XXu6e9xnZjrt0DkrWexD53a+ddtrrb2ObfWfhoQLYA/sgG2+cPr06a/iOA5s216JomgZf5rD/+/j+j6ur1Uqld8vX74c9+Om8DtrN7HN5IJHwcMCOBSOhGPFZ8+e/U6uI7mh1hrznyiiUG7iTz/jv5evXLmyMqjgqd3d4BLYBwca8DgFPPn9c+fOXUq/RuJnuMRCEEAchqGPy19w/e3Vq1f/GBTwBL1XzLkpoIOUpo1kAB+lONasgGwJ3wB/CSHc2inwNO994CK4LtrWNd2RDOBDkxBwo6GsiRBANiyB1vATri9CCP/2At7pETjN+5Bc0w9XNa13G6DSgo8N6wY3QWCMXNclB57nBYVC4QyuPztx4sSbvYDwNvl+3vCkBLKapu2oA0AV4TcwNOcocABGjuU1AjUKQF4LAZpr7DhOAd/zwfHjx2d837948+bNZj/A870HRLsKeJZP2wLYkc+5cq3W5D1BEDwBgGGYIF3HtdeIWx+BOSKMSK0pi4gAPJIAST6D97147NixT65du/a0F9PLIt7cfnBDOMjQti0AXW1fd0VQDXEN9fkNdPLkyXEsL4OPAMRr4NcBrkwtg31cUyhhKh60YozsCA60v4jrTyGAue0IeAp4XbvxOEPTnoAuyftWhDedqJw6daoAEG8A9NsAfQxmTiEEIoRAA98SBHcCEcAzrB9dv3798VbAE8zBNsCV/3oipJJod0nWbSEEtCmAPg/QDHAhBUBOJVDJCrJFAE/hVh/fuHGj2gt4vjYlIOoZwB1N07xelMjfF4IQXoEA3oMApsBNCMA3uEKkLKDZbM5BCBdMQbDTVjcpgLM07groXSKgB/0ETkJ6e3txcfFDaPR7gHIA0CbQVAyIxDKaENAktsTzmw14FeGaAIsygJfFxFes50zY2k4C3PtgG8yA6Esi1MoOISRH+Gv4/6/daJ7+u0fL2toBX9gJ4CRkdb8B1AVwDRaQpL0a8CQW0DWgeVrAu0ePHq2kv8MEfqINcEcCG4E/6beZdyJsZ38B/OdgnwIQ8K0AyHhAFwB4C+s7ncAPCzjfkKPbEtyGxNRr1gAQzPlPAP8CMYBBzk7t//R9ugSD46vQ/kvtwLczd0/MvbZTpt7GAljl/SDmH6eTIGof5k8hvJUFfkj+7xuyN2XuajsbOKpWq5cAfg4usLbXaeYv0Z/gD83Ozk6ZwO+WyG4yd6X1xV6ytedBd+/ejQD+GwFv6ZqXVpky/9Np8K6WkoaGur0gglm1BpiQzd2TRgdz/aQPIL0AFfgI/sjMzExZBz+qtZ6ykpklKwcE7f+I4Jc0O9LBj9qXHWBWBz+cUamp9DXYzly9n4RUdgFKv620r1lzIIURcUzrTQbP0JTQK7UVK0cErV+n5sXsW9pXVSF4/+HDhx1HonyU0Xvz8gi+Vqtx72/KthdI0GsJgF2ioaGhg45kaybgqvPSHNQI3y7yg+5R+9LwbPm98n0Wbo52sBBlNCgaVg4JgB+otr8W9JTmCb6izLqZ0Z1x8xLoDH7/WAt4gdYoZclLbKPq7Cxu05rKpeYB8AnNnQKQro+yCBvM5mhZRfusDqxtajbmgW7dusVSlw6vt7tCzRJsL9UOTgPPNQH4qhx3qfa3Ohdw8LeC1wFklHPwTQl6GzJXmj245HXYxpycg7fT9Yr8jUr1vZSZxxlukFv8BCl9/pZCIQCXVuFpfmD6YCxbYe6CHtJXnvZEqqRVGMUNkozPExOwDVFfVUWlPIIHuIqADgjUViefa0MP3AFXlVZN0V2dl7OD8yyHJj8CvE0tt0/cWw402PBY8aSOVycuYYbmc0cAPibg/Vgh5363luSQVgi4LmmsbdjmlOZztedPT08T1yjBS7BT7SxmfLG0upYcaU05GQJQ2dBInsD7vj+BlJaHFr4CLX7OY2wL4Jn0LKq8PrA2Dg7oZp878AA2CfANqd5UQ4PgI/H36p07dyIFtmalBgQ10/el7C3mAfjk5CRbcrugdYIPJL0NBbjNA05o/pGewf2rdW1MEZ9xYU9OqrlDhUKhLr26UJvkiujrIoA5HXwkdbsaI9lQGov2i9LyGlgaHx8fAehdnuc1WMZS2crfCbzZbPLMfmF+fj5M5+5VAZgOfComsK4fH+DIz51sSsxdaT3ROEtbgofGmdY+NBUuq2IBBUNBoyyDEts7iMjHxsYOQOOWmHzL17nyEBMad7GuPHr0qJpVtS1JUlMwRH6l/eFBi/4jIyMVaLsC8KtK6zR5BjnROM3dw/U/7UrWmhbdTebvi4XsESEMAvARmPqBYrG4yiDHYkYREztqneYO8MsLCwvVTvU6py3KGdpX5l8X/9/RAFgqlYbhzy8A9DPx9ZbGmb8CcNxoNNx6ve6B76Y/b5rApHlzgnHU2jgNrW99qqk5Ye3QTA40PQp8EwBd4xyulK9J7s7iBdpmNucCfBHrw+XlZb8b8Cryl8X/VaITGwQQiwvwfU+eV1Sn1cF/hyGAZ3L8lNQuMpmRJGp4nRovQhC1paWlBdMXtZu9nbfW5vBKWsAzCUBVflNW/+d0yuJuzM05ZelLLs99zlHNCmocJk+N29Vq9e+sL/M6tICYBh7UQKcFoGJAJDnChNWHCUz57j2yJjO8AJYMGjGac4MH2AjbnEuN47UCVg9/vtOuHdev2duyuErPs7fynSPCBWt9VijQYhF934bP2wh+BM7fHwJ4/v79Wq3WaNPpGZypa2t99KWo5RrqkKHtUxzUOOfuwUNsSWN90A74ZsGrmzugJTtbmbe3tczRSbmRPkjc6Vmd5Hdg/i2BQesPuuk59vKMDW90X8oMN/ukhWNwuVgTRmzYXrPuRVlYWcrXeavLg5atPGC021qf3mo1CTfp2ybw3X7OtdbH3IuyNVc32d3dUoXmSXTv+emqHgKgHk/KIvgFq4fW+nY9V8ccf8xaP8vv+rm6LgHrsUNpO5QstOcR2O1+orIsQuj2iUrd3G1ttbUY4WomXpBA+1QsbUv0vJ+lDa2Nj4qZZoDsFGi1TVLDy9b/ByQHDnyaMp+i1tY41S1WpXPfUmWC/0+AAQD9J5FNv7GOgwAAAABJRU5ErkJggg==);\n                        background-position: center center;\n                        background-repeat: no-repeat;\n                        position: absolute;\n                }\n                @-webkit-keyframes rotating {\n                        from{\n                            -webkit-transform: rotate(360deg);\n                        }\n                        to{\n                            -webkit-transform: rotate(0deg);\n                        }\n                }\n                @keyframes rotating {\n                        from{\n                            transform: rotate(360deg);\n                        }\n                        to{\n                            transform: rotate(0deg);\n                        }\n                }\n                .rotating {\n                        animation: rotating 2s linear infinite;\n                        -webkit-animation: rotating 2s linear infinite;\n                }\n        </style>\n</head>\n<body>\n        <div id=\"am-loader\">\n                <div class=\"loader rotating\"></div>\n        </div>\n</body>\n</html>\n";

        /// <summary>
        /// Load reads index HTML through this delegate, which wraps File.ReadAllText.
        /// </summary>
        private static readonly Func<string, string> readAllText = File.ReadAllText;
        /// <summary>
        /// Shared zero-length reply that most handlers return when their real answer, if any, goes
        /// back through a browser callback.
        /// </summary>
        private static byte[] emptyResponse = new byte[0];
        /// <summary>
        /// Base names, without extension, that Load accepts as an index page; matching ignores
        /// case.
        /// </summary>
        private static readonly string[] indexFileNames = new string[] { OJK.N(176175), OJK.N(5942), OJK.N(24624), OJK.N(18948) };

        /// <summary>
        /// Package store. DL(window) subscribes to its HFL and VFL events. Its YIN members both
        /// fetch package bytes and act as a flag that gates Load.
        /// </summary>
        private WHL packages;
        /// <summary>
        /// Created in DL(window) on the port from GetPort. It is null before that and again after
        /// BL, so every lifecycle method checks it first.
        /// </summary>
        private ZZL server;
        /// <summary>
        /// Three IYL instances built once in the constructor. styleRenderer feeds GetBaseStyle;
        /// GetDataScript joins the output of the other two.
        /// </summary>
        private IYL styleRenderer;
        private IYL dataRenderer;
        private IYL coreRenderer;
        /// <summary>
        /// Concatenated feature markers. RegisterFeature appends one, HasFeature searches for one
        /// by substring, and Load empties the string so each new page has to fetch the bridge
        /// script again before callbacks flow.
        /// </summary>
        private string registeredFeatures;
        /// <summary>
        /// Instant before which WaitUntilReady holds record requests. Load moves it ahead of or
        /// behind now, and WL sets it to now.
        /// </summary>
        private DateTime dataAvailableAt;
        /// <summary>
        /// Per-load caches of generated script text. Null means not built yet, and Load resets all
        /// three to null.
        /// </summary>
        private string userScript;
        private string propertiesScript;
        private string webservicesScript;
        /// <summary>
        /// When set, Load passes the found index file path to this handler and returns without
        /// loading HTML into the browser.
        /// </summary>
        internal Action<string> IndexFileHandler;
        /// <summary>
        /// Called by Load with the package folder before the server's root folder is changed.
        /// </summary>
        internal Action<string> RootFolderHandler;
        /// <summary>
        /// Case-insensitive map from a theme placeholder key to the color name that GetThemeStyle
        /// looks up. Two of the five entries map a key to itself.
        /// </summary>
        private Dictionary<string, string> colorKeys;
        /// <summary>
        /// Converters for custom property values, keyed by data type id. GetPropertiesScript falls
        /// back to BN.aeo for any type not listed here.
        /// </summary>
        private Dictionary<Guid, Func<object, object>> propertyConverters;

        /// <summary>
        /// Chains to the window constructor with a null window, so the host starts with no window
        /// and no server until DL(window) is called with a real one.
        /// </summary>
        public HybridBrowserHost() : this(null)
        {
        }

        /// <summary>
        /// Builds the renderers and the color and converter tables, then attaches the window
        /// through DL(window).
        /// </summary>
        public HybridBrowserHost(OV window)
        {
            packages = new WHL();
            styleRenderer = new IYL(OJK.N(158689));
            dataRenderer = new IYL(OJK.N(158977));
            coreRenderer = new IYL(OJK.N(159463));
            registeredFeatures = string.Empty;
            // Starts a day in the past so WaitUntilReady returns at once until a Load moves the
            // instant.
            dataAvailableAt = DateTime.UtcNow.AddDays(-1d);
            colorKeys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { OJK.N(98116), OJK.N(19553) },
                { OJK.N(98097), OJK.N(15005) },
                { OJK.N(98137), OJK.N(15223) },
                { OJK.N(38271), OJK.N(38271) },
                { OJK.N(33942), OJK.N(33942) }
            };
            // Five data types have converters; the Decimal entry casts BN.aev's result to decimal
            // before it is stored as an object.
            propertyConverters = new Dictionary<Guid, Func<object, object>>
            {
                { MJ.DataTypes.Text, value => BN.aeo(value) },
                { MJ.DataTypes.DateTime, value => BN.aeq(value) },
                { MJ.DataTypes.Decimal, value => (decimal)BN.aev(value) },
                { MJ.DataTypes.Int, value => BN.aen(value) },
                { MJ.DataTypes.Bool, value => BN.W(value) }
            };
            // Called last so both tables already exist when DL(window) starts wiring the window
            // and the server.
            DL(window);
        }

        /// <summary>
        /// Set near the end of DL(window) from a fixed format around server.Z. Load prefixes every
        /// DynamicUrls entry with it, and ApplyPlaceholders injects it into scripts.
        /// </summary>
        internal string BaseUrl { get; private set; }

        /// <summary>
        /// Read from a window attribute through BN.W in DL(window); ScaleViewport is read the same
        /// way.
        /// </summary>
        internal bool PositionFixed { get; private set; }

        internal bool ScaleViewport { get; private set; }

        /// <summary>
        /// Rebuilt on every Load as eight paths prefixed with BaseUrl; null before the first Load.
        /// </summary>
        internal string[] DynamicUrls { get; private set; }

        internal string VERSION
        {
            get { return OJK.N(108056); }
        }

        internal int PROTOCOL
        {
            get { return 1; }
        }

        /// <summary>
        /// Window being hosted, set in DL(window). Handlers reach the application item, the browser
        /// and the records through it.
        /// </summary>
        internal OV CurrentWindow { get; set; }

        /// <summary>
        /// Read through the window's indexer with a two-key array. It names the package folder and
        /// is part of the settings key for the stored package stamp.
        /// </summary>
        internal string PackageId
        {
            get { return CurrentWindow[new string[] { OJK.N(130498), OJK.N(137882) }]; }
        }

        /// <summary>
        /// Parsed through BN.aet from a window attribute. DL(window) compares it with the stored
        /// stamp, and OnPackageDownloaded saves it.
        /// </summary>
        internal DateTimeOffset? PackageModified
        {
            get { return BN.aet(CurrentWindow[OJK.N(137905)]); }
        }

        /// <summary>
        /// Settings key for the last downloaded package stamp. The id is upper-cased first, so ids
        /// that differ only in case share one key.
        /// </summary>
        internal string PackageModifiedKey
        {
            get { return string.Format(OJK.N(137928), PackageId.ToUpper()); }
        }

        /// <summary>
        /// No-op until DL(window) has created a server; otherwise forwards to server.H.
        /// </summary>
        public void DL()
        {
            if (server != null)
            {
                server.H();
            }
        }

        /// <summary>
        /// Calls server.G and then drops the reference, so DL, CL and RL do nothing until
        /// DL(window) creates a new server.
        /// </summary>
        public void BL()
        {
            if (server != null)
            {
                server.G();
                server = null;
            }
        }

        /// <summary>
        /// Makes the same server.G call as BL but keeps the reference, so the other lifecycle calls
        /// still reach this server.
        /// </summary>
        public void CL()
        {
            if (server != null)
            {
                server.G();
            }
        }

        /// <summary>
        /// Forwards to server.Z when a server exists.
        /// </summary>
        public void RL()
        {
            if (server != null)
            {
                server.Z();
            }
        }

        /// <summary>
        /// Moves dataAvailableAt to now. This ends any WaitUntilReady loop at its next 150 ms check
        /// and lets later record requests pass without waiting.
        /// </summary>
        public void WL()
        {
            dataAvailableAt = DateTime.UtcNow;
        }

        /// <summary>
        /// One folder per package id, inside a fixed subfolder of the cache folder. Path.Combine
        /// throws if packageId is null.
        /// </summary>
        private string GetPackageFolder(string packageId)
        {
            return Path.Combine(UBL.MitaDex.QN.CacheFolder, OJK.N(63378), packageId);
        }

        /// <summary>
        /// The port is 30001 plus the byte sum of a Guid: the item's Id when its OT flag is set,
        /// otherwise the Guid from CSL.aor. A Guid has 16 bytes of at most 255, so the sum is at
        /// most 4080 and the % 5000 leaves it unchanged. The port therefore lies between 30001 and
        /// 34081. For example, sixteen bytes of 16 sum to 256, giving port 30257. The same item
        /// always maps to the same port.
        /// </summary>
        private int GetPort()
        {
            uint sum = 0u;
            if (CurrentWindow.ApplicationItem.OT)
            {
                // All serves only to visit every byte; the lambda always returns true, so no byte
                // is skipped.
                CurrentWindow.ApplicationItem.Id.ToByteArray().All(value => { sum += value; return true; });
            }
            else
            {
                CSL.aor(CurrentWindow.ApplicationItem).ToByteArray().All(value => { sum += value; return true; });
            }
            sum = sum % 5000u;
            // Logs only when UBL.GL is set; the port does not depend on it.
            if (UBL.GL)
            {
                YK.QL(OJK.N(137953), Array.Empty<object>());
            }
            return 30001 + (int)sum;
        }

        /// <summary>
        /// Attaches a window in this order: validate it with PEL.Q, record it, link it back to this
        /// host, read its two display flags, create the server, subscribe to package events, decide
        /// whether to force a download, request the package, set BaseUrl and give the window a
        /// filled page. Any exception skips the remaining steps and goes to YK.G.
        /// </summary>
        public void DL(OV window)
        {
            try
            {
                PEL.Q(window);
                CurrentWindow = window;
                window.Host = this;
                ScaleViewport = BN.W(window[OJK.N(138064)]);
                PositionFixed = BN.W(window[OJK.N(138091)]);
                // The last constructor argument is true when the platform OS string contains a
                // fixed marker, compared without regard to case.
                server = new ZZL(GetPort(), false, 12, MOL.PlatformOS.IndexOf(OJK.N(121941), StringComparison.OrdinalIgnoreCase) >= 0);
                // Both handlers are attached before packages.YIN is called below, so they are
                // already in place for that request.
                packages.HFL += OnPackageDownloaded;
                packages.VFL += OnPackageFailed;
                // A download is forced in a GL or live-view session. Otherwise it is forced only
                // when the window has a stamp and no stamp was saved, or the saved one is older.
                // Example: saved 10:00 with window 11:00 forces a download; saved 11:00 with
                // window 11:00 does not. A window without a stamp never forces one here.
                bool forceDownload = UBL.GL || UBL.InLiveviewSession;
                if (!forceDownload && PackageModified.HasValue)
                {
                    DateTimeOffset? storedModified = BN.aet(AppData.Services.IApplicationSettingsService.LoadValue(PackageModifiedKey, null));
                    if (!storedModified.HasValue || storedModified.Value < PackageModified.Value)
                    {
                        forceDownload = true;
                    }
                }
                // OpenPackage is handed to BX.IL only when non-empty bytes came back and the
                // packages.YIN flag is false.
                byte[] package = packages.YIN(PackageId, forceDownload);
                if (package != null && package.Length != 0 && !packages.YIN)
                {
                    BX.IL(OpenPackage);
                }
                // Load concatenates this value into DynamicUrls. A null BaseUrl adds nothing to a
                // concatenation, so a Load before this line would produce bare paths.
                BaseUrl = string.Format(OJK.N(138118), server.Z);
                // The window receives a page built by FillTemplate from a fixed template, with its
                // title and message taken from AK.J.
                CurrentWindow.YIN(FillTemplate(OJK.N(138165), AK.J[OJK.N(150587)], AK.J[OJK.N(150604)]));
            }
            catch (Exception ex)
            {
                YK.G(ex);
            }
        }

        /// <summary>
        /// Replaces the markers as a whole, but only when the id matches the current PackageId, so
        /// a saved string from another package is ignored. Afterwards HasFeature can find the
        /// markers without GetBridgeScript being served again.
        /// </summary>
        internal void RestoreFeatures(string packageId, string features)
        {
            if (PackageId == packageId)
            {
                registeredFeatures = features;
            }
        }

        /// <summary>
        /// Loads the current package again, which resets features, caches and handler
        /// registrations.
        /// </summary>
        internal void Reload()
        {
            Load(PackageId);
        }

        /// <summary>
        /// Thin wrapper used by LoadCurrentPackage.
        /// </summary>
        private void LoadPackage(string packageId)
        {
            Load(packageId);
        }

        /// <summary>
        /// Prepares the package folder, gates on the package flag, resets the server and per-load
        /// state, registers every handler, then finds an index file and shows it, either through
        /// IndexFileHandler or by loading its HTML into the browser. Failures show an error page
        /// and are logged.
        /// </summary>
        private void Load(string packageId)
        {
            YK.H(OJK.N(150661), OJK.N(150678), new object[] { packageId });
            // With no window or browser there is nothing to load into, so it returns before the
            // server is touched.
            if (CurrentWindow == null || CurrentWindow.Browser == null)
            {
                return;
            }
            try
            {
                string folder = GetPackageFolder(packageId);
                // The folder must exist before the server and the index search use it. If creating
                // it fails, the failure is logged and the load ends.
                if (!Directory.Exists(folder))
                {
                    try
                    {
                        Directory.CreateDirectory(folder);
                    }
                    catch
                    {
                        YK.QL(OJK.N(150717), Array.Empty<object>());
                        return;
                    }
                }
                // Stops when the packages.YIN flag is false, leaving the previous server setup and
                // page as they were.
                if (!packages.YIN)
                {
                    YK.QL(OJK.N(150794), new object[] { OJK.N(150811) });
                    return;
                }
                if (RootFolderHandler != null)
                {
                    RootFolderHandler(folder);
                }
                // server.U runs before the new root folder and handlers are set.
                server.U();
                server.RootFolder = folder;
                // Clears everything tied to the previous page. Callbacks stay off until the new
                // page fetches the bridge script, and the user, properties and webservice scripts
                // are rebuilt for this load.
                registeredFeatures = string.Empty;
                propertiesScript = null;
                userScript = null;
                webservicesScript = null;
                // When ab_ is false, record requests made in the next 1500 ms wait in
                // WaitUntilReady. When it is true, the instant is already 500 ms past and nothing
                // waits. Example: a GetRecords call 300 ms after this waits about 1200 ms, in
                // roughly eight 150 ms sleeps.
                if (!CurrentWindow.ab_)
                {
                    dataAvailableAt = DateTime.UtcNow.AddMilliseconds(1500d);
                }
                else
                {
                    dataAvailableAt = DateTime.UtcNow.AddMilliseconds(-500d);
                }
                // Eight fixed paths under BaseUrl, rebuilt on each load.
                DynamicUrls = new string[]
                {
                    BaseUrl + OJK.N(150866),
                    BaseUrl + OJK.N(150909),
                    BaseUrl + OJK.N(150948),
                    BaseUrl + OJK.N(150979),
                    BaseUrl + OJK.N(151014),
                    BaseUrl + OJK.N(151047),
                    BaseUrl + OJK.N(151092),
                    BaseUrl + OJK.N(151123)
                };
                // Every handler takes the request path and the raw query string and returns
                // response bytes. Some are passed to server.Z with a single key, others with a
                // two-key array.
                server.Z(OJK.N(151160), GetBaseStyle);
                server.Z(OJK.N(151201), GetDataScript);
                server.Z(OJK.N(151238), HandleUpdate);
                server.Z(OJK.N(151269), HandleNavigate);
                server.Z(OJK.N(151302), HandleGeo);
                server.Z(OJK.N(151331), GetBridgeScript);
                server.Z(OJK.N(151360), GetEmbeddedScript4);
                server.Z(OJK.N(151393), GetEmbeddedScript3);
                server.Z(OJK.N(151424), GetEmbeddedScript2);
                server.Z(OJK.N(151453), GetEmbeddedScript1);
                server.Z(OJK.N(151496), GetThemeStyle);
                server.Z(OJK.N(151531), HandleWebservice);
                // These handlers are passed with two keys each.
                server.Z(new string[] { OJK.N(151578), OJK.N(151607) }, HandleOpenItem);
                server.Z(new string[] { OJK.N(151646), OJK.N(151687) }, HandleOpenRecord);
                server.Z(new string[] { OJK.N(151738), OJK.N(151779) }, GetRecord);
                server.Z(new string[] { OJK.N(151830), OJK.N(151859) }, GetRecords);
                server.Z(new string[] { OJK.N(151898), OJK.N(151919) }, HandleWindowCommand);
                server.Z(new string[] { OJK.N(151950), OJK.N(151981) }, HandleGetVariable);
                server.Z(new string[] { OJK.N(152022), OJK.N(152053) }, HandleSetVariable);
                server.Z(new string[] { OJK.N(152094), OJK.N(152125) }, HandleImageUrl);
                server.Z(new string[] { OJK.N(152166), OJK.N(152195) }, HandleShowActivity);
                server.Z(new string[] { OJK.N(152234), OJK.N(152263) }, HandleHideActivity);
                server.Z(OJK.N(152302), HandleUrlScript);
                server.Z(OJK.N(152331), HandleScriptCall);
                server.Z(OJK.N(152370), HandleFixedScript1);
                server.Z(OJK.N(152401), HandleFixedScript2);
                server.Z(OJK.N(152430), HandleStoreValue);
                server.Z(OJK.N(152475), HandleReadValue);
                server.Z(OJK.N(152520), HandleDeleteValue);
                server.Z(OJK.N(152571), HandleLoadImage);
                server.Z(OJK.N(152628), HandleSchedule);
                server.Z(OJK.N(152719), HandleCancelSchedule);
                server.Z(OJK.N(152810), HandleChoice);
                server.Z(OJK.N(152873), HandleCamera);
                server.Z(OJK.N(152918), HandleCheck);
                server.Z(OJK.N(152965), HandleShare);
                server.Z(OJK.N(152994), HandleShareWithFacebook);
                server.Z(OJK.N(153043), HandleShareWithTwitter);
                server.Z(OJK.N(153090), HandleShareWithEmail);
                // Records whether the first search pattern found the file; that decides whether
                // the browser also receives server.G(indexFile).
                bool isIndexPage = true;
                // The first pattern is tried alone. Only if no entry's base name is in
                // indexFileNames is the second pattern searched. FirstOrDefault takes whichever
                // matching entry the file system lists first.
                string indexFile = Directory.GetFileSystemEntries(folder, OJK.N(153133)).FirstOrDefault(entry => indexFileNames.Contains(Path.GetFileNameWithoutExtension(entry), StringComparer.OrdinalIgnoreCase));
                if (indexFile == null)
                {
                    isIndexPage = false;
                    indexFile = Directory.GetFileSystemEntries(folder, OJK.N(80557)).FirstOrDefault(entry => indexFileNames.Contains(Path.GetFileNameWithoutExtension(entry), StringComparer.OrdinalIgnoreCase));
                }
                // With a handler set and a real file found, the handler takes over and the browser
                // is not loaded here. File.Exists returns false for null, so a missing index falls
                // through.
                if (IndexFileHandler != null && File.Exists(indexFile))
                {
                    IndexFileHandler(indexFile);
                    return;
                }
                // Without an index file, the browser gets a filled message page instead of package
                // HTML.
                string html = File.Exists(indexFile) ? readAllText(indexFile) : FillTemplate(OJK.N(153146), AK.J[OJK.N(154568)], AK.J[OJK.N(154587)]);
                // The second argument is null for a first-pattern match and server.G(indexFile)
                // for a second-pattern match.
                CurrentWindow.Browser.FFN(html, !isIndexPage ? server.G(indexFile) : null);
            }
            catch (Exception ex)
            {
                // On any failure the browser, if present, gets an error page before the exception
                // is logged.
                if (CurrentWindow.Browser != null)
                {
                    CurrentWindow.Browser.FFN(FillTemplate(OJK.N(153146), AK.J[OJK.N(154568)], AK.J[OJK.N(154648)]), null);
                }
                YK.G(ex);
            }
        }

        /// <summary>
        /// Sends value back to the page through the callback name given in the query. Nothing is
        /// sent when the query has no callback entry or the bridge feature is not registered. A
        /// JToken goes through one format as indented JSON; anything else goes through a second
        /// format, where string.Format renders null as empty text.
        /// </summary>
        private void SendCallback(NameValueCollection query, object value)
        {
            string callback = query[OJK.N(154705)];
            if (callback == null)
            {
                return;
            }
            if (!HasFeature(OJK.N(154742)))
            {
                return;
            }
            JToken token = value as JToken;
            if (token != null)
            {
                CurrentWindow.Browser.TFN(string.Format(OJK.N(154751), callback, token.ToString(Formatting.Indented)), false, 1000);
                return;
            }
            CurrentWindow.Browser.TFN(string.Format(OJK.N(154824), callback, value), false, 1000);
        }

        /// <summary>
        /// The marker is the lower-cased feature in a fixed format, appended only once.
        /// RegisterFeature("Bridge") and RegisterFeature("bridge") therefore add a single marker.
        /// </summary>
        internal void RegisterFeature(string feature)
        {
            string marker = string.Format(OJK.N(154901), feature.ToLowerInvariant());
            if (registeredFeatures.IndexOf(marker) < 0)
            {
                registeredFeatures += marker;
            }
        }

        /// <summary>
        /// Uses the same marker as RegisterFeature, so the feature name's case does not matter.
        /// Markers restored by RestoreFeatures count as well.
        /// </summary>
        internal bool HasFeature(string feature)
        {
            return registeredFeatures.IndexOf(string.Format(OJK.N(154901), feature.ToLowerInvariant())) >= 0;
        }

        /// <summary>
        /// Deletes a value by saving null under both key forms: the one scoped by the application
        /// item's Guid and the global one. A missing or empty key returns a 500 status from
        /// CreateStatus; otherwise the reply is empty.
        /// </summary>
        private byte[] HandleDeleteValue(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string key = query[OJK.N(50315)];
                if (string.IsNullOrEmpty(key))
                {
                    return Encoding.UTF8.GetBytes(CreateStatus(500, OJK.N(154912)));
                }
                string scopedFormat = OJK.N(154975);
                Guid ownerId = CSL.aor(CurrentWindow.ApplicationItem);
                // The Guid is formatted with a fixed format string before it goes into the scoped
                // key.
                string scopedKey = string.Format(scopedFormat, ownerId.ToString(OJK.N(98494)), key);
                string globalKey = string.Format(OJK.N(155000), key);
                AppData.Services.IApplicationSettingsService.SaveValue(scopedKey, null);
                AppData.Services.IApplicationSettingsService.SaveValue(globalKey, null);
            }
            return emptyResponse;
        }

        /// <summary>
        /// Looks first under a key scoped by an owner Guid and, if that gives null, under the
        /// global key, then replies through SendCallback. The owner is the nearest custom block
        /// definition when one exists, else the window's application item. Example: a value stored
        /// only globally is still found after the scoped lookup returns null.
        /// </summary>
        private byte[] HandleReadValue(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string key = query[OJK.N(50315)];
                if (string.IsNullOrEmpty(key))
                {
                    return Encoding.UTF8.GetBytes(CreateStatus(500, OJK.N(154912)));
                }
                GPL block = FindBlockDefinition(CurrentWindow.ApplicationItem);
                string scopedFormat = OJK.N(154975);
                Guid ownerId;
                if (block == null)
                {
                    ownerId = CSL.aor(CurrentWindow.ApplicationItem);
                }
                else
                {
                    ownerId = CSL.aor(block);
                }
                string scopedKey = string.Format(scopedFormat, ownerId.ToString(OJK.N(98494)), key);
                object value = AppData.Services.IApplicationSettingsService.LoadValue(scopedKey, null);
                if (value == null)
                {
                    value = AppData.Services.IApplicationSettingsService.LoadValue(string.Format(OJK.N(155000), key), null);
                }
                SendCallback(query, value);
            }
            return emptyResponse;
        }

        /// <summary>
        /// Stores one value under exactly one key form: scoped by owner Guid when the scope flag is
        /// true, otherwise global. A missing or empty key returns a 500 status from CreateStatus.
        /// </summary>
        private byte[] HandleStoreValue(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string key = query[OJK.N(50315)];
                string value = query[OJK.N(48580)];
                // The scope flag comes from the query through GSL.Q with a fixed second argument
                // and then BN.W; only its truth value matters below.
                bool scoped = BN.W(GSL.Q(query[OJK.N(155015)], OJK.N(15054)));
                if (string.IsNullOrEmpty(key))
                {
                    return Encoding.UTF8.GetBytes(CreateStatus(500, OJK.N(154912)));
                }
                // Owner resolution matches HandleReadValue, so a scoped value stored here is found
                // by that handler's first lookup.
                GPL block = FindBlockDefinition(CurrentWindow.ApplicationItem);
                Guid ownerId;
                if (block == null)
                {
                    ownerId = CSL.aor(CurrentWindow.ApplicationItem);
                }
                else
                {
                    ownerId = CSL.aor(block);
                }
                string owner = ownerId.ToString(OJK.N(98494));
                string storageKey = scoped ? string.Format(OJK.N(154975), owner, key) : string.Format(OJK.N(155000), key);
                AppData.Services.IApplicationSettingsService.SaveValue(storageKey, value);
            }
            return emptyResponse;
        }

        /// <summary>
        /// Walks from start up the Parent chain and returns the first CustomBlockDefinition it
        /// meets. It returns null when start is null or no item on the chain has one. Example: for
        /// an item whose grandparent defines a block, the loop returns that block after two steps
        /// up.
        /// </summary>
        private GPL FindBlockDefinition(GPL start)
        {
            for (GPL item = start; item != null; item = item.Parent)
            {
                if (item.CustomBlockDefinition != null)
                {
                    return item.CustomBlockDefinition;
                }
            }
            return null;
        }

        /// <summary>
        /// Waits through WaitUntilReady, then returns the window's current record as indented JSON
        /// built by NDL.aox with seven excluded names. Returns null when there is no record.
        /// </summary>
        private byte[] GetRecord(string path, string arguments)
        {
            WaitUntilReady();
            CMSListContent record = ((OO)CurrentWindow).YIN;
            if (record != null)
            {
                return Encoding.UTF8.GetBytes(((JToken)NDL.aox(record, new string[] { OJK.N(64000), OJK.N(10934), OJK.N(10953), OJK.N(10974), OJK.N(10995), OJK.N(11014), OJK.N(64027) })).ToString(Formatting.Indented));
            }
            return null;
        }

        /// <summary>
        /// Blocks the calling thread only when dataAvailableAt is at most 1500 ms ahead, polling
        /// every 150 ms until that instant passes or WL moves it to now. A deadline already past
        /// returns at once, and one further than 1500 ms ahead is not waited on.
        /// </summary>
        private void WaitUntilReady()
        {
            if (dataAvailableAt <= DateTime.UtcNow)
            {
                return;
            }
            // 1500 ms is the largest delay that Load sets.
            if ((dataAvailableAt - DateTime.UtcNow).TotalMilliseconds <= 1500d)
            {
                do
                {
                    Thread.Sleep(150);
                }
                while (dataAvailableAt > DateTime.UtcNow);
            }
        }

        /// <summary>
        /// Serializes every record in the window's WLN into an indented JSON array, using the same
        /// exclusion list as GetRecord. Returns null when WLN is not a ReadOnlyCollection of
        /// CMSListContent; an empty collection gives "[]".
        /// </summary>
        private byte[] GetRecords(string path, string arguments)
        {
            WaitUntilReady();
            ReadOnlyCollection<CMSListContent> records = CurrentWindow.WLN as ReadOnlyCollection<CMSListContent>;
            if (records == null)
            {
                return null;
            }
            JArray list = new JArray();
            foreach (CMSListContent record in records)
            {
                list.Add((JToken)NDL.aox(record, new string[] { OJK.N(64000), OJK.N(10934), OJK.N(10953), OJK.N(10974), OJK.N(10995), OJK.N(11014), OJK.N(64027) }));
            }
            return Encoding.UTF8.GetBytes(list.ToString(Formatting.Indented));
        }

        /// <summary>
        /// Creates a local notification from the query's date, message and optional type. Nothing
        /// happens if the date does not parse. When the service returns a non-empty id and the
        /// bridge feature is registered, the page receives a JSON object with the id, message and
        /// date.
        /// </summary>
        private byte[] HandleSchedule(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                DateTime? date = BN.aex(query[OJK.N(155028)]);
                if (date.HasValue)
                {
                    // The type defaults to UMN.Q. A failure while reading the query value is
                    // logged and the default is kept.
                    UMN type = UMN.Q;
                    try
                    {
                        int? typeValue = BN.aep(query[OJK.N(155045)]);
                        if (typeValue.HasValue)
                        {
                            // Any int is cast to UMN; C# enums accept values outside their named
                            // members.
                            type = (UMN)typeValue.Value;
                        }
                    }
                    catch (Exception ex)
                    {
                        YK.H(ex);
                    }
                    Guid id = AppData.Services.INotificationService.CreateLocalNotification(query[OJK.N(54468)], date.Value, string.Empty, null, type);
                    if (id != Guid.Empty)
                    {
                        JObject result = new JObject(
                            new JProperty(OJK.N(12341), new JValue(id.ToString(OJK.N(98494)))),
                            new JProperty(OJK.N(54468), new JValue(query[OJK.N(54468)])),
                            new JProperty(OJK.N(155028), new JValue(date.Value)));
                        if (HasFeature(OJK.N(154742)))
                        {
                            CurrentWindow.Browser.TFN(string.Format(OJK.N(154751), query[OJK.N(154705)], result.ToString(Formatting.Indented)), false, 1000);
                        }
                    }
                }
            }
            return emptyResponse;
        }

        /// <summary>
        /// Cancels a notification by id; ids that do not parse or are empty are ignored. After
        /// cancelling, a fixed script carrying the callback name is run when the bridge feature is
        /// registered.
        /// </summary>
        private byte[] HandleCancelSchedule(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                Guid? id = BN.aem(query[OJK.N(155074)]);
                if (id.HasValue && id.Value != Guid.Empty)
                {
                    AppData.Services.INotificationService.CancelLocalNotification(id.Value);
                    if (HasFeature(OJK.N(154742)))
                    {
                        CurrentWindow.Browser.TFN(string.Format(OJK.N(155103), query[OJK.N(154705)]), false, 1000);
                    }
                }
            }
            return emptyResponse;
        }

        /// <summary>
        /// Sets a script variable named in the query, first defining it as a string variable when
        /// it does not exist. The value is converted with BN.aeo, and nothing is sent back to the
        /// page.
        /// </summary>
        private byte[] HandleSetVariable(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string name = query[OJK.N(50315)];
                string value = query[OJK.N(48580)];
                VariableSymbol variable = AppData.Services.IApplicationService.CurrentApplication.ScriptScope.GetVariable(name);
                if (variable == null)
                {
                    variable = AppData.Services.IApplicationService.CurrentApplication.ScriptScope.DefineVariable(name, typeof(string), true);
                }
                if (variable != null)
                {
                    variable.Value = BN.aeo(value);
                }
            }
            return emptyResponse;
        }

        /// <summary>
        /// Returns a script variable's value as a one-property JSON object. An unknown variable
        /// produces no callback.
        /// </summary>
        private byte[] HandleGetVariable(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string name = query[OJK.N(50315)];
                VariableSymbol variable = AppData.Services.IApplicationService.CurrentApplication.ScriptScope.GetVariable(name);
                if (variable != null)
                {
                    JObject result = new JObject(new JProperty(OJK.N(48580), new JValue(variable.Value)));
                    if (HasFeature(OJK.N(154742)))
                    {
                        CurrentWindow.Browser.TFN(string.Format(OJK.N(154751), query[OJK.N(154705)], result.ToString(Formatting.Indented)), false, 1000);
                    }
                }
            }
            return emptyResponse;
        }

        /// <summary>
        /// Resolves the image reference from the query through AppData.GetImageUrl. The URL is sent
        /// back only when it is non-null and the bridge feature is registered.
        /// </summary>
        private byte[] HandleImageUrl(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string url = AppData.GetImageUrl(query[OJK.N(34149)], -1, null, false);
                if (url != null && HasFeature(OJK.N(154742)))
                {
                    CurrentWindow.Browser.TFN(string.Format(OJK.N(154824), query[OJK.N(154705)], url), false, 1000);
                }
            }
            return emptyResponse;
        }

        /// <summary>
        /// Opens an application item chosen by Guid or, when the value is not a Guid, by caption or
        /// variable name compared without regard to case. The first match wins, and only an item
        /// with a ControllerType is opened. The open call is handed to BX.IL.
        /// </summary>
        private byte[] HandleOpenItem(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                Guid? itemId = BN.aem(query[OJK.N(46285)]);
                if (itemId.HasValue)
                {
                    GPL item = AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(candidate => candidate.Id == itemId.Value);
                    if (item != null && item.ControllerType != null)
                    {
                        BX.IL(() => CurrentWindow.TKN(item, true));
                    }
                }
                else
                {
                    string name = BN.aeo(query[OJK.N(46285)]);
                    GPL item = AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(candidate => string.Equals(candidate.Caption, name, StringComparison.OrdinalIgnoreCase) || string.Equals(candidate.VariableName, name, StringComparison.OrdinalIgnoreCase));
                    if (item != null && item.ControllerType != null)
                    {
                        BX.IL(() => CurrentWindow.TKN(item, true));
                    }
                }
            }
            return emptyResponse;
        }

        /// <summary>
        /// Opens a record by its AMInternalId. The open action is fetched by name from the
        /// application item through CSL.Q; without that action or without a matching record in WLN,
        /// nothing happens.
        /// </summary>
        private byte[] HandleOpenRecord(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                Action<CMSListContent> open = CSL.Q<Action<CMSListContent>>(CurrentWindow.ApplicationItem, OJK.N(155178), null);
                if (open != null)
                {
                    Guid? recordId = BN.aem(query[OJK.N(155225)]);
                    if (recordId.HasValue)
                    {
                        ReadOnlyCollection<CMSListContent> records = CurrentWindow.WLN as ReadOnlyCollection<CMSListContent>;
                        if (records != null)
                        {
                            CMSListContent record = records.FirstOrDefault(candidate => candidate.AMInternalId == recordId.Value);
                            if (record != null)
                            {
                                BX.IL(() => open(record));
                            }
                        }
                    }
                }
            }
            return emptyResponse;
        }

        /// <summary>
        /// Ignores its arguments and calls RIN on the window.
        /// </summary>
        private byte[] HandleWindowCommand(string path, string arguments)
        {
            CurrentWindow.RIN();
            return emptyResponse;
        }

        /// <summary>
        /// Hands HideActivity to BX.IL when a window is attached; HandleShowActivity does the same
        /// with ShowActivity.
        /// </summary>
        private byte[] HandleHideActivity(string path, string arguments)
        {
            if (CurrentWindow != null)
            {
                BX.IL(HideActivity);
            }
            return emptyResponse;
        }

        private byte[] HandleShowActivity(string path, string arguments)
        {
            if (CurrentWindow != null)
            {
                BX.IL(ShowActivity);
            }
            return emptyResponse;
        }

        /// <summary>
        /// Loads an image from the query URL into the window's view through XE.G and answers
        /// through callbacks. On success the bitmap is converted by DE.X, base64-encoded and
        /// formatted with the requested type. On error a JSON wrapper around the error text is
        /// sent. Neither reply checks the bridge feature.
        /// </summary>
        private byte[] HandleLoadImage(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string callback = query[OJK.N(154705)];
                string type = query[OJK.N(15063)];
                string url = query[OJK.N(30010)];
                XE.G((Android.Views.View)((MAK<WCN>)CurrentWindow).YIN, url,
                    new Action<Android.Graphics.Drawables.Drawable>(drawable =>
                    {
                        byte[] data = DE.X((drawable as Android.Graphics.Drawables.BitmapDrawable).Bitmap);
                        string image = string.Format(OJK.N(26407), type, Convert.ToBase64String(data));
                        CurrentWindow.Browser.TFN(string.Format(OJK.N(154824), callback, image), false, 1000);
                    }),
                    new Action<string>(error =>
                    {
                        CurrentWindow.Browser.TFN(string.Format(OJK.N(154751), callback, OJK.N(567960) + error + OJK.N(567983)), false, 1000);
                    }),
                    Pelvedor.CacheMode.None, default(System.Drawing.Size));
            }
            return emptyResponse;
        }

        /// <summary>
        /// Runs a configured web service chosen by Guid. With the bridge feature registered, it
        /// first asks the page for parameter values through a script built from the service's
        /// variable name. It then attaches a one-shot completion handler and starts the service
        /// with service.OT(true).
        /// </summary>
        private byte[] HandleWebservice(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null && query.AllKeys.Contains(OJK.N(87050)))
            {
                Guid? serviceId = BN.aem(query[OJK.N(87050)]);
                if (serviceId.HasValue)
                {
                    NTN service = AppData.Services.IApplicationService.CurrentApplication.Webservices.FirstOrDefault(candidate => candidate.OT == serviceId.Value);
                    if (service != null)
                    {
                        if (HasFeature(OJK.N(154742)))
                        {
                            string script = string.Format(OJK.N(155250), service.ApplicationItem.VariableName);
                            // The browser's answer is passed to WSL.Q with a continuation that
                            // parses it as a JSON object. Each entry whose key names a parameter
                            // (case ignored) and whose fixed child token is a JValue sets that
                            // parameter's value.
                            WSL.Q(CurrentWindow.Browser.TFN(script, true, 1000), new Action<string>(json =>
                            {
                                JObject values = JObject.Parse(json);
                                if (values != null)
                                {
                                    foreach (KeyValuePair<string, JToken> pair in values)
                                    {
                                        WSInputParameter parameter = service.OT.FirstOrDefault(candidate => string.Equals(candidate.Name, pair.Key, StringComparison.OrdinalIgnoreCase));
                                        if (parameter != null)
                                        {
                                            JValue value = pair.Value.SelectToken(OJK.N(48580)) as JValue;
                                            if (value != null)
                                            {
                                                parameter.I(value.Value, true);
                                            }
                                        }
                                    }
                                }
                            }));
                        }
                        // Declared null first so the lambda can refer to itself and detach on its
                        // first call. A later run of the same service then does not reach this
                        // query's callback.
                        EventHandler<CFN> completed = null;
                        completed = (sender, e) =>
                        {
                            service.GF -= completed;
                            // Completion is reported with a fixed payload only when the query has
                            // a callback key and the bridge feature is registered.
                            if (query.AllKeys.Contains(OJK.N(154705)) && HasFeature(OJK.N(154742)))
                            {
                                CurrentWindow.Browser.TFN(string.Format(OJK.N(154751), query[OJK.N(154705)], OJK.N(107819)), false, 1000);
                            }
                        };
                        service.GF += completed;
                        service.OT(true);
                    }
                }
            }
            return emptyResponse;
        }

        /// <summary>
        /// Checks camera permission and, when every permission is granted, takes a picture through
        /// the Camera object held in a script variable. The bitmap is converted through
        /// AndroidExtensions.T, base64-wrapped and sent to the callback. The method returns null at
        /// once; the picture arrives later through the browser.
        /// </summary>
        private byte[] HandleCamera(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                PermissionsManager.CheckPermission(Permissions.CameraJS, new Action<PermissionsResult>(result =>
                {
                    if (result != null && result.AllGranted)
                    {
                        Camera camera = AppData.Services.IApplicationService.CurrentApplication.ScriptScope.GetVariable(OJK.N(86799)).Value as Camera;
                        if (camera != null)
                        {
                            // One-shot completion handler that detaches itself before reading the
                            // result, so a later picture does not reach this query's callback.
                            EventHandler<ResultEventArgs> completed = null;
                            completed = (sender, e) =>
                            {
                                camera.TakePictureCompleted -= completed;
                                Android.Graphics.Bitmap bitmap = e.Result as Android.Graphics.Bitmap;
                                if (bitmap != null)
                                {
                                    byte[] data = AndroidExtensions.T(bitmap, null, 100);
                                    string image = string.Format(OJK.N(568009), Convert.ToBase64String(data));
                                    if (query.AllKeys.Contains(OJK.N(154705)) && HasFeature(OJK.N(154742)))
                                    {
                                        CurrentWindow.Browser.TFN(string.Format(OJK.N(154824), query[OJK.N(154705)], image), false, 1000);
                                    }
                                }
                            };
                            // The option is true only when the query asks for it and the device
                            // runs Android KitKat or later; otherwise it stays false.
                            bool cameraOption = false;
                            if (query.AllKeys.Contains(OJK.N(567990)))
                            {
                                cameraOption = BN.W(query[OJK.N(567990)]);
                                cameraOption = cameraOption && Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat;
                            }
                            camera.TakePictureCompleted += completed;
                            BX.IL(() => camera.TakePicture(cameraOption));
                        }
                    }
                }), null);
            }
            return null;
        }

        /// <summary>
        /// Evaluates a script built from the query value in the browser and tests the returned
        /// string with DE.X. The page gets a JSON object whose flag mirrors that test, plus a fixed
        /// message when it is false. Afterwards a second fixed script with the same value is run,
        /// and an empty array is returned.
        /// </summary>
        private byte[] HandleCheck(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string value = query[OJK.N(18361)];
                value = CurrentWindow.Browser.TFN(string.Format(OJK.N(155367), value), true, 1000);
                JObject result = new JObject();
                if (DE.X(value))
                {
                    result.Add(new JProperty(OJK.N(155440), new JValue(true)));
                }
                else
                {
                    result.Add(new JProperty(OJK.N(155440), new JValue(false)));
                    result.Add(new JProperty(OJK.N(54468), new JValue(OJK.N(155455))));
                }
                if (HasFeature(OJK.N(154742)))
                {
                    CurrentWindow.Browser.TFN(string.Format(OJK.N(154751), query[OJK.N(154705)], result.ToString()), false, 1000);
                }
            }
            CurrentWindow.Browser.TFN(string.Format(OJK.N(155522), query[OJK.N(18361)]), false, 1000);
            return new byte[0];
        }

        /// <summary>
        /// Runs a script formatted around the escaped URL value; string.Format renders a null value
        /// as empty text.
        /// </summary>
        private byte[] HandleUrlScript(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                RunScript(string.Format(OJK.N(155611), EscapeScriptText(query[OJK.N(30010)])), null);
            }
            return emptyResponse;
        }

        /// <summary>
        /// Formats five escaped query values into one script and runs it. The escaping keeps quotes
        /// inside the values from ending the script's string literals.
        /// </summary>
        private byte[] HandleScriptCall(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                RunScript(string.Format(OJK.N(155668), EscapeScriptText(query[OJK.N(18023)]), EscapeScriptText(query[OJK.N(30010)]), EscapeScriptText(query[OJK.N(155767)]), EscapeScriptText(query[OJK.N(155780)]), EscapeScriptText(query[OJK.N(155795)])), null);
            }
            return emptyResponse;
        }

        /// <summary>
        /// Runs a fixed script and ignores the request; HandleFixedScript2 does the same with a
        /// different script.
        /// </summary>
        private byte[] HandleFixedScript1(string path, string arguments)
        {
            RunScript(OJK.N(155818), null);
            return emptyResponse;
        }

        private byte[] HandleFixedScript2(string path, string arguments)
        {
            RunScript(OJK.N(155867), null);
            return emptyResponse;
        }

        /// <summary>
        /// Passes subject, text and link to the share service, using empty strings for missing
        /// query values.
        /// </summary>
        private byte[] HandleShare(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string subject = query[OJK.N(26062)] ?? string.Empty;
                string text = query[OJK.N(71821)] ?? string.Empty;
                string link = query[OJK.N(18494)] ?? string.Empty;
                AppData.Services.IShareService.Share(subject, text, link);
            }
            return emptyResponse;
        }

        /// <summary>
        /// Same inputs as HandleShare, sent to the Facebook share call.
        /// </summary>
        private byte[] HandleShareWithFacebook(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string subject = query[OJK.N(26062)] ?? string.Empty;
                string text = query[OJK.N(71821)] ?? string.Empty;
                string link = query[OJK.N(18494)] ?? string.Empty;
                AppData.Services.IShareService.ShareWithFacebook(subject, text, link);
            }
            return emptyResponse;
        }

        /// <summary>
        /// The Twitter call takes only subject and text, so no link is read.
        /// </summary>
        private byte[] HandleShareWithTwitter(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string subject = query[OJK.N(26062)] ?? string.Empty;
                string text = query[OJK.N(71821)] ?? string.Empty;
                AppData.Services.IShareService.ShareWithTwitter(subject, text);
            }
            return emptyResponse;
        }

        /// <summary>
        /// The email call takes the recipient first, then subject and text; each is empty when
        /// missing.
        /// </summary>
        private byte[] HandleShareWithEmail(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                string recipient = query[OJK.N(155914)] ?? string.Empty;
                string subject = query[OJK.N(26062)] ?? string.Empty;
                string text = query[OJK.N(71821)] ?? string.Empty;
                AppData.Services.IShareService.ShareWithEmail(recipient, subject, text);
            }
            return emptyResponse;
        }

        /// <summary>
        /// Shows an alert with options parsed from a JSON array in the query. When the user picks
        /// one, the index and text are sent to the callback if the bridge feature is registered.
        /// Each option is its array element's value converted by BN.aeo. Example: ["Yes","No"] with
        /// a pick of 1 sends index 1 and text No. Returns null rather than the shared empty array.
        /// </summary>
        private byte[] HandleChoice(string path, string arguments)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(arguments);
            if (query != null)
            {
                JArray items = JArray.Parse(query[OJK.N(155929)]);
                if (items == null)
                {
                    return null;
                }
                string[] options = items.Select(item => BN.aeo((item as JValue).Value)).ToArray();
                AppData.Services.IUIService.ShowAlertMessage(query[OJK.N(16336)], query[OJK.N(54468)], options, new Action<int>(index =>
                {
                    JObject result = new JObject(
                        new JProperty(OJK.N(176175), new JValue((long)index)),
                        new JProperty(OJK.N(17792), new JValue(options[index])));
                    if (HasFeature(OJK.N(154742)))
                    {
                        CurrentWindow.Browser.TFN(string.Format(OJK.N(154751), query[OJK.N(154705)], result.ToString()), false, 1000);
                    }
                }), false);
            }
            return null;
        }

        /// <summary>
        /// Each embedded-script getter loads one resource through RIL.anf and fills its
        /// placeholders through ApplyPlaceholders.
        /// </summary>
        private byte[] GetEmbeddedScript1(string path, string arguments)
        {
            return Encoding.UTF8.GetBytes(ApplyPlaceholders(RIL.anf(OJK.N(155944))));
        }

        private byte[] GetEmbeddedScript2(string path, string arguments)
        {
            return Encoding.UTF8.GetBytes(ApplyPlaceholders(RIL.anf(OJK.N(156027))));
        }

        private byte[] GetEmbeddedScript3(string path, string arguments)
        {
            return Encoding.UTF8.GetBytes(ApplyPlaceholders(RIL.anf(OJK.N(156096))));
        }

        private byte[] GetEmbeddedScript4(string path, string arguments)
        {
            return Encoding.UTF8.GetBytes(ApplyPlaceholders(RIL.anf(OJK.N(156167))));
        }

        /// <summary>
        /// Joins two filled resources with a newline and then registers the bridge feature that
        /// HasFeature checks before callbacks. Registration happens only after both resources are
        /// built, so a failure returns the empty reply and leaves callbacks off.
        /// </summary>
        private byte[] GetBridgeScript(string path, string arguments)
        {
            try
            {
                string first = ApplyPlaceholders(RIL.anf(OJK.N(156240)));
                string second = ApplyPlaceholders(RIL.anf(OJK.N(156309)));
                string script = string.Format(OJK.N(156392), first, Environment.NewLine, second);
                RegisterFeature(OJK.N(154742));
                return Encoding.UTF8.GetBytes(script);
            }
            catch (Exception)
            {
                return emptyResponse;
            }
        }

        /// <summary>
        /// Builds theme CSS by replacing each colorKeys placeholder in the resource with a value
        /// made from the matching window color's R, G, B and alpha. The result is then rendered by
        /// a new IYL against the window's YIN. A null resource gives the empty reply.
        /// </summary>
        private byte[] GetThemeStyle(string path, string arguments)
        {
            string css = RIL.anf(OJK.N(156411));
            if (css != null)
            {
                foreach (string key in colorKeys.Keys)
                {
                    Android.Graphics.Color color = UG.Q(((OO)CurrentWindow).YIN.W(colorKeys[key]).Trim());
                    // Alpha is scaled to 0..1, and any comma becomes a dot because float.ToString
                    // follows the current culture. Example: A = 128 gives 0,5019608 under a comma
                    // culture, which becomes 0.5019608.
                    css = css.Replace(string.Format(OJK.N(156488), key), string.Format(OJK.N(156523), key.ToLower(), string.Format(OJK.N(49444), color.R, color.G, color.B, (color.A / 255f).ToString().Replace(',', '.'))));
                }
                IYL renderer = new IYL(css);
                return Encoding.UTF8.GetBytes(renderer.JL(((OO)CurrentWindow).YIN));
            }
            return emptyResponse;
        }

        /// <summary>
        /// Doubles backslashes first, then puts a backslash before each double or single quote;
        /// escaping quotes first would double the backslashes just added. Example: it's "x" becomes
        /// it\'s \"x\". Null stays null.
        /// </summary>
        private static string EscapeScriptText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'");
        }

        /// <summary>
        /// Each call parses the script into a new ScriptEngine over the current application's
        /// scope, then runs a fixed event, passing completed through.
        /// </summary>
        private void RunScript(string script, Action completed = null)
        {
            PEL.Q(OJK.N(156733), script);
            ScriptEngine engine = new ScriptEngine(AppData.Services.IApplicationService.CurrentApplication.ScriptScope);
            engine.ParseScript(script);
            engine.ExecuteEvent(OJK.N(125595), OJK.N(156746), completed, 0);
        }

        /// <summary>
        /// Replaces five placeholders with the user, device, properties and webservices scripts and
        /// a BaseUrl snippet. Every generator runs before a string is returned, so if one throws,
        /// the error is logged and the template comes back with nothing replaced.
        /// </summary>
        private string ApplyPlaceholders(string template)
        {
            try
            {
                return template.Replace(OJK.N(156749), GetUserScript()).Replace(OJK.N(156796), GetDeviceScript()).Replace(OJK.N(156847), GetPropertiesScript()).Replace(OJK.N(156906), GetWebservicesScript()).Replace(OJK.N(156967), string.Format(OJK.N(157020), BaseUrl));
            }
            catch (Exception ex)
            {
                YK.QL(OJK.N(157061), new object[] { ex.Message });
            }
            return template;
        }

        /// <summary>
        /// Emits one script entry per service whose bg_ is true, describing its ids, names, body
        /// type and parameters. The joined text is cached until the next Load. With no service list
        /// it returns empty text without caching, so the next call tries again. A service that
        /// fails is logged and skipped; the rest still appear.
        /// </summary>
        private string GetWebservicesScript()
        {
            if (webservicesScript != null)
            {
                return webservicesScript;
            }
            StringBuilder builder = new StringBuilder();
            List<NTN> services = AppData.Services.IApplicationService.CurrentApplication.Webservices;
            if (services == null)
            {
                return string.Empty;
            }
            foreach (NTN service in services.Where(candidate => candidate.bg_).ToList())
            {
                try
                {
                    JObject info = new JObject(
                        new JProperty(OJK.N(157096), new JValue(service.OT)),
                        new JProperty(OJK.N(18023), new JValue(service.ApplicationItem.VariableName)),
                        new JProperty(OJK.N(157105), new JValue(service.ApplicationItem.Caption)),
                        new JProperty(OJK.N(134195), new JValue(service.OT.ToString())));
                    info.Add(new JProperty(OJK.N(157128), service.BodyContentType.ToString()));
                    if (service.OT != null && service.OT.Count > 0)
                    {
                        JObject parameters = new JObject();
                        foreach (WSInputParameter parameter in service.OT)
                        {
                            // Parameters are keyed by name; a later parameter with a name already
                            // present is skipped, so the first one wins.
                            if (parameters.Property(parameter.Name) == null)
                            {
                                parameters.Add(new JProperty(parameter.Name, new JObject(
                                    new JProperty(OJK.N(157096), new JValue(parameter.Id)),
                                    new JProperty(OJK.N(15063), new JValue(parameter.DataType)),
                                    new JProperty(OJK.N(157159), new JValue(parameter.ParameterType.ToString())),
                                    new JProperty(OJK.N(157170), new JValue(parameter.IsRequired)),
                                    new JProperty(OJK.N(48580), new JValue(parameter.ass())))));
                            }
                        }
                        info.Add(new JProperty(OJK.N(157191), parameters));
                    }
                    info.Add(new JProperty(OJK.N(157222), new JValue(string.Format(OJK.N(157237), service.ApplicationItem.VariableName))));
                    // Two fixed substrings are removed from the JSON text, which is then appended
                    // through WSL.Q together with the service's variable name.
                    WSL.Q(builder, OJK.N(157433), new object[] { service.ApplicationItem.VariableName, info.ToString().Replace(OJK.N(157506), string.Empty).Replace(OJK.N(157529), string.Empty) });
                }
                catch (Exception ex)
                {
                    YK.U(ex);
                }
            }
            return webservicesScript = builder.ToString();
        }

        /// <summary>
        /// Wraps the current user's id, name, email, level and phone as JSON in a fixed format and
        /// caches the result until the next Load. Without a user it returns empty text uncached.
        /// The id comes from XEL.Q over WSL.Q of the account id and the application id.
        /// </summary>
        private string GetUserScript()
        {
            if (userScript != null)
            {
                return userScript;
            }
            ApplicationUser user = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
            if (user == null)
            {
                return string.Empty;
            }
            string userId = XEL.Q(new int[] { WSL.Q((object)user.AccountId), WSL.Q((object)AppData.Services.IApplicationService.CurrentApplication.Id) }).ToString();
            JObject info = new JObject(
                new JProperty(OJK.N(12341), new JValue(userId)),
                new JProperty(OJK.N(18023), new JValue(user.FullName)),
                new JProperty(OJK.N(15841), new JValue(user.EmailAddress)),
                new JProperty(OJK.N(157554), new JValue(user.Level.ToString())),
                new JProperty(OJK.N(15926), new JValue(user.PhoneNumber)));
            return userScript = string.Format(OJK.N(157563), info.ToString());
        }

        /// <summary>
        /// Built fresh on every call, unlike the other generators. It holds platform OS and name,
        /// model, a derived user id (empty without a user) and a value read through MOL.YL. The
        /// user id here is derived from user.Id, while GetUserScript uses AccountId.
        /// </summary>
        private string GetDeviceScript()
        {
            string platform = MOL.PlatformName;
            string model = MOL.Model;
            string userId = string.Empty;
            ApplicationUser user = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
            if (user != null)
            {
                userId = XEL.Q(new int[] { WSL.Q((object)user.Id), WSL.Q((object)AppData.Services.IApplicationService.CurrentApplication.Id) }).ToString();
            }
            JObject info = new JObject(
                new JProperty(OJK.N(97192), new JValue(MOL.PlatformOS)),
                new JProperty(OJK.N(94699), new JValue(platform)),
                new JProperty(OJK.N(157616), new JValue(model)),
                new JProperty(OJK.N(12341), new JValue(userId)),
                new JProperty(OJK.N(60002), new JValue(MOL.YL(OJK.N(60002), string.Empty))));
            return string.Format(OJK.N(157627), info.ToString());
        }

        /// <summary>
        /// Collects the window item's ids, image URL and caption, the API URL and AK.J, adds the
        /// block id when FindBlockDefinition finds one, then appends custom properties from the
        /// item's XML attribute. The result is cached until the next Load.
        /// </summary>
        private string GetPropertiesScript()
        {
            if (propertiesScript != null)
            {
                return propertiesScript;
            }
            JObject properties = new JObject(
                new JProperty(OJK.N(157096), new JValue(CurrentWindow.ApplicationItem.Id)),
                new JProperty(OJK.N(157688), new JValue(CurrentWindow.ApplicationItem.Parent.Id)),
                new JProperty(OJK.N(157709), new JValue(AppData.Services.IApplicationService.CurrentApplication.Id)),
                new JProperty(OJK.N(157740), new JValue(AppData.GetImageUrl(CurrentWindow.ApplicationItem.Image, -1, null, false))),
                new JProperty(OJK.N(157753), new JValue(CurrentWindow.ApplicationItem.Caption)),
                new JProperty(OJK.N(157772), new JValue(UBL.MitaDex.ApiUrl)),
                new JProperty(OJK.N(157789), new JValue(AK.J)));
            GPL block = FindBlockDefinition(CurrentWindow.ApplicationItem);
            if (block != null)
            {
                properties.Add(new JProperty(OJK.N(157810), new JValue(block.Id)));
            }
            string xml = CurrentWindow.ApplicationItem[OJK.N(119992)];
            // Only a non-empty converted value is parsed; empty XML skips the custom properties.
            if (BN.aeo(xml).Length > 0)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CustomJSPropertiesInfo));
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(stream))
                    {
                        // A null XmlResolver keeps the reader from fetching external DTDs or
                        // entities that the XML refers to.
                        reader.XmlResolver = null;
                        CustomJSPropertiesInfo info = null;
                        try
                        {
                            info = serializer.Deserialize(reader) as CustomJSPropertiesInfo;
                        }
                        catch (Exception ex)
                        {
                            // A malformed document is logged and leaves info null, so no custom
                            // properties are added.
                            YK.G(OJK.N(157837), new object[] { ex.ToString() });
                        }
                        if (info != null)
                        {
                            foreach (CustomJSPropertyInfo property in info.Values)
                            {
                                // Each default value is first rendered by a new IYL against
                                // CurrentWindow.CLN.
                                IYL renderer = new IYL(property.DefaultValue);
                                property.DefaultValue = renderer.JL(CurrentWindow.CLN);
                                Func<object, object> convert = value => BN.aeo(value);
                                if (propertyConverters.ContainsKey(property.Type))
                                {
                                    convert = propertyConverters[property.Type];
                                }
                                // Spaces in keys become underscores, so Max Items turns into
                                // Max_Items. An empty Value falls back to the rendered default.
                                // JObject.Add throws when the key is already present, and
                                // ApplyPlaceholders catches that.
                                properties.Add(new JProperty(property.Key.Replace(' ', '_'), new JValue(string.IsNullOrEmpty(property.Value) ? convert(property.DefaultValue) : convert(property.Value))));
                            }
                        }
                    }
                }
            }
            return propertiesScript = string.Format(OJK.N(157938), properties.ToString());
        }

        /// <summary>
        /// Serializes code and message through StatusResult; CreateStatus(500, "x") gives
        /// {"Q":500,"N":"x"}, and a null message serializes as null.
        /// </summary>
        private string CreateStatus(int code, string message = null)
        {
            StatusResult result;
            result.Code = code;
            result.Message = message;
            return JsonConvert.SerializeObject(result);
        }

        private byte[] ToBytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// Formats the UTC file time (100-ns ticks since 1601) with the latitude and longitude from
        /// the resolved KXN. Returns the empty reply when the locator resolves nothing.
        /// </summary>
        internal byte[] HandleGeo(string path, string arguments)
        {
            KXN locator = Pelvedor.IoC.ServiceLocator.Default.Resolve<KXN>();
            if (locator != null)
            {
                return ToBytes(string.Format(OJK.N(158048), DateTime.UtcNow.ToFileTimeUtc(), locator.MyLocation.Latitude, locator.MyLocation.Longitude));
            }
            return emptyResponse;
        }

        /// <summary>
        /// Treats the whole URL-decoded query string as the target and hands the browser call to
        /// BX.IL; the empty reply is returned at once.
        /// </summary>
        private byte[] HandleNavigate(string path, string arguments)
        {
            BX.IL(() => CurrentWindow.Browser.PFN(HttpUtility.UrlDecode(arguments)));
            return emptyResponse;
        }

        /// <summary>
        /// Forces a package request when the arguments contain a fixed marker; otherwise does
        /// nothing.
        /// </summary>
        private byte[] HandleUpdate(string path, string arguments)
        {
            if (arguments.Contains(OJK.N(158358)))
            {
                packages.YIN(PackageId, true);
            }
            return emptyResponse;
        }

        /// <summary>
        /// Empty when a flag attribute on the item is true; otherwise the shared style renderer's
        /// output with a null argument.
        /// </summary>
        internal byte[] GetBaseStyle(string path, string arguments)
        {
            Encoding encoding = Encoding.UTF8;
            string style;
            if (!BN.W(CurrentWindow.ApplicationItem[OJK.N(158373)]))
            {
                style = styleRenderer.JL(null);
            }
            else
            {
                style = string.Empty;
            }
            return encoding.GetBytes(style);
        }

        /// <summary>
        /// Builds four JSON pieces (lists, record fields, styling and custom properties), adds
        /// AK.J, renders them with dataRenderer and appends coreRenderer's output for this host.
        /// </summary>
        internal byte[] GetDataScript(string path, string arguments)
        {
            List<string> lists = new List<string>();
            UBL.MitaDex.QN.amn(CurrentWindow.ApplicationItem.Id).ForEach(list =>
            {
                try
                {
                    // A list that fails to serialize is logged by name and left out.
                    lists.Add(JsonConvert.SerializeObject(list));
                }
                catch (Exception ex)
                {
                    YK.QL(OJK.N(568062), new object[] { list.Name, ex.Message });
                }
            });
            // Empty entries are dropped before joining; if nothing remains, a fixed fallback text
            // is used.
            string listsJson = string.Join(OJK.N(4046), lists.Where(entry => !string.IsNullOrEmpty(entry)));
            if (string.IsNullOrEmpty(listsJson))
            {
                listsJson = OJK.N(123617);
            }
            FOL fields = new FOL();
            string[] excludedFields = new string[] { OJK.N(64000), OJK.N(10934), OJK.N(10953), OJK.N(10974), OJK.N(10995), OJK.N(11014), OJK.N(64027) };
            CMSListContent record = ((OO)CurrentWindow).YIN;
            if (record != null)
            {
                LJL cmsList;
                // CmsData is locked only for the lookup by list id.
                lock (UBL.MitaDex.QN.CmsData)
                {
                    cmsList = UBL.MitaDex.QN.CmsData.J(record.CMSListId);
                }
                if (cmsList != null)
                {
                    foreach (Pelvedor.DataModel.AMDataField field in ((CMSList<CMSListContent>)cmsList).DataFields)
                    {
                        // Only visible fields outside the exclusion list are copied, keyed by
                        // field name.
                        if (field.IsVisible && !excludedFields.Contains(field.Name, StringComparer.OrdinalIgnoreCase))
                        {
                            fields[field.Name] = BN.aeo(QWL.Y<CMSListContent>(record, field));
                        }
                    }
                }
                else
                {
                    ((OO)CurrentWindow).YIN.ExtraFields.All(pair =>
                    {
                        // Without a list definition, extra fields are used instead: excluded keys,
                        // non-strings and empty strings are skipped, and kept keys are
                        // lower-cased. All serves only as a loop, since every branch returns true.
                        if (excludedFields.Contains(pair.Key, StringComparer.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                        if (!(pair.Value is string))
                        {
                            return true;
                        }
                        if (string.IsNullOrEmpty(pair.Value as string))
                        {
                            return true;
                        }
                        fields[pair.Key.ToLowerInvariant()] = pair.Value as string;
                        return true;
                    });
                }
            }
            string fieldsJson = JsonConvert.SerializeObject(fields);
            if (string.IsNullOrEmpty(fieldsJson))
            {
                fieldsJson = OJK.N(107819);
            }
            // Styling is always the fixed fallback text.
            string stylingJson = OJK.N(107819);
            string propertiesJson = CurrentWindow.ApplicationItem[OJK.N(119992)];
            // The raw attribute is parsed through EZL.Q. When that succeeds, the JSON maps each
            // key to its Value or, if null, its DefaultValue; otherwise the raw text is kept.
            // ToDictionary throws on duplicate keys.
            CustomJSPropertiesInfo info = EZL.Q<CustomJSPropertiesInfo>(propertiesJson);
            if (info != null)
            {
                propertiesJson = JsonConvert.SerializeObject(info.Values.ToDictionary(property => property.Key, property => property.Value ?? property.DefaultValue));
            }
            if (string.IsNullOrEmpty(propertiesJson))
            {
                propertiesJson = OJK.N(107819);
            }
            // The five pieces are chained into a new FOL through N under fixed names.
            FOL values = new FOL().N(OJK.N(158433), listsJson).N(OJK.N(158448), fieldsJson).N(OJK.N(158465), stylingJson).N(OJK.N(158480), propertiesJson).N(OJK.N(94889), AK.J);
            return Encoding.UTF8.GetBytes(dataRenderer.JL(values) + coreRenderer.JL(this));
        }

        /// <summary>
        /// Substitutes title and message into the template, using empty text for null. For one
        /// particular template the message is also logged.
        /// </summary>
        private string FillTemplate(string template, string title, string message)
        {
            if (template.Equals(OJK.N(153146), StringComparison.OrdinalIgnoreCase))
            {
                YK.QL(OJK.N(158501), new object[] { message });
            }
            return template.Replace(OJK.N(158538), title ?? string.Empty).Replace(OJK.N(158557), message ?? string.Empty);
        }

        /// <summary>
        /// Evaluates expression in the browser through a fixed wrapper inside BX.IL. A failure is
        /// logged and turned into a status JSON with code 0. The method returns whatever result
        /// holds when BX.IL returns; it starts as an empty string.
        /// </summary>
        internal string EvaluateScript(string expression)
        {
            string result = string.Empty;
            BX.IL(() =>
            {
                try
                {
                    result = CurrentWindow.Browser.TFN(string.Format(OJK.N(568103), expression), false, 1000);
                }
                catch (Exception ex)
                {
                    YK.H(OJK.N(568222), new object[] { ex.Message });
                    result = CreateStatus(0, ex.Message);
                }
            });
            return result;
        }

        /// <summary>
        /// Requests the current package, forcing a download when force is true.
        /// </summary>
        internal void Update(bool force = false)
        {
            packages.YIN(PackageId, force);
        }

        /// <summary>
        /// Passes an extra argument and value along with the package request.
        /// </summary>
        internal void RequestPackage(string argument, string value)
        {
            packages.YIN(PackageId, argument, value);
        }

        /// <summary>
        /// Saves the window's package stamp so that the next DL(window) does not force a download
        /// unless the stamp changes. Then hands LoadCurrentPackage to BX.IL.
        /// </summary>
        private void OnPackageDownloaded(object sender, EventArgs e)
        {
            if (PackageModified.HasValue)
            {
                AppData.Services.IApplicationSettingsService.SaveValue(PackageModifiedKey, PackageModified.Value);
            }
            BX.IL(LoadCurrentPackage);
        }

        private void LoadCurrentPackage()
        {
            LoadPackage(PackageId);
        }

        /// <summary>
        /// Hands ShowPackageError to BX.IL.
        /// </summary>
        private void OnPackageFailed(object sender, EventArgs e)
        {
            BX.IL(ShowPackageError);
        }

        /// <summary>
        /// Shows a filled error page when a browser exists.
        /// </summary>
        private void ShowPackageError()
        {
            if (CurrentWindow.Browser != null)
            {
                CurrentWindow.Browser.FFN(FillTemplate(OJK.N(153146), AK.J[OJK.N(154568)], AK.J[OJK.N(158580)]), null);
            }
        }

        /// <summary>
        /// Passes PackageId to packages.WFN; DL(window) queues this after receiving package bytes.
        /// </summary>
        private void OpenPackage()
        {
            packages.WFN(PackageId);
        }

        private void HideActivity()
        {
            CurrentWindow.HideActivityIndicator();
        }

        private void ShowActivity()
        {
            CurrentWindow.ShowActivityIndicator(null);
        }

        /// <summary>
        /// JSON names Q and N are fixed by the attributes. CreateStatus declares the struct without
        /// new, which is allowed because both fields are assigned before use.
        /// </summary>
        private struct StatusResult
        {
            [JsonProperty("Q")]
            public int Code;

            [JsonProperty("N")]
            public string Message;
        }
    }
}
