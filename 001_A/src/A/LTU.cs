/*
 * Hosts web content inside a native window by running a local HTTP server that serves a cached
 * content folder and answers bridge requests from the page. Attach links the host to a window,
 * derives the server port and asks the content store for the named package. When the package is
 * ready, LoadContent points the server at its folder, resets the per-load script caches, registers
 * one handler per bridge route and hands the index page to the browser. Handlers get the path and
 * query string and return response bytes, but most answer asynchronously by evaluating a callback
 * in the browser. Those callbacks are sent only after the page has fetched the combined script,
 * because that request is what sets the callback feature flag.
 */
using Environment = System.Environment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using Android.Graphics.Drawables;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JD = Pelvedor.Environment;
using MitaDex;

namespace A
{
	internal sealed class LTU
	{
		/// <summary>
		/// Minimal page stylesheet whose {css:...} placeholders take the theme's background and
		/// text colours.
		/// </summary>
		private const string BaseCss = "\n            body { \n                background-color: {css:BackgroundColor}; \n                color: {css:TextColor}; \n            };\n        ";
		/// <summary>
		/// Page-side bridge script. execute turns its arguments into a query string (a string is
		/// appended as is, an object is URL-encoded key by key) and sends an asynchronous GET
		/// relative to BaseUrl. bind keeps one handler per known hook name, so a second bind
		/// replaces the first. A ready handler bound after ready has fired runs at once.
		/// window.onerror and window.alert are rerouted to native alerts, and getCurrentPosition
		/// evaluates the native reply as a geo object.
		/// </summary>
		private const string CoreScript = "\n/*!\n* PelveDor Core.js\n* http://scripts.example/\n*\n* Version v{object:VERSION}\n*/\n(function (window, AM, undefined) {\n    try {\n        // Map PelveDor\n        var AM = window.PelveDor || {},\n            EventHooks = \"back segmentup segmentdown kill ready error newpage\".split(\" \"),\n            Events = {},\n            Version = '{object:VERSION}',\n            Protocol = {object:PROTOCOL},\n            isReady = false,\n            BaseUrl = '';\n \n        AM.init = function () {\n            AM.ready();\n        };\n \n        //Communicate Functions\n        AM.getVersion = function () {\n            return Version;\n        };\n        AM.getProtocol = function () {\n            return Protocol;\n        };\n        AM.pushPage = function (pageTitle, args) {\n            var analytics = false,\n                segments = false,\n                button = '';\n            if (typeof (pageTitle) !== 'string') {\n                return false;\n            }\n \n            //args is string then analyze\n            if (typeof (args) === 'boolean') {\n                analytics = true;\n            }\n \n            if (typeof (args) === 'object') {\n                if (args.segments) {\n                    segments = true;\n                }\n                if (args.analytics) {\n                    analytics = true;\n                }\n                if (args.button && typeof (args.button) === 'string') {\n                    button = args.button;\n                }\n            }\n \n            AM.execute('pelvedor/nav/push', pageTitle);\n            return true;\n        };\n        AM.popPage = function () {\n            AM.execute('pelvedor/nav/pop', 'dummy');\n            return true;\n        };\n\n        AM.setTitle = function (title) {\n            AM.execute('pelvedor/nav/title', title);\n        };\n \n        AM.execute = function (type, args, callback) {\n            var url = type;\n            if (typeof (args) === 'string' && args !== '') {\n                url = url + '?' + args;\n            } else if (typeof (args) === 'object' && args !== null) {\n                url = url + '?' + AM.helper.objToUrlString(args);\n            }\n \n            return AM.helper.httpRequest(url, callback);\n        };\n \n        //Setup handlers\n        AM.bind = function (event, fn) {\n            if (event === 'ready' && isReady === true) {\n                //Its Ready\n                fn();\n            }\n \n            if (EventHooks.indexOf(event) !== -1 && typeof (fn) === 'function') {\n                Events[event] = fn;\n                return true;\n            }\n            return false;\n        };\n        AM.unbind = function (event) {\n            if (EventHooks.indexOf(event) !== -1) {\n                Events[event] = undefined;\n                return true;\n            }\n            return false;\n        };\n        AM.trigger = function (event, arg) {\n            if (EventHooks.indexOf(event) !== -1) {\n                if (Events[event] && typeof (Events[event]) === 'function') {\n                    Events[event](arg);\n                    return true;\n                }\n            }\n            return false;\n        };\n        AM.ready = function () {\n            isReady = true;\n            AM.trigger('ready');\n        };\n \n        //log Errors + debug functions\n        AM.logError = function (msg, url, line, ex) {\n            AM.alert(msg);\n//            AM.trigger('error', { msg: msg, url: url, line: line });\n//            AM.execute('pelvedor/log', { level: 'ERROR', msg: msg, url: url, line: line });\n        };\n        AM.alert = function (str) {\n            AM.execute('pelvedor/alert', str);\n        };\n        AM.debugExec = function (str) {\n            try {\n                var result = eval(str);\n                if (typeof (result) === 'string' && result !== '') {\n                    return result;\n                }\n \n                if (typeof (result) === 'function') {\n                    var func = result.toString();\n                    func = func.replace(/\"/g, '\\\\\"');\n                    func = func.replace(/[\\r\\n]/g, \"<br />\");\n                    func = func.replace(/[\\t]/g, \"  \");\n                    return func;\n                }\n \n                if (typeof (result) === 'object') {\n                    var result = AM.helper.serializeObject(result);\n                    if (result.length > 1) {\n                        result = result.slice(0, -1);\n                    }\n                    return '{' + result + '}';\n                }\n \n                if (typeof (result) === 'undefined') {\n                    return 'ReferenceError: ' + str + ' is not defined';\n                }\n \n                return result;\n            } catch (e) {\n                return e.toString();\n            }\n        };\n \n        //Helpers\n        AM.helper = {\n            serializeObject: function (object, deep) {\n                //{\"location\":{}}\n                var str = '';\n                if (deep === undefined) {\n                    deep = 0;\n                }\n \n                for (var p in object) {\n                    if (object.hasOwnProperty(p)) {\n                        if (typeof (object[p]) === 'string' && object[p] !== '') {\n                            str += '\"' + p + '\":\"' + object[p] + '\",';\n                        } else if (typeof (object[p]) === 'number' || typeof (object[p]) === \"boolean\") {\n                            str += '\"' + p + '\":\"' + object[p] + '\",';\n                        } else {\n                            str += '\"' + p + '\": \"AMtype_' + typeof (object[p]) + '\",';\n                        }\n                    }\n                }\n \n                return str;\n            },\n            objToUrlString: function (obj) {\n                var str = '';\n                for (var p in obj) {\n                    if (obj.hasOwnProperty(p)) {\n                        str += p + '=' + encodeURIComponent(obj[p]) + '&';\n                    }\n                }\n                return str.slice(0, -1);\n            },\n            httpRequest: function (url, callback) {\n                var xhr;\n                if (window.XMLHttpRequest) { // code for IE7+, Firefox, Chrome, Opera, Safari\n                    xhr = new XMLHttpRequest();\n                } else { // code for IE6, IE5\n                    xhr = new ActiveXObject(\"Microsoft.XMLHTTP\");\n                }\n \n                xhr.onreadystatechange = function () {\n                    if (xhr.readyState == 4) {\n                        if (typeof (callback) === 'undefined') {\n                            return;\n                        }\n                        callback(xhr.responseText !== '' ? xhr.responseText : xhr.status);\n                    }\n                };\n \n                try {\n                    xhr.open(\"GET\", BaseUrl + url, true);\n                    xhr.send();\n                } catch (e) {\n                    if (e.name && e.name === 'NETWORK_ERR' && url.indexOf('pelvedor/') !== -1) {\n                        return;\n                    }\n \n                    window.PelveDor.logError(e.message, 'PelveDor Core', '84', null);\n                    callback(500);\n                }\n            }\n        };\n \n \n        //Expose to Global\n        window.PelveDor = AM;\n        window.Pelvedor = AM;\n \n        //Prototype default error object\n        window.onerror = function (message, url, lineNumber) {\n            //save error and send to server for example.\n            AM.logError(message, url, lineNumber, null);\n        };\n \n        //Prototype default alert object\n        window.alert = function (str) {\n            //Send Alert to Native\n            AM.alert(str);\n        };\n \n \n        window.navigator = window.navigator || {};\n        window.window.navigator.geolocation = window.navigator.geolocation || {};\n       \n        window.navigator.geolocation.getCurrentPosition = function (callback) {\n            AM.execute('pelvedor/geo', null, function (data) {\n            \ttry {\n\t            \teval('var geo=' + data );\n    \t            if (callback)\n        \t            callback(geo);\n                } catch (e) {\n\t                callback(null);\n                }\n            });\n        };\n \n        //Call Init after every thing is loaded\n        AM.init();\n    } catch (e) {\n        window.PelveDor.logError(e.message, 'PelveDor Core', '1', null);\n    }\n \n})(window, PelveDor);\n";
		/// <summary>
		/// Script that publishes the record, styling, property data and language on the page-side
		/// global object; each {object:...} placeholder takes a JSON value or string.
		/// </summary>
		private const string DataScript = "\nwindow.PelveDor = window.PelveDor || {};\nwindow.PelveDor.record = {object:dataitem};\nwindow.PelveDor.styling = {object:styling};\nwindow.PelveDor.data = {object:properties};\nwindow.PelveDor.language = '{object:language}';\n        ";
		/// <summary>
		/// Format string with the CSS name as {0} and the colour as {1}; doubled braces are
		/// literal. For example "accent" and "#f00" give ".accent { color: #f00; }",
		/// ".accent-background { background-color: #f00; }" and ".accent-border { border-color:
		/// #f00; }".
		/// </summary>
		private const string ThemeColorCss = ".{0} {{ color: {1}; }}\n.{0}-background {{ background-color: {1}; }}\n.{0}-border {{ border-color: {1}; }}";
		/// <summary>
		/// Standalone error page whose bracketed placeholders are replaced with a title (used
		/// twice) and a message.
		/// </summary>
		private const string ErrorPage = "\n<html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1, maximum-scale=1\" />\n<title>[[title]]</title>\n<style media=\"all\" type=\"text/css\">\n    .billboard { font-family: Verdana; border: 1px solid #c99; background: #eee; color: #000; padding: 5px 5px 20px 5px; }\n    .billboard h1, .billboard h2, .billboard h3 { margin-top: 2px; margin-bottom: 5px; padding-right: 20px; color: #888; text-align: right; border-bottom: 1px solid #c00; }\n    .billboard { border-radius: 10px; -border-radius: 10px; -moz-border-radius: 10px; -webkit-border-radius: 10px; }\n</style>\n</head>\n<body style=\"padding:10px;background:#333;\"><div class=\"billboard\"><h2>[[title]]</h2>[[message]]</div></body>\n</html>\n";
		/// <summary>
		/// Standalone loading page with a centred, endlessly rotating image; only the title
		/// placeholder appears in it.
		/// </summary>
		private const string LoaderPage = "<!DOCTYPE html>\n<html>\n<head>\n    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1, maximum-scale=1\" />\n        <title>[[title]]</title>\n        <style type=\"text/css\">\n                #am-loader{\n                        left: 50%;\n                        top: 50%;\n                        position: absolute;\n                }\n\n                #am-loader .loader {\n                        margin: -32px;\n                        padding: 0;\n                        left: 0;\n                        right: 0;\n                        width: 64px;\n                        height: 64px;\n                        background-image: url(data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAD8AAAA/CAYAAABXXxDfAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAA2hpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuMy1jMDExIDY2LjE0NTY2MSwgMjAxMi8wMi8wNi0xNDo1NjoyNyAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wTU09Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9tbS8iIHhtbG5zOnN0UmVmPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvc1R5cGUvUmVzb3VyY2VSZWYjIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtcE1NOk9yaWdpbmFsRG9jdW1lbnRJRD0ieG1wLmRpZDowMTgwMTE3NDA3MjA2ODExODA4M0E5NjE1MUQwRTQ1QyIgeG1wTU06RG9jdW1lbnRJRD0ieG1wLmRpZDo2NTM0RUZFQURDRTAxMUUzQjJCQ0MwNUExNjQ4QzhCMiIgeG1wTU06SW5zdGFuY2VJRD0ieG1wLmlpZDo2NTM0RUZFOURDRTAxMUUzQjJCQ0MwNUExNjQ4QzhCMiIgeG1wOkNyZWF0b3JUb29sPSJBZG9iZSBQaG90b3Nob3AgQ1M2IChNYWNpbnRvc2gpIj4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6MDQ4MDExNzQwNzIwNjgxMTgwODNBOTYxNTFEMEU0NUMiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6MDE4MDExNzQwNzIwNjgxMTgwODNBOTYxNTFEMEU0NUMiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz7GniLbAAAJQElEQVR42tRbW29UVRQ+t7m0tEOhpXKpsWA0NiVySxAS4oOJj/rGL9D4I/wHRoO++oQvPuiDJj4YXkwkMfpi5BaCigkIAk0pLWPLdGbOze87XXu6e9xnZjrt0DkrWexD53a+ddtrrb2ObfWfhoQLYA/sgG2+cPr06a/iOA5s216JomgZf5rD/+/j+j6ur1Uqld8vX74c9+Om8DtrN7HN5IJHwcMCOBSOhGPFZ8+e/U6uI7mh1hrznyiiUG7iTz/jv5evXLmyMqjgqd3d4BLYBwca8DgFPPn9c+fOXUq/RuJnuMRCEEAchqGPy19w/e3Vq1f/GBTwBL1XzLkpoIOUpo1kAB+lONasgGwJ3wB/CSHc2inwNO994CK4LtrWNd2RDOBDkxBwo6GsiRBANiyB1vATri9CCP/2At7pETjN+5Bc0w9XNa13G6DSgo8N6wY3QWCMXNclB57nBYVC4QyuPztx4sSbvYDwNvl+3vCkBLKapu2oA0AV4TcwNOcocABGjuU1AjUKQF4LAZpr7DhOAd/zwfHjx2d837948+bNZj/A870HRLsKeJZP2wLYkc+5cq3W5D1BEDwBgGGYIF3HtdeIWx+BOSKMSK0pi4gAPJIAST6D97147NixT65du/a0F9PLIt7cfnBDOMjQti0AXW1fd0VQDXEN9fkNdPLkyXEsL4OPAMRr4NcBrkwtg31cUyhhKh60YozsCA60v4jrTyGAue0IeAp4XbvxOEPTnoAuyftWhDedqJw6daoAEG8A9NsAfQxmTiEEIoRAA98SBHcCEcAzrB9dv3798VbAE8zBNsCV/3oipJJod0nWbSEEtCmAPg/QDHAhBUBOJVDJCrJFAE/hVh/fuHGj2gt4vjYlIOoZwB1N07xelMjfF4IQXoEA3oMApsBNCMA3uEKkLKDZbM5BCBdMQbDTVjcpgLM07groXSKgB/0ETkJ6e3txcfFDaPR7gHIA0CbQVAyIxDKaENAktsTzmw14FeGaAIsygJfFxFes50zY2k4C3PtgG8yA6Esi1MoOISRH+Gv4/6/daJ7+u0fL2toBX9gJ4CRkdb8B1AVwDRaQpL0a8CQW0DWgeVrAu0ePHq2kv8MEfqINcEcCG4E/6beZdyJsZ38B/OdgnwIQ8K0AyHhAFwB4C+s7ncAPCzjfkKPbEtyGxNRr1gAQzPlPAP8CMYBBzk7t//R9ugSD46vQ/kvtwLczd0/MvbZTpt7GAljl/SDmH6eTIGof5k8hvJUFfkj+7xuyN2XuajsbOKpWq5cAfg4usLbXaeYv0Z/gD83Ozk6ZwO+WyG4yd6X1xV6ytedBd+/ejQD+GwFv6ZqXVpky/9Np8K6WkoaGur0gglm1BpiQzd2TRgdz/aQPIL0AFfgI/sjMzExZBz+qtZ6ykpklKwcE7f+I4Jc0O9LBj9qXHWBWBz+cUamp9DXYzly9n4RUdgFKv620r1lzIIURcUzrTQbP0JTQK7UVK0cErV+n5sXsW9pXVSF4/+HDhx1HonyU0Xvz8gi+Vqtx72/KthdI0GsJgF2ioaGhg45kaybgqvPSHNQI3y7yg+5R+9LwbPm98n0Wbo52sBBlNCgaVg4JgB+otr8W9JTmCb6izLqZ0Z1x8xLoDH7/WAt4gdYoZclLbKPq7Cxu05rKpeYB8AnNnQKQro+yCBvM5mhZRfusDqxtajbmgW7dusVSlw6vt7tCzRJsL9UOTgPPNQH4qhx3qfa3Ohdw8LeC1wFklHPwTQl6GzJXmj245HXYxpycg7fT9Yr8jUr1vZSZxxlukFv8BCl9/pZCIQCXVuFpfmD6YCxbYe6CHtJXnvZEqqRVGMUNkozPExOwDVFfVUWlPIIHuIqADgjUViefa0MP3AFXlVZN0V2dl7OD8yyHJj8CvE0tt0/cWw402PBY8aSOVycuYYbmc0cAPibg/Vgh5363luSQVgi4LmmsbdjmlOZztedPT08T1yjBS7BT7SxmfLG0upYcaU05GQJQ2dBInsD7vj+BlJaHFr4CLX7OY2wL4Jn0LKq8PrA2Dg7oZp878AA2CfANqd5UQ4PgI/H36p07dyIFtmalBgQ10/el7C3mAfjk5CRbcrugdYIPJL0NBbjNA05o/pGewf2rdW1MEZ9xYU9OqrlDhUKhLr26UJvkiujrIoA5HXwkdbsaI9lQGov2i9LyGlgaHx8fAehdnuc1WMZS2crfCbzZbPLMfmF+fj5M5+5VAZgOfComsK4fH+DIz51sSsxdaT3ROEtbgofGmdY+NBUuq2IBBUNBoyyDEts7iMjHxsYOQOOWmHzL17nyEBMad7GuPHr0qJpVtS1JUlMwRH6l/eFBi/4jIyMVaLsC8KtK6zR5BjnROM3dw/U/7UrWmhbdTebvi4XsESEMAvARmPqBYrG4yiDHYkYREztqneYO8MsLCwvVTvU6py3KGdpX5l8X/9/RAFgqlYbhzy8A9DPx9ZbGmb8CcNxoNNx6ve6B76Y/b5rApHlzgnHU2jgNrW99qqk5Ye3QTA40PQp8EwBd4xyulK9J7s7iBdpmNucCfBHrw+XlZb8b8Cryl8X/VaITGwQQiwvwfU+eV1Sn1cF/hyGAZ3L8lNQuMpmRJGp4nRovQhC1paWlBdMXtZu9nbfW5vBKWsAzCUBVflNW/+d0yuJuzM05ZelLLs99zlHNCmocJk+N29Vq9e+sL/M6tICYBh7UQKcFoGJAJDnChNWHCUz57j2yJjO8AJYMGjGac4MH2AjbnEuN47UCVg9/vtOuHdev2duyuErPs7fynSPCBWt9VijQYhF934bP2wh+BM7fHwJ4/v79Wq3WaNPpGZypa2t99KWo5RrqkKHtUxzUOOfuwUNsSWN90A74ZsGrmzugJTtbmbe3tczRSbmRPkjc6Vmd5Hdg/i2BQesPuuk59vKMDW90X8oMN/ukhWNwuVgTRmzYXrPuRVlYWcrXeavLg5atPGC021qf3mo1CTfp2ybw3X7OtdbH3IuyNVc32d3dUoXmSXTv+emqHgKgHk/KIvgFq4fW+nY9V8ccf8xaP8vv+rm6LgHrsUNpO5QstOcR2O1+orIsQuj2iUrd3G1ttbUY4WomXpBA+1QsbUv0vJ+lDa2Nj4qZZoDsFGi1TVLDy9b/ByQHDnyaMp+i1tY41S1WpXPfUmWC/0+AAQD9J5FNv7GOgwAAAABJRU5ErkJggg==);\n                        background-position: center center;\n                        background-repeat: no-repeat;\n                        position: absolute;\n                }\n                @-webkit-keyframes rotating {\n                        from{\n                            -webkit-transform: rotate(360deg);\n                        }\n                        to{\n                            -webkit-transform: rotate(0deg);\n                        }\n                }\n                @keyframes rotating {\n                        from{\n                            transform: rotate(360deg);\n                        }\n                        to{\n                            transform: rotate(0deg);\n                        }\n                }\n                .rotating {\n                        animation: rotating 2s linear infinite;\n                        -webkit-animation: rotating 2s linear infinite;\n                }\n        </style>\n</head>\n<body>\n        <div id=\"am-loader\">\n                <div class=\"loader rotating\"></div>\n        </div>\n</body>\n</html>\n";

