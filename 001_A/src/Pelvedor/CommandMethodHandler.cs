/*
 * Registers command libraries and runs named commands against their annotated methods by
 * reflection. Libraries are added by type, by instance or by scanning an assembly; each becomes an
 * InstanceAndCommands keyed by its Name, holding the instance and the methods carrying
 * CommandMethodAttributeType. A command comes in as a string or a JToken. It is turned into an
 * ExecutableCommand that holds the name, parameter expressions and the matching methods from every
 * library. ExecuteCommand then evaluates the parameters, converts each one with a handler built
 * from the target parameter type, and invokes the first method that succeeds.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

using Pelvedor.StaticResources;

#endregion

namespace Pelvedor
{
    /// <summary>
    ///     Enables execution of void methods annotated with the CommandMethodAttribute.
    /// </summary>
    internal class CommandMethodHandler : ICommandMethodHandler
    {
        #region InnerClasses

        /// <summary>
        ///     Maintains a library instance and the methods annotated as commands execution.
        /// </summary>
        protected sealed class InstanceAndCommands
        {
            #region Fields

            private ICommandMethodLibrary instance;
            private ReadOnlyCollection<CommandMethod> commands;

            #endregion

            #region Properties

            internal ICommandMethodLibrary Instance { get => instance; set => instance = value; }
            internal ReadOnlyCollection<CommandMethod> Commands { get => commands; set => commands = value; }

            /// <summary>
            /// Matches on the method name ignoring case and on an exact parameter count, so
            /// overloads that differ only by parameter type are not told apart here. When nothing
            /// matches, the result is default(CommandMethod), whose Method is null, and callers
            /// filter that value out.
            /// </summary>
            internal CommandMethod Get(string name, int parametersCount)
            {
                Contract.Requires(name);
                return Commands.FirstOrDefault(commandMethod
                    => commandMethod.Method.Name.Equals(name, StringComparison.OrdinalIgnoreCase) &&
                       commandMethod.Parameters.Count == parametersCount);
            }

            #endregion

            #region Private Constructors

            /// <summary>
            /// Private so that instances only come from the Create factories, which always fill
            /// both the instance and the command list.
            /// </summary>
            private InstanceAndCommands()
            {
            }

            #endregion

            #region Factory Methods

            /// <summary>
            ///     Create an instance of the library and scan its methods for annotations.
            /// </summary>
            /// <param name="type"></param>
            /// <param name="commandMethodAttributeType"></param>
            /// <returns></returns>
            internal static InstanceAndCommands Create(Type type, Type commandMethodAttributeType)
            {
	            // Validates that the type is a command library and that the attribute type is
	            // really an attribute before creating anything.
	            Contract.Requires(type);
                Contract.Requires(commandMethodAttributeType);
                Contract.Requires(type, typeof(ICommandMethodLibrary));
                Contract.RequiresAssignableFrom(commandMethodAttributeType, typeof(Attribute));

				#region Instantiate library

				// The reflection helper creates the library from its Type; the second argument is
				// passed as true.
				var newType = new InstanceAndCommands
				{
					instance = ReflectionHelper.Instance.CreateInstance<ICommandMethodLibrary>(type, true)
				};

				#endregion

				// The scan has to run after the instance exists, because the binding flags depend
				// on the instance's LevelOfExposure.
				Create(type, commandMethodAttributeType, newType);

                return newType;
            }

			/// <summary>
			///     Create an instance of the library and scan its methods for annotations.
			/// </summary>
			/// <param name="instance"></param>
			/// <param name="commandMethodAttributeType"></param>
			/// <returns></returns>
			internal static InstanceAndCommands Create(object instance, Type commandMethodAttributeType)
			{
				// Same checks as the Type overload, but on the runtime type of the supplied
				// object, which is used as given and not re-created.
				Contract.Requires(instance);
				Contract.Requires(commandMethodAttributeType);
				Contract.Requires(instance.GetType(), typeof(ICommandMethodLibrary));
				Contract.RequiresAssignableFrom(commandMethodAttributeType, typeof(Attribute));

				var type = instance.GetType();

				#region Instantiate library

				var newType = new InstanceAndCommands { instance = instance as ICommandMethodLibrary };

				#endregion

				Create(type, commandMethodAttributeType, newType);

				return newType;
			}

			#endregion

			#region Utility

			/// <summary>
			/// Shared scan step for both factories: it picks binding flags from the library's
			/// exposure level, then wraps every method found into a CommandMethod bound to that
			/// instance.
			/// </summary>
			private static void Create(Type type, Type commandMethodAttributeType, InstanceAndCommands newType)
			{
				#region Scan for commands

				var bindingFlags = new BindingFlags();

				// Only instance members are searched, never static ones. An exposure value not
				// listed here leaves the flags at their empty default.
				switch (newType.instance.LevelOfExposure)
				{
					case ExposureLevel.Public:
						bindingFlags = BindingFlags.Public | BindingFlags.Instance;
						break;
					case ExposureLevel.NonPublic:
						bindingFlags = BindingFlags.NonPublic | BindingFlags.Instance;
						break;
					case ExposureLevel.PublicAndNonPublic:
						bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
						break;
				}

				// Each CommandMethod takes its parameter list from reflection, so its
				// Parameters.Count is what Get later compares against the number of parsed
				// parameters.
				newType.commands = new ReadOnlyCollection<CommandMethod>(
					ReflectionHelper.Instance.GetConcreteMethodsWithCustomAttribute(type, bindingFlags, commandMethodAttributeType)
					.Select(method => new CommandMethod(method, newType.instance,
						method.GetParameters().ToArray())).ToList());

				#endregion
			}


			#endregion
		}

		/// <summary>
		///     Maintains executable parameters for a command method.
		/// </summary>
		[DebuggerDisplay("{CommandName}({Parameters})")]
		internal sealed class ExecutableCommand : ExecutableParameter
		{
			#region Fields

			/// <summary>
			/// The handler is used both to run the command and to log errors when this command is
			/// evaluated as a nested parameter.
			/// </summary>
			private CommandMethodHandler handler;
			private string commandName;
			private List<ExecutableParameter> parameters;
			/// <summary>
			/// Filled after parsing with the matching method from each registered library, in the
			/// dictionary's enumeration order; execution tries them one by one.
			/// </summary>
			private List<CommandMethod> suitableMethods;

			#endregion

			#region Constructors

			/// <summary>
			/// Properties are set through object initializers by the parsing methods, so a fresh
			/// instance has all of them null.
			/// </summary>
			public ExecutableCommand()
			{
			}

			#endregion

			#region Properties

			internal CommandMethodHandler Handler { get => handler; set => handler = value; }

			internal string CommandName { get => commandName; set => commandName = value; }

			internal List<ExecutableParameter> Parameters { get => parameters; set => parameters = value; }

			internal List<CommandMethod> SuitableMethods { get => suitableMethods; set => suitableMethods = value; }

			#endregion

			#region Methods

			/// <summary>
			///     Execute the command and return its result as the value of the parameter.
			/// </summary>
			public object Evaluate(object extraParameter)
			{
				// Lets a command act as a parameter of another command: the inner command runs
				// with the same extra parameter and its return value becomes the parameter's
				// value.
				try
				{
					object returnValue;
					Handler.ExecuteCommand(this, extraParameter, out returnValue);
					return returnValue;
				}
				catch (Exception e)
				{
					// Errors are logged and swallowed here, so a failing nested command gives null
					// to the outer command's parameter handler instead of aborting the outer
					// command.
					Handler.RegisterError("Failed to evaluate a nested command", e);
					return null;
				}
			}

			#endregion
		}

		/// <summary>
		/// Value type pairing a reflected method with the library instance it runs on and its
		/// parameters. The default value (null Method) stands for "no match".
		/// </summary>
		internal struct CommandMethod
		{
			#region Private Fields

			private List<Func<object, object>> handlers;

			#endregion

			#region Properties
			/// <summary>
			/// The per-parameter converters are built from the declared parameter types on first
			/// access, in the same order as Parameters, so Handlers[i] converts the value for
			/// parameter i.
			/// </summary>
			internal List<Func<object, object>> Handlers => handlers ?? (handlers = Parameters.Select(p => CreateParameterHandler(p.ParameterType)).ToList());

			#endregion


			#region Constructor

			internal CommandMethod(MethodInfo methodInfo, ICommandMethodLibrary libraryTypeInstance, params ParameterInfo[] parameterTypes)
				: this()
			{
				Contract.Requires(methodInfo);
				Instance = libraryTypeInstance;
				Method = methodInfo;
				// A null parameter array gives an empty list, which matches commands written with
				// no parameters.
				Parameters = parameterTypes != null
					? new ReadOnlyCollection<ParameterInfo>((from t in parameterTypes select t).ToList())
					: new ReadOnlyCollection<ParameterInfo>(new List<ParameterInfo>());
				// Left null so the converters are only built when the method is actually invoked.
				handlers = null; // to be created on demand
			}
			#endregion

			#region Properties


			/// <summary>
			///     Either an object, a file, a path etc... which executes instructions.
			/// </summary>
			public ICommandMethodLibrary Instance { get; private set; }

			internal MethodInfo Method { get; set; }

			internal ReadOnlyCollection<ParameterInfo> Parameters { get; set; }

			#endregion
		}

        #endregion

        /// <summary>
        /// </summary>
        private static readonly Regex analyzer = new Regex(CommandMethodTPL.PatternMatching,
            RegexOptions.Compiled | RegexOptions.Singleline);

        #region Properties

        /// <summary>
        /// List of commands and their methods available.
        /// </summary>
        public List<string> CommandsNames => allConcreteMethods.Values.SelectMany(i => i.Commands.Select(c => c.Method.Name)).ToList();

        #endregion

        #region Fields

        protected readonly object lockObject;

        /// <summary>
		///     Located methods that can be executed as commands.
		/// </summary>
		protected readonly Dictionary<string, InstanceAndCommands> allConcreteMethods;
        /// <summary>
        /// Set by the internal CreateExecutableCommand overload and read by CreateParameter while a
        /// command is parsed; it keeps its last value for later parses until replaced.
        /// </summary>
        private ExecutableParameterFactory.IProvideParameter internalParameterRepository;
        private string name;
        private Type commandMethodAttributeType;

		#endregion

		#region Properties

		/// <summary>
		///     Friendly name of the handler.
		/// </summary>
		public string Name { get => name; private set => name = value; }

        /// <summary>
        /// Every library registered by this handler is scanned for this one attribute type.
        /// </summary>
        public Type CommandMethodAttributeType { get => commandMethodAttributeType; private set => commandMethodAttributeType = value; }

        #endregion

        #region Constructor

        /// <summary>
        /// Shared by the public constructor so the registry dictionary always exists before any
        /// registration.
        /// </summary>
        private CommandMethodHandler()
        {
            lockObject = new object();
            allConcreteMethods = new Dictionary<string, InstanceAndCommands>();
        }

        /// <summary>
        ///     Identifier of the handler
        /// </summary>
		public CommandMethodHandler(string name, Type commandMethodAttributeType) : this()
        {
            // Rejects a missing name or an attribute type that does not derive from Attribute.
            Contract.Requires(name);
            Contract.Requires(commandMethodAttributeType);
            Contract.RequiresAssignableFrom(commandMethodAttributeType, typeof(Attribute));
            
            Name = name;
            CommandMethodAttributeType = commandMethodAttributeType;
        }

		#endregion

		#region Methods to handle implictly typed parameters

		/// <summary>
		/// Create a conversion of a value to an object of a given Type
		/// </summary>
		/// <param name="typeToConvertTo">Destination</param>
		/// <returns>Converter of values</returns>
		internal static Func<object, object> CreateParameterHandler(Type typeToConvertTo)
		{
			Contract.Requires(typeToConvertTo);
			// Checks run in a fixed order and the first hit wins. Because they use
			// IsAssignableFrom, a declared base or interface type that bool implements, such as
			// IComparable, takes the bool branch before any later branch.
			if (typeToConvertTo == typeof(object))
			{
				// Parameters declared as object receive the evaluated value unchanged.
				return returnSame => returnSame;
			}
			if (typeToConvertTo.Equals(typeof(string)))
			{
				// Strings are produced by the shared GetString helper rather than a cast.
				return PubliclyExposedOjectModelMethods.GetString;
			}
			if (typeToConvertTo.IsAssignableFrom(typeof(bool)))
			{
				return toBeConverted => toBeConverted.ConvertToBool();
			}
			if (typeToConvertTo.IsAssignableFrom(typeof(int)))
			{
				return toBeConverted => toBeConverted.ParseAsInt32();
			}
			if (typeToConvertTo.IsAssignableFrom(typeof(Guid)))
			{
				return toBeConverted => toBeConverted.ParseAsGuid();
			}
			if (typeToConvertTo.IsAssignableFrom(typeof(DateTime)))
			{
				return toBeConverted => toBeConverted.ParseAsDateTime();
			}
			if (typeToConvertTo.IsAssignableFrom(typeof(DateTimeOffset)))
			{
				return toBeConverted => toBeConverted.ParseAsDateTimeOffset();
			}
			// Reached only by types not accepting int, bool, Guid or the date types. A long
			// parameter, for example, gets ParseAsLong.
			if (typeToConvertTo.IsAssignableFrom(typeof(long)) || typeToConvertTo.IsAssignableFrom(typeof(long)))
			{
				return toBeConverted => toBeConverted.ParseAsLong();
			}
			if (typeToConvertTo.IsAssignableFrom(typeof(ulong)) || typeToConvertTo.IsAssignableFrom(typeof(ulong)))
			{
				return toBeConverted => toBeConverted.ParseAsULong();
			}

			// Fallback for all other types: a nullable wrapper or the type's registered
			// TypeConverter.
			TypeConverter converter = null;

			var nullableType = Nullable.GetUnderlyingType(typeToConvertTo);
			if (nullableType != null)
			{
				// For a nullable type such as Nullable<decimal>, the NullableConverter delegates
				// to the underlying type's converter.
				converter = new NullableConverter(typeToConvertTo);
			}

			if (converter == null)
			{
				converter = TypeDescriptor.GetConverter(typeToConvertTo);
			}

			// Only converters that can read from a string are used; otherwise no handler can be
			// made and the method throws.
			if (converter != null)
				if (converter.CanConvertFrom(typeof(string)))
					return toBeConverted =>
					{
						try
						{
							// ConvertFrom receives the evaluated object itself, whatever its
							// runtime type.
							return converter.ConvertFrom(toBeConverted);
						}
						catch (Exception e)
						{
							LOG.E(e.ToString());
							// A failed conversion is logged and replaced by a new instance of the
							// target type. For a value type this is its default, e.g. 0 for
							// decimal; for a type without a parameterless constructor this call
							// itself throws.
							return Activator.CreateInstance(typeToConvertTo);
						}
					};
						
			// Raised while Handlers is first built, which happens inside ExecuteCommand's
			// per-method try block.
			throw new InvalidOperationException($"Don't know how to rebuild a {typeToConvertTo.FullName}");
		}

		#endregion

		private void ReadCommandParameters(ExecutableCommand exprs, CommandMethod commandMethod, object extraParameter,
			ref object[] parameterData)
		{
			// Loops over the parsed parameters. Their count equals the method's parameter count
			// because Get selected the method by that count, so the indexes line up with
			// parameterData and Handlers.
			for (var i = 0; i < exprs.Parameters.Count; i++)
			{
				var parameterValue = exprs.Parameters[i].Evaluate(extraParameter);
				// Each parsed expression is evaluated first, possibly running a nested command,
				// and then converted to the declared type at the same position.
				parameterData[i] = commandMethod.Handlers[i].Invoke(parameterValue);
			}
		}

        /// <summary>
		///     Analyze a raw command string and create an executable command including commands and parameters.
		/// </summary>
		/// <param name="command"></param>
		protected virtual ExecutableCommand CreateExecutableCommand(string command)
        {
            #region Analyze command string

            // The regex supplies only the command name, through its "command" group; parameters
            // are read from the raw string below.
            var regexMatch = analyzer.Match(command);
            if (regexMatch == null)
                throw new FormatException("commandMethod does not follow the specified regex (TODO)");


            #region Get parameter names if available

            // Read the parameters names
            var commandParameterNames = new List<string>();
            // Parameters are only collected when the string contains both '[' and '='; otherwise
            // the command is treated as having zero parameters.
            if (command.Contains("[")) // Parameter names are available
            {
                if (command.Contains("="))
                {
                    // Tracks bracket depth so that nested brackets stay inside one parameter; a
                    // parameter ends only when depth returns to zero.
                    var startCapture = 0;
                    var depthCount = 0;
                    for (var i = 0; i < command.Length; i++)
                    {
                        if (command[i] == '[')
                            depthCount++;
                        else if (command[i] == ']')
                        {
                            depthCount--;
                            if (depthCount == 0)
                            {
                                // Takes the text from the previous top-level ']' up to this one,
                                // then drops everything up to the first '['. For "Foo [a=1] [b=2]"
                                // this yields "a=1" and then "b=2". For "C [x[y]]" it yields
                                // "x[y]".
                                var parameterName = command.Substring(startCapture, i - startCapture);
                                parameterName = parameterName.Substring(parameterName.IndexOf("[", StringComparison.Ordinal) + 1);
                                commandParameterNames.Add(parameterName);
                                // The next capture starts at this ']', which the '[' search above
                                // then skips past.
                                startCapture = i;
                            }
                        }
                    }
                    // Unbalanced brackets are only logged. Parameters closed before the imbalance
                    // are kept, and a final unclosed one is dropped.
                    if (depthCount != 0)
                    {
                        LOG.SE($"'{(depthCount > 0 ? "[" : "]")}' expected {depthCount} times to close a parameter name.");
                    }
                }
            }


            #endregion


            #region Explode command methods

            // An empty name is not rejected here; ExecuteCommand(string) checks it after parsing.
            var commandName = regexMatch.Groups["command"].Value;

            // Each bracket text, such as "a=1", is handed whole to the parameter factory, which
            // decides how it is evaluated.
            var executableCommand = new ExecutableCommand
            {
                Handler = this,
                CommandName = commandName,
                Parameters =
                    new List<ExecutableParameter>(commandParameterNames.Cast<string>()
                        .Select(parameterValue => CreateParameter(parameterValue)))
            };
            // Asks every registered library for a method with this name and parameter count and
            // keeps the hits. A command can therefore match one method in each of several
            // libraries.
            executableCommand.SuitableMethods = (from instanceAndMethods in allConcreteMethods.Values
                let suitableMethod = instanceAndMethods.Get(commandName, commandParameterNames.Count)
                where !suitableMethod.Equals(default(CommandMethod))
                select suitableMethod).ToList();


            #endregion

            #endregion

            return executableCommand;
        }

		#region ICommandMethodHandler members
		/// <summary>
		///     Analyze and execute a command given as a string.
		/// </summary>
		/// <param name="commandMethod"></param>
		public virtual bool ExecuteCommand(string commandMethod)
		{
			// Parse errors and execution errors are both logged and reported as false, so callers
			// of this overload only see a success flag.
			Contract.Requires(commandMethod);
			try
			{
				var executableCommand = CreateExecutableCommand(commandMethod);
				// A string whose regex match gives no command name is skipped with a warning
				// rather than treated as an error.
				if (string.IsNullOrEmpty(executableCommand.CommandName))
				{
					LOG.W("Ignoring empty command");
					return false;
				}

				object returnValue;
				return ExecuteCommand(executableCommand, out returnValue);
			}
			catch (Exception e)
			{
				// Only exceptions escaping parsing reach here; failures of individual methods are
				// already handled inside the inner ExecuteCommand.
				RegisterError(commandMethod, e);
			}
			return false;
		}

		/// <summary>
		///     Analyze and execute a command given as a token.
		/// </summary>
		/// <param name="commandMethod"></param>
		public virtual bool ExecuteCommand(JToken commandMethod)
		{
			Contract.Requires(commandMethod);

			#region Analyze command JToken

			// The name is read from the path given by CommandMethodTPL.CommandName and must be a
			// plain value; a missing or non-value token returns false without logging.
			var jCommandName = commandMethod.SelectToken($"{CommandMethodTPL.CommandName}") as JValue;

			if (jCommandName == null)
				return false;

			var commandParameterNames = new List<string>();
			// The body is optional. Without it the command is looked up with zero parameters.
			var jBody = commandMethod.SelectToken(CommandMethodTPL.Body) as JArray;
			if (jBody != null)
			{
				foreach (var jToken in jBody.Children<JObject>().Properties()) {
					if (jToken is JProperty jProperty) {
						if (jProperty.Value is JValue jPropertyValue) {
							// Only properties of objects in the array whose value is a plain
							// JValue become parameters; other items are skipped and do not count
							// toward the parameter count.
							commandParameterNames.Add(jPropertyValue.Value.GetString());
						}
					}
				}
			}


			#region Explode command methods

			// Built the same way as the string path, so parameter strings from JSON go through the
			// same factory as bracket texts.
			var executableCommand = new ExecutableCommand
			{
				Handler = this,
				CommandName = jCommandName.Value.GetString(),
				Parameters = new List<ExecutableParameter>(commandParameterNames.Select(CreateParameter))
			};

			executableCommand.SuitableMethods = (from instanceAndMethods in allConcreteMethods.Values
			                                     let suitableMethod = instanceAndMethods.Get(executableCommand.CommandName,
				                                     commandParameterNames.Count)
			                                     where !suitableMethod.Equals(default(CommandMethod))
			                                     select suitableMethod).ToList();
			#endregion

			#endregion

			#region Exception handling

			// Unlike the string overload, this throw and any exception raised above are not caught
			// here and reach the caller.
			if (executableCommand == null || string.IsNullOrEmpty(executableCommand.CommandName))
				throw new InvalidOperationException("Invalid Json supplied to handleJsonAsync");

			#endregion

			object returnValue;
			return ExecuteCommand(executableCommand, out returnValue);
		}

		public virtual Task<bool> ExecuteCommandAsynchronously(string commandMethod)
		{
			// Runs the synchronous string path on the thread pool; the task result is the same
			// success flag.
			return Task.Run(() => ExecuteCommand(commandMethod));
		}

		public virtual Task<bool> ExecuteCommandAsynchronously(JToken commandMethod)
		{
			return Task.Run(() => ExecuteCommand(commandMethod));
		}

		#endregion

		/// <summary>
		///     Analyze a raw command string and create an executable command including commands and parameters.
		/// </summary>
		/// <param name="rawCommand"></param>
		/// <param name="internalParameterProvider"></param>
		/// <returns></returns>
		internal ExecutableCommand CreateExecutableCommand(string rawCommand, ExecutableParameterFactory.IProvideParameter internalParameterProvider = null)
        {
            Contract.Requires(rawCommand);
            // Stored before parsing because CreateParameter reads this field while the parameters
            // are built; passing nothing clears any earlier provider.
            internalParameterRepository = internalParameterProvider;
            try
            {
                var executableCommand = CreateExecutableCommand(rawCommand);
                return executableCommand;
            }
            catch (Exception e)
            {
                RegisterError(rawCommand, e);
                // Logs and then rethrows with the original stack, so callers of this overload
                // still see the failure.
                throw;
            }
        }

		/// <summary>
		///     Record an error, per configuration, silently or not.
		/// </summary>
		/// <param name="command"></param>
		/// <param name="e"></param>
		public virtual void RegisterError(string command, Exception e)
        {
            // Both branches log at error level; the exception is added to the message only when
            // one is given.
            if (e != null)
            {
                LOG.E("SOMETHING WENT WRONG WHILE EXECUTING COMMAND! Attempted Command: {0}, e: {1}", command, e);
                return;
            }
            LOG.E("SOMETHING WENT WRONG WHILE EXECUTING COMMAND! Attempted Command: {0}", command);
        }

        /// <summary>
        /// Execute an analyzed command without extra parameter.
        /// </summary>
        /// <param name="exprs"></param>
        /// <param name="returnValue"></param>
        /// <returns></returns>
        protected virtual bool ExecuteCommand(ExecutableCommand exprs, out object returnValue)
        {
            // Nested parameters of this command are evaluated with a null extra parameter.
            return ExecuteCommand(exprs, null, out returnValue);
        }

		/// <summary>
		///     Given an analyzed command, try its suitable methods in order until one executes.
		/// </summary>
		/// <param name="exprs"></param>
		/// <param name="extraParameter"></param>
		/// <param name="returnValue"></param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Failing actions might not slow down application")]
        protected virtual bool ExecuteCommand(ExecutableCommand exprs, object extraParameter, out object returnValue)
        {
			Contract.Requires(exprs);

			try
			{
				// With no suitable methods the loop does not run and the method returns false
				// without logging anything.
				var suitableMethods = exprs.SuitableMethods;
				for (var i = 0; i < suitableMethods.Count; i++) {
					var commandMethod = suitableMethods[i];
					try {
						// Read parameters
						var parameterData = new object[commandMethod.Parameters.Count];
						// Parameters are evaluated again for every method tried, so nested
						// commands in them may run once per attempt.
						ReadCommandParameters(exprs, commandMethod, extraParameter, ref parameterData);

						// Reflection wraps exceptions thrown by the target method in
						// TargetInvocationException, which the catch below treats like any other
						// failure.
						returnValue = commandMethod.Method.Invoke(commandMethod.Instance, parameterData);
						return true;
					}
					catch (Exception ee) {
						// A failure moves on to the next suitable method. Only the last method's
						// failure is logged and returned, so earlier failures are silent if a
						// later method succeeds.
						if (i < suitableMethods.Count - 1) continue;
						RegisterError(exprs.CommandName, ee);
						returnValue = null;
						return false;
					}
				}
			}
			catch (Exception e)
			{
				// Catches failures outside the per-method attempts, for example if SuitableMethods
				// is null.
				RegisterError(exprs.CommandName, e);
				returnValue = null;
				return false;
			}
			returnValue = null;
			return false;
        }

		/// <summary>
		/// Register all methods annotated as CommandMethods.
		/// </summary>
		/// <param name="assembly">Where the type is located.</param>
		public void RegisterTypesFromAssemblyAsync(Assembly assembly)
        {
            Contract.Requires(assembly);
            // Every concrete type assignable to ICommandMethodLibrary is passed on, so the assembly
            // should contain no library types that cannot be created.
            var libraryTypes = assembly.GetTypes().Where(myType => !myType.IsAbstract && !myType.IsInterface && typeof(ICommandMethodLibrary).IsAssignableFrom(myType));
            // Each library type found is instantiated and registered in turn; the order follows
            // GetTypes.
            foreach (var aType in libraryTypes) {
                RegisterTypeAsync(aType);
            }
        }

		/// <summary>
		/// Used from external apps
		/// </summary>
		/// <param name="type"></param>
		public void RegisterTypeAsync(Type type)
        {
			Contract.Requires(type);
			// The type must be a command library before the factory creates it.
			Contract.Requires(type, typeof(ICommandMethodLibrary));

			// Creates a new instance of the type and scans it before the duplicate check, so even
			// a duplicate type is instantiated.
			var instanceAndCommands = InstanceAndCommands.Create(type, CommandMethodAttributeType);
            if (instanceAndCommands != null) {
                // Libraries are keyed by their instance Name. A second library with the same Name
                // is dropped silently and the first registration wins.
                if (!allConcreteMethods.ContainsKey(instanceAndCommands.Instance.Name)) {
	                allConcreteMethods.Add(instanceAndCommands.Instance.Name, instanceAndCommands);
                }
            }
		}

		/// <summary>
		/// Used from external apps
		/// </summary>
		/// <param name="instance"></param>
		public void RegisterInstanceAsync(object instance)
		{
			Contract.Requires(instance);

			// Uses the given object as the library, so commands run against the caller's instance
			// and its state.
			var instanceAndCommands = InstanceAndCommands.Create(instance, CommandMethodAttributeType);
			if (instanceAndCommands != null)
			{
				if (!allConcreteMethods.ContainsKey(instanceAndCommands.Instance.Name))
				{
					allConcreteMethods.Add(instanceAndCommands.Instance.Name, instanceAndCommands);
				}
			}
		}

		private ExecutableParameter CreateParameter(string value) {
			// Passes this handler and the current internal parameter provider to the factory, so
			// the created parameter depends on which provider the last internal parse stored.
			return ExecutableParameterFactory.CreateExecutableParameter(value, this, internalParameterRepository);
		}

    }
}
