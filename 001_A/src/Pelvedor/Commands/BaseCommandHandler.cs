using System;
using System.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Pelvedor;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Commands
{
    /// <summary>
    /// Default base implementation of ICommandHandler using a regex to parse commands
    /// </summary>
    class BaseCommandHandler : ICommandHandler
    {
        private readonly object commandLibraryLock;
        private readonly Dictionary<string, CommandLibraryStore> commandLibraries = new Dictionary<string, CommandLibraryStore>();
        private CommandParameterParser.CommandContext context;
        private string name;
        private Type commandMethodAttributeType;

        /// <summary>
        /// Default constructor for BaseCommandHandler.
        /// </summary>
        private BaseCommandHandler()
        {
            commandLibraryLock = new object();
        }
        /// <summary>
        /// Constructor for BaseCommandHandler that sets command method attribute type to use.
        /// </summary>
        /// <param name="name">The name of the command handler.</param>
        /// <param name="commandMethodAttributeType">The type an attribute that are required on command methods.</param> 
        public BaseCommandHandler(string name, Type commandMethodAttributeType)
            : this()
        {
            Ensure.ArgumentNotNullOrEmpty(nameof(name), name);
            Ensure.ArgumentNotNull(nameof(commandMethodAttributeType), commandMethodAttributeType);
            // The attribute type must derive from Attribute, because it marks which methods are
            // commands.
            Ensure.TypeIsAssignableToType(nameof(commandMethodAttributeType), commandMethodAttributeType, typeof(Attribute));
            
            Name = name;
            CommandMethodAttributeType = commandMethodAttributeType;
        }

        /// <summary>
        /// Matches a command name of letters, digits, underscores or hyphens at the end of the
        /// input, optionally followed by one parenthesised group. The lookarounds reject a quote
        /// right after '(' or right before ')'. Singleline lets the parameter group span line
        /// breaks.
        /// </summary>
        private static readonly Regex parseCommandRegex = new Regex(@"(?<Command>[\w\p{L}\p{Nd}_-]+)(\((?!')(?<Param>.*?)(?<!')\))?$", RegexOptions.Singleline | RegexOptions.Compiled);
        /// <summary>
        /// Gets a list of registered commands' names.
        /// </summary>
        public List<string> CommandNames
        {
            get
            {
                // Names are collected from every library and overload, so the list can contain
                // duplicates.
                return commandLibraries.Values
                    .SelectMany(c => c.Commands.Select(cm => cm.Method.Name))
                    .ToList();
            }   
        }
        /// <summary>
        /// Gets the command handler name.
        /// </summary>
        public string Name
        {
            get { return name; } private set { name = value; }
        }

        /// <summary>
        /// Gets the command methods attribute type.
        /// </summary>
        public Type CommandMethodAttributeType { get { return commandMethodAttributeType; } private set { commandMethodAttributeType = value; } }

        /// <summary>
        /// Creates a converter that turns a resolved parameter value into the given parameter type.
        /// </summary>
        /// <param name="type">The type of the command method parameter.</param>
        /// <returns>A function converting a value to the parameter type.</returns>
        internal static Func<object, object> CreateParameterConverter(Type type)
        {
            Ensure.ArgumentNotNull(nameof(type), type);

            // Order matters here. IsAssignableFrom also matches base types and interfaces, so a
            // parameter of type ValueType or IComparable takes the bool converter, the first test
            // it passes. Object is handled first so values pass through unchanged.
            if (type == typeof(object))
            {
                return value => value;
            }
            if (type.Equals(typeof(string)))
            {
                return value => ValueConverter.ToStringValue(value);
            }
            if (type.IsAssignableFrom(typeof(bool)))
            {
                return value => ValueConverter.ToBoolean(value);
            }
            if (type.IsAssignableFrom(typeof(int)))
            {
                return value => ValueConverter.ToInt32(value);
            }
            if (type.IsAssignableFrom(typeof(Guid)))
            {
                return value => ValueConverter.ToGuid(value);
            }
            if (type.IsAssignableFrom(typeof(DateTime)))
            {
                return value => ValueConverter.ToDateTime(value);
            }
            if (type.IsAssignableFrom(typeof(DateTimeOffset)))
            {
                return value => ValueConverter.ToDateTimeOffset(value);
            }
            if (type.IsAssignableFrom(typeof(long)))
            {
                return value => ValueConverter.ToInt64(value);
            }
            if (type.IsAssignableFrom(typeof(ulong)))
            {
                return value => ValueConverter.ToUInt64(value);
            }

            TypeConverter converter = null;
            // Nullable<T> parameters use NullableConverter, so a convertible value yields T
            // wrapped in the nullable. Other types use the TypeDescriptor converter.
            if (Nullable.GetUnderlyingType(type) != null)
            {
                converter = new NullableConverter(type);
            }
            if (converter == null)
            {
                converter = TypeDescriptor.GetConverter(type);
            }
            // Only converters that accept strings are used, even though the resolved value need
            // not be a string.
            if (converter != null && converter.CanConvertFrom(typeof(string)))
            {
                return value =>
                {
                    try
                    {
                        return converter.ConvertFrom(value);
                    }
                    catch (Exception ex)
                    {
                        Syslog.Debug(ex.ToString());
                        // A conversion failure does not fail the call. The parameter gets a
                        // default instance instead: zero or empty for value types, null for
                        // nullable types. For a reference type without a parameterless constructor
                        // this throws, and the invoke loop treats that as a failed method.
                        return Activator.CreateInstance(type);
                    }
                };
            }

            // The converter list is built lazily, so this is thrown at the first invocation of a
            // method with an unsupported parameter type, not at registration. It is caught by the
            // invoke loop like any other failure.
            throw new InvalidOperationException(string.Format("No parameter converter available for type {0}", type.FullName));
        }
        
        /// <summary>
        /// Parses a command string into executable methods. These methods can then be executed at a later point. 
        /// </summary>
        /// <param name="command">The command string to be parsed.</param>
        /// <returns>Returns a object which can be evaluated based on available command registrations.</returns>
        protected virtual CommandInstance ParseCommand(string command)
        {
            Match parsedComand1 = parseCommandRegex.Match(command);
            if (parsedComand1 == null) { throw new FormatException("Can't parse command"); }
            List<string> parameterNames = new List<string>();

            // If anonymous parameter is enabled and command containts array of JValues
            if (command.Contains("@("))
            {
                if(command.Contains("'["))
                {
                    // Counts bracket depth. Every ']' that brings the depth back to zero closes
                    // one top-level parameter, so nested brackets stay inside that parameter.
                    int brackets = 0, start = 0;
                    for (int i = 0; i < command.Length; i++)
                    {
                        if (command[i] == '[')
                            brackets++;
                        else if (command[i] == ']' && --brackets == 0)
                        {
                            string param = command.Substring(start, i - start);
                            // Keeps the text after the first '@'. With no '@', IndexOf gives -1,
                            // so the +1 keeps the whole substring.
                            param = param.Substring(param.IndexOf('@') + 1);
                            parameterNames.Add(param);
                            // The next parameter starts at the closing ']' itself. That works
                            // because the leading part up to the '@' is cut off on line 177.
                            start = i;
                        }
                    }

                    // A positive count means some '[' was never closed; a negative count means an
                    // extra ']'. Either way only a log entry is written, and the parameters found
                    // so far are still used.
                    if (brackets != 0)
                    {
                        Syslog.Info("Bracket imbalance: missing {0} ({1})", brackets > 0 ? "@" : "]", brackets);
                    }
                }
            }
            
            string commandName = parsedComand1.Groups["Command"].Value;
           
            return new CommandInstance() 
            { 
                Handler = this, 
                CommandName = commandName,
                Parameters = new List<CommandParameter>(parameterNames.Cast<string>().Select(p => CommandParameterParser.ParseParameter(p, this, context))),
                SuitableMethods = commandLibraries.Values
                    .Select(p => new { Library = p, commandMethod = p.Get(commandName, parameterNames.Count) })
                    .Where(x => !x.commandMethod.Equals(default(CommandMethod)))
                    .Select(x => x.commandMethod)
                    .ToList()
            };
        }

        /// <summary>
        /// Evaluate a command string.
        /// </summary>
        /// <param name="command">The command string to be evaluated.</param>
        /// <returns>If command was evaluated successfully, this method will return true. </returns>
        public virtual bool EvaluateCommand(string command)
        {
            Ensure.ArgumentNotNullOrEmpty(nameof(command), command);
            try
            {
                var commandInstance = ParseCommand(command);

                // An empty command name is rejected before any method lookup.
                if (string.IsNullOrEmpty(commandInstance.CommandName))
                {
                    Syslog.Warning("Command instance does not has a command name.");
                    return false;
                }

                object result = null;
                return GetCommandResult(commandInstance, out result);
            }
            catch (Exception ex)
            {
                // Parse and evaluation exceptions are logged and reported as false rather than
                // thrown.
                NotifyOfException(command, ex);
            }

            return false;
        }

        /// <summary>
        /// Evaluate a command string.
        /// </summary>
        /// <param name="commandJson">The command string as a JToken to be evaluated.</param>
        /// <returns>If command was evaluated successfully, this method will return true. </returns>
        public virtual bool EvaluateCommand(JToken commandJson)
        {
            Ensure.ArgumentNotNull(nameof(commandJson), commandJson);

            // The JSON form expects a "Command" value and an optional "Parameters" array. Without
            // a "Command" value the result is false and nothing is logged.
            JValue commandNameValue = commandJson.SelectToken("Command") as JValue;
            if (commandNameValue == null) { return false; }
            
            List<string> parameterNames = new List<string>();
            var parametersArray = commandJson.SelectToken("Parameters") as Newtonsoft.Json.Linq.JArray;
            if (parametersArray != null)
            {
                foreach (JToken item in parametersArray)
                {
                    // Only items whose value is a JValue are kept. Others are dropped and do not
                    // count toward the parameter count used for matching.
                    JToken itemProperty = item is JProperty ? ((JProperty)item).Value : item;
                    if (itemProperty != null)
                    {
                        JValue paramValue = itemProperty as JValue;
                        if (paramValue != null)
                        {
                            // Each kept value is turned into text and parsed the same way as the
                            // parameters of a string command.
                            parameterNames.Add(ValueConverter.ToStringValue(paramValue.Value));
                        }
                    }
                }
            }
            
            var commandInstance = new CommandInstance()
            {
                Handler = this,
                CommandName = ValueConverter.ToStringValue(commandNameValue.Value),
                Parameters = new List<CommandParameter>(parameterNames.Select(p => CommandParameterParser.ParseParameter(p, this, context))),
                SuitableMethods = commandLibraries.Values
                .Select(p => new { Library = p, commandMethod = p.Get(ValueConverter.ToStringValue(commandNameValue.Value), parameterNames.Count) })
                .Where(x => !x.commandMethod.Equals(default(CommandMethod)))
                .Select(x => x.commandMethod)
                .ToList()
            };
            if (commandInstance == null || (commandInstance != null && string.IsNullOrEmpty(commandInstance.CommandName)))
            {
                throw new InvalidOperationException("CommandInstance does not has CommandName");
            }

            object result = null;
            return GetCommandResult(commandInstance, out result);
        }

        /// <summary>
        /// Evaluates a command string on a background task.
        /// </summary>
        public virtual Task<bool> EvaluateCommandAsync(string command)
        {
            // Runs on the thread pool. Exceptions from the string overload are already caught
            // inside it, so the task normally completes with true or false.
            return Task.Run(() =>
            {
                return EvaluateCommand(command);
            });
        }

        public virtual Task<bool> EvaluateCommandAsync(JToken commandJson)
        {
            return Task.Run(() =>
            {
                // The JSON overload can throw, and then the task ends faulted instead of returning
                // false.
                return EvaluateCommand(commandJson);
            });
        }
        internal CommandInstance ParseCommandPublic(string command, CommandParameterParser.CommandContext callContext = null)
        {
            Ensure.ArgumentNotNullOrEmpty(nameof(command), command);
            // The context stays stored on the handler after this call. Every later parse,
            // including the EvaluateCommand overloads, uses it until it is replaced.
            context = callContext;
            try
            {
                return ParseCommand(command);
            }
            catch (Exception ex)
            {
                NotifyOfException(command, ex);
                // The exception is logged here and then rethrown, so callers see it as well.
                throw;
            }
        }

        /// <summary>
        /// Processes an unhandled command exception.
        /// </summary>
        public virtual void NotifyOfException(string command, Exception ex)
        {
            if (ex != null) 
            {
                Syslog.Error("Command {0} raised an exception: {1}", command, ex);
            }
            else
            {
                Syslog.Error("Command {0} raised an exception, that was probably unhandled.", command);
            }
        }

        protected virtual bool GetCommandResult(CommandInstance commandInstance, out object result)
        {
            return GetCommandResult(commandInstance, null, out result);
        }
        protected virtual bool GetCommandResult(CommandInstance commandInstance, object state, out object result)
        {
            Ensure.ArgumentNotNull(nameof(commandInstance), commandInstance);

            try
            {
                List<CommandMethod> suitableMethods = commandInstance.SuitableMethods;

                // Candidates are tried in order, and the first one that converts its parameters
                // and runs without throwing wins. Failures of earlier candidates are dropped
                // silently; only the failure of the last one is logged. An empty list returns
                // false with nothing logged.
                for (int i = 0; i < suitableMethods.Count; i++)
                {
                    CommandMethod commandMethod = suitableMethods[i];

                    try
                    {
                        object[] parameters = new object[commandMethod.Parameters.Count];

                        SetMethodParameters(commandInstance, commandMethod, state, ref parameters);

                        // Exceptions thrown inside the command reach the catch wrapped in a
                        // TargetInvocationException.
                        result = commandMethod.Method.Invoke(commandMethod.Instance, parameters);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        if (i < suitableMethods.Count - 1) { continue; }
                        NotifyOfException(commandInstance.CommandName, ex);
                        result = null;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                NotifyOfException(commandInstance.CommandName, ex);
                result = null;
                return false;
            }

            result = null;
            return false;
        }

        private void SetMethodParameters(CommandInstance commandInstance, CommandMethod commandMethod, object state, ref object[] parameters)
        {
            // The instance and the method always have the same parameter count here, because
            // candidates were picked by that count.
            for (int i = 0; i < commandInstance.Parameters.Count; i++)
            {
                // A parameter that is itself a CommandInstance runs its own command with the same
                // state, so nested commands are evaluated before the outer method is invoked.
                object resolvedValue = commandInstance.Parameters[i].ResolvePath(state);

                parameters[i] = commandMethod.ParameterConverters[i](resolvedValue);
            }
        }

        /// <summary>
        /// Registers every command library type found in the given assembly.
        /// </summary>
        /// <param name="assembly">The assembly to search for command libraries.</param>
        public void RegisterCommandLibraries(Assembly assembly)
        {
            Ensure.ArgumentNotNull(nameof(assembly), assembly);
            Type libraryInterfaceType = typeof(ICommandMethodLibrary);
            // Every non-abstract type assignable to ICommandMethodLibrary in the assembly is passed on.
            // Registration creates an instance of each through CommandLibraryStore.Create.
            foreach (Type type in assembly.GetTypes().Where(t => libraryInterfaceType.IsAssignableFrom(t) && !t.IsAbstract))
            {
                RegisterCommandLibrary(type);
            }
        }

        /// <summary>
        /// Registers a command library by its type.
        /// </summary>
        /// <param name="commandLibraryType">The type of the command library.</param>
        public void RegisterCommandLibrary(Type commandLibraryType)
        {
            Ensure.ArgumentNotNull(nameof(commandLibraryType), commandLibraryType);
            Ensure.TypeImplementsInterface(nameof(commandLibraryType), commandLibraryType, typeof(ICommandMethodLibrary));
            CommandLibraryStore libraryStore = CommandLibraryStore.Create(commandLibraryType, CommandMethodAttributeType);
            if (libraryStore != null)
            {
                // Libraries are keyed by their Name. A later library with the same name is ignored
                // without any message, and the first registration stays in effect.
                if (!commandLibraries.ContainsKey(libraryStore.Instance.Name))
                {
                    commandLibraries.Add(libraryStore.Instance.Name, libraryStore);
                }
            }
        }

        /// <summary>
        /// Registers a command library instance.
        /// </summary>
        /// <param name="commandLibrary">The command library instance.</param>
        public void RegisterCommandLibraryInstance(object commandLibrary)
        {
            Ensure.ArgumentNotNull(nameof(commandLibrary), commandLibrary);
            CommandLibraryStore libraryStore = CommandLibraryStore.Create(commandLibrary, CommandMethodAttributeType);
            if (libraryStore != null)
            {
                if (!commandLibraries.ContainsKey(libraryStore.Instance.Name))
                {
                    commandLibraries.Add(libraryStore.Instance.Name, libraryStore);
                }
            }
        }

        /// <summary>
        /// Class for storing the available commands and their groups.
        /// </summary>
        protected sealed class CommandLibraryStore
        {
            /// <summary>
            /// Private constructor of the CommandLibraryStore object.
            /// </summary>
            private CommandLibraryStore() { }

            /// <summary>
            /// Gets the Library's ICommandMethodLibrary instance.
            /// </summary>
            internal ICommandMethodLibrary Instance { get; set; }

            /// <summary>
            /// Gets the available commands that can be called.
            /// </summary>
            internal ReadOnlyCollection<CommandMethod> Commands { get; set; }

            /// <summary>
            /// Gets a command that has a the specified name and parameter count.
            /// </summary>
            /// <param name="name"></param>
            /// <param name="parameterCount"></param>
            /// <returns></returns>
            internal CommandMethod Get(string name, int parameterCount)
            {
                Ensure.ArgumentNotNullOrEmpty("name", name);
                // Name matching ignores case, but the parameter count must match exactly. If
                // several overloads qualify, only the first is returned.
                return Commands.FirstOrDefault(c => c.Method.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && c.Parameters.Count == parameterCount);
            }

            /// <summary>
            /// Creates a CommandLibraryStore based on Type.
            /// </summary>
            /// <param name="commandLibraryType">Type for specifivcying the command library's type.</param>
            /// <param name="commandMethodAttributeType">Type for specifying the command method's required attribute.</param>
            /// <returns>And instance of the CommandLibraryStore that was created.</returns>
            internal static CommandLibraryStore Create(Type commandLibraryType, Type commandMethodAttributeType)
            {
                Ensure.ArgumentNotNull("commandLibraryType", commandLibraryType);
                Ensure.ArgumentNotNull("commandMethodAttributeType", commandMethodAttributeType);

                Ensure.TypeImplementsInterface("commandLibraryType", commandLibraryType, typeof(ICommandMethodLibrary));
                Ensure.TypeIsAssignableToType("commandMethodAttributeType", commandMethodAttributeType, typeof(Attribute));

                CommandLibraryStore instance = new CommandLibraryStore()
                {
                    Instance = commandLibraryType.CreateInstance<ICommandMethodLibrary>(true)
                };
                CommandLibraryStore.CreateStoreFromType(commandLibraryType, commandMethodAttributeType, instance);

                return instance;
            }

            /// <summary>
            /// Creates a CommandLibraryStore based on ICommandMethodLibrary instance object.
            /// </summary>
            /// <param name="commandLibrary">Object for specifivcying an command library instance.</param>
            /// <param name="commandMethodAttributeType">Type for specifying the command method's required attribute.</param>
            /// <returns>And instance of the CommandLibraryStore that was created.</returns>
            internal static CommandLibraryStore Create(object commandLibrary, Type commandMethodAttributeType)
            {
                Ensure.ArgumentNotNull("commandLibrary", commandLibrary);
                Ensure.ArgumentNotNull("commandMethodAttributeType", commandMethodAttributeType);

                Ensure.TypeImplementsInterface("commandLibrary", commandLibrary.GetType(), typeof(ICommandMethodLibrary));
                Ensure.TypeIsAssignableToType("commandMethodAttributeType", commandMethodAttributeType, typeof(Attribute));

                var commandLibraryType = commandLibrary.GetType();
                CommandLibraryStore instance = new CommandLibraryStore()
                {
                    Instance = commandLibrary as ICommandMethodLibrary
                };

                CommandLibraryStore.CreateStoreFromType(commandLibraryType, commandMethodAttributeType, instance);
                return instance;
            }

            /// <summary>
            /// Fills the commands of a CommandLibraryStore from the command library's type.
            /// </summary>
            /// <param name="commandLibraryType">Type of the command library.</param>
            /// <param name="commandMethodAttributeType">The required method attribute type.</param>
            /// <param name="libraryStore">Instance the the CommandLibraryStore.</param>
            private static void CreateStoreFromType(Type commandLibraryType, Type commandMethodAttributeType, CommandLibraryStore libraryStore)
            {
                // For an exposure value outside the three cases, the binding flags stay zero.
                BindingFlags bindingFlags = 0x0;
                switch (libraryStore.Instance.LevelOfExposure)
                {
                    case ExposureLevel.Public:
                        bindingFlags = BindingFlags.Instance | BindingFlags.Public;
                        break;
                    case ExposureLevel.NonPublic:
                        bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic;
                        break;
                    case ExposureLevel.PublicAndNonPublic:
                        bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
                        break;
                }

                // Each method carrying the required attribute becomes a command bound to this
                // library instance.
                libraryStore.Commands = new ReadOnlyCollection<CommandMethod>(commandLibraryType.GetMethodsWithAttribute(bindingFlags, commandMethodAttributeType)
                    .Select(p => new CommandMethod(p, libraryStore.Instance, p.GetParameters().ToArray())).ToList());
            }
        }

        /// <summary>
        /// A container object for command method, that can be run using a state, that is passed in.
        /// </summary>
        internal struct CommandMethod
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="CommandMethod"/> struct.
            /// </summary>
            /// <param name="method">The command method that acts as a handler.</param>
            /// <param name="instance">The command method library instance that is invoked when the handler is called.</param>
            internal CommandMethod(MethodInfo method, ICommandMethodLibrary instance, params ParameterInfo[] parameters)
                : this()
            {
                Ensure.ArgumentNotNull("method", method);

                Instance = instance;
                Method = method;
                // A null parameter array is stored as an empty collection, so Parameters is never
                // null.
                Parameters = parameters != null ? new ReadOnlyCollection<ParameterInfo>(parameters.ToList()) : new ReadOnlyCollection<ParameterInfo>(new List<ParameterInfo>());
                parameterCreators = null;
            }

            /// <summary>
            /// Gets the command method instance that handles this method.
            /// </summary>
            public ICommandMethodLibrary Instance { get; private set; }

            /// <summary>
            /// Gets the info of the commmand method.
            /// </summary>
            internal MethodInfo Method { get; set; }

            /// <summary>
            /// Gets the info about the commmand method's parameters.
            /// </summary>
            internal ReadOnlyCollection<ParameterInfo> Parameters { get; set; }

            private List<Func<object, object>> parameterCreators;
            /// <summary>
            /// Gets the available parameter coverters for use on command parameters.
            /// </summary>
            internal List<Func<object, object>> ParameterConverters
            {
                get
                {
                    // Converters are created on first use, one per parameter in declaration order.
                    if (parameterCreators == null)
                    {
                        parameterCreators = Parameters.Select(p => CreateParameterConverter(p.ParameterType)).ToList();
                    }
                    return parameterCreators;
                }
            }
        }

        /// <summary>
        /// A object resolver for CommandParameter.
        /// CommandParameter object uses PathsToResolve array to figure out the value, it should evaluate to when the resolver is called.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{CommandName}({Parameters})")]
        internal sealed class CommandInstance : CommandParameter
        {
            BaseCommandHandler handler;
            string commandName;
            List<CommandParameter> parameters;
            List<CommandMethod> suitableMethods;
            public CommandInstance() { }

            internal BaseCommandHandler Handler { get { return handler; } set { handler = value; } }
            internal string CommandName { get { return commandName; } set { commandName = value; } }
            internal List<CommandParameter> Parameters { get { return parameters; } set { parameters = value; } }
            internal List<CommandMethod> SuitableMethods { get { return suitableMethods; } set { suitableMethods = value; } }

            /// <summary>
            /// A failed nested command yields null as the parameter value, and the outer method
            /// still runs with it.
            /// </summary>
            public object ResolvePath(object state)
            {
                try
                {
                    object result = null;
                    // The success flag is ignored; only the result value is passed on.
                    bool success = Handler.GetCommandResult(this, state, out result);
                    return result;
                }
                catch (Exception ex)
                {
                    Handler.NotifyOfException("Unwrapped parameter command", ex);
                    return null;
                }
            }
        }
    }
}