		/// <summary>
		/// File readers are held as delegates, so LoadContent reads the index page through
		/// ReadAllText rather than calling File directly.
		/// </summary>
		private static readonly Func<string, byte[]> ReadAllBytes = File.ReadAllBytes;
		private static readonly Func<string, string> ReadAllText = File.ReadAllText;
		private static int DefaultPort = 30000;
		/// <summary>
		/// Shared empty response for handlers whose real answer, if any, goes back through a
		/// browser callback.
		/// </summary>
		private static byte[] NoContent = new byte[0];
		/// <summary>
		/// Base names, without extension and matched ignoring case, that mark a file as the content
		/// folder's index page.
		/// </summary>
		private static readonly string[] IndexFileNames = new string[] { BWU.J(561791), BWU.J(84737), BWU.J(107060), BWU.J(91715) };

		/// <summary>
		/// Fetches and caches content packages; its update and failure events are subscribed in
		/// Attach.
		/// </summary>
		private UUU contentStore = new UUU();
		/// <summary>
		/// Local HTTP server; created in Attach and set to null only by ShutdownServer, after which
		/// the lifecycle methods do nothing.
		/// </summary>
		private DVT webServer;
		private BWT coreTemplate = new BWT(BWU.J(544305));
		private BWT dataTemplate = new BWT(BWU.J(544593));
		private BWT hostTemplate = new BWT(BWU.J(545079));
		/// <summary>
		/// Concatenated feature tokens written by EnableFeature and SetFeatures and searched by
		/// IsFeatureEnabled; LoadContent clears it for each load.
		/// </summary>
		private string features = string.Empty;
		/// <summary>
		/// Moment after which data requests may proceed. It starts a day in the past, so
		/// WaitUntilReady returns at once until LoadContent or ResetReadyTime moves it.
		/// </summary>
		private DateTime readyAfter = DateTime.UtcNow.AddDays(-1);
		/// <summary>
		/// Lazily built script fragments for ApplyTokens; LoadContent sets all three to null so
		/// they are rebuilt for each load.
		/// </summary>
		private string userScript;
		private string itemScript;
		private string webservicesScript;
		/// <summary>
		/// When set, receives the index file path and LoadContent returns without loading the page
		/// into the browser itself.
		/// </summary>
		internal Action<string> ContentFileHandler;
		/// <summary>
		/// When set, receives the content folder path before the server is pointed at it.
		/// </summary>
		internal Action<string> ContentFolderHandler;
		/// <summary>
		/// Theme colour names, compared ignoring case, each mapped to the name of a record value
		/// that GetThemeStyles reads for the colour.
		/// </summary>
		private Dictionary<string, string> themeColors;
		/// <summary>
		/// Converters for custom JS property values keyed by data type; GetItemScript uses
		/// ConvertDefault for any type missing here.
		/// </summary>
		private Dictionary<Guid, Func<object, object>> propertyConverters;

