namespace A
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Linq;
  using System.Reflection;
  using System.Text.RegularExpressions;
  using System.Threading.Tasks;
  using Pelvedor;
  using Newtonsoft.Json.Linq;


  /// <summary>
  /// A handler implementation
  /// </summary>
  internal class InternalCommandHandler : BOC
  {
    #region Properties
    /// <summary>
    /// Gets a list of all known command names
    /// </summary>
    public List<string> CommandNames
    {
      // Duplicate names are kept when several libraries, or overloads, share a method name.
      get { return libraries.Values.SelectMany(library => GetCommandNames(library)).ToList(); }
    }
    #endregion


    #region Constructors
    private InternalCommandHandler()
    {
      syncRoot = new object();
      libraries = new Dictionary<string, CommandLibrary>();
    }

    public InternalCommandHandler(string name, Type commandMethodAttributeType)
      : this()
    {
      QUC.B(AFD.A(77163), name);
      QUC.A(AFD.A(474729), (object)commandMethodAttributeType);
      QUC.I(AFD.A(474729), commandMethodAttributeType, typeof (System.Attribute));
      this.Name = name;
      this.CommandMethodAttributeType = commandMethodAttributeType;
    }
    #endregion


    #region Class Members: Fields

    private readonly object syncRoot;
    private readonly Dictionary<string, CommandLibrary> libraries;
    private HQC.GQC parameterContext;
    private static Func<object, object> identityConverter;
    private static readonly Regex CommandPattern = new Regex(AFD.A(474782), RegexOptions.Compiled | RegexOptions.Singleline);
    #endregion


    #region Class Members: Properties
    public string Name { get; private set; }

    public Type CommandMethodAttributeType { get; private set; }
    #endregion

    #region Class Members: Methods
    private static object ToBoolean(object value)
    {
      return KBC.B(value);
    }

    private static object ToInt32(object value)
    {
      return KBC.jtc(value);
    }

    private static object ToInt64(object value)
    {
      return KBC.jsz(value);
    }

    private static object ToUInt64(object value)
    {
      return KBC.jsy(value);
    }

    private static object ToGuid(object value)
    {
      return KBC.jta(value);
    }

    private static object ToDateTime(object value)
    {
      return KBC.jtf(value);
    }

    private static object ToDateTimeOffset(object value)
    {
      return KBC.jth(value);
    }

    /// <summary>
    /// Gets a well known converter for a given Type
    /// </summary>
    internal static Func<object, object> GetConverter(Type targetType)
    {
      QUC.A(AFD.A(77206), (object)targetType);
      // The identity converter is created once and shared. Unsynchronized creation at worst builds
      // two equivalent delegates.
      if (targetType == typeof (object))
      {
        if (identityConverter == null)
          identityConverter = (Func<object, object>) (value => value);
        return identityConverter;
      }
      if (targetType.Equals(typeof (string)))
        return new Func<object, object>(ToText);
      // IsAssignableFrom also accepts base types and interfaces. For example, IComparable matches
      // here as bool, because the checks run in this order.
      if (targetType.IsAssignableFrom(typeof (bool)))
        return new Func<object, object>(ToBoolean);
      if (targetType.IsAssignableFrom(typeof (int)))
        return new Func<object, object>(ToInt32);
      if (targetType.IsAssignableFrom(typeof (Guid)))
        return new Func<object, object>(ToGuid);
      if (targetType.IsAssignableFrom(typeof (DateTime)))
        return new Func<object, object>(ToDateTime);
      if (targetType.IsAssignableFrom(typeof (DateTimeOffset)))
        return new Func<object, object>(ToDateTimeOffset);
      if (targetType.IsAssignableFrom(typeof (long)) || targetType.IsAssignableFrom(typeof (long)))
        return new Func<object, object>(ToInt64);
      if (targetType.IsAssignableFrom(typeof (ulong)) || targetType.IsAssignableFrom(typeof (ulong)))
        return new Func<object, object>(ToUInt64);
      TypeConverter typeConverter = null;
      // Nullable targets get a NullableConverter, which converts through the underlying type's
      // converter.
      if (Nullable.GetUnderlyingType(targetType) != null)
        typeConverter = new NullableConverter(targetType);
      if (typeConverter == null)
        typeConverter = TypeDescriptor.GetConverter(targetType);
      if (typeConverter != null && typeConverter.CanConvertFrom(typeof (string)))
      {
        // A converter from a string to the target type.
        // If conversion fails, a default (new(), or value-type default value) is returned
        return value =>
        {
          try
          {
            return typeConverter.ConvertFrom(value);
          }
          catch (Exception ex)
          {
            YQC.C(ex.ToString(), new object[0]);
            // Activator.CreateInstance needs a parameterless constructor. For a reference type
            // without one, this throws from inside the converter, and TryExecute catches it as a
            // failed candidate.
            return Activator.CreateInstance(targetType);
          }
        };
      }
      // Types with no built-in conversion and no string-capable TypeConverter are rejected. This
      // happens when the converters are first built, which is during the first execution.
      throw new InvalidOperationException(string.Format(AFD.A(473876), (object) targetType.FullName));
    }

    private static object ToText(object value)
    {
      return KBC.jtd(value);
    }


    /// <summary> Converts the original arguments to the types required by the command method </summary>
    /// <param name="description">The command description instance</param>
    /// <param name="command">The command to execute</param>
    /// <param name="instance">The object the parameter values are evaluated with</param>
    /// <param name="args">Contains the converted arguments upon completion</param>
    void ConvertArguments(CommandDescription description, CommandMethod command, object instance, ref object[] args)
    {
      for (int i = 0; i < description.Parameters.Count; i++)
      {
        object parameterValue = description.Parameters[i].A(instance);
        // The converter list is built lazily and cached in the struct, but SuitableMethods holds
        // copies, so the cache built here lives only in this copy and is rebuilt on the next call.
        args[i] = command.ParameterConverters[i](parameterValue);
      }
    }

    /// <summary> Parses a command text into its name, parameters and suitable command methods </summary>
    /// <param name="text">The method invocation</param>
    /// <remarks>
    /// The targeted command method and target object are determined by looking at the number of parameters and the method name ONLY.
    /// </remarks>
    /// <returns>
    /// An object referencing a structure containing all invocation targets, and the parameters list
    /// </returns>
    protected virtual CommandDescription ParseCommand(string text)
    {
      Match match = CommandPattern.Match(text);
      if (match == null)
        throw new FormatException(AFD.A(473977));
      var parameters = new List<string>();
      if (text.Contains(AFD.A(474107)) && text.Contains(AFD.A(459452)))
      {
        int depth = 0;
        int start = 0;
        // Splits on top-level brackets only. Each time depth returns to zero, the text from the
        // previous split point up to this closing bracket becomes one parameter, and nested
        // brackets stay inside it.
        for (int index = 0; index < text.Length; ++index)
        {
          if (text[index] == '[')
          {
            ++depth;
          }
          else
          {
            if (text[index] == ']')
            {
              --depth;
              if (depth == 0)
              {
                string str = text.Substring(start, index - start);
                // Keeps the text after the first occurrence of the separator. When the separator
                // is absent, IndexOf returns -1, so the whole slice is kept.
                string parameter = str.Substring(str.IndexOf(AFD.A(474112)) + 1);
                parameters.Add(parameter);
                // The next slice starts at this closing bracket, so the following parameter's
                // slice begins with it. The separator search above strips it off.
                start = index;
              }
            }
          }
        }
        // Unbalanced brackets are only logged. Parameters collected before the imbalance are still
        // used.
        if (depth != 0)
        {
          YQC.B(AFD.A(474115), new object[2]
          {
            depth > 0 ? (object)AFD.A(474112) : (object)AFD.A(222242),
            (object)depth
          });
        }
      }
      string commandName = match.Groups[AFD.A(137704)].Value;
      var description = new CommandDescription
      {
        Handler = this,
        CommandName = commandName,
        Parameters = parameters.Cast<string>().Select<string, YEC>(parameter => HQC.A(parameter, this, this.parameterContext)).ToList<YEC>()
      };
      // A library whose Find returns no match yields default(CommandMethod), whose fields are all
      // null, so comparing against a new CommandMethod filters it out. Each library therefore
      // contributes at most one candidate, its first declared method with that name and argument
      // count.
      description.SuitableMethods = libraries.Values.Select(library => new RED<CommandLibrary, CommandMethod>(library, library.Find(commandName, parameters.Count))).
        Where(pair => !pair.commandMethod.Equals((object) new CommandMethod())).
        Select(pair => pair.commandMethod).ToList<CommandMethod>();
      return description;
    }


    /// <summary> Executes a single command, expressed as a string </summary>
    /// <param name="text">The method invocation</param>
    /// <remarks>
    /// The targeted command method and target object are determined by looking at the number of parameters and the method name ONLY.
    /// </remarks>
    /// <returns>False, if a suitable target method was not found. True, if the method has been invoked. </returns>
    public virtual bool Execute(string text)
    {
      QUC.B(AFD.A(137704), text);
      try
      {
        CommandDescription description;
        lock (syncRoot)
          description = ParseCommand(text);
        if (string.IsNullOrEmpty(description.CommandName))
        {
          YQC.D(AFD.A(474267), new object[0]);
          return false;
        }
        object converted;
        return this.TryExecute(description, out converted);
      }
      catch (Exception ex)
      {
        ReportError(text, ex);
        return false;
      }
    }


    /// <summary> Executes a single command, expressed as a JSON token </summary>
    /// <param name="command">The method invocation</param>
    /// <remarks>
    /// The targeted command method and target object are determined by looking at the number of parameters and the method name ONLY.
    /// </remarks>
    /// <returns>False, if a suitable target method was not found. True, if the method has been invoked. </returns>
    public virtual bool Execute(JToken command)
    {
      QUC.A(AFD.A(463257), (object)command);
      // The command name comes from a JSON value token. Anything that is not a scalar value makes
      // the call return false without logging.
      JValue nameValue = command.SelectToken(AFD.A(474298)) as JValue;
      if (nameValue == null)
        return false;
      var parameters = new List<string>();
      JArray jarray = command.SelectToken(AFD.A(474311)) as JArray;
      if (jarray != null)
      {
        foreach (JToken item in jarray)
        {
          // Plain value elements are read directly; property tokens contribute their value.
          JProperty jproperty = item as JProperty;
          {
            JValue jvalue = jproperty != null ? jproperty.Value as JValue : item as JValue;
            if (jvalue != null)
              parameters.Add(KBC.jtd(jvalue.Value));
          }
        }
      }
      string commandName = KBC.jtd((object) nameValue.Value);
      CommandDescription description;
      lock (syncRoot)
      description = new CommandDescription
      {
        Handler = this,
        CommandName = commandName,
        Parameters = parameters.Select<string, YEC>(parameter => HQC.A(parameter, this, this.parameterContext)).ToList<YEC>()
      };
      description.SuitableMethods = libraries.Values.Select(library => new RED<CommandLibrary, CommandMethod>(library, library.Find(commandName, parameters.Count))).
        Where(pair => !pair.commandMethod.Equals((object) new CommandMethod())).
        Select(pair => pair.commandMethod).ToList<CommandMethod>();
      // Unlike the text overload, an empty name throws here instead of returning false, and this
      // overload has no try/catch around parsing.
      if (description == null || description !=null && string.IsNullOrEmpty(description.CommandName))
        throw new InvalidOperationException(AFD.A(474324));
      object converted;
      return this.TryExecute(description, out converted);
    }


    /// <summary> Executes a single command, expressed as a string </summary>
    /// <param name="text">The method invocation</param>
    /// <remarks>
    /// The targeted command method and target object are determined by looking at the number of parameters and the method name ONLY.
    /// </remarks>
    /// <returns>False, if a suitable target method was not found. True, if the method has been invoked. </returns>
    /// <remarks>The call is performed on a background thread (will use a Task)</remarks>
    public virtual Task<bool> ExecuteAsync(string text)
    {
      // The result is true only if a method was invoked. Exceptions are already caught and
      // reported inside Execute.
      return Task.Run(() => this.Execute(text));
    }


    /// <summary> Executes a single command, expressed as a JSON token </summary>
    /// <param name="command">The method invocation</param>
    /// <remarks>
    /// The targeted command method and target object are determined by looking at the number of parameters and the method name ONLY.
    /// </remarks>
    /// <returns>False, if a suitable target method was not found. True, if the method has been invoked. </returns>
    /// <remarks>The call is performed on a background thread (will use a Task)</remarks>
    public virtual Task<bool> ExecuteAsync(JToken command)
    {
      return Task.Run(() => this.Execute(command));
    }


    internal CommandDescription Describe(string text, HQC.GQC context = null)
    {
      QUC.B(AFD.A(137704), text);
      // The context is stored on the handler and read while parameters are built. It is set under
      // the handler lock and restored afterwards.
      lock (syncRoot)
      {
      HQC.GQC previousContext = parameterContext;
      parameterContext = context;
      try
      {
        return ParseCommand(text);
      }
      catch (Exception ex)
      {
        ReportError(text, ex);
        // Unlike Execute, Describe reports the error and then rethrows it to the caller.
        throw;
      }
      finally
      {
        parameterContext = previousContext;
      }
      }
    }


    public virtual void ReportError(string commandText, Exception error)
    {
      if (error != null)
        YQC.A(AFD.A(474454), new object[2]
        {
          (object) commandText,
          (object) error
        });
      else
        YQC.A(AFD.A(474610), new object[1]
        {
          (object) commandText
        });
    }


    protected virtual bool TryExecute(CommandDescription description, out object result)
    {
      return this.TryExecute(description, (object) null, out result);
    }


    /// <summary> Executes a single command description </summary>
    /// <param name="description">Contains the command to execute, as well as all translated parameters</param>
    /// <returns>False, if the command could not be executed due to an exception</returns>
    /// <remarks>
    /// Tries all suitable methods (order of preference is in order of declaration)
    /// </remarks>
    protected virtual bool TryExecute(CommandDescription description, object instance, out object result)
    {
      QUC.A(AFD.A(137704), (object)description);
      try
      {
        List<CommandMethod> commandMethods = description.SuitableMethods;
        for (int index = 0; index < commandMethods.Count; ++index)
        {
          CommandMethod command = commandMethods[index];
          try
          {
            // The array is sized from the method's parameters while ConvertArguments fills it from
            // the description's parameters. These counts agree only because Find matched them by
            // argument count.
            object[] args = new object[command.Parameters.Count];
            this.ConvertArguments(description, command, instance, ref args);
            result = command.Method.Invoke(command.Instance, args);
            return true;
          }
          catch (Exception error)
          {
            // A failure on any candidate but the last moves on to the next one silently. Only the
            // last candidate's exception is reported, and earlier errors are lost.
            if (index < commandMethods.Count - 1)
              continue;
            ReportError(description.CommandName, error);
            result = (object) null;
            return false;
          }
        }
      }
      catch (Exception error)
      {
        ReportError(description.CommandName, error);
        result = (object) null;
        return false;
      }
      // Reached only when SuitableMethods is empty, so "no matching method" returns false without
      // reporting an error.
      result = (object) null;
      return false;
    }


    /// <summary>
    /// Discovers and registers all ICommandMethodLibrary implementations in the assembly
    /// </summary>
    public void RegisterLibraries(Assembly assembly)
    {
      QUC.A(AFD.A(474675), (object)assembly);
      Type libraryInterface = typeof (ICommandMethodLibrary);
      // This also matches the interface itself and any abstract implementations, so the Create
      // call for each type must be able to handle those.
      IEnumerable<Type> types = assembly.GetTypes().Where(type => libraryInterface.IsAssignableFrom(type));
      foreach (Type type in types)
      {
        RegisterLibrary(type);
      }
    }


    /// <summary>
    /// Libraries are keyed by their instance Name. A second library with a name already registered
    /// is ignored, not replaced.
    /// </summary>
    public void RegisterLibrary(Type libraryType)
    {
      QUC.A(AFD.A(474692), (object)libraryType);
      QUC.J(AFD.A(474692), libraryType, typeof (ICommandMethodLibrary));
      CommandLibrary library = CommandLibrary.Create(libraryType, this.CommandMethodAttributeType);
      // A null result is skipped. Library.Instance must not be null, or reading Name throws.
      if (library == null || this.libraries.ContainsKey(library.Instance.Name))
        return;
      this.libraries.Add(library.Instance.Name, library);
    }


    public void RegisterLibraryInstance(object instance)
    {
      QUC.A(AFD.A(114412), instance);
      CommandLibrary library = CommandLibrary.Create(instance, this.CommandMethodAttributeType);
      if (library == null || this.libraries.ContainsKey(library.Instance.Name))
        return;
      this.libraries.Add(library.Instance.Name, library);
    }


    private static IEnumerable<string> GetCommandNames(CommandLibrary library)
    {
      return library.Commands.Select(command => command.Method.Name);
    }
    #endregion


    #region Nested Types

    /// <summary>
    /// A structure that describes a single object that can have commands invoked on it
    /// </summary>
    protected sealed class CommandLibrary
    {
      #region Properties
      /// <summary>
      /// The targeted object (that implements ICommandMethodLibrary)
      /// </summary>
      internal ICommandMethodLibrary Instance { get; set; }

      /// <summary>
      /// Collection of all command methods found on the Instance
      /// </summary>
      internal ReadOnlyCollection<CommandMethod> Commands { get; set; }
      #endregion


      private CommandLibrary()
      {
      }

      internal CommandMethod Find(string name, int parameterCount)
      {
        QUC.B(AFD.A(77163), name);
        // Matching ignores case and considers only the name and the argument count, never the
        // argument types.
        return Commands.FirstOrDefault(command =>
          command.Method.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && command.Parameters.Count == parameterCount);
      }

      /// <summary>
      /// Discovery.
      /// Discovers the CommandMethod-annotated methods in the provided type
      /// </summary>
      internal static CommandLibrary Create(Type libraryType, Type attributeType)
      {
        QUC.A(AFD.A(474692), (object)libraryType);
        QUC.A(AFD.A(474729), (object)attributeType);
        QUC.J(AFD.A(474692), libraryType, typeof (ICommandMethodLibrary));
        QUC.I(AFD.A(474729), attributeType, typeof (Attribute));
        var library = new CommandLibrary { Instance = MPC.cf_.A<ICommandMethodLibrary>(libraryType, true) };
        DiscoverCommands(libraryType, attributeType, library);
        return library;
      }

      internal static CommandLibrary Create(object instance, Type attributeType)
      {
        QUC.A(AFD.A(114412), instance);
        QUC.A(AFD.A(474729), (object)attributeType);
        QUC.J(AFD.A(114412), instance.GetType(), typeof (ICommandMethodLibrary));
        QUC.I(AFD.A(474729), attributeType, typeof (Attribute));
        Type type = instance.GetType();
        CommandLibrary library = new CommandLibrary(){Instance = instance as ICommandMethodLibrary};
        DiscoverCommands(type, attributeType, library);
        return library;
      }

      private static void DiscoverCommands(Type libraryType, Type attributeType, CommandLibrary library)
      {
        // Any other exposure level leaves the flags at Default. Whether static methods are found
        // depends on the discovery helper these flags are passed to.
        BindingFlags bindingFlags = BindingFlags.Default;
        switch (library.Instance.LevelOfExposure)
        {
          case ExposureLevel.Public:
            bindingFlags = BindingFlags.Instance | BindingFlags.Public;
            break;
          case ExposureLevel.NonPublic:
            bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic;
            break;
          case ExposureLevel.PublicAndNonPublic:
            bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            break;
        }
        library.Commands = new ReadOnlyCollection<CommandMethod>(MPC.cf_.jyw(libraryType, bindingFlags, attributeType).
          Select<MethodInfo, CommandMethod>(method => new CommandMethod(method, library.Instance, method.GetParameters().ToArray<ParameterInfo>())).ToList<CommandMethod>());
      }
    }


    /// <summary>
    /// Describes a suitable command target method
    /// </summary>
    internal struct CommandMethod
    {
      #region Fields and Properties
      private List<Func<object, object>> parameterConverters;
      private ICommandMethodLibrary instance;
      private MethodInfo method;
      private ReadOnlyCollection<ParameterInfo> parameters;

      public ICommandMethodLibrary Instance
      {
        get { return instance; }
        private set { instance = value; }
      }

      internal MethodInfo Method
      {
        get { return method; }
        set { method = value; }
      }

      internal ReadOnlyCollection<ParameterInfo> Parameters
      {
        get { return parameters; }
        set { parameters = value; }
      }

      internal List<Func<object, object>> ParameterConverters
      {
        get
        {
          if (parameterConverters == null)
            parameterConverters = Parameters.Select(parameter => InternalCommandHandler.GetConverter(parameter.ParameterType)).ToList<Func<object, object>>();
          return parameterConverters;
        }
      }
      #endregion


      #region Constructors
      internal CommandMethod(MethodInfo commandMethod, ICommandMethodLibrary library, params ParameterInfo[] commandParameters) : this()
      {
        QUC.A(AFD.A(474298), (object)commandMethod);
        Instance = library;
        Method = commandMethod;
        // A null parameter array becomes an empty collection, so Parameters.Count is always
        // readable on a constructed value.
        Parameters = commandParameters != null ? new ReadOnlyCollection<ParameterInfo>(commandParameters.ToList<ParameterInfo>()) : new ReadOnlyCollection<ParameterInfo>(new List<ParameterInfo>());
        parameterConverters = (List<Func<object, object>>) null;
      }
      #endregion
    }


    /// <summary>
    /// Describes a single invocation request
    /// </summary>
    [DebuggerDisplay("{CommandName}({Parameters})")]
    internal sealed class CommandDescription : YEC
    {
      #region Properties
      internal InternalCommandHandler Handler { get; set; }

      internal string CommandName { get; set; }

      /// <summary>
      /// The parameters for the command
      /// </summary>
      internal List<YEC> Parameters { get; set; }

      /// <summary>
      /// Suitable command method candidates
      /// </summary>
      internal List<CommandMethod> SuitableMethods { get; set; }
      #endregion


      /// <summary>
      /// Executes the command and returns its result
      /// </summary>
      public object A(object instance)
      {
        try
        {
          object converted;
          // The Boolean result is discarded. Callers see null both on failure and when the method
          // returns null or void.
          Handler.TryExecute(this, instance, out converted);
          return converted;
        }
        catch (Exception ex)
        {
          Handler.ReportError(AFD.A(474901), ex);
          return (object) null;
        }
      }
    }
    #endregion
  }
}
