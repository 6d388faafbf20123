/*
 * Finds types registered under Guid ids and caches reflection lookups (properties, fields, methods
 * and constructors), then uses those lookups to build objects. The constructor scans AllTypes once
 * for VCU attributes and fills _typeRegistrations, which the Guid indexers and GetTypes then read.
 * Member lookups are cached per type and BindingFlags in dictionaries keyed by
 * Pelvedor.TypeSignature. Each public lookup checks its cache and, on a miss, calls a private
 * worker that reflects, filters and stores the result. Only the (Type, BindingFlags) method
 * indexer takes a lock; the other caches are plain lists and dictionaries.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace A {
    internal sealed class MSI {
        /// <summary>
        /// Every cache starts empty, and RegisterTypes must run last because it fills
        /// _typeRegistrations, which must already exist. Types added later through AddTypes are not
        /// registered in an instance that already exists.
        /// </summary>
        internal MSI() {
            _typeRegistrations = new List<KeyValuePair<Guid, Type>>();
            _propertiesByType = new List<KeyValuePair<Guid, List<PropertyInfo>>>();
            _allProps = new Dictionary<Pelvedor.TypeSignature, ReadOnlyCollection<PropertyInfo>>();
            _allFields = new Dictionary<Pelvedor.TypeSignature, ReadOnlyCollection<FieldInfo>>();
            _allConstructors = new Dictionary<Pelvedor.TypeSignature, ReadOnlyCollection<ConstructorInfo>>();
            _allMethods = new Dictionary<Pelvedor.TypeSignature, ReadOnlyCollection<MethodInfo>>();
            _runtimeMethodsByKeypair = new Dictionary<KeyValuePair<Type, BindingFlags>, List<MethodInfo>>();
            this.RegisterTypes();
        }
        /// <summary>
        /// Fills _types lazily from the executing assembly on first read. Later reads return the
        /// same collection until AddTypes replaces it.
        /// </summary>
        internal static ReadOnlyCollection<Type> AllTypes {
            get {
                if (_types == null) {
                    _types = new ReadOnlyCollection<Type>(System.Reflection.Assembly.GetExecutingAssembly().GetTypes());
                }
                return _types;
            }
        }
        /// <summary>
        /// Reads AllTypes first so the executing assembly's types are loaded before merging,
        /// otherwise the union would start from null. Union drops duplicates, so adding the same
        /// assembly twice leaves the set unchanged.
        /// </summary>
        internal static void AddTypes(System.Reflection.Assembly assembly) {
            ReadOnlyCollection<Type> found = AllTypes;
            Type[] types = assembly.GetTypes();
            if (types != null) {
                _types = new ReadOnlyCollection<Type>(found.Union(types).ToList());
            }
        }
        /// <summary>
        /// Returns the first type registered under the id. A type carrying several VCU attributes
        /// is stored once per id, and when one id maps to several types only the first registered
        /// one comes back here; GetTypes returns all of them.
        /// </summary>
        internal Type this[Guid id] {
            get {
                // An unmatched id yields the default pair, whose Value is null, so the lookup
                // returns null.
                var typeRegistrations = _typeRegistrations.FirstOrDefault(registration => registration.Key == id);
                if (typeRegistrations.Equals(null)) { return null; }
                return typeRegistrations.Value;
            }
        }
        /// <summary>
        /// Looks up a property by case-insensitive name, using the current culture, on the type
        /// registered under typeId. Property lists are cached per id in _propertiesByType. On a
        /// miss the type is resolved through the Guid indexer and its properties are read with
        /// NAI.V, so each id is reflected once.
        /// </summary>
        internal PropertyInfo this[Guid typeId, string name] {
            get {
                PropertyInfo value = null;
                List<PropertyInfo> properties = null;
                var prox = _propertiesByType.FirstOrDefault(keypair => keypair.Key == typeId);
                if (!prox.Equals(null)) {
                    properties = prox.Value;
                    if (properties != null) {
                        value = properties.FirstOrDefault(member => member.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
                    }

                    // A cached list that lacks the name gives null.
                    if (properties != null) { return value; }
                }
                // An id with no registered type returns null before anything is cached.
                Type type = this[typeId];
                if (type == null) { return null; }

                properties = type.GetProperties(NAI.V).ToList();
                // The list is stored before searching, so a later call for another name on the
                // same id takes the cached branch above.
                _propertiesByType.Add(new KeyValuePair<Guid, List<PropertyInfo>>(typeId, properties));
                return properties.FirstOrDefault(member => member.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        [Obsolete("Please use the GetPropertiesForType instead.")]
        internal List<PropertyInfo> this[Type type] {
            get {
                // A null type gives the shared static empty list rather than throwing.
                if (null == type) { return Empty_Properties; }
                var properties = GetPropertiesForType(type, NAI.V);
                // Copies the cached read-only collection into a new list, so callers may change
                // the result without touching the cache.
                return properties != null ? properties.ToList() : Empty_Properties;
            }
        }

        [Obsolete("Please use GetPropertyWithName instead")]
        internal PropertyInfo this[Type type, string name] {
            get { return GetPropertyWithName(type, NAI.V, name); }
        }
        private static readonly List<MethodInfo> Empty_Methods = new List<MethodInfo>();
        private static readonly List<PropertyInfo> Empty_Properties = new List<PropertyInfo>();
        readonly List<KeyValuePair<Guid, Type>> _typeRegistrations;
        readonly List<KeyValuePair<Guid, List<PropertyInfo>>> _propertiesByType;
        static ReadOnlyCollection<Type> _types;
        readonly Dictionary<Pelvedor.TypeSignature, ReadOnlyCollection<PropertyInfo>> _allProps;
        readonly Dictionary<Pelvedor.TypeSignature, ReadOnlyCollection<FieldInfo>> _allFields;
        readonly Dictionary<Pelvedor.TypeSignature, ReadOnlyCollection<ConstructorInfo>> _allConstructors;
        readonly Dictionary<Pelvedor.TypeSignature, ReadOnlyCollection<MethodInfo>> _allMethods;

        readonly Dictionary<KeyValuePair<Type, BindingFlags>, List<MethodInfo>> _runtimeMethodsByKeypair;
        /// <summary>
        /// Caches, per (type, flags) pair, the type's methods minus those whose names start with
        /// the WEB.U(467747) prefix. The lock covers both the check and the insert, so two threads
        /// asking for the same pair build one entry.
        /// </summary>
        internal List<MethodInfo> this[Type type, BindingFlags flags] {
            get {
                if (type == null) { return Empty_Methods; }
                List<MethodInfo> value;

                lock (_runtimeMethodsByKeypair) {
                    var keypair = new KeyValuePair<Type, BindingFlags>(type, flags);
                    if (_runtimeMethodsByKeypair.ContainsKey(keypair)) {
                        value = _runtimeMethodsByKeypair[keypair];
                    }
                    else {
                        var methods = type.GetMethods(flags);
                        // The StartsWith comparison applies to every method of the type, inherited
                        // ones included when the flags allow them.
                        var method = methods.Where(member => member.Name.StartsWith(WEB.U(467747)) == false).ToList();
                        _runtimeMethodsByKeypair.Add(keypair, method);
                        value = method;
                    }
                }
                // The cached list itself is returned, so a caller that changes it changes what
                // later calls for the same pair see.
                return value;
            }
        }

        /// <summary>
        /// Name matching ignores case under the current culture, and with overloads the first
        /// method in the filtered list wins. A null type yields the empty list and therefore null.
        /// </summary>
        internal MethodInfo this[Type type, string name, BindingFlags flags] {
            get {
                return this[type, flags].FirstOrDefault(member => member.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Gets all the types registered at assembly level using <see cref="VCU"/>
        /// </summary>
        /// <param name="id">The id against which the types need to be looked for</param>
        /// <returns>A list of <see cref="Type"/>. If nothing is found, then an empty list is returned</returns>
        internal List<Type> GetTypes(Guid id) {
            return _typeRegistrations.Where(registration => registration.Key == id)
                .Select(registration => registration.Value)
                .ToList();
        }



        /// <summary>
        /// Both generic overloads cast the untyped result. A null result from the fallback path
        /// turns into default(T) for reference types, but the cast throws for value types.
        /// </summary>
        internal T CreateObject<T>(bool shouldConstructorBeConsidered) {
            return (T)CreateObject(typeof(T), shouldConstructorBeConsidered);
        }

        internal T CreateObject<T>(Type type, bool shouldConstructorBeConsidered) {
            return (T)CreateObject(type, shouldConstructorBeConsidered);
        }

        /// <summary>
        /// With shouldConstructorBeConsidered false, or when no parameterised constructor can be
        /// filled, the type's parameterless constructor is used through Activator.
        /// </summary>
        internal object CreateObject(Type type, bool shouldConstructorBeConsidered) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            object instance;
            if(shouldConstructorBeConsidered) {
                // Only public instance constructors with at least one parameter are tried, longest
                // first, so the richest constructor whose parameters the ServiceLocator can supply wins; for
                // example, one with three parameters is tried before one with two.
                var constructors = GetConstructors(type, BindingFlags.Instance | BindingFlags.Public)
                    .Select(constructor => new { Constructor = constructor, Parameters = constructor.GetParameters() })
                    .Where(arg => arg.Parameters != null && arg.Parameters.Count() > 0)
                    .OrderByDescending(arg => arg.Parameters.Count())
                    .Select(arg => new { Constructor = arg.Constructor, ParameterTypes = arg.Parameters.Select(parameter => parameter.ParameterType).ToArray() }).ToList();

                // Example: with constructors (A, B, C) and (A), the three-parameter one is tried
                // first. If C is not registered in the ServiceLocator, it is skipped and (A) is
                // tried next.
                if(constructors.Count > 0) {
                    foreach(var constructor in constructors) {
                        if(Pelvedor.IoC.ServiceLocator.Default.AreAllTypesRegistered(constructor.ParameterTypes)) {
                            try {
                                // If resolving fails or the constructor throws, the empty catch
                                // drops the exception and the loop moves on to the next candidate.
                                var arguments = Pelvedor.IoC.ServiceLocator.Default.ResolveAll(constructor.ParameterTypes).ToArray<object>();
                                // A resolve that returns a different number of values than
                                // parameters skips this constructor rather than invoking it with
                                // the wrong arguments.
                                if(arguments.Length == constructor.ParameterTypes.Length) {
                                    instance = constructor.Constructor.Invoke(arguments);
                                    return instance;
                                }
                            }
                            catch {
                            }
                        }
                    }
                }
            }
            try {
                instance = Activator.CreateInstance(type);
            }
            catch(Exception exception) {
                // Failure of the parameterless path is handed to ZWI.H with the type's full name
                // and the exception, and null is returned instead of the exception propagating.
                ZWI.H(WEB.U(492077), new object[] { type.FullName, exception });
                instance = null;
            }
            return instance;
        }

        void RegisterTypes() {
            // Attributes are read with inherit set to false, so a subclass of a registered type is
            // not registered unless it carries its own VCU attribute.
            var registrationProvidingTypes = AllTypes.Where(type => type.GetCustomAttributes(typeof(VCU), false).Count() > 0);
            foreach(var registrationProvidingtype in registrationProvidingTypes) {
                // Adds one pair per VCU attribute on the type, so a type with attributes for two
                // ids can be found under both.
                _typeRegistrations.AddRange(registrationProvidingtype.GetCustomAttributes(typeof(VCU), false)
                    .Select(attribute => new KeyValuePair<Guid, Type>((attribute as VCU).ID, registrationProvidingtype)));
            }
        }
        /// <summary>
        /// Unlike the Guid-based indexer, names here are compared with OrdinalIgnoreCase, so the
        /// result does not depend on the current culture.
        /// </summary>
        internal PropertyInfo GetPropertyWithName(Type type, BindingFlags flags, string name) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            BHI.U(WEB.U(223927), name);
            var properties = GetPropertiesForType(type, flags);
            return properties != null ? properties.FirstOrDefault(member => member.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) : null;
        }
        /// <summary>
        /// Keyed on type, property kind and flags only, without any attribute filter.
        /// </summary>
        internal ReadOnlyCollection<PropertyInfo> GetPropertiesForType(Type type, BindingFlags flags) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Properties, flags);
            // This check has to come first, because _PrepareProperties uses Add and would throw on
            // a key that is already stored.
            if (false != _allProps.ContainsKey(key)) { return _allProps[key]; }
            return _PrepareProperties(type, flags);
        }
        private ReadOnlyCollection<PropertyInfo> _PrepareProperties(Type type, BindingFlags flags) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Properties, flags);
            var propertyInfos = new ReadOnlyCollection<PropertyInfo>(type.GetProperties(flags).ToList());
            _allProps.Add(key, propertyInfos); return propertyInfos;
        }
        internal ReadOnlyCollection<PropertyInfo> GetPropertiesForType(Type type, BindingFlags flags, Type withCustomAttribute) {
            var properties = GetPropertiesForType(type, flags, new Type[] { withCustomAttribute });
            return properties;
        }
        /// <summary>
        /// Returns properties that carry every listed attribute. For example, with [X, Y] a
        /// property marked only with X is dropped. An empty array applies no filter.
        /// </summary>
        internal ReadOnlyCollection<PropertyInfo> GetPropertiesForType(Type type, BindingFlags flags, params Type[] withCustomAttributes) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            BHI.N(withCustomAttributes);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Properties, flags).V(withCustomAttributes);
            if(_allProps.ContainsKey(key)) { return _allProps[key]; }
            return _GetProperties(type, flags, withCustomAttributes);
        }
        private ReadOnlyCollection<PropertyInfo> _GetProperties(Type type, BindingFlags flags, Type withCustomAttribute) {
            var properties = _GetProperties(type, flags, new Type[] { withCustomAttribute });
            return properties;
        }
        /// <summary>
        /// The key is rebuilt and checked again, so a direct call still reuses a stored entry
        /// instead of reaching Add with a duplicate key.
        /// </summary>
        private ReadOnlyCollection<PropertyInfo> _GetProperties(Type type, BindingFlags flags, params Type[] withCustomAttributes) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            BHI.N(withCustomAttributes);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Properties, flags).V(withCustomAttributes);
            if(_allProps.ContainsKey(key)) { return _allProps[key]; }

            var props = type.GetProperties(flags).ToList();
            // Each pass narrows the previous result, which makes the filter a logical AND across
            // the attributes. Attributes are matched without inheritance.
            foreach(var cusAttribute in withCustomAttributes) {
                props = props.Where(member => member.GetCustomAttributes(cusAttribute, false).Count() > 0).ToList();
            }
            var propertyInfos = new ReadOnlyCollection<PropertyInfo>(props);
            _allProps.Add(key, propertyInfos);
            return propertyInfos;
        }
        internal ReadOnlyCollection<FieldInfo> GetFields(Type type, BindingFlags flags, Type withCustomAttribute) {
            var fields = GetFields(type, flags, new Type[] { withCustomAttribute });
            return fields;
        }
        /// <summary>
        /// Works like the attribute-filtered property lookup but over fields, with its own
        /// _allFields cache.
        /// </summary>
        internal ReadOnlyCollection<FieldInfo> GetFields(Type type, BindingFlags flags, params Type[] withCustomAttributes) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            BHI.N(withCustomAttributes);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Fields, flags).V(withCustomAttributes);
            if(_allFields.ContainsKey(key)) { return _allFields[key]; }
            return _GetFields(type, flags, withCustomAttributes);
        }
        private ReadOnlyCollection<FieldInfo> _GetFields(Type type, BindingFlags flags, Type withCustomAttribute) {
            var fields = _GetFields(type, flags, new Type[] { withCustomAttribute });
            return fields;
        }
        private ReadOnlyCollection<FieldInfo> _GetFields(Type type, BindingFlags flags, params Type[] withCustomAttributes) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            BHI.N(withCustomAttributes);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Fields, flags).V(withCustomAttributes);
            if(_allFields.ContainsKey(key)) { return _allFields[key]; }

            var fields = type.GetFields(flags).ToList();
            // As with properties, a field must carry every listed attribute to stay in the result.
            foreach(var cusAttribute in withCustomAttributes) {
                fields = fields.Where(member => member.GetCustomAttributes(cusAttribute, false).Count() > 0).ToList();
            }
            var fieldInfos = new ReadOnlyCollection<FieldInfo>(fields);
            _allFields.Add(key, fieldInfos);
            return fieldInfos;
        }
        internal ReadOnlyCollection<MethodInfo> GetMethodsForType(Type type, BindingFlags flags, Type withCustomAttribute) {
            var methods = GetMethodsForType(type, flags, new Type[] { withCustomAttribute });
            return methods;
        }
        /// <summary>
        /// First narrows the methods to those bearing TAttribute, which is a cached step, and then
        /// keeps those whose attribute passes the predicate. The filtered collection is built anew
        /// on each call and is not cached, so the predicate runs every time.
        /// </summary>
        internal ReadOnlyCollection<MethodInfo> GetMethodsWithCustomAttributeForType<TAttribute>(Type type, BindingFlags flags, Func<TAttribute, bool> predicate) where TAttribute : Attribute {
            Pelvedor.Guard.NotNull(WEB.U(492190), predicate);
            var methods = GetMethodsForType(type, flags, typeof(TAttribute));
            // With no candidates the cached empty collection is returned directly and the
            // predicate is never invoked.
            if (methods.Count == 0) { return methods; }
            var filtered = methods.Where(method => { TAttribute attribute = A.AttributeExtensions.GetAttribute<TAttribute>(method); return attribute != null && predicate(attribute); });
            return new ReadOnlyCollection<MethodInfo>(filtered.ToList());
        }
        /// <summary>
        /// Methods here are not passed through the name-prefix filter used by the (Type,
        /// BindingFlags) indexer, so the two lookups can return different sets for the same flags.
        /// </summary>
        internal ReadOnlyCollection<MethodInfo> GetMethodsForType(Type type, BindingFlags flags, params Type[] withCustomAttributes) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            BHI.N(withCustomAttributes);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Methods, flags).V(withCustomAttributes);
            if(_allMethods.ContainsKey(key)) { return _allMethods[key]; }
            return _GetMethodsForType(type, flags, withCustomAttributes);
        }
        private ReadOnlyCollection<MethodInfo> _GetMethodsForType(Type type, BindingFlags flags, Type[] withCustomAttributes) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            BHI.N(withCustomAttributes);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Methods, flags).V(withCustomAttributes);
            if(_allMethods.ContainsKey(key)) { return _allMethods[key]; }

            var methods = type.GetMethods(flags).ToList();
            foreach(var cusAttribute in withCustomAttributes) {
                methods = methods.Where(member => member.GetCustomAttributes(cusAttribute, false).Count() > 0).ToList();
            }
            var methodInfos = new ReadOnlyCollection<MethodInfo>(methods);
            _allMethods.Add(key, methodInfos);
            return methodInfos;
        }
        /// <summary>
        /// Caches the raw constructor list for a type and flags. CreateObject and _GetConstructor
        /// both build on this list.
        /// </summary>
        internal ReadOnlyCollection<ConstructorInfo> GetConstructors(Type type, BindingFlags flags) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Constructors, flags);
            if(_allConstructors.ContainsKey(key)) { return _allConstructors[key]; }
            return _GetConstructors(type, flags);
        }
        /// <summary>
        /// The key built through G(types) holds a single-entry collection for the constructor that
        /// matched those exact parameter types.
        /// </summary>
        internal ConstructorInfo GetConstructor(Type type, BindingFlags flags, params Type[] types) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            BHI.N(types);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Constructors, flags).G(types);
            if (_allConstructors.ContainsKey(key)) {
                var info = _allConstructors[key];
                if (info != null) { return info.FirstOrDefault(); }
                return null;
            }

            // A search that finds no match stores nothing, so every later call with the same
            // arguments repeats the search.
            return _GetConstructor(type, flags, types);
        }
        private ConstructorInfo _GetConstructor(Type type, BindingFlags flags, params Type[] types) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            BHI.N(types);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Constructors, flags).G(types);
            if (_allConstructors.ContainsKey(key)) {return _allConstructors[key].FirstOrDefault();}
            // Only constructors with exactly as many parameters as types given are considered, so
            // (string, int) is never matched by a constructor with three parameters.
            var constructors = GetConstructors(type, flags)
                .Select(constructor => new { Constructor = constructor, Parameters = constructor.GetParameters() })
                .Where(arg => arg.Parameters.Count() == types.Count())
                .Select(arg => new { Constructor = arg.Constructor, Parameters = arg.Parameters });
            foreach (var constructor in constructors) {
                var parameters = constructor.Parameters;
                var matches = true;
                for (var index = 0; index < types.Count() && index < parameters.Count(); ++index) {
                    // Parameter types must be equal, not merely assignable. For example, passing
                    // typeof(string) does not match a constructor taking object.
                    if (!parameters[index].ParameterType.Equals(types[index])) {
                        matches = false;
                        break;
                    }
                }
                if (matches) {
                    // Indexer assignment is used instead of Add, so storing an entry again for the
                    // same key overwrites it rather than throwing.
                    _allConstructors[key] = new List<ConstructorInfo> { constructor.Constructor }.AsReadOnly();
                    return constructor.Constructor;
                }
            }
            return null;
        }
        private ReadOnlyCollection<ConstructorInfo> _GetConstructors(Type type, BindingFlags flags) {
            Pelvedor.Guard.NotNull(WEB.U(82667), type);
            var key = new Pelvedor.TypeSignature(type, Pelvedor.SignatureType.Constructors, flags);
            if(_allConstructors.ContainsKey(key)) { return _allConstructors[key]; }
            var constructors = new ReadOnlyCollection<ConstructorInfo>(type.GetConstructors(flags).ToList());
            // Also uses indexer assignment, so reaching this line for a key that is already stored
            // replaces the entry instead of throwing.
            _allConstructors[key] = constructors;
            return constructors;
        }
    }
}