		/// <summary>
		/// Passes a null window to Attach, whose own try block catches and logs the resulting
		/// failure.
		/// </summary>
		public LTU() : this((AMJ)null)
		{
		}

		public LTU(AMJ window)
		{
			// Case-insensitive keys, so a placeholder's theme key matches in any letter case.
			themeColors = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
			{
				{ BWU.J(247334), BWU.J(92247) },
				{ BWU.J(247315), BWU.J(83047) },
				{ BWU.J(247355), BWU.J(83265) },
				{ BWU.J(123281), BWU.J(123281) },
				{ BWU.J(123220), BWU.J(123220) }
			};
			propertyConverters = new Dictionary<Guid, Func<object, object>>
			{
				{ JD.DataTypes.Text, ConvertText },
				{ JD.DataTypes.DateTime, ConvertTyped },
				{ JD.DataTypes.Decimal, ConvertDecimal },
				{ JD.DataTypes.Int, ConvertOther },
				{ JD.DataTypes.Bool, ConvertBoolean }
			};
			// Attach runs last, after both dictionaries exist, because the handlers it leads to
			// read them.
			Attach(window);
		}

		/// <summary>
		/// Root address of the local server, set by Attach; it prefixes DynamicUrls and is
		/// substituted into served scripts by ApplyTokens.
		/// </summary>
		internal string BaseUrl { get; private set; }

		internal bool PositionFixed { get; private set; }
		internal bool ScaleViewport { get; private set; }
		/// <summary>
		/// Eight absolute bridge addresses under BaseUrl, rebuilt on every LoadContent.
		/// </summary>
		internal string[] DynamicUrls { get; private set; }
		internal string VERSION { get { return BWU.J(264630); } }
		/// <summary>
		/// Protocol number; always 1.
		/// </summary>
		internal int PROTOCOL { get { return 1; } }

		internal AMJ CurrentWindow
		{
			get;
			set;
		}

		/// <summary>
		/// Each lifecycle method does nothing when no server exists, as is the case after
		/// ShutdownServer until Attach runs again.
		/// </summary>
		public void StartServer()
		{
			if (webServer != null)
				webServer.V();
		}

		/// <summary>
		/// Stops the server and drops it, so StartServer and ResumeServer then do nothing;
		/// StopServer keeps the instance for ResumeServer.
		/// </summary>
		public void ShutdownServer()
		{
			if (webServer != null)
			{
				webServer.I();
				webServer = null;
			}
		}

		public void StopServer()
		{
			if (webServer != null)
				webServer.I();
		}

		public void ResumeServer()
		{
			if (webServer != null)
				webServer.R();
		}

		/// <summary>
		/// Sets readyAfter to now, so a waiting WaitUntilReady ends on its next 150 ms check.
		/// </summary>
		public void ResetReadyTime()
		{
			readyAfter = DateTime.UtcNow;
		}

		internal string ContentName
		{
			get
			{
				string name = CurrentWindow[new string[] { BWU.J(188621), BWU.J(523890) }];
				return name;
			}
		}

		internal DateTimeOffset? LastModified
		{
			get
			{
				return Global.DBDateTimeOffsetNull(CurrentWindow[BWU.J(523913)]);
			}
		}

		/// <summary>
		/// Name of the stored last-modified stamp; upper-casing the content name makes names that
		/// differ only in case share one stamp.
		/// </summary>
		internal string LastModifiedKey { get { return string.Format(BWU.J(523936), ContentName.ToUpper()); } }

		private string GetContentFolder(string name)
		{
			return Path.Combine(MRT.MitaDex.UT.CacheFolder, BWU.J(184470), name);
		}

		/// <summary>
		/// Derives a port from the application item's id, or from THT.aps of the item when DP is
		/// false. The All call returns true for every byte only to walk them and add each to sum.
		/// Sixteen bytes sum to at most 4080, so the port stays from 30001 to 34081; bytes summing
		/// to 1234 give port 31235.
		/// </summary>
		private int GetServerPort()
		{
			uint sum = 0u;
			if (CurrentWindow.ApplicationItem.DP)
			{
				bool all = CurrentWindow.ApplicationItem.Id.ToByteArray().All(b => { sum += b; return true; });
			}
			else
			{
				bool all2 = THT.aps(CurrentWindow.ApplicationItem).ToByteArray().All(b => { sum += b; return true; });
			}

			sum %= 5000u;
			if (MRT.EJ)
			{
				PET.TJ(BWU.J(523961));
			}

			return 30001 + (int)sum;
		}

		/// <summary>
		/// Order matters: the window and Host must be set before the server is built, because
		/// GetServerPort and ContentName read CurrentWindow, and the store events are subscribed
		/// before the first fetch so an early update or failure is not missed. Any exception is
		/// logged and the remaining steps are skipped.
		/// </summary>
		public void Attach(AMJ window)
		{
			try
			{
				LST.G(window);
				CurrentWindow = window;
				window.Host = this;
				ScaleViewport = Global.DBBool(window[BWU.J(524072)]);
				PositionFixed = Global.DBBool(window[BWU.J(524099)]);
				webServer = new DVT(GetServerPort(), false, 12, VET.PlatformOS.IndexOf(BWU.J(492171), StringComparison.OrdinalIgnoreCase) >= 0);

				contentStore.JTT += new EventHandler(OnContentUpdated);
				contentStore.TTT += new EventHandler(OnContentFailed);

				// A refresh is always forced in the MRT.EJ mode or a live view session; otherwise
				// only when the window reports a last-modified time that is newer than the stored
				// stamp, or when no stamp is stored.
				bool forceCacheRefresh = MRT.EJ || MRT.InLiveviewSession;
				if (!forceCacheRefresh)
				{
					if (LastModified.HasValue)
					{
						var storedStamp = Global.DBDateTimeOffsetNull(MRT.HRT.V.R(LastModifiedKey, null));
						if (!storedStamp.HasValue || storedStamp.Value < LastModified.Value)
							forceCacheRefresh = true;
					}
				}

				// Fetches the package, refreshing when forced. If data came back but the store's
				// YKT flag is false, RequestContent is handed to YW.LJ.
				var cmsdata = contentStore.YKT(ContentName, forceCacheRefresh);
				if (cmsdata != null && cmsdata.Length > 0)
				{
					if (!contentStore.YKT)
					{
						YW.LJ(new Action(RequestContent));
					}
				}

				// BaseUrl must be set before LoadContent runs, since the dynamic URLs and script
				// tokens are built from it.
				BaseUrl = string.Format(BWU.J(524126), webServer.R);
				// Shows an initial page built by FillPage with localized title and message strings
				// from IZT.U while content loads.
				CurrentWindow.YKT(FillPage(BWU.J(524173), IZT.U[BWU.J(536595)], IZT.U[BWU.J(279579)]));
			}
			catch (Exception e)
			{
				PET.V(e);
			}
		}

		/// <summary>
		/// Replaces the whole feature string, but only when the name matches the current content,
		/// so settings for other content are ignored.
		/// </summary>
		internal void SetFeatures(string name, string value)
		{
			if (ContentName == name)
			{
				features = value;
			}
		}

		internal void Reload()
		{
			LoadContent(ContentName);
		}

		private void Load(string name)
		{
			LoadContent(name);
		}

