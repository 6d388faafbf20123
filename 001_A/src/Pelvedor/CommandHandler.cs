/*
 * Maps text or JSON commands onto attributed methods of registered library objects and invokes
 * them by reflection. Libraries are registered by type, by instance or by whole assembly. Each is
 * scanned once for methods that carry the configured attribute and is stored under its Name. A
 * command string or JSON token becomes a Command holding its name, its arguments parsed into
 * expressions, and every library method whose name and parameter count match. Invocation evaluates
 * each argument, converts it to the parameter type and tries the candidates in order until one
 * succeeds; failures go to HandleError and mostly come back as false rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Pelvedor.Expressions;
using MitaDex;

namespace Pelvedor
{
	/// <summary>
	/// Default implementation of a command handler.
	/// </summary>
    /// <remarks>
    /// Command handler in essence maps names to method calls. It provides binding between dynamic
    /// commands and methods in libraries.
    /// </remarks>
    class CommandHandler : ICommandHandler
    {
        #region Fields

        /// <summary>
		/// Specifies the pattern of a command string.
		/// </summary>
        /// <remarks>
        /// Command string s of patter /Command(Parameter1,Parameter2,...,ParameterN) is a valid 
        /// command string.
        /// </remarks>
        static readonly Regex commandRegex = new Regex(
            @"(?<cmd>(/?)(?<command>[a-zA-Z0-9_]+)\((?<parameters>.*)?\))",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// A synchronization token to provide thread safety.
        /// </summary>
        readonly object synchronizationToken;

        /// <summary>
        /// The instantiated command libraries.
        /// </summary>
        readonly Dictionary<string, CommandMethodLibraryInstance> commandMethodLibraries;

        /// <summary>
        /// Set by ParseCommand under syncRoot for its own parse and restored afterwards.
        /// </summary>
        Parser.ControlResolver controlResolver;

        /// <summary>
        /// Serializes command construction, so the controlResolver swapped in by ParseCommand is
        /// the one seen while arguments are parsed in ConvertToCommand and in the JSON path;
        /// invoking the command runs outside this lock.
        /// </summary>
        readonly object syncRoot = new object();

        #endregion

        #region Properties

        /// <summary>
        /// The commands available in all registered libraries.
        /// </summary>
        /// <value>
        /// The commands available in all registered libraries.
        /// </value>
        public List<string> Commands
        {
            // Rebuilt on every read by flattening each library's method names; overloads and
            // same-named methods in different libraries each appear, so names can repeat.
            get { return commandMethodLibraries.Values.SelectMany(lib => lib.Commands.Select(method => method.Method.Name)).ToList(); }
        }

        /// <summary>
        /// The name of the command handler
        /// </summary>
        /// <value>The name of the command handler</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the command attribute type.
        /// </summary>
        /// <value>The command attribute type.</value>
        public Type CommandMethodAttributeType { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Shared setup that the public constructor chains to before it validates its own
        /// arguments.
        /// </summary>
        CommandHandler()
        {
            synchronizationToken = new object();
            commandMethodLibraries = new Dictionary<string, CommandMethodLibraryInstance>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandHandler"/> class.
        /// </summary>
        /// <param name="name">The name of the command handler.</param>
        /// <param name="commandMethodAttributeType">The command method attribute.</param>
        public CommandHandler(string name, Type commandMethodAttributeType)
            : this()
        {
            // The attribute type must derive from Attribute, because library methods are later
            // selected by whether they carry it.
            Arg.NotNullOrWhiteSpace("name", name);
            Arg.NotNull("commandMethodAttributeType", commandMethodAttributeType);
            Arg.IsSubclassOfType("commandMethodAttributeType", commandMethodAttributeType, typeof(Attribute));

            Name = name;
            CommandMethodAttributeType = commandMethodAttributeType;
        }

        #endregion

        #region Converters

        static object ToValue(object value)
        {
            return value;
        }

        /// <summary>
        /// These wrappers give each Global conversion the Func&lt;object, object&gt; shape that
        /// GetConverter returns.
        /// </summary>
        static object ToBool(object value)
        {
            return Global.DBBool(value);
        }

        static object ToInt(object value)
        {
            return Global.DBInt(value);
        }

        static object ToLong(object value)
        {
            return Global.DBLong(value);
        }

        static object ToULong(object value)
        {
            return Global.DBULong(value);
        }

        static object ToGuid(object value)
        {
            return Global.DBGuid(value);
        }

        static object ToDateTime(object value)
        {
            return Global.DBDateTime(value);
        }

        static object ToDateTimeOffset(object value)
        {
            return Global.DBDateTimeOffset(value);
        }

        /// <summary>
        /// Picks a converter from the parameter type, and the first check that matches wins, so the
        /// order matters. Object passes values through and string goes through DBString. A type to
        /// which bool, int, Guid, DateTime, DateTimeOffset, long or ulong can be assigned gets the
        /// matching Global converter. Any other type uses a NullableConverter for
        /// Nullable&lt;T&gt;, or else the TypeDescriptor converter, but only if that converter can
        /// read strings; otherwise the method throws InvalidOperationException.
        /// </summary>
        internal static Func<object, object> GetConverter(Type type)
        {
            Arg.NotNull("type", type);
            if (type == typeof(object))
                return o => o;

            if (type.Equals(typeof(string)))
                return ToString;

            if (type.IsAssignableFrom(typeof(bool)))
                return ToBool;

            if (type.IsAssignableFrom(typeof(int)))
                return ToInt;

            if (type.IsAssignableFrom(typeof(Guid)))
                return ToGuid;

            if (type.IsAssignableFrom(typeof(DateTime)))
                return ToDateTime;

            if (type.IsAssignableFrom(typeof(DateTimeOffset)))
                return ToDateTimeOffset;

            if (type.IsAssignableFrom(typeof(long)) || type.IsAssignableFrom(typeof(Int64)))
                return ToLong;

            if (type.IsAssignableFrom(typeof(ulong)) || type.IsAssignableFrom(typeof(UInt64)))
                return ToULong;

            TypeConverter convertor = null;
            if (Nullable.GetUnderlyingType(type) != null)
            {
                convertor = new NullableConverter(type);
            }

            if (convertor == null)
            {
                convertor = TypeDescriptor.GetConverter(type);
            }

            if (convertor != null)
            {
                if (convertor.CanConvertFrom(typeof(string)))
                {
                    // A value that already has the parameter type, such as the result of a nested
                    // command expression, is returned as it is; anything else, including null,
                    // goes to ConvertFrom.
                    return input =>
                    {
                        try
                        {
                            if (input != null && type.IsInstanceOfType(input))
                                return input;
                            return convertor.ConvertFrom(input);
                        }
                        catch (Exception ex)
                        {
                            Log.Debug(ex.ToString());
                            // The error is passed on, and InvokeCommand then moves on to the next
                            // candidate method.
                            throw;
                        }
                    };
                }
            }
            // Reached when no converter can read strings; because CommandMethodInfo builds its
            // converters on first use, this throws during InvokeCommand, where it counts as a
            // failure of that candidate method.
            throw new InvalidOperationException(string.Format("Failed to convert input to parameter of type '{0}'", type.FullName));
        }

        static object ToString(object arg)
        {
            return Global.DBString(arg);
        }

        #endregion

        #region Convert Path

        /// <summary>
        /// Converts the string parameters to suitable values for the command method.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="suitableMethod">The suitable method.</param>
        /// <param name="parameterValues">The parameter values.</param>
        void ConvertToParameterValues(Command command, CommandMethodInfo suitableMethod, object context, ref object[] parameterValues)
        {
            // Argument i of the command feeds parameter i of the method. The counts agree because
            // FindCommandMethod chose the method by parameter count and the caller sizes the array
            // to match. Each argument is evaluated against the context first, so an argument that
            // is itself a command is invoked before its result is converted.
            for (var i = 0; i < command.Parameters.Count; i++)
            {
                var result = command.Parameters[i].Evaluate(context);
                parameterValues[i] = suitableMethod.Convertors[i](result);
            }
        }

        /// <summary>
        /// Converts a string to a command object.
        /// </summary>
        /// <param name="commandString">The command string.</param>
        /// <returns>The command object.</returns>
        protected virtual Command ConvertToCommand(string commandString)
        {
            // The regex supplies only the command name; the arguments come not from its parameters
            // group but from the bracket scan below.
            var match = commandRegex.Match(commandString);
            if (match == null)
                throw new FormatException("No valid command could be found in the specified command string.");

            // Only a command string that contains both '([' and '])' gets arguments; any other
            // string yields a command with none, and so matches only parameterless methods.
            var arguments = new List<string>();

            // parameter may contain json string, with ( ) [ ] characters
            if (commandString.Contains("([") && commandString.Contains("])"))
            {
                // count tracks bracket depth, and curindex holds the position of the last
                // top-level ']' (or 0), where the text of the next argument starts.
                int count = 0;
                int curindex = 0;

                for (int i = 0; i < commandString.Length; i++)
                {
                    if (commandString[i] == '[')
                        count++;

                    if (commandString[i] == ']')
                    {
                        count--;

                        // only a json object?
                        if (count == 0)
                        {
                            // For Do([1],[2]) the first ']' at index 5 closes depth 1, so the text
                            // from 0 to 5 is 'Do([1', and cutting after its first '[' leaves '1'.
                            // curindex becomes 5, and the next block gives '],[2' from 5 to 9, cut
                            // to '2'. Inner brackets survive, so F([[1]]) yields '[1]'.
                            var data = commandString.Substring(curindex, i - curindex);

                            // remove Functionname + '('
                            data = data.Substring(data.IndexOf("[") + 1);

                            arguments.Add(data);

                            curindex = i;
                        }
                    }

                }

                // A nonzero depth is only logged; the arguments collected so far are still used.
                if (count != 0)
                {
                    Log.Warning("CommandString invalid. Mismatch in brackets... Invalid char: {0} count: {1}", count > 0 ? "[" : "]", count);
                }
            }

            // When the regex did not match, this group's value is empty, which HandleCommand
            // checks for.
            var commandName = match.Groups["command"].Value;

            // Each library contributes at most its first method that matches the name, ignoring
            // case, and the argument count. A library with none returns the default
            // CommandMethodInfo, which is filtered out. Candidates keep the dictionary's
            // enumeration order, and the arguments are parsed with the current controlResolver.
            return new Command
                   {
                       Handler = this
                       , CommandName = commandName
                       , Parameters = arguments.Cast<string>().Select(parameter => Parser.Parse(parameter, this, controlResolver)).ToList()
                       , SuitableMethods = commandMethodLibraries.Values.Select(commandHandlerLib => new { commandHandlerLib, commandMethod = commandHandlerLib.FindCommandMethod(commandName, arguments.Count) })
                                                 .Where(a => !a.commandMethod.Equals(default(CommandMethodInfo)))
                                                 .Select(a => a.commandMethod)
                                                 .ToList()
                   };
        }

        #endregion

        #region HandleCommand
		/// <summary>
		/// A null or empty string counts as handled and returns true without doing anything. Only
		/// parsing runs under syncRoot; the matched method is invoked outside it. A parse exception
		/// is logged by HandleError and gives false, as does an empty command name. The invoked
		/// method's return value is discarded.
		/// </summary>
		public virtual bool HandleCommand(string commandString)
		{
			if (String.IsNullOrEmpty(commandString))
				return true;

			try
			{
				Command command;
				lock (syncRoot)
					command = ConvertToCommand(commandString);
				if (string.IsNullOrEmpty(command.CommandName))
				{
					Log.Trace("Unknown command");
					return false;
				}

                object result;
                return InvokeCommand(command, out result);
			}
			catch (Exception error)
			{
				HandleError(commandString, error);
			}

			return false;

		}

		/// <summary>
		/// Takes the command name from a scalar 'method' token and the arguments from a 'params'
		/// array, returning false when 'method' is missing or not a scalar. Each scalar argument is
		/// turned into a string with DBString and then parsed as an expression, just like text from
		/// a command string, so the same matching and converters apply.
		/// </summary>
		public virtual bool HandleCommand(Newtonsoft.Json.Linq.JToken json)
		{
            Arg.NotNull("json", json);

            var method = json.SelectToken("method") as Newtonsoft.Json.Linq.JValue;
            if (method == null)
				return false;
			var arguments = new List<string>();
			var args = json.SelectToken("params") as Newtonsoft.Json.Linq.JArray;
			if (args != null)
			{
                // Scalar values inside the array are taken, and JProperty children give their
                // scalar value.
                foreach (var arg in args)
                {
                    // Nested arrays and objects are not JValues and are skipped, which lowers the
                    // argument count and so changes which methods match.
                    var argsProperty = arg as Newtonsoft.Json.Linq.JProperty;
                    {
                        var val = argsProperty != null ? argsProperty.Value as Newtonsoft.Json.Linq.JValue : arg as Newtonsoft.Json.Linq.JValue;
                        if (val != null)
                            arguments.Add(Global.DBString(val.Value));
                    }
                }
			}

			Command command;
			// The lock covers only building the command, so argument parsing sees a consistent
			// controlResolver; the invocation below runs without it.
			lock (syncRoot)
			command = new Command
			{
				Handler = this
				,
                CommandName = Global.DBString(method.Value)
				,
                Parameters = arguments.Select(parameter => Parser.Parse(parameter, this, controlResolver)).ToList()
                ,
                SuitableMethods = commandMethodLibraries.Values.Select(commandHandlerLib => new { commandHandlerLib, commandMethod = commandHandlerLib.FindCommandMethod(Global.DBString(method.Value), arguments.Count) })
                                                 .Where(a => !a.commandMethod.Equals(default(CommandMethodInfo)))
                                                 .Select(a => a.commandMethod)
                                                 .ToList()
				
			};


            // An empty command name throws InvalidOperationException here, where the string
            // overload returns false instead.
            if (command == null ||
                (command != null && string.IsNullOrEmpty(command.CommandName)))
			{
				throw new InvalidOperationException("Could not create a valid command from the specified json object.");
			}

            object result;
            return InvokeCommand(command, out result);
		}

		/// <summary>
		/// Runs the synchronous overload on the thread pool; that overload already turns its parse
		/// and invoke errors into false, so the task usually completes with a result.
		/// </summary>
		public virtual Task<bool> HandleCommandAsync(string command)
		{
			return Task.Run(() => HandleCommand(command));
		}

		public virtual Task<bool> HandleCommandAsync(Newtonsoft.Json.Linq.JToken json)
		{
			return Task.Run(() => HandleCommand(json));
		}

		#endregion

        #region ParseCommand

		/// <summary>
		/// Builds a command without invoking it, parsing its arguments with the given resolver. The
		/// resolver is put in the shared field only for the call to ConvertToCommand, and the
		/// previous value is restored in finally, all under syncRoot so concurrent parses cannot
		/// see each other's resolver. Unlike HandleCommand, errors are logged and then rethrown.
		/// </summary>
		internal Command ParseCommand(string commandString, Parser.ControlResolver controlResolver = null)
		{
            Arg.NotNullOrWhiteSpace("command", commandString);

			// Saved in a field under syncRoot and restored afterwards.
			lock (syncRoot)
			{
			var previousResolver = this.controlResolver;
			this.controlResolver = controlResolver;
			try
			{
				return ConvertToCommand(commandString);
			}
			catch (Exception error)
			{
				HandleError(commandString, error);
				throw;
			}
			finally
			{
				this.controlResolver = previousResolver;
			}
			}
		}
        #endregion

		#region Handle Error

        /// <summary>
        /// Virtual hook through which this class reports its failures; the base version only logs
        /// them.
        /// </summary>
        public virtual void HandleError(string command, Exception error)
        {
            if (error != null)
                Log.Error("Failed to process command: '{0}', the command failed with an exception: '{1}'", command, error);
            else
                Log.Error("Failed to process command: '{0}'", command);
        }

        #endregion

        #region Invoke Method

        /// <summary>
        /// Invokes with no evaluation context, so argument expressions are evaluated against null.
        /// </summary>
        protected virtual bool InvokeCommand(Command command, out object result)
        {
            return InvokeCommand(command, null, out result);
        }

        /// <summary>
        /// Tries the candidate methods in order and returns true, with the method's return value,
        /// for the first whose arguments all convert and whose call does not throw. A failure on
        /// any candidate but the last is swallowed and the next one is tried; only the last failure
        /// reaches HandleError. With no candidates the loop never runs, giving false and null.
        /// Exceptions thrown inside the invoked method arrive wrapped by reflection in
        /// TargetInvocationException.
        /// </summary>
        protected virtual bool InvokeCommand(Command command, object context, out object result)
        {
            Arg.NotNull("command", command);

            try
            {
                var suitableMethods = command.SuitableMethods;
                for (var i = 0; i < suitableMethods.Count; i++)
                {
                    var suitableMethod = suitableMethods[i];
                    try
                    {
                        // A fresh array for each attempt, so values converted for a failed
                        // candidate never carry over to the next.
                        var parameterValues = new object[suitableMethod.Parameters.Count];
                        ConvertToParameterValues(command, suitableMethod, context, ref parameterValues);
                        result = suitableMethod.Method.Invoke(suitableMethod.Instance, parameterValues); // try to invoke command
                        return true;
                    }
                    catch (Exception error)
                    {
                        if (i < suitableMethods.Count - 1)
                            continue; // continue looping to try other suitable methods if the command fails on the current suitable method
                        
                        HandleError(command.CommandName, error); // if none of the suitable methods succeed, handle the error of the last suitable method
                        result = null;
                        return false;
                    }
                }
            }
            catch (Exception error)
            {
                HandleError(command.CommandName, error);
                result = null;
                return false;
            }

            result = null;
            return false;
        }
        
        #endregion

        #region Library Management
	    /// <summary>
	    /// Registers an assembly that describes library types which should be registered.
	    /// </summary>
	    /// <param name="assembly">The assembly which contains library types to register.</param>
	    public void RegisterAssembly(Assembly assembly)
	    {
	       
            // Registers only concrete types that implement ICommandMethodLibrary; interfaces and
            // abstract classes are excluded by the IsAbstract check.
            Arg.NotNull("assembly", assembly);
            var icommandMethodLibraryType = typeof (ICommandMethodLibrary);
            var commandLibraryTypes = assembly.GetTypes().Where(type => !type.IsAbstract && icommandMethodLibraryType.IsAssignableFrom(type));
            foreach (var type in commandLibraryTypes)
	            RegisterCommandLibrary(type);
	    }

	    /// <summary>
        /// Registers a specific command library type in the handler.
        /// </summary>
        /// <param name="commandLibraryType">The command library type which should be registered.</param>
        public void RegisterCommandLibrary(Type commandLibraryType)
        {
            Arg.NotNull("commandLibraryType", commandLibraryType);
            Arg.ImplementsInterface("commandLibraryType", commandLibraryType, typeof(ICommandMethodLibrary));

            // The library is created before the duplicate check, so a type whose Name is already
            // registered is still constructed and then dropped; the first library registered under
            // a name keeps it.
            var commandMethodLibrary = CommandMethodLibraryInstance.FromType(commandLibraryType, this.CommandMethodAttributeType);
            if (commandMethodLibrary != null && !commandMethodLibraries.ContainsKey(commandMethodLibrary.Instance.Name))
            {
                this.commandMethodLibraries.Add(commandMethodLibrary.Instance.Name, commandMethodLibrary);
            }
        }

        /// <summary>
        /// Registers an instance of a command library type in the handler.
        /// </summary>
        /// <param name="instance">The instance of the command library which should be registered.</param>
        public void RegisterCommandLibraryInstance(object instance)
        {
            Arg.NotNull("instance", instance);

            // Same rule as for types: the key is the instance's Name, and a later instance with a
            // Name already in use is ignored without notice.
            var commandMethodLibrary = CommandMethodLibraryInstance.FromInstance(instance, this.CommandMethodAttributeType);
            if (commandMethodLibrary != null && !commandMethodLibraries.ContainsKey(commandMethodLibrary.Instance.Name))
            {
                this.commandMethodLibraries.Add(commandMethodLibrary.Instance.Name, commandMethodLibrary);
            }
        }

        /// <summary>
		/// Models a wrapper for a command library instance, which holds cached command methods for quicker access to command methods during runtime.
		/// </summary>
		protected class CommandMethodLibraryInstance
        {
            #region Properties

            /// <summary>
            /// Gets the command library instance.
            /// </summary>
            /// <value>
            /// The command library instance.
            /// </value>
            internal ICommandMethodLibrary Instance { get; set; }

            /// <summary>
            /// Gets the available commands.
            /// </summary>
            /// <value>
            /// The available commands.
            /// </value>
            internal ReadOnlyCollection<CommandMethodInfo> Commands { get; set; }

            #endregion

            #region Constructer
            /// <summary>
            /// Private, so instances come only from FromType or FromInstance, both of which fill
            /// Commands.
            /// </summary>
            CommandMethodLibraryInstance() { }

            #endregion

            #region Find Command

            /// <summary>
            /// Returns the first cached method whose name matches, ignoring case, and whose
            /// parameter count equals parameterCount. When none does it returns the default
            /// CommandMethodInfo, which callers detect by comparing with default. Overloads with
            /// the same count resolve to whichever comes first in Commands.
            /// </summary>
            internal CommandMethodInfo FindCommandMethod(string name, int parameterCount)
		    {
                Arg.NotNullOrWhiteSpace("name", name);
                return Commands.FirstOrDefault(command => command.Method.Name.Equals(name, StringComparison.OrdinalIgnoreCase) &&
                                                         command.Parameters.Count == parameterCount);
		    }
            #endregion

            #region From
            internal static CommandMethodLibraryInstance FromType(Type commandLibraryType, Type commandMethodAttributeType)
            {
                Arg.NotNull("commandLibraryType", commandLibraryType);
                Arg.NotNull("commandMethodAttributeType", commandMethodAttributeType);
                Arg.ImplementsInterface("commandLibraryType", commandLibraryType, typeof(ICommandMethodLibrary));
                Arg.IsSubclassOfType("commandMethodAttributeType", commandMethodAttributeType, typeof(Attribute));
                
                // The instance is created through DataManager.TypeFactory, and its exposure level
                // then decides which methods are scanned.
                var result = new CommandMethodLibraryInstance { Instance = DataManager.TypeFactory.CreateInstance<ICommandMethodLibrary>(commandLibraryType, true) };
                GetCommandsForInstance(commandLibraryType, commandMethodAttributeType, result);
                return result;
            }

            internal static CommandMethodLibraryInstance FromInstance(object instance, Type commandMethodAttributeType)
            {
                Arg.NotNull("instance", instance);
                Arg.NotNull("commandMethodAttributeType", commandMethodAttributeType);
                Arg.ImplementsInterface("instance", instance.GetType(), typeof(ICommandMethodLibrary));
                Arg.IsSubclassOfType("commandMethodAttributeType", commandMethodAttributeType, typeof(Attribute));
                var commandLibraryType = instance.GetType();
                // The given object is used directly, so commands run against the caller's own
                // instance and see its state.
                var result = new CommandMethodLibraryInstance { Instance = instance as ICommandMethodLibrary };
                GetCommandsForInstance(commandLibraryType, commandMethodAttributeType, result);
                return result;
            }

		    #endregion

            #region Private Methods

            /// <summary>
            /// Only instance methods are scanned. The exposure level picks public, non-public or
            /// both, and any other level leaves the flags empty. Each method that carries the
            /// attribute becomes a CommandMethodInfo bound to this library instance, and the
            /// read-only list is built once per registration.
            /// </summary>
            private static void GetCommandsForInstance(Type commandLibraryType, Type commandMethodAttributeType, CommandMethodLibraryInstance result)
            {
                var bindingAttributes = new BindingFlags();
                switch (result.Instance.LevelOfExposure)
                {
                    case ExposureLevel.Public:
                        bindingAttributes = BindingFlags.Instance | BindingFlags.Public;
                        break;
                    case ExposureLevel.NonPublic:
                        bindingAttributes = BindingFlags.Instance | BindingFlags.NonPublic;
                        break;
                    case ExposureLevel.PublicAndNonPublic:
                        bindingAttributes = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                        break;
                }

                result.Commands =
                    new ReadOnlyCollection<CommandMethodInfo>(
                        DataManager.TypeFactory.GetMethodsDefiningAttribute(commandLibraryType, bindingAttributes, commandMethodAttributeType)
                                   .Select(method => new CommandMethodInfo(method, result.Instance, method.GetParameters().ToArray()))
                                   .ToList());
            }

            #endregion
        }

        /// <summary>
        /// Models command method information.
        /// </summary>
        internal struct CommandMethodInfo
        {
            ICommandMethodLibrary instance;
            MethodInfo method;
            ReadOnlyCollection<ParameterInfo> parameters;
            System.Collections.Generic.List<System.Func<object, object>> convertors;

            #region Properties
        
            /// <summary>
            /// Gets the library instance to which this command method belongs.
            /// </summary>
            /// <value>
            /// The library instance to which this command method belongs.
            /// </value>
            public ICommandMethodLibrary Instance { readonly get { return instance; } private set { instance = value; } }

            /// <summary>
            /// Gets the method that implements the command method.
            /// </summary>
            /// <value>
            /// The method that implements the command method.
            /// </value>
            internal MethodInfo Method { readonly get { return method; } set { method = value; } }

            /// <summary>
            /// Gets the parameters.
            /// </summary>
            /// <value>
            /// The parameters.
            /// </value>
            internal ReadOnlyCollection<ParameterInfo> Parameters { readonly get { return parameters; } set { parameters = value; } }

            /// <summary>
            /// Built on first read by calling GetConverter for each parameter type, so an
            /// unsupported parameter type throws here, at invocation time, rather than at
            /// registration.
            /// </summary>
            internal System.Collections.Generic.List<System.Func<object, object>> Convertors
            {
                get
                {
                    if (convertors == null)
                    {
                        convertors = Parameters.Select(p => GetConverter(p.ParameterType)).ToList();
                    }

                    return convertors;
                }
            }

            #endregion

            #region Constructor

            /// <summary>
            /// Initializes a new instance of the <see cref="CommandMethodInfo"/> class.
            /// </summary>
            /// <param name="method">The method.</param>
            /// <param name="parameters">The parameters.</param>
            internal CommandMethodInfo(MethodInfo method, ICommandMethodLibrary instance, params ParameterInfo[] parameters)
                : this()
            {
                Arg.NotNull("method", method);

                Instance = instance;
                Method = method;
                // A null parameter array becomes an empty collection, so Parameters.Count can
                // always be used for matching.
                Parameters = parameters == null ? new ReadOnlyCollection<ParameterInfo>(new List<ParameterInfo>()) : new ReadOnlyCollection<ParameterInfo>(parameters.ToList());

                convertors = null;
            }

            #endregion
        }
        #endregion

		#region Command

		/// <summary>
		/// Represents a command.
		/// </summary>
		[System.Diagnostics.DebuggerDisplay("{CommandName}({Parameters})")]
		internal class Command : IExpression
		{
			#region Properties
			internal CommandHandler Handler { get;set; }
			internal string CommandName { get; set; }
			internal List<IExpression> Parameters { get; set; }
			internal List<CommandMethodInfo> SuitableMethods { get; set; }

			#endregion

            /// <summary>
            /// Lets a command serve as an argument of another command: evaluating it invokes it
            /// with the outer context and yields its return value. A failed invocation and an
            /// exception here both give null, so a caller cannot tell a failure from a method that
            /// returned null.
            /// </summary>
            public object Evaluate(object context)
            {
                try
                {
                    object result;
                    Handler.InvokeCommand(this, context, out result);
                    return result;
                }
                catch (Exception error)
                {
                    Handler.HandleError("evaluate command error:\n", error);

                    return null;
                }
            }
		}
		#endregion
    }
}
