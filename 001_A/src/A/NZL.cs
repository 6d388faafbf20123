/*
 * Caches reflection lookups over a shared type list and builds objects from types. A static type
 * list starts from the executing assembly and grows through Add. Each instance, when constructed,
 * scans that list for AppmachineIDAttribute and maps each attribute ID to its type, and the Guid
 * indexers use that map. Property, field, method and constructor lookups go through Get methods,
 * which check a per-instance dictionary keyed by FZL. On a miss, Load methods read members by
 * reflection, optionally keep only those carrying given attribute types, and store the result.
 * GetInstanceOfType tries constructors whose parameters the ServiceLocator can resolve before
 * falling back to a parameterless one.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

#endregion

// ReSharper disable All

namespace A
{
    /// <summary>
    /// Apart from the type list and the two preloaded lists, all state is per instance, so lookups
    /// cached by one NZL are not seen by another.
    /// </summary>
    sealed class NZL
    {
        #region Ctor

        /// <summary>
        /// Fills customAttributes from AllTypes at construction, so assemblies passed to Add after
        /// this instance exists are not part of its ID lookups.
        /// </summary>
        internal NZL() => Initialize();

        #endregion

        #region Userdefinedtypes

        /// <summary>
        /// Shared list returned by the method indexer for a null type. Nothing here adds to it, and
        /// every such caller gets the same instance.
        /// </summary>
        static readonly List<MethodInfo> preloadedMethodsList = new List<MethodInfo>();

        /// <summary>
        /// Counterpart of preloadedMethodsList for the obsolete property indexer, returned for a
        /// null type.
        /// </summary>
        static readonly List<PropertyInfo> preloadedPropertiesList = new List<PropertyInfo>();

        /// <summary>
        /// One pair per AppmachineIDAttribute found on a type. An ID can appear with several types,
        /// and lookups scan the list linearly in insertion order.
        /// </summary>
        readonly List<KeyValuePair<Guid, Type>> customAttributes = new List<KeyValuePair<Guid, Type>>();

        /// <summary>
        /// Property lists filled lazily per attribute ID by the Guid/string indexer. An entry is
        /// added only when the ID has none, so each ID has at most one list.
        /// </summary>
        readonly List<KeyValuePair<Guid, List<PropertyInfo>>> propertiesList = new List<KeyValuePair<Guid, List<PropertyInfo>>>();

        /// <summary>
        /// Method lists keyed by type and binding flags, kept apart from methodsCache. It is read
        /// and written under a lock, and callers receive the stored List itself.
        /// </summary>
        readonly Dictionary<KeyValuePair<Type, BindingFlags>, List<MethodInfo>> methodsList = new Dictionary<KeyValuePair<Type, BindingFlags>, List<MethodInfo>>();

        /// <summary>
        /// FZL keys carry a member-kind marker (KZL.Properties, KZL.Fields, KZL.Methods, KZL.Constructors) so different member
        /// kinds on the same type and flags get different keys.
        /// </summary>
        readonly Dictionary<FZL, ReadOnlyCollection<PropertyInfo>> propertiesCache = new Dictionary<FZL, ReadOnlyCollection<PropertyInfo>>();

        /// <summary>
        /// Field lists, with or without attribute filtering, keyed like propertiesCache.
        /// </summary>
        readonly Dictionary<FZL, ReadOnlyCollection<System.Reflection.FieldInfo>> fieldsCache = new Dictionary<FZL, ReadOnlyCollection<System.Reflection.FieldInfo>>();

        /// <summary>
        /// Holds two kinds of entries: full constructor lists from LoadConstructors, and
        /// single-constructor collections from LoadConstructorInfo whose keys are extended with Y.
        /// </summary>
        readonly Dictionary<FZL, ReadOnlyCollection<ConstructorInfo>> ctorCache = new Dictionary<FZL, ReadOnlyCollection<ConstructorInfo>>();

        /// <summary>
        /// Attribute-filtered method lists written by LoadMethodsForType.
        /// </summary>
        readonly Dictionary<FZL, ReadOnlyCollection<MethodInfo>> methodsCache = new Dictionary<FZL, ReadOnlyCollection<MethodInfo>>();

        #endregion


        #region Properties

        /// <summary>
        /// Null until AllTypes is first read. Add replaces it with a new collection rather than
        /// changing the old one, so a collection a caller already holds does not grow.
        /// </summary>
        static ReadOnlyCollection<Type> types;

        internal static ReadOnlyCollection<Type> AllTypes
        {
            // If GetTypes cannot load a type it throws ReflectionTypeLoadException, and types
            // stays null, so the next read tries again.
            get
            {
                // Test whether we need to populate the initial types
                if (types == null)
                {
                    // Load the assembly types
                    types = new ReadOnlyCollection<Type>(Assembly.GetExecutingAssembly().GetTypes());
                }

                // Return the assembly types
                return types;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Reading AllTypes first ensures the executing assembly's types are loaded before merging.
        /// Union drops types already present, so adding the same assembly twice leaves the list
        /// unchanged.
        /// </summary>
        internal static void Add(Assembly assembly)
        {
            var assemblyTypes = AllTypes;
            var   generalTypes    = assembly.GetTypes();
            
            if(generalTypes != null)
                types = new ReadOnlyCollection<Type>(assemblyTypes.Union(generalTypes).ToList());
        }

        internal Type this[Guid id]
        {
            get
            {
                // When no pair matches, FirstOrDefault returns a default pair whose Value is null,
                // so an unknown ID yields null. For an ID tied to several types, the first one
                // added wins, while GetTypesWithID returns them all.
                var result = customAttributes.FirstOrDefault(x => x.Key == id);

                return result.Equals(null) ? null : result.Value;
            }
        }

        /// <summary>
        /// Finds a property by name, ignoring case under the current culture, on the type
        /// registered for an ID. The type's properties are loaded and stored on first use of the
        /// ID.
        /// </summary>
        internal PropertyInfo this[Guid guid, string propertyName]
        {
            get
            {
                PropertyInfo result = null;
                List<PropertyInfo> props = null;

                // A missing ID yields a default pair with a null Value, so props stays null and
                // control falls through to the loading path below.
                var kv = propertiesList.FirstOrDefault(x => x.Key == guid);
                if (!kv.Equals(null))
                {
                    props = kv.Value;
                    if (props != null)
                    {
                        result = props.FirstOrDefault(x => x.Name.Equals(propertyName, StringComparison.CurrentCultureIgnoreCase));
                    }

                    if (result != null)
                    {
                        return result;
                    }
                }

                // The ID already has a list but no property of that name, so there is nothing more
                // to load.
                if (props != null)
                {
                    return null;
                }

                // Reached when the ID has no list yet. The type's
                // properties are then read with QWL.X and stored under the ID.
                var type = this[guid];
                if (type == null)
                {
                    return null;
                }

                // Example: the first call with ID g reads the type's properties and stores them
                // under g. A later call for any name under g is answered from that list without
                // reflection.
                props = type.GetProperties(Pelvedor.DataManager.AllFields).ToList();
                propertiesList.Add(new KeyValuePair<Guid, List<PropertyInfo>>(guid, props));
                return props.FirstOrDefault(x => x.Name.Equals(propertyName, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        [Obsolete("Please use the GetPropertiesForType instead.")]
        internal List<PropertyInfo> this[Type type]
        {
            get
            {
                // Otherwise a copy of the cached collection is returned, so changes to it do not
                // reach the cache. A null type returns the shared preloadedPropertiesList itself
                // instead.
                if (null == type)
                {
                    return preloadedPropertiesList;
                }

                var list = GetPropertiesForType(type, Pelvedor.DataManager.AllFields);
                if (list != null)
                {
                    return list.ToList();
                }

                return preloadedPropertiesList;
            }
        }

        [Obsolete("Please use GetPropertyWithName instead")]
        internal PropertyInfo this[Type type, string propertyName]
        {
            get
            {
                // Matching here is ordinal ignore-case, unlike the current-culture comparison in
                // the Guid indexer.
                return GetPropertyWithName(type, Pelvedor.DataManager.AllFields, propertyName);
            }
        }

        internal List<MethodInfo> this[Type type, BindingFlags bindingFlags]
        {
            get
            {
                if (type == null)
                {
                    return preloadedMethodsList;
                }

                // The check and the add happen under one lock, so two threads cannot both add the
                // same key; Dictionary.Add would reject a duplicate with ArgumentException.
                lock (methodsList)
                {
                    var regex = new KeyValuePair<Type, BindingFlags>(type, bindingFlags);
                    if (methodsList.ContainsKey(regex))
                    {
                        return methodsList[regex];
                    }

                    // Methods whose names start with the OJK.N(3755) text are dropped before
                    // caching. Neither this indexer nor the name lookup below ever returns them.
                    var methods = type.GetMethods(bindingFlags)
                        .Where(q => !q.Name.StartsWith(OJK.N(3755))).ToList();
                    methodsList.Add(regex, methods);
                    return methods;
                }
            }
        }

        internal MethodInfo this[Type type, string methodName, BindingFlags flags]
        {
            get
            {
                // Searches the cached list from the indexer above. With overloads, the first in
                // GetMethods order wins, and reflection does not guarantee that order.
                return (this[type, flags]).FirstOrDefault(q => q.Name.Equals(methodName, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        internal List<Type> GetTypesWithID(Guid guid)
        {
            // Every type registered under the ID, in scan order, or an empty list when there are
            // none.
            return customAttributes.Where(x => x.Key == guid).Select(x => x.Value).ToList();
        }

        /// <summary>
        /// A null from the untyped overload stays null for a reference-type C. When C is a value
        /// type, unboxing null throws NullReferenceException.
        /// </summary>
        internal C GetInstanceOfType<C>(bool checkAlternatives)
        {
            return (C)GetInstanceOfType(typeof(C), checkAlternatives);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the created object is not a C.
        /// </summary>
        internal C GetInstanceOfType<C>(Type type, bool checkAlternatives)
        {
            return (C)GetInstanceOfType(type, checkAlternatives);
        }

        /// <summary>
        /// When checkAlternatives is set, tries dependency-resolved constructors first, then the
        /// parameterless constructor. Returns null when both fail.
        /// </summary>
        internal object GetInstanceOfType(Type type, bool checkAlternatives)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);

            if (checkAlternatives)
            {
                    // Only public constructors with at least one parameter, most parameters first.
                    // OrderByDescending is stable, so equal counts keep GetConstructors order.
                    // Example: constructors (), (A) and (A, B) are tried as (A, B), then (A); ()
                    // is left to Activator below.
                    var ctors = GetConstructors(type, BindingFlags.Instance | BindingFlags.Public)
                            .Select(ctor => new { constructor = ctor, parameters = ctor.GetParameters() })
                            .Where(ctor => ctor.parameters != null && ctor.parameters.Count() > 0)
                            .OrderByDescending(ctor => ctor.parameters.Count())
                            .Select(ctor => new { ConstructorInfo = ctor.constructor, ParameterTypes =
                                                                            ctor
                                                                                    .parameters
                                                                                    .Select(
                                                                                            param =>
                                                                                            param
                                                                                                    .ParameterType)
                                                                                    .ToArray() })
                            .ToList();

                    if (ctors.Count > 0)
                    {
                        foreach (var constructor in ctors)
                        {
                            // A constructor is tried only when the ServiceLocator has all of its
                            // parameter types registered.
                            if (Pelvedor.IoC.ServiceLocator.Default.AreAllTypesRegistered(constructor.ParameterTypes))
                            {
                                try
                                {
                                    var its = Pelvedor.IoC.ServiceLocator.Default.ResolveAll(constructor.ParameterTypes)
                                                                    .ToArray<object>();

                                    // The constructor runs only when ResolveAll returns one object
                                    // per parameter type. Any exception from resolving or invoking
                                    // is swallowed, and the next constructor is tried.
                                    if ((its?.Length??0)==(constructor.ParameterTypes?.Length??0))
                                        return constructor.ConstructorInfo.Invoke(its);
                                }
                                catch { }
                            }
                        }
                    }
            }

            try
            {
                // Needs a public parameterless constructor, or a value type; otherwise it throws
                // and the catch below runs.
                return Activator.CreateInstance(type);
            }
            catch (Exception e)
            {
                // ReSharper disable once UnusedVariable
                var xx = YK.G(OJK.N(122298), new object[] {type.FullName, e});
                // Reached after YK.G receives the type name and the exception, so a creation
                // failure reaches callers only as null.
                return null;
            }
        }

        #endregion

        #region GeneralPrivates

        void Initialize()
        {
            // Each attribute instance becomes its own pair, so a type with two IDs is listed under
            // both. Because inherit is false, an attribute declared only on a base class does not
            // register the derived type.
            foreach (var type in AllTypes.Where(x => x.GetCustomAttributes(typeof(System.AppmachineIDAttribute), false).Count() > 0))
            {
                customAttributes.AddRange(
                                          type.GetCustomAttributes(typeof(System.AppmachineIDAttribute), false)
                                              .Select(x => new KeyValuePair<Guid, Type>((x as System.AppmachineIDAttribute).ID, type))
                );
            }
        }

        internal PropertyInfo GetPropertyWithName(Type type, BindingFlags propertyReadFlags, string propertyName)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);
            Pelvedor.Guard.NotNullOrEmpty(OJK.N(12316), propertyName);

            // Reads through the property cache, so each type and flags pair is reflected once. The
            // first ordinal ignore-case match is returned.
            var properties = GetPropertiesForType(type, propertyReadFlags);
            if (properties != null)
            {
                return properties.FirstOrDefault(
                                                 x => x.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase)
                );
            }

            return null;
        }

        internal ReadOnlyCollection<PropertyInfo> GetPropertiesForType(Type type, BindingFlags flags)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);

            // The key carries SignatureType.Properties and no type arguments. A miss goes to the
            // two-argument loader, which adds under an identical key.
            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Properties, flags);
            if (propertiesCache.ContainsKey(tupleCacheKey))
            {
                return propertiesCache[tupleCacheKey];
            }

            return LoadPropertiesForType(type, flags);
        }

        /// <summary>
        /// Uses Dictionary.Add without rechecking the cache, so it must only run after a miss.
        /// Called for a key already cached, it throws ArgumentException.
        /// </summary>
        private ReadOnlyCollection<PropertyInfo> LoadPropertiesForType(Type type, BindingFlags flags)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);

            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Properties, flags);
            var result = new ReadOnlyCollection<PropertyInfo>(type.GetProperties(flags).ToList());
            propertiesCache.Add(tupleCacheKey, result);

            return result;
        }

        internal ReadOnlyCollection<PropertyInfo> GetPropertiesForType(Type type, BindingFlags flags, Type typeArgument)
        {
            return GetPropertiesForType(type, flags, new[] {typeArgument});
        }

        internal ReadOnlyCollection<PropertyInfo> GetPropertiesForType(Type type, BindingFlags flags, params Type[] typeArguments)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);
            PEL.Q(typeArguments);

            // The key is extended with typeArguments through X, so each set of attribute filters
            // is cached apart from the unfiltered list.
            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Properties, flags).X(typeArguments);
            if (propertiesCache.ContainsKey(tupleCacheKey))
            {
                return propertiesCache[tupleCacheKey];
            }

            return LoadPropertiesForType(type, flags, typeArguments);
        }

        private ReadOnlyCollection<PropertyInfo> LoadPropertiesForType(Type type, BindingFlags flags, Type typeArgument)
        {
            return LoadPropertiesForType(type, flags, new[] {typeArgument});
        }

        private ReadOnlyCollection<PropertyInfo> LoadPropertiesForType(Type type, BindingFlags flags,
                                                                       params Type[] typeArguments)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);
            PEL.Q(typeArguments);

            // The cache is rechecked here because the single-argument overload calls this loader
            // directly, not through the Get method.
            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Properties, flags).X(typeArguments);
            if (propertiesCache.ContainsKey(tupleCacheKey))
            {
                return propertiesCache[tupleCacheKey];
            }

            // Each pass keeps only members carrying the next attribute type, so a property must
            // have all of them. Example: arguments {A, B} over properties P(A), Q(A, B) and R()
            // leave only Q.
            var result = type.GetProperties(flags).ToList();
            foreach (var arg in typeArguments)
            {
                result = result.Where(q => q.GetCustomAttributes(arg, false).Count() > 0).ToList();
            }

            var ret = new ReadOnlyCollection<PropertyInfo>(result);
            propertiesCache.Add(tupleCacheKey, ret);
            return ret;
        }

        internal ReadOnlyCollection<System.Reflection.FieldInfo> GetFieldsForType(Type type, BindingFlags flags, Type typeArgument)
        {
            return GetFieldsForType(type, flags, new[] {typeArgument});
        }

        internal ReadOnlyCollection<System.Reflection.FieldInfo> GetFieldsForType(Type type, BindingFlags flags, params Type[] typeArguments)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);
            PEL.Q(typeArguments);

            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Fields, flags).X(typeArguments);
            if (fieldsCache.ContainsKey(tupleCacheKey))
            {
                return fieldsCache[tupleCacheKey];
            }

            return LoadFieldsForType(type, flags, typeArguments);
        }

        private ReadOnlyCollection<System.Reflection.FieldInfo> LoadFieldsForType(Type type, BindingFlags flags, Type typeArgument)
        {
            return LoadFieldsForType(type, flags, new[] {typeArgument});
        }

        private ReadOnlyCollection<System.Reflection.FieldInfo> LoadFieldsForType(Type type, BindingFlags flags,
                                                                       params Type[] typeArguments)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);
            PEL.Q(typeArguments);

            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Fields, flags).X(typeArguments);
            if (fieldsCache.ContainsKey(tupleCacheKey))
            {
                return fieldsCache[tupleCacheKey];
            }

            // Applies the same all-attributes filter as the property loader, here to fields.
            var result = type.GetFields(flags).ToList();
            foreach (var arg in typeArguments)
            {
                result = result.Where(q => q.GetCustomAttributes(arg, false).Count() > 0).ToList();
            }

            var ret = new ReadOnlyCollection<System.Reflection.FieldInfo>(result);
            fieldsCache.Add(tupleCacheKey, ret);
            return ret;
        }

        internal ReadOnlyCollection<MethodInfo> GetMethodsForType(Type type, BindingFlags flags, Type typeArgument)
        {
            return GetMethodsForType(type, flags, new[] {typeArgument});
        }

        internal ReadOnlyCollection<MethodInfo> GetMethodsForType<T>(Type type, BindingFlags flags, 
            Func<T, bool> predicate) where T : Attribute
        {
            // Narrows the attribute-bearing methods by a predicate on their T attribute. This
            // second step is not cached, so the predicate runs on every call.
            Pelvedor.Guard.NotNull(OJK.N(122411), predicate);

            var methodInfos = GetMethodsForType(type, flags, typeof(T));

            // No method carries T, so the cached empty collection is returned as is.
            if(methodInfos.Count==0)
            {
                return methodInfos;
            }
            else
            {
                return new ReadOnlyCollection<MethodInfo>(methodInfos.Where(x=>
                {
                    var attr = BOL.GetAttribute<T>(x);
                    // A method for which BOL.GetAttribute returns null is excluded rather than
                    // passed to the predicate.
                    if(attr!=null)
                    {
                        return predicate(attr);
                    }

                    return false;
                }).ToList());
            }
        }

        internal ReadOnlyCollection<MethodInfo> GetMethodsForType(Type type, BindingFlags flags, params Type[] typeArguments)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);
            PEL.Q(typeArguments);

            // Keyed like the property caches but with SignatureType.Methods, so methods never
            // collide with properties or fields of the same type and flags.
            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Methods, flags).X(typeArguments);
            if (methodsCache.ContainsKey(tupleCacheKey))
            {
                return methodsCache[tupleCacheKey];
            }

            return LoadMethodsForType(type, flags, typeArguments);
        }

        private ReadOnlyCollection<MethodInfo> LoadMethodsForType(Type type, BindingFlags methodReadFlags, Type[] typeArguments)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);
            PEL.Q(typeArguments);

            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Methods, methodReadFlags).X(typeArguments);
            if (methodsCache.ContainsKey(tupleCacheKey))
            {
                return methodsCache[tupleCacheKey];
            }

            // Applies the same all-attributes filter to methods. Unlike the methodsList indexer,
            // no names are filtered out here.
            var result = type.GetMethods(methodReadFlags).ToList();
            foreach (var arg in typeArguments)
            {
                result = result.Where(q => q.GetCustomAttributes(arg, false).Count() > 0).ToList();
            }

            var ret = new ReadOnlyCollection<MethodInfo>(result);
            methodsCache.Add(tupleCacheKey, ret);
            return ret;
        }

        internal ReadOnlyCollection<ConstructorInfo> GetConstructors(Type type, BindingFlags flags)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);

            // The plain key holds the full constructor list for the type and flags.
            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Constructors, flags);
            if (ctorCache.ContainsKey(tupleCacheKey))
            {
                return ctorCache[tupleCacheKey];
            }

            return LoadConstructors(type, flags);
        }

        internal ConstructorInfo GetConstructorInfo(Type type, BindingFlags flags, params Type[] typeArguments)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);
            PEL.Q(typeArguments);

            // The key is built with Y rather than X, keeping exact-signature entries apart from
            // full lists in the shared ctorCache. A hit holds a single constructor.
            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Constructors, flags).Y(typeArguments);
            if (ctorCache.ContainsKey(tupleCacheKey))
            {
                var ret = ctorCache[tupleCacheKey];
                return ret == null ? null : ret.FirstOrDefault();
            }

            return LoadConstructorInfo(type, flags, typeArguments);
        }

        ConstructorInfo LoadConstructorInfo(Type type, BindingFlags flags, params Type[] typeArguments)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);
            PEL.Q(typeArguments);

            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Constructors, flags).Y(typeArguments);
            if (ctorCache.ContainsKey(tupleCacheKey))
            {
                return ctorCache[tupleCacheKey].FirstOrDefault();
            }

            // Candidates need exactly as many parameters as typeArguments, and each position must
            // match by Type equality, not assignability. Example: {string, int} matches (string,
            // int) but not (int, string) or (object, int); an empty array matches the
            // parameterless constructor.
            var result = GetConstructors(type, flags).Select(q => new { constructor = q, parameters = q.GetParameters() }).Where(x => x.parameters.Count() == typeArguments.Count()).Select(q => new { Constructor = q.constructor, Parameters = q.parameters });
            foreach (var ctor in result)
            {
                var canCreateWithArgs = true;
                int i = 0;
                while (i < typeArguments.Count() && i < ctor.Parameters.Count())
                {
                    if (!ctor.Parameters[i].ParameterType.Equals(typeArguments[i]))
                    {
                        canCreateWithArgs = false;
                        break;
                    }

                    i++;
                }

                if (canCreateWithArgs)
                {
                    // Only a successful match is cached. When none matches, null is returned and
                    // nothing is stored, so the next call scans again.
                    ctorCache[tupleCacheKey] = new ReadOnlyCollection<ConstructorInfo>(new List<ConstructorInfo> {ctor.Constructor});
                    return ctor.Constructor;
                }
            }

            return null;
        }

        private ReadOnlyCollection<ConstructorInfo> LoadConstructors(Type type, BindingFlags ctorReadFlags)
        {
            Pelvedor.Guard.NotNull(OJK.N(15063), type);

            var tupleCacheKey = new FZL(type, Pelvedor.SignatureType.Constructors, ctorReadFlags);
            if (ctorCache.ContainsKey(tupleCacheKey))
            {
                return ctorCache[tupleCacheKey];
            }

            var result = new ReadOnlyCollection<ConstructorInfo>(type.GetConstructors(ctorReadFlags).ToList());
            // Uses indexer assignment rather than Add, so a key already present is overwritten
            // instead of throwing.
            ctorCache[tupleCacheKey] = result;
            return result;
        }

        #endregion
    }
}