		/// <summary>
		/// Loads named content into the browser. It returns quietly without a window or browser,
		/// logs and returns when the folder is missing or the store is not ready, and shows the
		/// error page if anything throws.
		/// </summary>
		private void LoadContent(string name)
		{
			PET.GJ(BWU.J(536612), BWU.J(536629), new object[] { name });
			if (CurrentWindow == null || CurrentWindow.Browser == null)
				return;

			try
			{
				var path = GetContentFolder(name);
				if (!Directory.Exists(path))
				{
					PET.TJ(BWU.J(536668));
					return;
				}

				if (!contentStore.YKT)
				{
					PET.TJ(BWU.J(536735), new object[1] { BWU.J(536752) });
					return;
				}

				if (ContentFolderHandler != null)
					ContentFolderHandler(path);

				// The server is reset and re-rooted before the routes are registered below, and
				// features and cached scripts are cleared so nothing from the previous content
				// leaks into this load.
				webServer.Y();
				webServer.RootFolder = path;
				features = string.Empty;
				itemScript = null;
				userScript = null;
				webservicesScript = null;

				// With bk_ set the window counts as ready at once; otherwise data requests wait up
				// to 1.5 s for the page to settle.
				if (CurrentWindow.bk_)
					readyAfter = DateTime.UtcNow.AddMilliseconds(-500);
				else
					readyAfter = DateTime.UtcNow.AddMilliseconds(1500);

				DynamicUrls = new string[] { BaseUrl + BWU.J(536807), BaseUrl + BWU.J(536850), BaseUrl + BWU.J(536889), BaseUrl + BWU.J(536920), BaseUrl + BWU.J(536955), BaseUrl + BWU.J(536988), BaseUrl + BWU.J(537033), BaseUrl + BWU.J(537064) };

				// Each route maps one path, or two alternative paths given as an array, to a
				// handler taking the request path and query string.
				webServer.R(BWU.J(537101), GetCoreScript);
				webServer.R(BWU.J(537142), GetDataScript);
				webServer.R(BWU.J(537179), ReloadIfRequested);
				webServer.R(BWU.J(537210), EvaluateInBrowser);
				webServer.R(BWU.J(537243), GetLocation);
				webServer.R(BWU.J(537272), GetCombinedScript);
				webServer.R(BWU.J(537301), GetBundledScriptD);
				webServer.R(BWU.J(537334), GetBundledScriptC);
				webServer.R(BWU.J(537365), GetBundledScriptB);
				webServer.R(BWU.J(537394), GetBundledScriptA);
				webServer.R(BWU.J(537437), GetThemeStyles);
				webServer.R(BWU.J(537472), InvokeWebservice);
				webServer.R(new string[] { BWU.J(537519), BWU.J(537548) }, Navigate);
				webServer.R(new string[] { BWU.J(537587), BWU.J(537628) }, SelectRecord);
				webServer.R(new string[] { BWU.J(537679), BWU.J(537720) }, GetRecord);
				webServer.R(new string[] { BWU.J(537771), BWU.J(537800) }, GetRecords);
				webServer.R(new string[] { BWU.J(537839), BWU.J(537860) }, InvokeWindowAction);
				webServer.R(new string[] { BWU.J(537891), BWU.J(537922) }, GetVariable);
				webServer.R(new string[] { BWU.J(537963), BWU.J(537994) }, SetVariable);
				webServer.R(new string[] { BWU.J(538035), BWU.J(538066) }, GetResource);
				webServer.R(new string[] { BWU.J(538107), BWU.J(538136) }, ShowIndicatorRequest);
				webServer.R(new string[] { BWU.J(538175), BWU.J(538204) }, HideIndicatorRequest);
				webServer.R(BWU.J(538243), RunSourceScript);
				webServer.R(BWU.J(538272), RunNamedSourceScript);
				webServer.R(BWU.J(538311), RunFirstPresetScript);
				webServer.R(BWU.J(538342), RunSecondPresetScript);
				webServer.R(BWU.J(538371), SetValue);
				webServer.R(BWU.J(538416), GetValue);
				webServer.R(BWU.J(538461), ClearValue);
				webServer.R(BWU.J(538512), GetImage);
				webServer.R(BWU.J(538569), Schedule);
				webServer.R(BWU.J(538660), CancelSchedule);
				webServer.R(BWU.J(538751), RefreshSiteData);
				webServer.R(BWU.J(538814), TakePicture);
				webServer.R(BWU.J(538859), CheckPermission);
				webServer.R(BWU.J(538906), Share);
				webServer.R(BWU.J(538935), ShareWithFacebook);
				webServer.R(BWU.J(538984), ShareWithTwitter);
				webServer.R(BWU.J(539031), ShareWithEmail);

				// b records whether the first search pattern found an index file; when only the
				// second one does, the page is loaded together with webServer.I(content) instead
				// of null.
				bool b = true;
				var fsf = Directory.GetFileSystemEntries(path, BWU.J(539074));
				// FirstOrDefault returns null when nothing matches; File.Exists(null) is false, so
				// neither search hit skips ContentFileHandler and shows the error page.
				var content = fsf.FirstOrDefault(IsIndexFile);
				if (content == null)
				{
					b = false;
					var files = Directory.GetFileSystemEntries(path, BWU.J(137781));
					content = files.FirstOrDefault(IsFallbackIndexFile);
				}

				if (ContentFileHandler != null)
				{
					if (File.Exists(content))
					{
						ContentFileHandler(content);
						return;
					}
				}

				var page = File.Exists(content) ? ReadAllText(content) : FillPage(BWU.J(539087), IZT.U[BWU.J(279711)], IZT.U[BWU.J(279767)]);

				CurrentWindow.Browser.MZT(page, !b ? webServer.I(content) : null);
			}
			catch (Exception ex)
			{
				if (CurrentWindow.Browser != null)
					CurrentWindow.Browser.MZT(FillPage(BWU.J(539087), IZT.U[BWU.J(279711)], IZT.U[BWU.J(279915)]), null);

				PET.V(ex);
			}
		}

		/// <summary>
		/// Sends a value to the page only when the query names a callback and the callback feature
		/// is on. A JToken is sent as indented JSON through one format; any other value, null
		/// included, goes through a second format.
		/// </summary>
		private void SendCallback(NameValueCollection query, object value)
		{
			var callback = query[BWU.J(540509)];
			if (callback == null) return;
			if (!IsFeatureEnabled(BWU.J(540546))) return;
			var objDescription = value as JToken;
			if (objDescription != null)
			{
				CurrentWindow.Browser.QZT(string.Format(BWU.J(540555), callback, objDescription.ToString(Newtonsoft.Json.Formatting.Indented)), false, 1000);
				return;
			}

			CurrentWindow.Browser.QZT(string.Format(BWU.J(540628), callback, value), false, 1000);
		}

		/// <summary>
		/// Stores the lower-cased, formatted token once; a second call finds it with IndexOf and
		/// does not append it again.
		/// </summary>
		internal void EnableFeature(string name)
		{
			var callback = string.Format(BWU.J(540705), name.ToLowerInvariant());
			if (features.IndexOf(callback) < 0)
				features += callback;
		}

		/// <summary>
		/// Tests for the same formatted token by substring search, so the name is matched ignoring
		/// case.
		/// </summary>
		internal bool IsFeatureEnabled(string name)
		{
			var arr = string.Format(BWU.J(540705), name.ToLowerInvariant());
			return features.IndexOf(arr) >= 0;
		}

		/// <summary>
		/// Removes both stored forms of a key: the entry scoped to the window's application item
		/// and the unscoped entry. A missing key returns a JSON error with code 500 as the response
		/// body.
		/// </summary>
		private byte[] ClearValue(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var url = query[BWU.J(138735)];
				if (string.IsNullOrEmpty(url))
					return Encoding.UTF8.GetBytes(CreateError(500, BWU.J(540716)));

				var cookieName = string.Format(BWU.J(540779), THT.aps(CurrentWindow.ApplicationItem).ToString(BWU.J(225013)), url);
				var callKey = string.Format(BWU.J(540804), url);
				MRT.HRT.V.JJ(cookieName, null);
				MRT.HRT.V.JJ(callKey, null);
			}
			return NoContent;
		}

