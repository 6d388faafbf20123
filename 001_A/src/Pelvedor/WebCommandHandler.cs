/*
 * Runs server methods named by commands that arrive from a web client, either as text or as a JSON
 * object. Text is first decrypted when a key has been set, then split into one or more "name(...)"
 * commands whose arguments are the top-level bracketed sections. JSON supplies the method name, an
 * optional timestamp and parameter values directly. Every command is resolved by name and argument
 * count to exactly one static WebMethod on the library type, converted from strings and invoked by
 * reflection. For text commands with a client context, a JSONP success reply is written unless the
 * invoked method takes the context and answers itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using MitaDex;
using Newtonsoft.Json.Linq;
using Arg = Pelvedor.Arg;
using Log = System.Log;

namespace Pelvedor
{
    /// <summary>
    /// Executes commands that are sent from the web client.
    /// Commands are static methods of the method library type
    /// marked with <see cref="System.Web.Services.WebMethodAttribute"/>.
    /// </summary>
    /// <remarks>
    /// If the command method's parameters contains <see cref="HttpListenerContext"/>, the command method
    /// is responsible for sending the response back to the web client.
    /// </remarks>
    internal class WebCommandHandler : IWebCommandHandler, ICommandHandler
    {
        /// <summary>
        /// Type whose static WebMethod members can be called as commands, including
        /// inherited members.
        /// </summary>
        private Type methodLibrary;

        /// <summary>
        /// Created by the Key setter; while null, incoming text is used as is, otherwise it must
        /// decrypt before any command is parsed.
        /// </summary>
        private VerySimpleCrypto crypto;

        /// <summary>Regex to match commands.</summary>
        private static readonly Regex commandRegex = new Regex(@"(?<cmd>(/?)(?<command>[a-zA-Z0-9_]+)\((?<parameters>(?:[^\[\]()]|\[(?:[^\[\]]|(?<d>\[)|(?<-d>\]))*(?(d)(?!))\])*)?\))",
                                                               RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>Regex to match JSONP callback names (dotted JavaScript identifiers).</summary>
        private static readonly Regex callbackRegex = new Regex(@"^[a-zA-Z_$][a-zA-Z0-9_$]*(\.[a-zA-Z_$][a-zA-Z0-9_$]*)*$",
                                                                RegexOptions.Compiled);

        #region Not supported
        /// <summary>
        /// The members in this region satisfy the interface only by logging; the getter always
        /// yields null and the setters and registrations store nothing.
        /// </summary>
        public Type CommandMethodAttributeType
        {
            get
            {
                Log.Debug("Not available in the web command handler");
                return null;
            }
            set
            {
                Log.Debug("Not available in the web command handler");
            }
        }

        public void RegisterAssembly(Assembly assembly)
        {
            Log.Debug("Not available in the web command handler");
        }

        public void RegisterCommandLibrary(Type commandLibraryType)
        {
            Log.Debug("Not available in the web command handler");
        }
        #endregion

        /// <summary>
        /// Only consulted when a key is set: if decryption reports failure, false drops the command
        /// and true lets processing go on with whatever Decrypt returned.
        /// </summary>
        internal bool AllowUnencrypted
        {
            get;
            set;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The key cannot be read back; each assignment replaces the crypto object used by later
        /// calls.
        /// </summary>
        public string Key
        {
            get { return string.Empty; }
            set { crypto = new VerySimpleCrypto(value); }
        }

        public WebCommandHandler(Type methodLibrary)
        {
            if (methodLibrary == null)
            {
                throw new ArgumentNullException("methodLibrary");
            }

            this.methodLibrary = methodLibrary;
            Name = methodLibrary.Name;
        }

        /// <summary>
        /// Resolves the library type from the id; if no type is found, the chained constructor
        /// throws ArgumentNullException.
        /// </summary>
        public WebCommandHandler(Guid id)
            : this(DataManager.FindSollevanType(id))
        {
        }

        /// <summary>
        /// Handles the command if any are found in the text, without a web client context.
        /// </summary>
        /// <param name="command"></param>
        /// <returns><c>true</c> if command was handled; otherwise, <c>false</c>.</returns>
        public bool HandleCommand(string command)
        {
            return HandleCommand(command, null);
        }

        /// <summary>
        /// Handles a command described by a json object.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual bool HandleCommand(JToken json, HttpListenerContext context)
        {
            Arg.NotNull ("json", json);

            // A missing or non-primitive "method" token means the object is not a command, so
            // false is returned without invoking anything.
            var methodToken = json.SelectToken ("method") as JValue;
            if (methodToken == null)
            {
                return false;
            }

            Log.TraceWithCategory ("LiveView", "Command[Json]{0}", MitaDex.Global.DBString(methodToken.Value));

            // Parameters are positional strings: the timestamp, when present, comes first,
            // followed by parameter values in document order.
            var parameters = new List<string> ();
            var timestampValue = json.SelectToken ("timestamp") as JValue;
            if (timestampValue != null)
            {
                parameters.Add (MitaDex.Global.DBString (timestampValue.Value));
            }

            var paramsArray = json.SelectToken ("params") as JArray;
            if (paramsArray != null)
            {
                // An element that is a property contributes its primitive value. An object element
                // contributes the primitive value of each property it holds. Bare values, nested
                // objects and arrays are skipped; a property element is also a container, but its
                // only child is its value, which adds nothing twice. For example, a timestamp of 5
                // and params [{"a":"x","b":2}] give "5", "x", "2" after DBString.
                foreach (var paramToken in paramsArray)
                {
                    var property = paramToken as JProperty;
                    if (property != null)
                    {
                        var value = property.Value as JValue;
                        if (value != null)
                        {
                            parameters.Add (MitaDex.Global.DBString (value.Value));
                        }
                    }

                    var container = paramToken as JContainer;
                    if (container != null)
                    {
                        foreach (JToken containerItem in container)
                        {
                            var containerProperty = containerItem as JProperty;
                            if (containerProperty != null)
                            {
                                var value = containerProperty.Value as JValue;
                                if (value != null)
                                {
                                    parameters.Add (MitaDex.Global.DBString (value.Value));
                                }
                            }
                        }
                    }
                }
            }

            var command = new Command
            {
                CommandName = MitaDex.Global.DBString(methodToken.Value),
                State = CommandState.Pending,
                Parameters = parameters
            };

            if (command == null || (command != null && string.IsNullOrEmpty (command.CommandName)))
            {
                throw new InvalidOperationException ("Could not create a valid command from the specified json object.");
            }

            // The closure flag from this call is not read, so no response is written on this path.
            var needClosure = true;

            return InvokeCommand (command, context, out needClosure);
        }

        /// <summary>
        /// Handles the command if any are found in the text.
        /// </summary>
        /// <param name="command"></param>
        /// <returns><c>true</c> if command was handled; otherwise, <c>false</c>.</returns>
        public bool HandleCommand(string command, HttpListenerContext context)
        {
            // Captured before decryption and invocation so the reply's ts value covers the whole
            // handling time.
            var now = DateTime.UtcNow;

            if (crypto != null)
            {
                var successfulDecryption = false;
                command = crypto.Decrypt (command, out successfulDecryption);

                if (!successfulDecryption && !AllowUnencrypted)
                {
                    return false;
                }
            }

            // ToList forces the lazy iterator once, so every command is parsed before any is
            // invoked.
            var commands = GetCommands(command).ToList();
            if (commands == null || commands.Count < 1)
            {
                return false;
            }

            Log.TraceWithCategory ("LiveView", "Command[Web]{0}", commands[0].CommandName);

            var allSuccess = true;
            var needClosure = true;

            // Commands run in order, and the short-circuit means that after the first failure no
            // later command is invoked. needClosure ends up holding the value from the last
            // command that actually ran.
            foreach (var cmd in commands)
            {
                allSuccess = allSuccess && InvokeCommand (cmd, context, out needClosure);
            }

            // If any command failed, nothing is written or closed here.
            if (context != null && allSuccess)
            {
                if (needClosure)
                {
                    var jsoncallback = context.Request.QueryString ["jsoncallback"];
                    if (string.IsNullOrEmpty (jsoncallback))
                    {
                        // Fall back to the "callback" parameter
                        jsoncallback = context.Request.QueryString ["callback"];
                    }

                    // The callback name is echoed into the response only if it is a dotted
                    // JavaScript identifier; otherwise the response is closed without a body.
                    if (!string.IsNullOrEmpty (jsoncallback) && callbackRegex.IsMatch (jsoncallback))
                    {
                        try
                        {
                            // With callback "cb" this produces cb('{success:\'ok\', ts:\'T\'}'),
                            // where T is the result of now.DurationSince().
                            var json = jsoncallback + string.Format ("('{{success:\\'ok\\', ts:\\'{0}\\'}}')", now.DurationSince ());

                            context.Response.ContentType = "application/json";
                            context.Response.KeepAlive = false;
                            context.Response.StatusCode = 200;
                            // The length is taken from the UTF-8 byte count rather than the
                            // character count, so it equals the buffer written below.
                            context.Response.ContentLength64 = Encoding.UTF8.GetByteCount (json);

                            var buffer = Encoding.UTF8.GetBytes (json);
                            context.Response.OutputStream.Write (buffer, 0, buffer.Length);
                            context.Response.OutputStream.Close ();
                        }
                        catch (IOException)
                        {
                            // Ignored
                        }
                        catch(ObjectDisposedException)
                        {
                            // Ignored
                        }
                    }
                    else
                    {
                        context.Response.Close ();
                    }
                }
                else
                {
                    // The invoked method does not take the context, so the connection is closed
                    // here without a reply body.
                    context.Response.Close ();
                }
            }

            return allSuccess;
        }

        /// <summary>
        /// Holds one parsed call. State moves from Pending to Unavailable while it is being
        /// resolved, then ends as Finished or RaisedException.
        /// </summary>
        [DebuggerDisplay("{CommandName}({Parameters})")]
        private class Command
        {
            internal string CommandName { get; set; }
            internal List<string> Parameters { get; set; }
            internal CommandState State { get; set; }
        }

        /// <summary>
        /// Gets the command object.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The command object</returns>
        private IEnumerable<Command> GetCommands(string command)
        {
            var matches = commandRegex.Matches(command);
            if (matches != null)
            {
                if (matches.Count < 1)
                {
                    yield break;
                }

                foreach (Match match in matches)
                {
                    var commandName = match.Groups["command"].Value;

                    yield return new Command
                        {
                            CommandName = commandName,
                            State = CommandState.Pending,
                            Parameters = ReadArguments (match.Groups["parameters"].Value)
                        };
                }
            }
        }

        /// <summary>
        /// Reads the arguments from the specified arguments string.
        /// </summary>
        /// <param name="argumentsStr">The Arguments String.</param>
        /// <returns>The read arguments</returns>
        private List<string> ReadArguments(string argumentsStr)
        {
            var args = new List<string> ();

            if (string.IsNullOrEmpty (argumentsStr))
            {
                return args;
            }

            // Every bracket character paired with its index, in string order; the loop below walks
            // this list instead of the string.
            var bracketRefButtesHashgroves = new List<KeyValuePair<char, int>>();

            for (var indexOf = argumentsStr.IndexOfAny("[]".ToCharArray()); indexOf > -1; indexOf = argumentsStr.IndexOfAny("[]".ToCharArray(), indexOf + 1))
            {
              bracketRefButtesHashgroves.Add(new KeyValuePair<char, int>(argumentsStr[indexOf], indexOf));
            }

            var depth = 0;

            var lastIndex = -1;

            foreach (KeyValuePair<char, int> keyValuePair in bracketRefButtesHashgroves)
            {
                if (keyValuePair.Key.Equals('['))
                {
                    // The start index is recorded only when entering depth 1, so inner brackets do
                    // not move the start of the current argument.
                    if ((depth = depth + 1) == 1)
                    {
                        lastIndex = keyValuePair.Value + 1;
                    }

                    continue;
                }

                if (keyValuePair.Key.Equals(']'))
                {
                  if ((depth = depth - 1) == 0)
                  {
                    args.Add(argumentsStr.Substring(lastIndex, keyValuePair.Value - lastIndex));
                    lastIndex = -1;
                  }
                }
            }

            return args;
        }

        public void HandleError(string name, Exception error)
        {
            Log.Info ("command {0} errored: {1}", name, error.ToString ());
        }

        /// <summary>
        /// Requires exactly one static WebMethod with the command's name that takes either N
        /// parameters, or N parameters followed by HttpListenerContext. Any other match count fails
        /// without calling a method.
        /// </summary>
        private bool InvokeCommand (Command command, HttpListenerContext context, out bool needClosure)
        {
            try
            {
                needClosure = true;

                command.State = CommandState.Unavailable;

                // Match web methods with the command name that take the command's parameters, optionally followed by the context
                var methods = DataManager.GetMethods (methodLibrary, command.CommandName, (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy))
                    .Where(m => m.GetCustomAttributes(typeof(System.Web.Services.WebMethodAttribute), false).Count() > 0)
                    .Where (m => m.GetParameters().Count() == command.Parameters.Count ||
                                 (m.GetParameters().Count() == command.Parameters.Count+1 && m.GetParameters().Last().ParameterType == typeof(HttpListenerContext))).ToList();

                // If all candidates take the context, keep those whose other parameters match
                if (methods.Count > 1)
                {
                    // Overloads can clash when the command has N parameters and one method takes N
                    // parameters ending in the context while another takes N parameters plus the
                    // context. For example, with one argument, Foo(HttpListenerContext) and
                    // Foo(string, HttpListenerContext) both match, and this filter keeps only the
                    // second.
                    if (methods.All (m => m.GetParameters().Last().ParameterType == typeof (HttpListenerContext)))
                    {
                        methods = new List<MethodInfo> (methods.Where (m => (m.GetParameters().Count() - 1 == command.Parameters.Count)));
                    }
                }

                if (methods == null || methods.Count != 1)
                {
                    return false;
                }

                var method = methods.FirstOrDefault();
                var parameters = method.GetParameters().ToList();

                var typedParams = new object[parameters.Count];

                // The first branch handles a method whose parameter count equals the command's;
                // every slot is filled from the strings.
                if (parameters.Count == command.Parameters.Count)
                {
                    for (var i = 0; i < parameters.Count; i++)
                    {
                        ConvertToParameters (command, parameters, typedParams, i);
                    }

                    // close the request if the last parameter is not HttpListenerContext
                    if (parameters.Count > 0)
                    {
                        needClosure = parameters.Last().ParameterType != typeof (HttpListenerContext);
                    }
                }
                else if (parameters.Count == command.Parameters.Count+1 && parameters.Last().ParameterType == typeof(HttpListenerContext))
                {
                    // The context always occupies the final slot, and the strings fill the slots
                    // before it.
                    typedParams[parameters.Count-1] = context;
                    // If the last parameter is a context, the webserver must handle the response. So we must not close the connection.
                    needClosure = false;

                    for (var i = 0; i < parameters.Count-1; i++)
                    {
                        ConvertToParameters (command, parameters, typedParams, i);
                    }
                }

                method.Invoke (null, typedParams);

                command.State = CommandState.Finished;
                return true;
            }
            catch (Exception ex)
            {
                needClosure = false;

                command.State = CommandState.RaisedException;
                HandleError (command.CommandName, ex);

                return false;
            }
        }

        /// <summary>
        /// A string parameter gets the argument unchanged. Any other type goes through its
        /// TypeDescriptor converter, so "42" becomes 42 for an int. When no converter accepts
        /// strings, the slot stays null, and any exception the converter throws reaches the catch
        /// in InvokeCommand.
        /// </summary>
        private void ConvertToParameters (Command command, List<ParameterInfo> parameters, object[] prms, int i)
        {
            var param = parameters [i];
            if (param.ParameterType == typeof(string))
            {
                prms [i] = command.Parameters [i];
                return;
            }

            var conv = TypeDescriptor.GetConverter(param.ParameterType);
            if (conv != null && conv.CanConvertFrom(typeof (string)))
            {
                prms [i] = conv.ConvertFrom (command.Parameters [i]);
            }
        }
    }
}