		/// <summary>
		/// Reads a stored value, trying the scoped key first and the unscoped key second. The scope
		/// is the nearest custom block definition above the window's item, or the item itself when
		/// there is none. The result, null included, goes to SendCallback.
		/// </summary>
		private byte[] GetValue(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var url = query[BWU.J(138735)];
				if (string.IsNullOrEmpty(url))
					return Encoding.UTF8.GetBytes(CreateError(500, BWU.J(540716)));

				var behavioralDefForWs = FindCustomBlockDefinition(CurrentWindow.ApplicationItem);
				var cookieName = string.Format(BWU.J(540779), behavioralDefForWs != null ? THT.aps(behavioralDefForWs).ToString(BWU.J(225013)) : THT.aps(CurrentWindow.ApplicationItem).ToString(BWU.J(225013)), url);
				var storedValue = MRT.HRT.V.R(cookieName, null);
				if (storedValue == null)
					storedValue = MRT.HRT.V.R(string.Format(BWU.J(540804), url), null);

				SendCallback(query, storedValue);
			}
			return NoContent;
		}

		/// <summary>
		/// Stores a value under one key only: the scoped key when the webservice flag is true,
		/// otherwise the unscoped key. The flag falls back to the default given to PHT.G when the
		/// parameter is absent.
		/// </summary>
		private byte[] SetValue(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var url = query[BWU.J(138735)];
				var value = query[BWU.J(136973)];
				var isWebservice = Global.DBBool(PHT.G(query[BWU.J(540819)], BWU.J(83096)));
				if (string.IsNullOrEmpty(url))
				{
					return Encoding.UTF8.GetBytes(CreateError(500, BWU.J(540716)));
				}

				var behavioralDefForWs = FindCustomBlockDefinition(CurrentWindow.ApplicationItem);
				var ownerId = behavioralDefForWs != null ? THT.aps(behavioralDefForWs).ToString(BWU.J(225013)) : THT.aps(CurrentWindow.ApplicationItem).ToString(BWU.J(225013));
				var callKey = isWebservice ? string.Format(BWU.J(540779), ownerId, url) : string.Format(BWU.J(540804), url);

				MRT.HRT.V.JJ(callKey, value);
			}
			return NoContent;
		}

		/// <summary>
		/// Walks from the item itself up through Parent and returns the first CustomBlockDefinition
		/// found, or null after passing the root.
		/// </summary>
		private XGT FindCustomBlockDefinition(XGT item)
		{
			var child = item;
			while (child != null)
			{
				if (child.CustomBlockDefinition != null)
				{
					return child.CustomBlockDefinition;
				}

				child = child.Parent;
			}
			return null;
		}

		/// <summary>
		/// Returns the window's current record as indented JSON after WaitUntilReady, or null when
		/// the window has no record.
		/// </summary>
		private byte[] GetRecord(string path, string queryString)
		{
			WaitUntilReady();

			CMSListContent cdb = ((PN)CurrentWindow).YKT;
			if (cdb != null)
			{
				return Encoding.UTF8.GetBytes(QHT.apy(cdb, new string[] { BWU.J(185069), BWU.J(152962), BWU.J(185096), BWU.J(185117), BWU.J(185138), BWU.J(185157), BWU.J(185176) }).ToString(Newtonsoft.Json.Formatting.Indented));
			}

			return null;
		}

		/// <summary>
		/// Blocks the calling request thread in 150 ms steps until readyAfter passes. It only waits
		/// when at most 1500 ms remain; a longer remaining wait returns at once. For example,
		/// readyAfter 900 ms ahead means about six sleeps.
		/// </summary>
		private void WaitUntilReady()
		{
			if (readyAfter <= DateTime.UtcNow)
				return;

			if ((readyAfter - DateTime.UtcNow).TotalMilliseconds <= 1500.0)
			{
				do
				{
					Thread.Sleep(150);
				}
				while (readyAfter > DateTime.UtcNow);
			}
		}

		/// <summary>
		/// Same serialization as GetRecord for every record in the window's list; null is returned
		/// when DPT is not a read-only record collection.
		/// </summary>
		private byte[] GetRecords(string path, string queryString)
		{
			WaitUntilReady();
			var list = CurrentWindow.DPT as ReadOnlyCollection<CMSListContent>;
			if (list == null)
				return null;

			var jary = new JArray();
			foreach (var cdb in list)
				jary.Add(QHT.apy(cdb, new string[] { BWU.J(185069), BWU.J(152962), BWU.J(185096), BWU.J(185117), BWU.J(185138), BWU.J(185157), BWU.J(185176) }));

			return Encoding.UTF8.GetBytes(jary.ToString(Newtonsoft.Json.Formatting.Indented));
		}

		/// <summary>
		/// Schedules an item when the time parameter parses. The data level defaults to DGU.G and
		/// is replaced only by a valid integer parameter; a conversion failure is logged and the
		/// default kept. An id, the message and the time are sent back only when scheduling returns
		/// a non-empty Guid.
		/// </summary>
		private byte[] Schedule(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var ts = Global.DBDateTimeNull(query[BWU.J(540832)]);
				if (ts.HasValue)
				{
					var dataLevel = DGU.G;
					try
					{
						var nullable = Global.DBIntNull(query[BWU.J(540849)]);
						if (nullable.HasValue)
							dataLevel = (DGU)nullable.Value;
					}
					catch (Exception e)
					{
						PET.GJ(e);
					}

					var guid = MRT.HRT.V.Z(query[BWU.J(91338)], ts.Value, string.Empty, null, dataLevel);

					if (guid != Guid.Empty)
					{
						var obj = new JObject(new JProperty(BWU.J(106916), new JValue(guid.ToString(BWU.J(225013)))), new JProperty(BWU.J(91338), new JValue(query[BWU.J(91338)])), new JProperty(BWU.J(540832), new JValue(ts.Value)));

						if (IsFeatureEnabled(BWU.J(540546)))
						{
							CurrentWindow.Browser.QZT(string.Format(BWU.J(540555), query[BWU.J(540509)], obj.ToString(Newtonsoft.Json.Formatting.Indented)), false, 1000);
						}
					}
				}
			}
			return NoContent;
		}

		/// <summary>
		/// Cancels by Guid when it parses and is not empty, then sends the callback through a
		/// format that carries no payload.
		/// </summary>
		private byte[] CancelSchedule(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var guid = Global.DBGuidNull(query[BWU.J(515029)]);
				if (guid.HasValue)
				{
					if (guid.Value != Guid.Empty)
					{
						MRT.HRT.V.H(guid.Value);
						if (IsFeatureEnabled(BWU.J(540546)))
						{
							CurrentWindow.Browser.QZT(string.Format(BWU.J(540878), query[BWU.J(540509)]), false, 1000);
						}
					}
				}
			}
			return NoContent;
		}

		/// <summary>
		/// Writes a script variable as a string, defining it first (of type string) when the scope
		/// has none by that key.
		/// </summary>
		private byte[] SetVariable(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var key = query[BWU.J(138735)];
				var value = query[BWU.J(136973)];

				var symbol = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ScriptScope.GetVariable(key);
				if (symbol == null)
					symbol = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ScriptScope.DefineVariable(key, typeof(string), true);
				if (symbol != null)
					symbol.Value = Global.DBString(value);
			}
			return NoContent;
		}

		/// <summary>
		/// Sends {value: ...} to the page only for an existing variable; an unknown key sends
		/// nothing.
		/// </summary>
		private byte[] GetVariable(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var key = query[BWU.J(138735)];
				var symbol = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ScriptScope.GetVariable(key);
				if (symbol != null)
				{
					var result = new JObject(new JProperty(BWU.J(136973), new JValue(symbol.Value)));
					if (IsFeatureEnabled(BWU.J(540546)))
					{
						CurrentWindow.Browser.QZT(string.Format(BWU.J(540555), query[BWU.J(540509)], result.ToString(Newtonsoft.Json.Formatting.Indented)), false, 1000);
					}
				}
			}
			return NoContent;
		}

		/// <summary>
		/// Resolves a resource key through MRT.WJ and sends it only when the result is not null.
		/// </summary>
		private byte[] GetResource(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var key = query[BWU.J(124490)];
				string val = MRT.WJ(key, -1, null, false);
				if (val != null)
				{
					if (IsFeatureEnabled(BWU.J(540546)))
					{
						CurrentWindow.Browser.QZT(string.Format(BWU.J(540628), query[BWU.J(540509)], val), false, 1000);
					}
				}
			}
			return NoContent;
		}

		/// <summary>
		/// A parameter that parses as a Guid selects the item with that id; otherwise it is
		/// matched, ignoring case, against caption or variable name, and the first hit wins. Items
		/// without a ControllerType are ignored, and the navigation call is handed to YW.LJ.
		/// </summary>
		private byte[] Navigate(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var optionalModelId = Global.DBGuidNull(query[BWU.J(103440)]);
				if (optionalModelId.HasValue)
				{
					var behavioralDef = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(k => k.Id == optionalModelId.Value);
					if (behavioralDef != null)
					{
						if (behavioralDef.ControllerType != null)
						{
							YW.LJ(delegate
							{
								CurrentWindow.WCT(behavioralDef, true);
							});
						}
					}
				}
				else
				{
					var name = Global.DBString(query[BWU.J(103440)]);
					var behavioralDef = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(k => string.Equals(k.Caption, name, StringComparison.OrdinalIgnoreCase) || string.Equals(k.VariableName, name, StringComparison.OrdinalIgnoreCase));
					if (behavioralDef != null)
					{
						if (behavioralDef.ControllerType != null)
						{
							YW.LJ(delegate
							{
								CurrentWindow.WCT(behavioralDef, true);
							});
						}
					}
				}
			}
			return NoContent;
		}

		/// <summary>
		/// Finds the item's record-selected handler, looks up the record by AMInternalId in the
		/// window's list and hands the handler call to YW.LJ; any missing link along the way sends
		/// nothing.
		/// </summary>
		private byte[] SelectRecord(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var recordSelected = THT.G<Action<CMSListContent>>(CurrentWindow.ApplicationItem, BWU.J(188657), null);
				if (recordSelected != null)
				{
					var recordId = Global.DBGuidNull(query[BWU.J(540953)]);
					if (recordId.HasValue)
					{
						var list = CurrentWindow.DPT as ReadOnlyCollection<CMSListContent>;
						if (list != null)
						{
							var cdb = list.FirstOrDefault(cdbb => cdbb.AMInternalId == recordId.Value);
							if (cdb != null)
							{
								YW.LJ(delegate
								{
									recordSelected(cdb);
								});
							}
						}
					}
				}
			}
			return NoContent;
		}

		private byte[] InvokeWindowAction(string path, string queryString)
		{
			CurrentWindow.JMT();
			return NoContent;
		}

		private byte[] HideIndicatorRequest(string path, string queryString)
		{
			if (CurrentWindow != null)
			{
				YW.LJ(new Action(HideIndicator));
			}
			return NoContent;
		}

		private byte[] ShowIndicatorRequest(string path, string queryString)
		{
			if (CurrentWindow != null)
			{
				YW.LJ(new Action(ShowIndicator));
			}
			return NoContent;
		}

		/// <summary>
		/// Loads the named image through YCJ.GJ with no caching. On success the bitmap bytes are
		/// Base64-encoded into a string keyed by the id parameter; on failure the error text is
		/// wrapped and sent through the JSON callback format.
		/// </summary>
		private byte[] GetImage(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var callback = query[BWU.J(540509)];
				var id = query[BWU.J(83105)];
				var image = query[BWU.J(102289)];
				YCJ.GJ(((XH<LJJ>)CurrentWindow).YKT, image, delegate(Drawable d)
				{
					var dft = d as BitmapDrawable;
					byte[] bytes = TDJ.W(dft.Bitmap);

					var base64Image = string.Format(BWU.J(112715), id, Convert.ToBase64String(bytes));
					CurrentWindow.Browser.QZT(string.Format(BWU.J(540628), callback, base64Image), false, 1000);
				}, delegate(string error)
				{
					CurrentWindow.Browser.QZT(string.Format(BWU.J(540555), callback, BWU.J(598116) + error + BWU.J(598139)), false, 1000);
				}, CacheMode.None, default(System.Drawing.Size));
			}
			return NoContent;
		}

		/// <summary>
		/// Runs a webservice chosen by its id. With callbacks on, it first evaluates a page
		/// expression for the service's current input values and copies each returned value into
		/// the parameter whose name matches ignoring case.
		/// </summary>
		private byte[] InvokeWebservice(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				if (query.AllKeys.Contains(BWU.J(230898)))
				{
					var webserviceId = Global.DBGuidNull(query[BWU.J(230898)]);
					if (webserviceId.HasValue)
					{
						var webservice = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Webservices.FirstOrDefault(w => w.DP == webserviceId.Value);
						if (webservice != null)
						{
							if (IsFeatureEnabled(BWU.J(540546)))
							{
								var expression = string.Format(BWU.J(540978), webservice.ApplicationItem.VariableName);
								var dataResult = CurrentWindow.Browser.QZT(expression, true, 1000);
								CHT.G(dataResult, delegate(string json)
								{
									var values = JObject.Parse(json);
									if (values != null)
									{
										foreach (var pair in values)
										{
											var parameter = webservice.DP.FirstOrDefault(p => string.Equals(p.Name, pair.Key, StringComparison.OrdinalIgnoreCase));
											if (parameter != null)
											{
												var value = pair.Value.SelectToken(BWU.J(136973)) as JValue;
												if (value != null)
													parameter.C(value.Value, true);
											}
										}
									}
								});
							}

							// The one-shot completion handler is subscribed before the call starts
							// so it cannot miss a fast completion, and it removes itself on first
							// run so repeated calls do not stack handlers.
							EventHandler<YOJ> completed = null;
							completed = delegate(object sender, YOJ e)
							{
								webservice.HT -= completed;
								if (query.AllKeys.Contains(BWU.J(540509)))
								{
									if (IsFeatureEnabled(BWU.J(540546)))
									{
										CurrentWindow.Browser.QZT(string.Format(BWU.J(540555), query[BWU.J(540509)], BWU.J(264165)), false, 1000);
									}
								}
							};
							webservice.HT += completed;
							webservice.DP(true);
						}
					}
				}
			}

			return NoContent;
		}

		/// <summary>
		/// Asks for camera permission and acts only when every permission is granted and a Camera
		/// is found in the script scope. The capture reply arrives later through a one-shot
		/// handler, so the request itself returns null.
		/// </summary>
		private byte[] TakePicture(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				PermissionsManager.CheckPermission(Permissions.CameraJS, (PermissionsResult res) =>
				{
					if (res != null)
					{
						if (res.AllGranted)
						{
							var cam = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ScriptScope.GetVariable(BWU.J(230647)).Value as Camera;
							if (cam != null)
							{
								EventHandler<ResultEventArgs> completed = null;
								completed = delegate(object sender, ResultEventArgs messagesent)
								{
									cam.TakePictureCompleted -= completed;
									var imageBitmap = messagesent.Result as Android.Graphics.Bitmap;
									if (imageBitmap != null)
									{
										byte[] bytes = AndroidExtensions.H(imageBitmap, null, 100);
										var base64Image = string.Format(BWU.J(598165), Convert.ToBase64String(bytes));

										if (query.AllKeys.Contains(BWU.J(540509)))
										{
											if (IsFeatureEnabled(BWU.J(540546)))
											{
												CurrentWindow.Browser.QZT(string.Format(BWU.J(540628), query[BWU.J(540509)], base64Image), false, 1000);
											}
										}
									}
								};

								// Keeping the original image is honoured only when requested and
								// the device runs KitKat or later.
								bool keepOriginal = false;
								if (query.AllKeys.Contains(BWU.J(598146)))
								{
									keepOriginal = Global.DBBool(query[BWU.J(598146)]);
									keepOriginal = keepOriginal && Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat;
								}

								cam.TakePictureCompleted += completed;
								YW.LJ(delegate
								{
									cam.TakePicture(keepOriginal);
								});
							}
						}
					}
				}, null);
			}
			return null;
		}

		/// <summary>
		/// Evaluates a page expression with the permission name and turns the returned string into
		/// a boolean through TDJ.W. On false the reply also carries a message. A second expression
		/// for the same permission is evaluated afterwards in every case.
		/// </summary>
		private byte[] CheckPermission(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var permissionS = query[BWU.J(86464)];
				permissionS = CurrentWindow.Browser.QZT(string.Format(BWU.J(541095), permissionS), true, 1000);

				var json = new JObject();
				if (TDJ.W(permissionS))
				{
					json.Add(new JProperty(BWU.J(480537), new JValue(true)));
				}
				else
				{
					json.Add(new JProperty(BWU.J(480537), new JValue(false)));
					json.Add(new JProperty(BWU.J(91338), new JValue(BWU.J(541168))));
				}
				if (IsFeatureEnabled(BWU.J(540546)))
				{
					CurrentWindow.Browser.QZT(string.Format(BWU.J(540555), query[BWU.J(540509)], json.ToString()), false, 1000);
				}
			}

			CurrentWindow.Browser.QZT(string.Format(BWU.J(541235), query[BWU.J(86464)]), false, 1000);

			return new byte[0];
		}

		/// <summary>
		/// Formats the script text of one parameter into a wrapper and runs it in the application's
		/// script engine.
		/// </summary>
		private byte[] RunSourceScript(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				RunScript(string.Format(BWU.J(541324), Pelvedor.CustomJSHost.ScriptText(query[BWU.J(102289)])));
			}

			return NoContent;
		}

		/// <summary>
		/// Builds a script from five parameters, each passed through ScriptText before formatting,
		/// and runs it.
		/// </summary>
		private byte[] RunNamedSourceScript(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var script = string.Format(BWU.J(541381), Pelvedor.CustomJSHost.ScriptText(query[BWU.J(86083)]), Pelvedor.CustomJSHost.ScriptText(query[BWU.J(102289)]),
					Pelvedor.CustomJSHost.ScriptText(query[BWU.J(541480)]),
					Pelvedor.CustomJSHost.ScriptText(query[BWU.J(541493)]), Pelvedor.CustomJSHost.ScriptText(query[BWU.J(541508)]));
				RunScript(script);
			}
			return NoContent;
		}

		private byte[] RunFirstPresetScript(string path, string queryString)
		{
			RunScript(BWU.J(541531));
			return NoContent;
		}

		private byte[] RunSecondPresetScript(string path, string queryString)
		{
			RunScript(BWU.J(541580));
			return NoContent;
		}

		/// <summary>
		/// The share handlers turn missing parameters into empty strings before calling the share
		/// service.
		/// </summary>
		private byte[] Share(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var Name = query[BWU.J(112370)];
				Name = Name ?? string.Empty;
				var Description = query[BWU.J(86421)];
				Description = Description ?? string.Empty;
				var Url = query[BWU.J(86597)];
				Url = Url ?? string.Empty;
				Pelvedor.AppData.Services.IShareService.Share(Name, Description, Url);
			}
			return NoContent;
		}

		private byte[] ShareWithFacebook(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var Name = query[BWU.J(112370)];
				Name = Name ?? string.Empty;
				var urlToPic = query[BWU.J(86421)];
				urlToPic = urlToPic ?? string.Empty;
				var Url = query[BWU.J(86597)];
				Url = Url ?? string.Empty;
				Pelvedor.AppData.Services.IShareService.ShareWithFacebook(Name, urlToPic, Url);
			}
			return NoContent;
		}

		private byte[] ShareWithTwitter(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var Name = query[BWU.J(112370)];
				Name = Name ?? string.Empty;
				var Description = query[BWU.J(86421)];
				Description = Description ?? string.Empty;
				Pelvedor.AppData.Services.IShareService.ShareWithTwitter(Name, Description);
			}
			return NoContent;
		}

		private byte[] ShareWithEmail(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var emailto = query[BWU.J(141298)];
				emailto = emailto ?? string.Empty;
				var Name = query[BWU.J(112370)];
				Name = Name ?? string.Empty;
				var Description = query[BWU.J(86421)];
				Description = Description ?? string.Empty;
				Pelvedor.AppData.Services.IShareService.ShareWithEmail(emailto, Name, Description);
			}
			return NoContent;
		}

		/// <summary>
		/// Parses the key list parameter as a JSON array and converts each element to a string. The
		/// completion callback uses statusCode both as the reported status and as an index into
		/// keys, so it must fall from 0 to keys.Length - 1. The method itself returns null.
		/// </summary>
		private byte[] RefreshSiteData(string path, string queryString)
		{
			var query = HttpUtility.ParseQueryString(queryString);
			if (query != null)
			{
				var jarraykeys = JArray.Parse(query[BWU.J(541627)]);
				if (jarraykeys == null)
					return null;

				var keys = jarraykeys.Select(TokenToString).ToArray();

				MRT.HRT.V.X(query[BWU.J(84378)], query[BWU.J(91338)], keys, (statusCode) =>
				{
					var json = new JObject(
						new JProperty(BWU.J(561791), new JValue(statusCode)),
						new JProperty(BWU.J(85852), new JValue(keys[statusCode])));
					if (IsFeatureEnabled(BWU.J(540546)))
					{
						CurrentWindow.Browser.QZT(string.Format(BWU.J(540555), query[BWU.J(540509)], json.ToString()), false, 1000);
					}
				}, false);
			}
			return null;
		}

		/// <summary>
		/// The four bundled script handlers each load one resource and run it through ApplyTokens.
		/// </summary>
		private byte[] GetBundledScriptA(string path, string queryString)
		{
			return Encoding.UTF8.GetBytes(ApplyTokens(UCT.ams(BWU.J(541642))));
		}

		private byte[] GetBundledScriptB(string path, string queryString)
		{
			return Encoding.UTF8.GetBytes(ApplyTokens(UCT.ams(BWU.J(541725))));
		}

		private byte[] GetBundledScriptC(string path, string queryString)
		{
			return Encoding.UTF8.GetBytes(ApplyTokens(UCT.ams(BWU.J(541794))));
		}

		private byte[] GetBundledScriptD(string path, string queryString)
		{
			return Encoding.UTF8.GetBytes(ApplyTokens(UCT.ams(BWU.J(541865))));
		}

		/// <summary>
		/// Joins two token-filled resources with a newline and turns on the callback feature, so
		/// handlers start answering the page only after it has requested this script. Any failure
		/// gives an empty response, and the feature stays off.
		/// </summary>
		private byte[] GetCombinedScript(string path, string queryString)
		{
			try
			{
				string P1 = ApplyTokens(UCT.ams(BWU.J(541938)));
				string P2 = ApplyTokens(UCT.ams(BWU.J(542007)));
				string concat = string.Format(BWU.J(542090), P1, Environment.NewLine, P2);
				EnableFeature(BWU.J(540546));
				return Encoding.UTF8.GetBytes(concat);
			}
			catch (Exception)
			{
				return NoContent;
			}
		}

		/// <summary>
		/// For each theme key, reads the colour named by themeColors from the current record,
		/// parses it, and replaces the key's placeholder with an rgba-style value. Alpha 0–255 is
		/// scaled to 0–1 and a decimal comma becomes a point; A = 128 gives 0.5019608. The result
		/// is then filled as a template against the record.
		/// </summary>
		private byte[] GetThemeStyles(string path, string queryString)
		{
			var str = UCT.ams(BWU.J(542109));

			if (str != null)
			{
				foreach (var aK in themeColors.Keys)
				{
					var d = DCJ.T(((PN)CurrentWindow).YKT.Q(themeColors[aK]).Trim());
					str = str.Replace(string.Format(BWU.J(542186), aK),
						string.Format(BWU.J(542221), aK.ToLower(), string.Format(BWU.J(137852), new object[]
						{
							d.R,
							d.G,
							d.B,
							(d.A / 255f).ToString().Replace(',', '.')
						})));
				}
				var cab = new BWT(str);
				if (cab != null)
				{
					return Encoding.UTF8.GetBytes(cab.ZJ(((PN)CurrentWindow).YKT));
				}
			}
			return NoContent;
		}

		/// <summary>
		/// Logs the script, parses it in a new engine bound to the application scope and fires the
		/// engine event, passing done through for completion.
		/// </summary>
		private void RunScript(string script, Action done = null)
		{
			LST.G(BWU.J(480656), script);

			var b = new ScriptEngine(Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ScriptScope);
			if (b != null)
			{
				b.ParseScript(script);
				b.ExecuteEvent(BWU.J(495714), BWU.J(420004), done);
			}
		}

		/// <summary>
		/// Replaces five placeholders with the user, device, item and webservice fragments and the
		/// server address. If building any fragment throws, the error is logged and the script is
		/// returned with no placeholder replaced.
		/// </summary>
		private string ApplyTokens(string script)
		{
			try
			{
				return script.Replace(BWU.J(542431), GetUserScript()).Replace(BWU.J(542478), GetDeviceScript()).Replace(BWU.J(542529), GetItemScript()).Replace(BWU.J(542588), GetWebservicesScript()).Replace(BWU.J(542649), string.Format(BWU.J(542702), BaseUrl));
			}
			catch (Exception e)
			{
				PET.TJ(BWU.J(542743), new object[] { e.Message });
			}
			return script;
		}

		/// <summary>
		/// Built once per load and cached, even when empty; when no webservice list exists it
		/// returns empty without caching, so it is tried again. Only services passing
		/// IsWebserviceIncluded are listed, a service that throws is logged and skipped, and for
		/// duplicate parameter names the first one wins.
		/// </summary>
		private string GetWebservicesScript()
		{
			if (webservicesScript != null)
				return webservicesScript;

			var builder = new StringBuilder();
			var webservices = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Webservices;
			if (webservices == null)
				return string.Empty;

			var included = webservices.Where(IsWebserviceIncluded).ToList();
			foreach (var webservice in included)
			{
				try
				{
					var json = new JObject(
						new JProperty(BWU.J(262191), new JValue(webservice.DP)),
						new JProperty(BWU.J(86083), new JValue(webservice.ApplicationItem.VariableName)),
						new JProperty(BWU.J(542778), new JValue(webservice.ApplicationItem.Caption)),
						new JProperty(BWU.J(505918), new JValue(webservice.DP.ToString())));
					json.Add(new JProperty(BWU.J(542801), webservice.BodyContentType.ToString()));
					if (webservice.DP != null)
					{
						if (webservice.DP.Count > 0)
						{
							var parameters = new JObject();
							foreach (WSInputParameter parameter in webservice.DP)
							{
								if (parameters.Property(parameter.Name) == null)
								{
									parameters.Add(new JProperty(parameter.Name, new JObject(
										new JProperty(BWU.J(262191), new JValue(parameter.Id)),
										new JProperty(BWU.J(83105), new JValue(parameter.DataType)),
										new JProperty(BWU.J(234494), new JValue(parameter.ParameterType.ToString())),
										new JProperty(BWU.J(542832), new JValue(parameter.IsRequired)),
										new JProperty(BWU.J(136973), new JValue(parameter.alb())))));
								}
							}
							json.Add(new JProperty(BWU.J(229414), parameters));
						}
					}
					json.Add(new JProperty(BWU.J(542853), new JValue(string.Format(BWU.J(542868), webservice.ApplicationItem.VariableName))));
					CHT.G(builder, BWU.J(543064), new object[] { webservice.ApplicationItem.VariableName, json.ToString().Replace(BWU.J(543137), string.Empty).Replace(BWU.J(543160), string.Empty) });
				}
				catch (Exception e)
				{
					PET.O(e);
				}
			}

			return webservicesScript = builder.ToString();
		}

		/// <summary>
		/// Cached per load. With no signed-in user it returns empty without caching, so a later
		/// call after sign-in builds it.
		/// </summary>
		private string GetUserScript()
		{
			if (userScript != null)
				return userScript;

			ApplicationUser user = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
			if (user == null)
				return string.Empty;

			// The id is built by TLT.G from values derived from the account id and the application
			// id.
			string id = TLT.G(new int[] { CHT.G(user.AccountId), CHT.G(Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Id) }).ToString();
			var json = new JObject(
				new JProperty(BWU.J(106916), new JValue(id)),
				new JProperty(BWU.J(86083), new JValue(user.FullName)),
				new JProperty(BWU.J(83883), new JValue(user.EmailAddress)),
				new JProperty(BWU.J(543185), new JValue(user.Level.ToString())),
				new JProperty(BWU.J(83968), new JValue(user.PhoneNumber)));
			return userScript = string.Format(BWU.J(543194), json.ToString());
		}

		/// <summary>
		/// Rebuilt on every call, unlike the other fragments; the id stays empty when no user is
		/// signed in.
		/// </summary>
		private string GetDeviceScript()
		{
			string platform = VET.PlatformName;
			string model = VET.Model;
			string id = string.Empty;
			ApplicationUser user = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
			if (user != null)
			{
				id = TLT.G(new int[] { CHT.G(user.Id), CHT.G(Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Id) }).ToString();
			}

			var json = new JObject(
				new JProperty(BWU.J(246432), new JValue(VET.PlatformOS)),
				new JProperty(BWU.J(243315), new JValue(platform)),
				new JProperty(BWU.J(543247), new JValue(model)),
				new JProperty(BWU.J(106916), new JValue(id)),
				new JProperty(BWU.J(243544), new JValue(VET.MJ(BWU.J(243544), string.Empty))));
			return string.Format(BWU.J(543258), json.ToString());
		}

		/// <summary>
		/// Cached per load; it reads the parent item's id, so the window's item must have a parent.
		/// </summary>
		private string GetItemScript()
		{
			if (itemScript != null)
				return itemScript;

			var json = new JObject(
				new JProperty(BWU.J(262191), new JValue(CurrentWindow.ApplicationItem.Id)),
				new JProperty(BWU.J(543319), new JValue(CurrentWindow.ApplicationItem.Parent.Id)),
				new JProperty(BWU.J(543340), new JValue(Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Id)),
				new JProperty(BWU.J(543371), new JValue(MRT.WJ(CurrentWindow.ApplicationItem.Image, -1, null, false))),
				new JProperty(BWU.J(543384), new JValue(CurrentWindow.ApplicationItem.Caption)),
				new JProperty(BWU.J(543403), new JValue(MRT.MitaDex.ApiUrl)),
				new JProperty(BWU.J(543420), new JValue(IZT.U)));

			var block = FindCustomBlockDefinition(CurrentWindow.ApplicationItem);
			if (block != null)
			{
				json.Add(new JProperty(BWU.J(543441), new JValue(block.Id)));
			}

			string customJsProperties = CurrentWindow.ApplicationItem[BWU.J(487585)];
			if (Global.DBString(customJsProperties).Length > 0)
			{
				var serializer = new XmlSerializer(typeof(CustomJSPropertiesInfo));
				using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(customJsProperties)))
				using (var reader = new XmlTextReader(stream))
				{
					// A null XmlResolver stops the reader from resolving external entities and
					// DTDs while the custom property XML is parsed.
					reader.XmlResolver = null;
					CustomJSPropertiesInfo info = null;
					try
					{
						info = serializer.Deserialize(reader) as CustomJSPropertiesInfo;
					}
					catch (Exception e)
					{
						PET.V(BWU.J(543468), new object[] { e.ToString() });
					}

					if (info != null)
					{
						// Each default is first filled as a template against CurrentWindow.APT. A
						// non-empty Value wins over the default, the converter is chosen by data
						// type, and spaces in keys become underscores ("Header Color" becomes
						// "Header_Color"). A repeated key makes JObject.Add throw, which
						// ApplyTokens catches.
						foreach (var property in info.Values)
						{
							var template = new BWT(property.DefaultValue);
							property.DefaultValue = template.ZJ(CurrentWindow.APT);
							Func<object, object> convert = ConvertDefault;
							if (propertyConverters.ContainsKey(property.Type))
								convert = propertyConverters[property.Type];

							json.Add(new JProperty(property.Key.Replace(' ', '_'), new JValue(string.IsNullOrEmpty(property.Value) ? convert(property.DefaultValue) : convert(property.Value))));
						}
					}
				}
			}

			return itemScript = string.Format(BWU.J(543569), json.ToString());
		}

		/// <summary>
		/// Newtonsoft serializes the struct's public fields by name, so CreateError(500, "x") gives
		/// {"G":500,"J":"x"}.
		/// </summary>
		private string CreateError(int code, string message = null)
		{
			ErrorResult result;
			result.G = code;
			result.J = message;
			return JsonConvert.SerializeObject(result);
		}

		private byte[] CreateErrorBytes(int code, string message = null)
		{
			return Encoding.UTF8.GetBytes(CreateError(code, message));
		}

		private byte[] ToBytes(string text)
		{
			return Encoding.UTF8.GetBytes(text);
		}

		/// <summary>
		/// Lower-cases the first character and turns dots into underscores: "Brand.Primary" becomes
		/// "brand_Primary". An empty name throws, because name[0] does not exist.
		/// </summary>
		private string ToCssName(string name)
		{
			return (char.ToLowerInvariant(name[0]) + (name.Length <= 1 ? string.Empty : name.Substring(1))).Replace('.', '_');
		}

		/// <summary>
		/// Joins one CSS line per colour and one per image of the active theme into a single
		/// stylesheet.
		/// </summary>
		private string GetThemeCss(string name)
		{
			return string.Format(BWU.J(543646), string.Join(BWU.J(266857), JZT.ActiveTheme.Colors.Select(ColorCssLine)), string.Join(BWU.J(266857), JZT.ActiveTheme.Images.Select(ImageCssLine)));
		}

		/// <summary>
		/// Returns a timestamp in file-time form with the tracker's latitude and longitude, or
		/// nothing when no tracker is registered.
		/// </summary>
		internal byte[] GetLocation(string path, string queryString)
		{
			var tracker = Pelvedor.IoC.ServiceLocator.Default.Resolve<MWJ>();
			if (tracker != null)
			{
				return ToBytes(string.Format(BWU.J(543679), DateTime.UtcNow.ToFileTimeUtc(),
					tracker.MyLocation.Latitude, tracker.MyLocation.Longitude));
			}
			return NoContent;
		}

		/// <summary>
		/// URL-decodes the whole query string and hands its evaluation in the browser to YW.LJ.
		/// </summary>
		private byte[] EvaluateInBrowser(string path, string queryString)
		{
			YW.LJ(delegate
			{
				CurrentWindow.Browser.RZT(HttpUtility.UrlDecode(queryString));
			});

			return NoContent;
		}

		/// <summary>
		/// Forces a content refresh when the query string contains the reload token; the fetched
		/// data is not used here.
		/// </summary>
		private byte[] ReloadIfRequested(string path, string queryString)
		{
			if (queryString.Contains(BWU.J(543989)))
			{
				var cmsdata = contentStore.YKT(ContentName, true);
			}

			return NoContent;
		}

		/// <summary>
		/// Serves the filled core template, or an empty script when the item's flag is set.
		/// </summary>
		internal byte[] GetCoreScript(string path, string queryString)
		{
			var TR = Encoding.UTF8;
			string ae;
			if (!Global.DBBool(CurrentWindow.ApplicationItem[BWU.J(544004)]))
			{
				ae = coreTemplate.ZJ(null);
			}
			else
			{
				ae = string.Empty;
			}
			return TR.GetBytes(ae);
		}

		/// <summary>
		/// Builds the data script from styling, the item list, the record's fields and the custom
		/// JS properties, each falling back to a default JSON value when empty, then appends the
		/// host template filled from this instance.
		/// </summary>
		internal byte[] GetDataScript(string path, string queryString)
		{
			var styling = RET.J(CurrentWindow.ApplicationItem.CustomProperties, null)
				.J(BWU.J(84378), CurrentWindow.ApplicationItem.Caption)
				.J(BWU.J(85523), CurrentWindow.ApplicationItem.Description ?? string.Empty)
				.J(BWU.J(544031), VERSION);
			var stylingJson = JsonConvert.SerializeObject(styling.ToDictionary(StylingKey, StylingValue), Newtonsoft.Json.Formatting.Indented);
			if (string.IsNullOrEmpty(stylingJson))
				stylingJson = BWU.J(264165);

			var list = new List<string>();
			// Items that fail to serialize are logged by name and left out instead of failing the
			// whole script.
			MRT.MitaDex.UT.akl(CurrentWindow.ApplicationItem.Id).ForEach(item =>
			{
				try
				{
					list.Add(JsonConvert.SerializeObject(item));
				}
				catch (Exception e)
				{
					PET.TJ(BWU.J(598218), new object[] { item.Name, e.Message });
				}
			});
			string itemListJson = string.Join(BWU.J(133813), list.Where(IsNotEmpty));
			if (string.IsNullOrEmpty(itemListJson))
				itemListJson = BWU.J(493796);

			var contentModels = new RET();
			var customJsPropertiesKws = new[] { BWU.J(185069), BWU.J(152962), BWU.J(185096), BWU.J(185117), BWU.J(185138), BWU.J(185157), BWU.J(185176) };

			var cdb = ((PN)CurrentWindow).YKT;
			if (cdb != null)
			{
				CJT opK;
				// The CMS data lookup is locked because that shared collection is read here while
				// request threads run.
				lock (MRT.MitaDex.UT.CmsData)
				{
					opK = MRT.MitaDex.UT.CmsData.D(cdb.CMSListId);
				}
				if (opK != null)
				{
					// With a list definition, every visible field not in the reserved keyword set
					// is exported under its own name. Without one, the record's extra fields are
					// used instead, only non-empty strings, with lower-cased keys; All returns
					// true each time only to walk them.
					foreach (var bop1 in ((OGT<CMSListContent>)opK).PJ)
					{
						if (bop1.IsVisible)
						{
							if (!customJsPropertiesKws.Contains(bop1.Name, StringComparer.OrdinalIgnoreCase))
								contentModels[bop1.Name] = Global.DBString(EIT.Q<CMSListContent>(cdb, bop1));
						}
					}
				}
				else
				{
					bool all = ((PN)CurrentWindow).YKT.ExtraFields.All(bop2 =>
					{
						if (customJsPropertiesKws.Contains(bop2.Key, StringComparer.OrdinalIgnoreCase))
							return true;
						if (!(bop2.Value is string))
							return true;
						if (string.IsNullOrEmpty(bop2.Value as string))
							return true;
						contentModels[bop2.Key.ToLowerInvariant()] = bop2.Value as string;
						return true;
					});
				}
			}

			var itemPropertyJson = JsonConvert.SerializeObject(contentModels);
			if (string.IsNullOrEmpty(itemPropertyJson))
				itemPropertyJson = BWU.J(264165);

			var styleCommandJson = BWU.J(264165);

			var customJsProperties = CurrentWindow.ApplicationItem[BWU.J(487585)];
			var customProperties = PVT.G<CustomJSPropertiesInfo>(customJsProperties);
			if (customProperties != null)
			{
				// Each property gets its Value, or its default when Value is null; ToDictionary
				// throws if two properties share a key.
				customJsProperties = JsonConvert.SerializeObject(customProperties.Values.ToDictionary(PropertyKey, PropertyValue));
			}

			if (string.IsNullOrEmpty(customJsProperties))
				customJsProperties = BWU.J(264165);

			var option = new RET()
				.J(BWU.J(544064), itemListJson)
				.J(BWU.J(544079), itemPropertyJson)
				.J(BWU.J(257454), styleCommandJson)
				.J(BWU.J(544096), customJsProperties)
				.J(BWU.J(243489), IZT.U);

			return Encoding.UTF8.GetBytes(dataTemplate.ZJ(option) + hostTemplate.ZJ(this));
		}

		/// <summary>
		/// Fills the title and message placeholders, treating null as empty, and logs the message
		/// whenever the error template is used.
		/// </summary>
		private string FillPage(string template, string title, string message)
		{
			if (template.Equals(BWU.J(539087), StringComparison.OrdinalIgnoreCase))
				PET.TJ(BWU.J(544117), new object[1] { message });
			return template.Replace(BWU.J(544154), title ?? string.Empty).Replace(BWU.J(544173), message ?? string.Empty);
		}

		/// <summary>
		/// Returns whatever result holds after YW.LJ returns: empty at first, the browser's answer,
		/// or a code-0 error JSON when evaluation throws.
		/// </summary>
		internal string EvaluateScript(string script)
		{
			var result = string.Empty;
			YW.LJ(
				delegate
				{
					try
					{
						result = CurrentWindow.Browser.QZT(string.Format(BWU.J(598259), script), false, 1000);
					}
					catch (Exception e)
					{
						PET.GJ(BWU.J(598378), new object[1] { e.Message });
						result = CreateError(0, e.Message);
					}
				});

			return result;
		}

		internal void RefreshContent(bool force = false)
		{
			var cmsdata = contentStore.YKT(ContentName, force);
		}

		internal void PreloadContent(string first, string second)
		{
			contentStore.YKT(ContentName, first, second);
		}

		private static object ConvertText(object value)
		{
			return Global.DBString(value);
		}

		private static object ConvertTyped(object value)
		{
			return Global.DBDateTime(value);
		}

		private static object ConvertDecimal(object value)
		{
			// Goes through double, so a value beyond double precision loses digits before the
			// decimal is made.
			return (decimal)(double)Global.DBDouble(value);
		}

		private static object ConvertOther(object value)
		{
			return Global.DBInt(value);
		}

		private static object ConvertBoolean(object value)
		{
			return Global.DBBool(value);
		}

		/// <summary>
		/// Saves the new last-modified stamp so the next Attach will not force a refresh for the
		/// same content, then hands a reload to YW.LJ.
		/// </summary>
		private void OnContentUpdated(object sender, EventArgs e)
		{
			DateTimeOffset? nullable = LastModified;
			if (nullable.HasValue)
				MRT.HRT.V.JJ(LastModifiedKey, LastModified.Value);
			YW.LJ(new Action(ReloadCurrent));
		}

		private void OnContentFailed(object sender, EventArgs e)
		{
			YW.LJ(new Action(ShowErrorPage));
		}

		private void RequestContent()
		{
			contentStore.GKT(ContentName);
		}

		private void ReloadCurrent()
		{
			Load(ContentName);
		}

		private void ShowErrorPage()
		{
			if (CurrentWindow.Browser != null)
				CurrentWindow.Browser.MZT(FillPage(BWU.J(539087), IZT.U[BWU.J(279711)], IZT.U[BWU.J(544196)]), null);
		}

		/// <summary>
		/// Both index checks compare the file name without extension, ignoring case ("Index.HTML"
		/// is checked as "Index"); LoadContent tells them apart only by the search pattern it uses.
		/// </summary>
		private static bool IsIndexFile(string file)
		{
			return IndexFileNames.Contains(Path.GetFileNameWithoutExtension(file), StringComparer.OrdinalIgnoreCase);
		}

		private static bool IsFallbackIndexFile(string file)
		{
			return IndexFileNames.Contains(Path.GetFileNameWithoutExtension(file), StringComparer.OrdinalIgnoreCase);
		}

		private void HideIndicator()
		{
			CurrentWindow.HideActivityIndicator();
		}

		private void ShowIndicator()
		{
			CurrentWindow.ShowActivityIndicator(null);
		}

		/// <summary>
		/// Expects a plain JValue; any other token (an array or object) gives null and throws here.
		/// </summary>
		private static string TokenToString(JToken token)
		{
			return Global.DBString((token as JValue).Value);
		}

		private static bool IsWebserviceIncluded(PGT webservice)
		{
			return webservice.ce_;
		}

		private static object ConvertDefault(object value)
		{
			return Global.DBString(value);
		}

		private string ColorCssLine(KeyValuePair<string, string> color)
		{
			return string.Format(BWU.J(544235), ToCssName(color.Key), color.Value);
		}

		private string ImageCssLine(KeyValuePair<string, string> image)
		{
			return string.Format(BWU.J(544256), ToCssName(image.Key), image.Value);
		}

		/// <summary>
		/// Replaces one fixed substring in each styling key before the keys become JSON property
		/// names.
		/// </summary>
		private static string StylingKey(KeyValuePair<string, string> entry)
		{
			return entry.Key.Replace(BWU.J(87698), BWU.J(134239));
		}

		private static string StylingValue(KeyValuePair<string, string> entry)
		{
			return entry.Value;
		}

		private static bool IsNotEmpty(string text)
		{
			return !string.IsNullOrEmpty(text);
		}

		private static string PropertyKey(CustomJSPropertyInfo property)
		{
			return property.Key;
		}

		private static string PropertyValue(CustomJSPropertyInfo property)
		{
			// Falls back to the default only when Value is null, so an empty Value is kept.
			return property.Value ?? property.DefaultValue;
		}

		/// <summary>
		/// Serialized by CreateError: G holds the error code and J the message.
		/// </summary>
		private struct ErrorResult
		{
			public int G;
			public string J;
		}
	}
}
